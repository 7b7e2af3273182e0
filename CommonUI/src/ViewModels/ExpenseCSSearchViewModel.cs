/*
 * Lets the user search a list of expense charge sources and pick one. InitData loads the full list
 * once into a private master copy. The SearchText setter and SearchAction rebuild the displayed
 * list from that copy with a case-insensitive substring match on cDescription. Choosing an item
 * raises SelectedExpCSClicked and then closes the screen. OnTapCommand sends a "Hamburger" message
 * through MessagingCenter.
 */
using FenteRio.Data;
using Enumerations = FenteRio.Data.Enumerations;
using FenteRio.Data.Models.ExpenseModel;
using FenteRio.Data.Models.WebApiModel;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace CommonUI.ViewModels
{
    public class ExpenseCSSearchViewModel : BaseViewModel
    {
        #region Private Fields
        string _searchText;
        /// <summary>
        /// Holds the complete, unfiltered list. It stays null until InitData runs, and filtering
        /// reads it without ever changing it.
        /// </summary>
        ObservableCollection<ExpenseChargeSource> _allExpenseCSList;
        /// <summary>
        /// Holds the bound list. Filtering replaces it with a new collection instead of editing it,
        /// so the ExpenseCSList setter raises the change notification.
        /// </summary>
        ObservableCollection<ExpenseChargeSource> _expenseCSList;
        private ExpenseChargeSource _selectedExpCSValue;
        bool _isIOS;
        string _MenuTitle;
        #endregion

        #region Events
        /// <summary>
        /// Fires with the chosen charge source as sender and null event args. A handler must be
        /// attached before a selection is made.
        /// </summary>
        public event EventHandler SelectedExpCSClicked;
        #endregion

        #region Constructor
        public ExpenseCSSearchViewModel(INavigation navigation)
        {
            try
            {
                CheckNetworkStatus();
                _navigation = navigation;

                // Does nothing before loading or when the text is empty. Unlike the SearchText
                // setter, an empty text here leaves the current filtered list as it is.
                SearchAction = new Command(() =>
                {
                    if (_allExpenseCSList == null || string.IsNullOrEmpty(_searchText))
                        return;
                    this.ExpenseCSList = new ObservableCollection<ExpenseChargeSource>(_allExpenseCSList.Where(g => g.cDescription.ToUpper().Contains(_searchText.ToUpper())));

                });

                // Sends the message with this view model as sender. Any reaction depends on
                // whoever subscribes to "Hamburger".
                OnTapCommand = new Command(() =>
                {
                    MessagingCenter.Send<ExpenseCSSearchViewModel>(this, "Hamburger");
                });
            }
            catch (Exception error)
            {
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                PostError(error);
            }
        }
        #endregion

        #region Method
        public async System.Threading.Tasks.Task InitData(int iGroupNum,int pPrimaryGroupNum, int pPrimaryGroupSeq)
        {
            try
            {
                IsBusy = true;
                // OnPlatform takes its arguments in iOS, Android, WinPhone order, so this is true
                // on iOS and Windows Phone and false on Android.
                isIOS = Device.OnPlatform<bool>(true, false, true);

                DataResponseList<ExpenseChargeSource> Response = await App.Context.GetExpenseChargeSources<ExpenseChargeSource>();
                if (Response._errorCode == Enumerations.ErrorCodes.OK)
                {
                    _allExpenseCSList = Response.DataList;
                }
                else
                {
                    // On a failed fetch, an empty master list keeps later filters from seeing
                    // null.
                    _allExpenseCSList = new ObservableCollection<ExpenseChargeSource>();
                    DisplayError(Response._errorCode);
                }

                // Copies the master list so the displayed collection is a separate instance from
                // _allExpenseCSList.
                this.ExpenseCSList = new ObservableCollection<ExpenseChargeSource>(_allExpenseCSList);
                IsBusy = false;
            }
            catch (Exception error)
            {
                // Clears the busy flag here because an exception skips the reset in the try block.
                IsBusy = false;
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                PostError(error);
            }

        }
        #endregion

        #region Properties
        public string SearchText
        {
            get
            {
                return _searchText;
            }
            set
            {
                _searchText = value;
                // Null or empty text restores the full list. Other text filters the list. If
                // nothing is loaded yet, an empty list is shown.
                if ((_searchText == "" || _searchText == null) && _allExpenseCSList != null)
                {
                    this.ExpenseCSList = new ObservableCollection<ExpenseChargeSource>(_allExpenseCSList);
                }
                else if (_allExpenseCSList != null)
                {
                    // Both sides are upper-cased, so "tra" matches "Travel" and "Extra Fees".
                    this.ExpenseCSList = new ObservableCollection<ExpenseChargeSource>(_allExpenseCSList.Where(g => g.cDescription.ToUpper().Contains(_searchText.ToUpper())));
                }
                else
                {
                    this.ExpenseCSList = new ObservableCollection<ExpenseChargeSource>();
                }
                OnPropertyChanged("SearchText");
            }
        }

        public ObservableCollection<ExpenseChargeSource> ExpenseCSList
        {
            get
            {
                return _expenseCSList;
            }
            set
            {
                _expenseCSList = value;
                OnPropertyChanged("ExpenseCSList");
            }
        }
        public ExpenseChargeSource SelectedExpCSValue
        {
            get
            {
                return _selectedExpCSValue;
            }
            set
            {
                // Setting null or the current item is ignored. Clearing the selection therefore
                // raises nothing, and picking the same item again does not fire a second time.
                if (_selectedExpCSValue != value)
                {
                    if (value != null)
                    {
                        _selectedExpCSValue = value;
                        OnPropertyChanged("SelectedExpCSValue");
                        SelectedExpCSClicked(_selectedExpCSValue, null);
                        // The screen closes only after subscribers have received the selection.
                        this.CloseScreen();
                    }
                }
            }
        }

        public ICommand SearchAction { get; protected set; }

        public bool isIOS
        {
            get
            {
                return _isIOS;
            }
            set
            {
                _isIOS = value;
                OnPropertyChanged("isIOS");
            }
        }

        public string MenuTitle
        {
            get
            {
                return _MenuTitle;
            }
            set
            {
                _MenuTitle = value;
                OnPropertyChanged("MenuTitle");
            }
        }

        public ICommand OnTapCommand { get; protected set; }

        #endregion
    }
}
