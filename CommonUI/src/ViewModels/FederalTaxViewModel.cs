/*
 * Backs a federal tax withholding form whose values live in static fields on App. LoadData copies
 * them into both a saved snapshot (the og properties) and the editable properties. Every setter of
 * an editable value calls CheckChanges, which compares all four against the snapshot and sets
 * ChangeExist. SaveAction acts only when ChangeExist is true: it fills empty numbers with zero,
 * writes the values to the snapshot and to App, leaves edit mode and closes the screen. The filing
 * status is stored as the picker item's localized description, not its ID.
 */
using static CommonUI.Controls.RensaLio;
using PortableResources.Resources;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace CommonUI.ViewModels
{
    public class FederalTaxViewModel : BaseViewModel
    {
        /// <summary>
        /// Null until a status is selected; the SelectedPickerItem getter substitutes a
        /// placeholder.
        /// </summary>
        private CommonUI.Controls.RensaLio.PickerItem _selectedPickerItem = null;
        public ObservableCollection<CommonUI.Controls.RensaLio.PickerItem> _filingStatusList = new ObservableCollection<CommonUI.Controls.RensaLio.PickerItem>();
        public string _claimExemptionMessage1 = "";
        public string _claimExemptionMessage2 = "";
        public string _claimExemptionMessage3 = "";
        /// <summary>
        /// The og fields hold the values as last loaded or saved; CheckChanges compares the
        /// editable values against them.
        /// </summary>
        public string _ogFilingStatus = "";
        private string _ogAllowances = "";
        private string _ogAmountWithheld = "";
        private bool _ogClaimExemption;
        public string _filingStatus = "";
        private string _allowances = "";
        private string _amountWithheld = "";
        private bool _claimExemption;
        private bool _isEditMode;
        private bool _changeExist;
        private string _errorMessage;
        private string _menuTitle;

        public FederalTaxViewModel(INavigation navigation)
        {
            _navigation = navigation;

            OnTapCommand = new Command(() =>
            {
                MessagingCenter.Send<FederalTaxViewModel>(this, "Hamburger");
            });

            // Only switches the view into edit mode; no value is copied or reset.
            EditAction = new Command(() =>
            {
                IsEditMode = true;
            });

            // With no difference from the snapshot nothing happens and the page stays in edit
            // mode. Empty Allowances becomes "0" and empty AmountWithheld "0.00" in both the field
            // and the snapshot, so App never receives an empty string from here.
            SaveAction = new Command(() =>
            {
                if (this.ChangeExist == true)
                {
                    this.ogFilingStatus = FilingStatus;

                    //can't be empty
                    if(Allowances != "")
                    {
                        this.ogAllowances = Allowances;
                    }
                    else
                    {
                        this.Allowances = "0";
                        this.ogAllowances = "0";
                    }

                    //can't be empty
                    if (AmountWithheld != "")
                    {
                        this.ogAmountWithheld = AmountWithheld;
                    }
                    else
                    {
                        this.AmountWithheld = "0.00";
                        this.ogAmountWithheld = "0.00";
                    }
                    
                    this.ogClaimExemption = ClaimExemption;

                    // LoadData reads these static fields next time, so this is where the edit is
                    // kept.
                    App.filingStatus = FilingStatus;
                    App.allowances = Allowances;
                    App.amountWithheld = AmountWithheld;
                    App.claimExemption = ClaimExemption;

                    IsEditMode = false;
                    CloseScreen();
                }
            });

            // Only sends a "Cancel" message; the edited values and App's fields are left as they
            // are.
            CancelAction = new Command(() =>
            {
                MessagingCenter.Send<FederalTaxViewModel>(this, "Cancel");
            });
        }

        /// <summary>
        /// Does nothing once _terminatePage is set. The snapshot is copied before the editable
        /// values, so after the last setter runs CheckChanges, ChangeExist ends false when the
        /// values match. UpdatePicker may set FilingStatus first through SelectedPickerItem; the
        /// later assignment overwrites it.
        /// </summary>
        public void LoadData()
        {
            if (_terminatePage == true)
            {
                return;
            }

            IsBusy = true;

            UpdatePicker();

            this.ogFilingStatus = App.filingStatus;
            this.ogAllowances = App.allowances;
            this.ogAmountWithheld = App.amountWithheld;
            this.ogClaimExemption = App.claimExemption;

            this.FilingStatus = App.filingStatus;
            this.Allowances = App.allowances;
            this.AmountWithheld = App.amountWithheld;
            this.ClaimExemption = App.claimExemption;

            IsBusy = false;
        }

        /// <summary>
        /// Builds three fixed choices with IDs 1 to 3 and localized descriptions, then selects the
        /// one whose description equals App.filingStatus; if none matches, the previous selection
        /// stays.
        /// </summary>
        public void UpdatePicker()
        {
            ObservableCollection<PickerItem> filingStatusList = new ObservableCollection<PickerItem>();
            PickerItem filingStatus = new PickerItem();

            filingStatus.ID = 1;
            filingStatus.Description = AppResources.Single;
            filingStatusList.Add(filingStatus);

            filingStatus = new PickerItem();
            filingStatus.ID = 2;
            filingStatus.Description = AppResources.Married;
            filingStatusList.Add(filingStatus);

            filingStatus = new PickerItem();
            filingStatus.ID = 3;
            filingStatus.Description = AppResources.MarriedWithholdSingle;
            filingStatusList.Add(filingStatus);

            FilingStatusList = filingStatusList;

            foreach(PickerItem pickerItem in FilingStatusList){
                if(pickerItem.Description == App.filingStatus)
                {
                    SelectedPickerItem = pickerItem;
                }
            }
        }

        /// <summary>
        /// Compares strings by value, so "0" against "" or "1" against "01" counts as a change.
        /// </summary>
        public bool CheckChanges()
        {
            if(FilingStatus != ogFilingStatus
                || Allowances != ogAllowances
                || AmountWithheld != ogAmountWithheld
                || ClaimExemption != ogClaimExemption)
            {
                ChangeExist = true;
            }
            else
            {
                ChangeExist = false;
            }

            return ChangeExist;
        }

        public ObservableCollection<CommonUI.Controls.RensaLio.PickerItem> FilingStatusList
        {
            get
            {
                return _filingStatusList;
            }
            set
            {
                _filingStatusList = value;
                OnPropertyChanged("FilingStatusList");
            }
        }

        public CommonUI.Controls.RensaLio.PickerItem SelectedPickerItem
        {
            // Returns a placeholder with ID 0 and an empty description instead of null; it is
            // created once and kept in the field.
            get
            {
                if (_selectedPickerItem == null)
                {
                    _selectedPickerItem = new CommonUI.Controls.RensaLio.PickerItem();
                    _selectedPickerItem.ID = 0;
                    _selectedPickerItem.Description = "";
                }
                return _selectedPickerItem;
            }
            set
            {
                // The setter reads Description from the value and pushes it into FilingStatus,
                // which also reruns CheckChanges.
                _selectedPickerItem = value;
                FilingStatus = _selectedPickerItem.Description;
                OnPropertyChanged("SelectedPickerItem");
            }
        }

        public string ClaimExemptionMessage1
        {
            get
            {
                return _claimExemptionMessage1;
            }
            set
            {
                _claimExemptionMessage1 = value;
                OnPropertyChanged("ClaimExemptionMessage1");
            }
        }

        public string ClaimExemptionMessage2
        {
            get
            {
                return _claimExemptionMessage2;
            }
            set
            {
                _claimExemptionMessage2 = value;
                OnPropertyChanged("ClaimExemptionMessage2");
            }
        }

        public string ClaimExemptionMessage3
        {
            get
            {
                return _claimExemptionMessage3;
            }
            set
            {
                _claimExemptionMessage3 = value;
                OnPropertyChanged("ClaimExemptionMessage3");
            }
        }

        public string ogFilingStatus
        {
            get
            {
                return _ogFilingStatus;
            }
            set
            {
                _ogFilingStatus = value;
                OnPropertyChanged("ogFilingStatus");
            }
        }

        public string ogAllowances
        {
            get
            {
                return _ogAllowances;
            }
            set
            {
                _ogAllowances = value;
                OnPropertyChanged("ogAllowances");
            }
        }

        public string ogAmountWithheld
        {
            get
            {
                return _ogAmountWithheld;
            }
            set
            {
                _ogAmountWithheld = value;
                OnPropertyChanged("ogAmountWithheld");
            }
        }

        public bool ogClaimExemption
        {
            get
            {
                return _ogClaimExemption;
            }
            set
            {
                _ogClaimExemption = value;
                OnPropertyChanged("ogClaimExemption");
            }
        }

        /// <summary>
        /// Each of the four editable setters reruns CheckChanges before notifying, so ChangeExist
        /// updates with every assignment.
        /// </summary>
        public string FilingStatus
        {
            get
            {
                return _filingStatus;
            }
            set
            {
                _filingStatus = value;
                CheckChanges();
                OnPropertyChanged("FilingStatus");
            }
        }

        public string Allowances
        {
            get
            {
                return _allowances;
            }
            set
            {
                _allowances = value;
                CheckChanges();
                OnPropertyChanged("Allowances");
            }
        }

        public string AmountWithheld
        {
            get
            {
                return _amountWithheld;
            }
            set
            {
                _amountWithheld = value;
                CheckChanges();
                OnPropertyChanged("AmountWithheld");
            }
        }

        public bool ClaimExemption
        {
            get
            {
                return _claimExemption;
            }
            set
            {
                _claimExemption = value;
                CheckChanges();
                OnPropertyChanged("ClaimExemption");
            }
        }

        public bool IsEditMode
        {
            get
            {
                return _isEditMode;
            }
            set
            {
                _isEditMode = value;
                OnPropertyChanged("IsEditMode");
            }
        }

        /// <summary>
        /// Only CheckChanges recomputes this; writing the og properties does not, so after a save
        /// it keeps its last computed value.
        /// </summary>
        public bool ChangeExist
        {
            get
            {
                return _changeExist;
            }
            set
            {
                _changeExist = value;
                OnPropertyChanged("ChangeExist");
            }
        }

        public string ErrorMessage
        {
            get
            {
                return _errorMessage;
            }
            set
            {
                _errorMessage = value;
                OnPropertyChanged("ErrorMessage");
            }
        }
        
        public string MenuTitle
        {
            get { return _menuTitle; }
            set
            {
                _menuTitle = value;
                OnPropertyChanged("MenuTitle");
            }
        }

        public ICommand OnTapCommand { get; protected set; }
        public ICommand CancelAction { get; protected set; }
        public ICommand SaveAction { get; protected set; }
        public ICommand EditAction { get; protected set; }
    }
}
