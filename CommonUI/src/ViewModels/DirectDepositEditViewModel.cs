/*
 * Drives a page that adds a new direct deposit account or edits one in a shared list that is
 * passed in and changed in place. LoadData fills the option lists and, for an existing record,
 * copies its values into bindable properties, masking the account number when
 * App.accountNumberMask asks for it. Each input setter, and the validatable routing number and
 * amount callbacks, call CheckFormValid, which keeps EnableNext in step with whether the entries
 * are complete or, for an edit, actually changed. NextCommand checks for a duplicate account and
 * validates, then writes into the list and opens the list view. LoadData must run before the
 * inputs change, because CheckFormValid reads SelectedDirectDepost.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using CommonUI;
using CommonUI.ControlBases;
using static CommonUI.Controls.RensaLio;
using CommonUI.Views;
using CommonUI.Validations;
using FenteRio.Data.Models.PaycheckModel;
using PortableResources.Resources;
using Xamarin.Forms;

namespace CommonUI.ViewModels
{
    public class DirectDepositEditViewModel : BaseViewModel
    {
        /// <summary>
        /// Set by LoadData once the lists and values are in place, so later calls to LoadData leave
        /// the user's current entries alone.
        /// </summary>
        bool _initialLoadComplete;
        private ObservableCollection<DirectDeposit> _directDepositList;

        private DirectDeposit _selectedDirectDeposit;
        private string _MenuTitle;
        private ValidatableObject<string> _cRoutingNumber;
        private string _cAccountNumber;
        /// <summary>
        /// -1 means no distribution is chosen yet, which matches none of the ids 0, 1 or 2 that
        /// CheckFormValid accepts, so Next stays disabled.
        /// </summary>
        private int _iDirectDepositDistributuionType = -1;
        private ValidatableObject<string> _amountString;
        /// <summary>
        /// Percent is kept as a whole-number string, for example "25", and is divided by 100 when
        /// saved.
        /// </summary>
        private string _percentString = "0";
        private iOptionGroup _distributionTypeList;

        public ObservableCollection<PickerItem> _accountTypeList;
        private PickerItem _selectedAccountType;

        private bool _enableNext;
        private bool _isNewRecord;
        private bool _showAccountNumber = true;
        private string _errorLabelMessage;
        private bool _showErrorMessage;
        public DirectDepositEditViewModel(INavigation navigation, ObservableCollection<DirectDeposit> pDirectDepositList)
        {
            try
            {
                _navigation = navigation;

                // The amount and routing number are ValidatableObjects whose callback is
                // CheckFormValid, so edits made through their Value refresh EnableNext.
                _amountString = new ValidatableObject<string>();
                _amountString.Value = "0.00";
                _amountString.PropertyChangedCallback = CheckFormValid;

                _cRoutingNumber = new ValidatableObject<string>();
                _cRoutingNumber.PropertyChangedCallback = CheckFormValid;

                // The list is kept by reference, so adds and edits made by NextCommand show up in
                // the caller's collection.
                _directDepositList = pDirectDepositList;

                AddValidations();

                OnTapCommand = new Command(async () =>
                {
                    await _navigation.PopAsync();
                });

                // Sends a "Cancel" message with this view model as sender, for whichever page
                // subscribed to it to act on.
                CancelCommand = new Command(() =>
                {
                    MessagingCenter.Send(this, "Cancel");
                });

                // Shows the sample check page modally.
                InformationCommand = new Command(async () =>
                {
                    await _navigation.PushModalAsync(new SampleCheckView());
                });

                // Reports a duplicate first, then saves only when both the duplicate check and
                // ValidateForm pass.
                NextCommand = new Command(() =>
                {
                    // A duplicate is another record, with a different sequence, that has the same
                    // routing number, account number and account type. In edit mode the stored
                    // account number is compared, because cAccountNumber may hold the masked form
                    // such as "*****6789".
                    Boolean duplicateExists = _directDepositList.Count(
                        x => x.cRoutingNumber == cRoutingNumber.Value &&
                        x.cAccountNumber == (IsNewRecord ? cAccountNumber : SelectedDirectDepost.cAccountNumber) &&
                        x.iAccountType == SelectedAccountType.ID &&
                        x.iDirectDepositSeq != SelectedDirectDepost.iDirectDepositSeq) > 0;
                    if (duplicateExists)
                    {
                        ErrorLabelMessage = AppResources.DuplicateAccountErrorMsg;
                        ShowErrorMessage = true;
                    }
                    else
                    {
                        ShowErrorMessage = false;
                    }
                    if (ValidateForm() && !duplicateExists)
                    {
                        decimal pAmount;
                        // A failed parse leaves the amount or percentage at 0.
                        decimal.TryParse(AmountString.Value, out pAmount);
                        decimal pPercentage;
                        decimal.TryParse(PercentString, out pPercentage);
                        // Whole percent becomes a fraction: "25" is stored as 0.25.
                        pPercentage /= 100;
                        if (IsNewRecord) // New account
                        {
                            // A new record gets a sequence one below the smallest in the list. An
                            // empty list gives 0 - 1 = -1, and seqs {-1, 3} give -2.
                            int pNextDirectDepositeSeq = _directDepositList.Select(x => x.iDirectDepositSeq).DefaultIfEmpty(0).Min() - 1;
                            // Zero is skipped because CheckFormValid treats sequence 0 as the mark
                            // of an unsaved new record. With seqs {1, 4} the min is 1, and 1 - 1 =
                            // 0 becomes -1.
                            if (pNextDirectDepositeSeq == 0)
                            {
                                pNextDirectDepositeSeq = -1;
                            }
                            _directDepositList.Add(
                                new DirectDeposit
                                {
                                    iDirectDepositSeq = pNextDirectDepositeSeq,
                                    cRoutingNumber = cRoutingNumber.Value,
                                    cAccountNumber = cAccountNumber,
                                    iAccountType = SelectedAccountType.ID,
                                    iDirectDepositDistributuionType = iDirectDepositDistributuionType,
                                    nAmount = pAmount,
                                    nPercentage = pPercentage,
                                    iOrder = 999
                                });
                        }
                        else // Existing record
                        {
                            // In edit mode only the account type, distribution type, amount and
                            // percentage are written back. Routing and account numbers stay as
                            // stored.
                            DirectDeposit pExistingRecord = _directDepositList.SingleOrDefault(x => x.iDirectDepositSeq == SelectedDirectDepost.iDirectDepositSeq);
                            if (pExistingRecord != null)
                            {
                                pExistingRecord.iAccountType = SelectedAccountType.ID;
                                pExistingRecord.iDirectDepositDistributuionType = iDirectDepositDistributuionType;
                                pExistingRecord.nAmount = pAmount;
                                pExistingRecord.nPercentage = pPercentage;
                            }
                        }
                        // The list view is pushed with the same collection that was just updated.
                        _navigation.PushAsync(new DirectDepositListView(_directDepositList));
                    }
                });
                _initialLoadComplete = false;
            }
            catch (Exception ex)
            {
                this.DisplayError(AppResources.UnexpectedErrorMsg);
                this.PostError(ex);
            }
        }

        /// <summary>
        /// The amount rules, including App.minDDAmount, apply only for the Amount distribution (id
        /// 1). The routing number is validated every time.
        /// </summary>
        private Boolean ValidateForm()
        {
            // For Remainder or Percent, the amount counts as valid whatever its text is.
            bool pIsAmountValid = (iDirectDepositDistributuionType == 1) ? _amountString.Validate() : true;
            bool pIsRoutingNumberValid = _cRoutingNumber.Validate();

            return pIsAmountValid && pIsRoutingNumberValid;
        }

        /// <summary>
        /// Prepares the page once: it builds the option lists, then either starts a blank record
        /// when pDirectDeposit is null or loads the given one.
        /// </summary>
        public async System.Threading.Tasks.Task LoadData(DirectDeposit pDirectDeposit)
        {
            try
            {
                if (!_initialLoadComplete)
                {
                    // Returns early, before anything is built, when _terminatePage is set.
                    if (_terminatePage) { return; }
                    iOptionGroup distList = new iOptionGroup();
                    // The ids 0 Remainder, 1 Amount and 2 Percent are the values that
                    // CheckFormValid, ValidateForm and the saved record use.
                    distList.Add(new iOption() { Id = 0, Label = AppResources.Remainder });
                    distList.Add(new iOption() { Id = 1, Label = AppResources.Amount });
                    distList.Add(new iOption() { Id = 2, Label = AppResources.Percent });
                    DistributionTypeList = distList;

                    List<PickerItem> pAccountTypes = new List<PickerItem>();
                    pAccountTypes.Add(new PickerItem { ID = 0, Description = AppResources.Checking });
                    pAccountTypes.Add(new PickerItem { ID = 1, Description = AppResources.Savings });
                    AccountTypeList = new ObservableCollection<PickerItem>(pAccountTypes);

                    this.IsBusy = true;
                    EnableNext = false;
                    // SelectedDirectDepost is a fresh DirectDeposit. Its sequence is what
                    // CheckFormValid checks against 0 to choose the new-record rules.
                    if (pDirectDeposit == null) // new DD
                    {
                        IsNewRecord = true;
                        this.SelectedAccountType = AccountTypeList[0];
                        SelectedDirectDepost = new DirectDeposit();
                    }
                    else
                    {
                        IsNewRecord = false;
                        // SelectedDirectDepost is set before the inputs below, because each of
                        // those setters runs CheckFormValid, which reads it.
                        SelectedDirectDepost = pDirectDeposit;
                        cRoutingNumber.Value = pDirectDeposit.cRoutingNumber;
                        cAccountNumber = pDirectDeposit.cAccountNumber;
                        // Mask 1 hides the account number. Mask 2 keeps the last four digits
                        // visible. Any other value shows it in full.
                        if (App.accountNumberMask == 1)
                        {
                            ShowAccountNumber = false;
                        }
                        else if (App.accountNumberMask == 2)
                        {
                            int pCount = cAccountNumber.Length;
                            if (pCount > 4)
                            {
                                // For example, "123456789" (length 9) keeps "6789" and is
                                // left-padded to "*****6789". Numbers of four characters or fewer
                                // are left unchanged.
                                cAccountNumber = cAccountNumber.Substring(pCount - 4).PadLeft(pCount, '*');
                            }
                            ShowAccountNumber = true;
                        }
                        else
                        {
                            ShowAccountNumber = true;
                        }
                        SelectedAccountType = AccountTypeList.SingleOrDefault(x => x.ID == pDirectDeposit.iAccountType);
                        if (pDirectDeposit.nAmount != 0)
                        {
                            // A zero amount leaves the "0.00" default in place. Otherwise it is
                            // shown with two decimals.
                            AmountString.Value = pDirectDeposit.nAmount.ToString("F2");
                        }
                        // The stored fraction is shown as a whole percent, so 0.25 becomes 25.
                        PercentString = (pDirectDeposit.nPercentage * 100).ToString();
                        iDirectDepositDistributuionType = pDirectDeposit.iDirectDepositDistributuionType;
                        // Marks the matching option as selected so that the view shows the saved
                        // distribution.
                        var preSelectedDistribution = DistributionTypeList.SingleOrDefault(x => x.Id == iDirectDepositDistributuionType);
                        if (preSelectedDistribution != null)
                        {
                            preSelectedDistribution.IsSelected = true;
                        }
                        // Runs once more now that every value is loaded. For an unchanged record
                        // this leaves Next disabled.
                        CheckFormValid();
                    }
                    _initialLoadComplete = true;
                    this.IsBusy = false;
                }
            }
            catch (Exception ex)
            {
                this.DisplayError(AppResources.UnexpectedErrorMsg);
                this.PostError(ex);
            }
        }

        /// <summary>
        /// Sets EnableNext from the current inputs. Failures are shown and reported instead of
        /// being thrown to the setter that called it.
        /// </summary>
        private void CheckFormValid()
        {
            try
            {
                // A routing number and an account number are required in every case.
                if (cRoutingNumber != null && !String.IsNullOrEmpty(cRoutingNumber.Value) &&
                   cAccountNumber != "" && cAccountNumber != null)
                {
                    // For a new record, Remainder is enough on its own, while Amount or Percent
                    // also needs a value above zero.
                    if (SelectedDirectDepost.iDirectDepositSeq == 0) // New Direct Deposit
                    {
                        if (iDirectDepositDistributuionType == 0)
                        {
                            EnableNext = true;
                        }
                        else if (iDirectDepositDistributuionType == 1 && !String.IsNullOrEmpty(AmountString.Value)
                                 && ParseDecimalOrZero(AmountString.Value) > 0)
                        {
                            EnableNext = true;
                        }
                        else if (iDirectDepositDistributuionType == 2 && PercentString != "" && ParseDecimalOrZero(PercentString) > 0)
                        {
                            EnableNext = true;
                        }
                        else
                        {
                            EnableNext = false;
                        }
                    }
                    else
                    { // existing DD
                        // For an existing record, a change of account type or distribution type
                        // enables Next, as long as the chosen distribution has a usable value.
                        if ((SelectedAccountType != null && SelectedDirectDepost.iAccountType != SelectedAccountType.ID) ||
                            (SelectedDirectDepost.iDirectDepositDistributuionType != iDirectDepositDistributuionType))
                        {
                            if (iDirectDepositDistributuionType == 0)
                            {
                                EnableNext = true;
                            }
                            else if (iDirectDepositDistributuionType == 1 && !String.IsNullOrEmpty(AmountString.Value)
                                     && ParseDecimalOrZero(AmountString.Value) > 0)
                            {
                                EnableNext = true;
                            }
                            else if (iDirectDepositDistributuionType == 2 && PercentString != "" && ParseDecimalOrZero(PercentString) > 0)
                            {
                                EnableNext = true;
                            }
                            else
                            {
                                EnableNext = false;
                            }
                        }
                        else if (iDirectDepositDistributuionType == 1 && !String.IsNullOrEmpty(AmountString.Value) &&
                                 SelectedDirectDepost.nAmount != ParseDecimalOrZero(AmountString.Value))
                        {
                            // If the types are unchanged, an Amount record is enabled only when
                            // the entered amount differs from the stored nAmount.
                            EnableNext = true;
                        }
                        else if (iDirectDepositDistributuionType == 2 && PercentString != "" &&
                                 ParseDecimalOrZero(PercentString) > 0 &&
                                 SelectedDirectDepost.nPercentage * 100 != ParseDecimalOrZero(PercentString))
                        {
                            // Percent compares the stored fraction times 100 with the entry. For
                            // example, stored 0.25 and entered "30" gives 25 != 30, which enables
                            // Next.
                            EnableNext = true;
                        }
                        else
                        {
                            // An edit that only touches the routing or account number does not
                            // enable Next by itself.
                            EnableNext = false;
                        }
                    }
                }
                else
                {
                    EnableNext = false;
                }
            }
            catch (Exception ex)
            {
                this.DisplayError(AppResources.UnexpectedErrorMsg);
                this.PostError(ex);
            }
        }
        /// <summary>
        /// Empty or non-numeric text gives 0, for example "" or "abc" both give 0.
        /// </summary>
        private static decimal ParseDecimalOrZero(string pValue)
        {
            decimal pResult;
            decimal.TryParse(pValue, out pResult);
            return pResult;
        }
        private void AddValidations()
        {
            // The minimum amount and its message both come from App.minDDAmount.
            _amountString.Validations.Add(new IsValidMinAmount<string>
                () { MinAmount = App.minDDAmount, ValidationMessage = $"Amount must be at least ${App.minDDAmount}" });

            // Routing number format checks are left to IsValidRoutingNumber, which is given no
            // settings here.
            _cRoutingNumber.Validations.Add(new IsValidRoutingNumber<string>()
            {
            });
        }
        #region Properties
        public DirectDeposit SelectedDirectDepost
        {
            get
            {
                return _selectedDirectDeposit;
            }
            set
            {
                _selectedDirectDeposit = value;
                OnPropertyChanged("SelectedDirectDepost");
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

        public ValidatableObject<string> cRoutingNumber
        {
            get
            {
                return _cRoutingNumber;
            }
            set
            {
                // A new ValidatableObject is a reference change. Edits to the existing object's
                // Value come back through its PropertyChangedCallback.
                if (_cRoutingNumber != value)
                {
                    _cRoutingNumber = value;
                    CheckFormValid();
                    OnPropertyChanged("cRoutingNumber");
                }
            }
        }

        public string cAccountNumber
        {
            get
            {
                return _cAccountNumber;
            }
            set
            {
                // Each guarded setter runs CheckFormValid before raising PropertyChanged, so
                // EnableNext is already current when bindings update.
                if (_cAccountNumber != value)
                {
                    _cAccountNumber = value;
                    CheckFormValid();
                    OnPropertyChanged("cAccountNumber");
                }
            }
        }

        public int iDirectDepositDistributuionType
        {
            get
            {
                return _iDirectDepositDistributuionType;
            }
            set
            {
                if (_iDirectDepositDistributuionType != value)
                {
                    _iDirectDepositDistributuionType = value;
                    CheckFormValid();
                    OnPropertyChanged("iDirectDepositDistributuionType");
                }
            }
        }

        public ValidatableObject<string> AmountString
        {
            get
            {
                return _amountString;
            }
            set
            {
                if (_amountString != value)
                {
                    _amountString = value;
                    CheckFormValid();
                    OnPropertyChanged("AmountString");
                }
            }
        }

        public string PercentString
        {
            get
            {
                return _percentString;
            }
            set
            {
                if (_percentString != value)
                {
                    _percentString = value;
                    CheckFormValid();
                    OnPropertyChanged("PercentString");
                }
            }
        }

        public iOptionGroup DistributionTypeList
        {
            get
            {
                return _distributionTypeList;
            }
            set
            {
                _distributionTypeList = value;
                OnPropertyChanged("DistributionTypeList");
            }
        }
        public ObservableCollection<PickerItem> AccountTypeList
        {
            get { return _accountTypeList; }
            set
            {
                _accountTypeList = value;
                OnPropertyChanged("AccountTypeList");
            }
        }

        public PickerItem SelectedAccountType
        {
            get
            {
                return _selectedAccountType;
            }
            set
            {
                // Changing the account type can enable Next for an existing record even when
                // nothing else changes.
                if (_selectedAccountType != value)
                {
                    _selectedAccountType = value;
                    CheckFormValid();
                    OnPropertyChanged("SelectedAccountType");
                }
            }
        }

        public bool EnableNext
        {
            get
            {
                return _enableNext;
            }
            set
            {
                // This setter has no equality guard and raises PropertyChanged on every assignment
                // that CheckFormValid makes.
                _enableNext = value;
                OnPropertyChanged("EnableNext");
            }
        }

        public bool IsNewRecord
        {
            get { return _isNewRecord; }
            set
            {
                _isNewRecord = value;
                OnPropertyChanged("IsNewRecord");
            }
        }

        public bool ShowAccountNumber
        {
            get { return _showAccountNumber; }
            set
            {
                _showAccountNumber = value;
                OnPropertyChanged("ShowAccountNumber");
            }
        }

        public string ErrorLabelMessage
        {
            get
            {
                return _errorLabelMessage;
            }
            set
            {
                _errorLabelMessage = value;
                OnPropertyChanged("ErrorLabelMessage");
            }
        }
        public bool ShowErrorMessage
        {
            get
            {
                return _showErrorMessage;
            }
            set
            {
                _showErrorMessage = value;
                OnPropertyChanged("ShowErrorMessage");
            }
        }

        /// <summary>
        /// Called by the view when a distribution option is picked. It goes through the property
        /// setter so that EnableNext is re-evaluated.
        /// </summary>
        public void UpdatedSelectedDistribution(int pSelectedDistribution)
        {
            iDirectDepositDistributuionType = pSelectedDistribution;
        }

        /// <summary>
        /// Pops the current page off the navigation stack.
        /// </summary>
        public ICommand OnTapCommand { get; protected set; }

        public ICommand CancelCommand { get; protected set; }

        public ICommand InformationCommand { get; protected set; }

        public ICommand NextCommand { get; protected set; }

        #endregion
    }
}
