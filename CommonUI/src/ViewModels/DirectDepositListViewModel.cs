/*
 * Drives a screen that lists a person's direct-deposit accounts and moves it between three states:
 * standard viewing, change-order mode and submit (preview) mode. Data comes in through LoadData,
 * which fetches accounts from App.Context or uses the empty flag, or through LoadPreviewData,
 * which takes a list and moves remainder accounts to the end. Both routes go through
 * InitializeListProperties, which sets per-row display flags, masks account numbers, alternates
 * row colours and computes which rows may move. Moves and deletes never edit the bound list in
 * place: they build a new collection, renumber it, recolour it, recompute move flags and then
 * assign it, so the binding refreshes. Submitting checks the distribution rules, sets
 * App.isDirectDepositPending and rebuilds the master-detail page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

using Xamarin.Forms;
using Xamarin.Forms.Internals;

using CommonUI.Controls;
using CommonUI.Views;

using FenteRio.Data;
using FenteRio.Data.Models.PaycheckModel;

using Resx = PortableResources.Resources;

namespace CommonUI.ViewModels
{
    /// <summary>
    /// The boolean and text properties below decide which buttons, banners and titles the bound
    /// view shows, so each state change sets several of them together.
    /// </summary>
    public class DirectDepositListViewModel : BaseViewModel
    {
        #region Properties

        /// <summary>
        /// Set around each navigation (add, edit, submit, cancel submit) so a second tap during one
        /// is ignored. In the async add and edit paths it is cleared only after PushAsync finishes.
        /// </summary>
        private bool MenuNavigationInProgress;
        private string _MenuTitle;

        /// <summary>
        /// Holds the ChangeOrder title in change-order mode and the PreviewAndSubmit title in
        /// submit mode. CancelChangeOrderCommand switches it back according to SubmitMode.
        /// </summary>
        public string MenuTitle
        {
            get { return _MenuTitle; }
            set
            {
                _MenuTitle = value;
                OnPropertyChanged("MenuTitle");
            }
        }
        /// <summary>
        /// A snapshot taken on entering change-order mode, which CancelChangeOrderCommand puts back
        /// as the live list. It stays null until ChangeOrderCommand has run with
        /// EnableChangeOrderButton true.
        /// </summary>
        public ObservableCollection<DirectDeposit> CopyOfDirectDepositList { get; set; }
        private ObservableCollection<DirectDeposit> _directDepositList;
        /// <summary>
        /// Reordering and deleting replace this whole collection instead of moving items inside it,
        /// so the property-changed notification here is what refreshes the view.
        /// </summary>
        public ObservableCollection<DirectDeposit> DirectDepositList
        { 
            get { return _directDepositList; }
            set
            {
                _directDepositList = value;
                OnPropertyChanged("DirectDepositList");
            }
        }
        private bool _isListEmpty;
        /// <summary>
        /// True when App.isDirectDepositEmpty is set or the loaded list has no items. SetMessages
        /// uses it to choose between the empty and the standard message.
        /// </summary>
        public bool IsListEmpty
        {
            get { return _isListEmpty; }
            set
            {
                _isListEmpty = value;
                OnPropertyChanged("IsListEmpty");
            }
        }
        private string _messageText;
        public string MessageText
        {
            get { return _messageText; }
            set
            {
                _messageText = value;
                OnPropertyChanged("MessageText");
            }
        }
        private bool _showMessage;
        public bool ShowMessage
        {
            get { return _showMessage; }
            set
            {
                _showMessage = value;
                OnPropertyChanged("ShowMessage");
            }
        }
        private string _warningText;
        public string WarningText
        {
            get { return _warningText; }
            set
            {
                _warningText = value;
                OnPropertyChanged("WarningText");
            }
        }
        private bool _showWarning;
        public bool ShowWarning
        {
            get { return _showWarning; }
            set
            {
                _showWarning = value;
                OnPropertyChanged("ShowWarning");
            }
        }
        private string _errorText;
        public string ErrorText
        {
            get { return _errorText; }
            set
            {
                _errorText = value;
                OnPropertyChanged("ErrorText");
            }
        }
        private bool _showError;
        public bool ShowError
        {
            get { return _showError; }
            set
            {
                _showError = value;
                OnPropertyChanged("ShowError");
            }
        }
        /// <summary>
        /// Set from App.isDirectDepositEditable when loading. SetSubmitMode sets it true regardless
        /// of that flag.
        /// </summary>
        private bool _allowEdit;
        public bool AllowEdit
        {
            get { return _allowEdit; }
            set
            {
                _allowEdit = value;
                OnPropertyChanged("AllowEdit");
            }
        }
        private bool _showAddAccountButton;
        public bool ShowAddAccountButton
        {
            get { return _showAddAccountButton; }
            set
            {
                _showAddAccountButton = value;
                OnPropertyChanged("ShowAddAccountButton");
            }
        }
        private bool _showAddButton;
        public bool ShowAddButton
        {
            get { return _showAddButton; }
            set
            {
                _showAddButton = value;
                OnPropertyChanged("ShowAddButton");
            }
        }
        /// <summary>
        /// True only while change-order mode is active. CancelChangeOrderCommand and SetSubmitMode
        /// clear it.
        /// </summary>
        private bool _allowChangeOrder;
        public bool AllowChangeOrder
        {
            get { return _allowChangeOrder; }
            set
            {
                _allowChangeOrder = value;
                OnPropertyChanged("AllowChangeOrder");
            }
        }
        private bool _showChangeOrderButton;
        public bool ShowChangeOrderButton
        {
            get { return _showChangeOrderButton; }
            set
            {
                _showChangeOrderButton = value;
                OnPropertyChanged("ShowChangeOrderButton");
            }
        }
        private bool _showCancelButton;
        public bool ShowCancelButton
        {
            get { return _showCancelButton; }
            set
            {
                _showCancelButton = value;
                OnPropertyChanged("ShowCancelButton");
            }
        }
        private bool _showNextButton;
        public bool ShowNextButton
        {
            get { return _showNextButton; }
            set
            {
                _showNextButton = value;
                OnPropertyChanged("ShowNextButton");
            }
        }
        /// <summary>
        /// Becomes true only after a move actually changes a row's position, so Next stays disabled
        /// until the order has changed. Cancel and SetSubmitMode reset it.
        /// </summary>
        private bool _nextButtonEnabled;
        public bool NextButtonEnabled
        {
            get { return _nextButtonEnabled; }
            set
            {
                _nextButtonEnabled = value;
                OnPropertyChanged("NextButtonEnabled");
            }
        }
        private bool _showInitialChangeOrderButton;
        /// <summary>
        /// InitializeListProperties sets this true once two or more non-remainder accounts exist.
        /// ChangeOrderCommand does nothing while it is false.
        /// </summary>
        public bool EnableChangeOrderButton
        {
            get { return _showInitialChangeOrderButton; }
            set
            {
                _showInitialChangeOrderButton = value;
                OnPropertyChanged("EnableChangeOrderButton");
            }
        }
        private bool _changeOrderMode;
        public bool ChangeOrderMode
        {
            get { return _changeOrderMode; }
            set
            {
                _changeOrderMode = value;
                OnPropertyChanged("ChangeOrderMode");
            }
        }
        private bool _submitMode;
        /// <summary>
        /// Set to true by SetSubmitMode, and nothing here sets it back. Titles, messages and
        /// warnings switch to their preview variants while it is set.
        /// </summary>
        public bool SubmitMode
        {
            get { return _submitMode; }
            set
            {
                _submitMode = value;
                OnPropertyChanged("SubmitMode");
            }
        }
        /// <summary>
        /// Starts true and is cleared only when App.accountNumberMask is 1. With an empty list the
        /// loop never runs, so the value is left unchanged.
        /// </summary>
        private bool _showAccountNumber = true;
        public bool ShowAccountNumber
        {
            get { return _showAccountNumber; }
            set
            {
                _showAccountNumber = value;
                OnPropertyChanged("ShowAccountNumber");
            }
        }
        private DateTime _effectiveDate;
        /// <summary>
        /// Set to DateTime.Today each time submit mode is entered.
        /// </summary>
        public DateTime EffectiveDate
        {
            get { return _effectiveDate; }
            set
            {
                _effectiveDate = value;
                OnPropertyChanged("EffectiveDate");
            }
        }

        /// <summary>
        /// All commands are created in the constructor. DeleteCommand only publishes a message, and
        /// the actual removal is done by the public DeleteDirectDeposit.
        /// </summary>
        public ICommand DeleteCommand { get; set; }
        public ICommand AddCommand { get; set; }
        public ICommand EditCommand { get; set; }
        public ICommand ChangeOrderCommand { get; set; }
        public ICommand CancelChangeOrderCommand { get; set; }
        public ICommand MoveAccountUpCommand { get; set; }
        public ICommand MoveAccountDownCommand { get; set; }
        public ICommand NextCommand { get; set; }
        public ICommand SubmitCommand { get; set; }
        public ICommand CancelSubmitAction { get; set; }

        #endregion

        #region Constructor

        public DirectDepositListViewModel(INavigation navigation)
        {
            // Any exception while building the commands is shown as the generic error and posted,
            // so the view model survives with some commands left null.
            try
            {
                _navigation = navigation;
                InitiateMenuCommands();
                IsMasterMode = false;

                DeleteCommand = new Command<DirectDeposit>(GetDeletePromptMessage);

                // Enters change-order mode: it hides Add and Change Order, shows Cancel and Next,
                // and clears the warning and error so only the reorder instructions remain.
                ChangeOrderCommand = new Command(() =>
                {
                    if (EnableChangeOrderButton)
                    {
                        ChangeOrderMode = true;

                        MenuTitle = Resx.AppResources.ChangeOrder;
                        MessageText = Resx.AppResources.DirectDepositChangeOrderMsg;
                        ShowMessage = true;

                        WarningText = "";
                        ShowWarning = false;

                        ErrorText = "";
                        ShowError = false;

                        // Recomputes the move arrows before they become visible, since
                        // AllowChangeOrder turns them on.
                        CheckCanMoveUpOrDown(DirectDepositList);

                        AllowChangeOrder = true;
                        ShowCancelButton = true;
                        ShowNextButton = true;

                        ShowAddButton = false;
                        ShowChangeOrderButton = false;

						// Moves rewrite iOrder, rowColor and the move flags on the live list's own
						// items. The snapshot therefore holds the Clone result of each item
						// instead of sharing references, so cancel can bring the earlier state
						// back.
						var copyDDList = DirectDepositList.Select(objEntity => (DirectDeposit)objEntity.Clone()).ToList();
						CopyOfDirectDepositList = new ObservableCollection<DirectDeposit>(copyDDList);
                    }

                });

                // Swaps a row with the one above it. The first row and remainder rows never move
                // up. Example: with [A(1), B(2), C(3)], moving B takes index 1, removes B and
                // inserts it at 0, giving [B, A, C]; SetOrder then numbers them 1, 2, 3.
                MoveAccountUpCommand = new Command<DirectDeposit>((dd) =>
                {
                    // The comparison with First() checks that it is the same object, so it only
                    // blocks the row actually sitting at the top.
                    if (dd != DirectDepositList.First() && !dd.lShowRemainder)
                    {
                        NextButtonEnabled = true;

                        var currentIndex = DirectDepositList.IndexOf(dd);
                        var newDds = new ObservableCollection<DirectDeposit>(DirectDepositList.ToList());
                        newDds.Remove(dd);
                        newDds.Insert(currentIndex - 1, dd);

                        SetOrder(newDds);
                        SetRowColor(newDds);
                        CheckCanMoveUpOrDown(newDds);

                        DirectDepositList = newDds;
                    }
                });

                // Swaps a row with the one below it. Because of short-circuit evaluation, the item
                // at currentIndex + 1 is read only when dd is not the last row, so the index stays
                // in range. A row is also never moved below a remainder row, which keeps the
                // remainder at the bottom.
                MoveAccountDownCommand = new Command<DirectDeposit>((dd) =>
                {
                    var currentIndex = DirectDepositList.IndexOf(dd);
                    if (dd != DirectDepositList.Last() && !DirectDepositList[currentIndex + 1].lShowRemainder)
                    {
                        NextButtonEnabled = true;

                        var newDds = new ObservableCollection<DirectDeposit>(DirectDepositList.ToList());
                        newDds.Remove(dd);
                        newDds.Insert(currentIndex + 1, dd);

                        SetOrder(newDds);
                        SetRowColor(newDds);
                        CheckCanMoveUpOrDown(newDds);

                        DirectDepositList = newDds;
                    }
                });

                // Leaves change-order mode without keeping the moves. The title and message go
                // back to their preview or standard variants according to SubmitMode.
                CancelChangeOrderCommand = new Command(() =>
                {
                    ChangeOrderMode = false;
                    NextButtonEnabled = false;

                    MenuTitle = SubmitMode ? Resx.AppResources.PreviewAndSubmit : Resx.AppResources.DirectDeposit;
                    MessageText = SubmitMode ? Resx.AppResources.DirectDepositPreviewMsg : Resx.AppResources.DirectDepositStandardMsg;
                    ShowMessage = true;

                    // Move flags are recomputed on the snapshot before it becomes the bound list,
                    // so its arrows match its own iOrder values.
                    CheckCanMoveUpOrDown(CopyOfDirectDepositList);

                    DirectDepositList = CopyOfDirectDepositList;

                    AllowChangeOrder = false;
                    ShowCancelButton = false;
                    ShowNextButton = false;

                    ShowAddButton = true;
                    ShowChangeOrderButton = true;

                    // Warnings were cleared on entering change-order mode, so they have to be
                    // recomputed for the restored state.
                    SetWarnings();

                });

                AddCommand = new Command(AddDirectDeposit);

                EditCommand = new Command<DirectDeposit>(EditDirectDeposit);

                // Accepts the new order by entering submit mode. SetWarnings must run after it
                // because the warnings it chooses depend on SubmitMode.
                NextCommand = new Command(() =>
                {
                    SetSubmitMode();
                    SetWarnings();
                });

                // Runs three independent checks, each of which can set ShowError. When more than
                // one check fails, the last ErrorText assigned is the one shown. Navigation
                // happens only if ShowError is false after the checks.
                SubmitCommand = new Command(() => {

                    if (DirectDepositList != null && DirectDepositList.Count > 0)
                    {
                        // With allowPartialCheck at 2 and no remainder account, every account's
                        // nPercentage is added up. Example: 0.4 and 0.5 sum to 0.9, which is below
                        // 1.0m, so the partial-check error is shown.
                        if (App.allowPartialCheck == 2 &&
                            DirectDepositList.Where(dd => dd.iDirectDepositDistributuionType == 0).Count() == 0) //no one account is set as remainder
                        {
                            if(DirectDepositList.Sum(dd => dd.nPercentage) < 1.0m)
                            {
                                ErrorText = Resx.AppResources.DirectDepositPartialCheckError;
                                ShowError = true;
                            }
                        }

                        // Only one account may take the remainder. Two accounts with distribution
                        // type 0 produce the multiple-remainder error.
                        if (DirectDepositList.Where(dd => dd.iDirectDepositDistributuionType == 0).Count() > 1)     //more than one account is set as remainder
                        {
                            ErrorText = Resx.AppResources.DirectDepositMultipleRemainderError;
                            ShowError = true;
                        }

                        if (CheckPercentDistribution())
                        {
                            ShowError = true;
                            ErrorText = Resx.AppResources.DirectDepositPercentDistributionError;
                        }
                    }

                    // Flags a pending change and rebuilds the detail page with a new list view.
                    // The guard flag is set and cleared around the synchronous page swap.
                    if (!MenuNavigationInProgress && !ShowError)
                    {
                        MenuNavigationInProgress = true;

                        App.isDirectDepositPending = true;

                        App.loginManager.SetMasterDetailPage(new NavigationPage(new DirectDepositListView(null)));

                        MenuNavigationInProgress = false;
                    }
                });

                // Leaves preview by rebuilding the list page without setting the pending flag, so
                // nothing from this preview is marked as submitted.
                CancelSubmitAction = new Command(() =>
                {
                    if(!MenuNavigationInProgress)
                    {
                        MenuNavigationInProgress = true;

                        App.loginManager.SetMasterDetailPage(new NavigationPage(new DirectDepositListView(null)));

                        MenuNavigationInProgress = false;
                    }
                });
            }
            catch (Exception ex)
            {
                DisplayError(Resx.AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Adds up nPercentage over percent-type accounts (type 2) and reports true when the sum
        /// exceeds 1.0m. Example: 0.6 + 0.5 = 1.1 gives true. An empty list sums to 0 and gives
        /// false.
        /// </summary>
        private bool CheckPercentDistribution()
        {
            return (DirectDepositList.Where(x => x.iDirectDepositDistributuionType == 2).Sum(x => x.nPercentage) > 1.0m);
        }

        /// <summary>
        /// Renumbers iOrder from the position in the collection, starting at 1. Example: three
        /// items get 1, 2, 3. An empty collection is left unchanged.
        /// </summary>
        private void SetOrder(ObservableCollection<DirectDeposit> ddList)
        {
            for (int i = 1; i <= ddList.Count; i++)
                ddList[i - 1].iOrder = i;
        }

        /// <summary>
        /// Alternates colours starting with white, because the empty starting value falls into the
        /// else branch. Example: rows 1, 2, 3 get #FFFFFF, #E1E1FE, #FFFFFF.
        /// </summary>
        private void SetRowColor(ObservableCollection<DirectDeposit> ddList)
        {
            string currentColor = "";

            ddList.ForEach(x =>
            {
                if (currentColor == "#FFFFFF")
                    currentColor = "#E1E1FE";
                else
                    currentColor = "#FFFFFF";

                x.rowColor = currentColor;
            });
        }

        /// <summary>
        /// Decides the arrows from iOrder, not from position, so callers run SetOrder first.
        /// Remainder rows never move. If any remainder row exists, the row numbered Count-1 also
        /// cannot move down. Example: [A(1), B(2), R(3)] gives A down only, B up only, and R
        /// neither.
        /// </summary>
        private void CheckCanMoveUpOrDown(ObservableCollection<DirectDeposit> ddList)
        {
            var lastAccountIsRemainder = ddList.LastOrDefault(x => x.lShowRemainder);
            // A single row can move neither way, even if it is not a remainder. An empty list
            // skips both branches, since ForEach over no items does nothing.
            if (ddList.Count == 1)
            {
                ddList.First().CanMoveUp = false;
                ddList.First().CanMoveDown = false;
            }
            else
            {
                ddList.ForEach(x =>
                {
                    if (x.lShowRemainder)
                    {
                        x.CanMoveUp = false;
                        x.CanMoveDown = false;
                        return;
                    }
                    if (x.iOrder == 1)
                    {
                        x.CanMoveUp = false;
                        x.CanMoveDown = true;
                    }
                    else if (x.iOrder == ddList.Count || (x.iOrder == ddList.Count - 1 && lastAccountIsRemainder != null))
                    {
                        x.CanMoveUp = true;
                        x.CanMoveDown = false;
                    }
                    else
                    {
                        x.CanMoveDown = true;
                        x.CanMoveUp = true;
                    }
                });
            }

        }

        /// <summary>
        /// Publishes the chosen item on MessagingCenter under the DeleteDirectDeposit key, with
        /// this view model as sender. No item is removed here.
        /// </summary>
        private void GetDeletePromptMessage(DirectDeposit selectedItem)
        {
            MessagingCenter.Send(this, "DeleteDirectDeposit", selectedItem);
        }

        /// <summary>
        /// Removes the item, then copies the remaining items into a new collection. That copy is
        /// renumbered, recoloured and given fresh move flags before it is assigned, so the binding
        /// refreshes. A delete also enters submit mode, making it a change that has to be
        /// submitted, and any earlier error is cleared.
        /// </summary>
        public void DeleteDirectDeposit(DirectDeposit selectedItem)
        {
            DirectDepositList.Remove(selectedItem);
            var newDds = new ObservableCollection<DirectDeposit>(DirectDepositList.ToList());

            SetOrder(newDds);
            SetRowColor(newDds);
            CheckCanMoveUpOrDown(newDds);

            DirectDepositList = newDds;

            if (!SubmitMode)
                SetSubmitMode();

            ErrorText = "";
            ShowError = false;

            SetWarnings();
        }

        /// <summary>
        /// async void, so exceptions from the push are not observed by a caller. The guard flag
        /// blocks a second add until the push completes.
        /// </summary>
        private async void AddDirectDeposit()
        {
            if (!MenuNavigationInProgress)
            {
                MenuNavigationInProgress = true;

                if(CheckMaximumAccountsAllowed())
                {
                    // The limit is formatted into the message so the user sees the configured
                    // maximum.
                    ErrorText = string.Format(Resx.AppResources.MaximumDirectDepositAccounts, App.maxDirectDepositAccounts);
                    ShowError = true;
                }
                else
                {
                    // A null item opens the edit page for a new account. The live list is passed
                    // along with it.
                    await _navigation.PushAsync(new DirectDepositEditView(null, DirectDepositList));
                }

                MenuNavigationInProgress = false;
            }
        }

        /// <summary>
        /// Uses &gt;=, so with a maximum of 3 and three accounts already listed, adding is refused.
        /// </summary>
        private bool CheckMaximumAccountsAllowed()
        {
            return DirectDepositList.Count >= App.maxDirectDepositAccounts;
        }

        /// <summary>
        /// Opens the edit page for the tapped account, again with the live list. The guard flag
        /// prevents opening two edit pages at once.
        /// </summary>
        private async void EditDirectDeposit(DirectDeposit selectedItem)
        {
            if (!MenuNavigationInProgress)
            {
                MenuNavigationInProgress = true;

                await _navigation.PushAsync(new DirectDepositEditView(selectedItem, DirectDepositList));

                MenuNavigationInProgress = false;
            }
        }

        /// <summary>
        /// Loads the list for the given employee sequence. When App.isDirectDepositEmpty is set, no
        /// fetch happens and the empty message is shown. A failed response shows the generic error
        /// and returns early, which skips messages, warnings and button setup.
        /// </summary>
        public async Task LoadData(int pEmployeeSeq)
        {
            try
            {
                // _terminatePage makes the load return before IsBusy is set.
                if (_terminatePage)
                    return;

                IsBusy = true;

                if (App.isDirectDepositEmpty)
                {
                    IsListEmpty = true;
                    MessageText = Resx.AppResources.DirectDepositEmptyMsg;
                    ShowMessage = true;
                }
                else
                {
                    var response = await App.Context.GetDirectDeposits(pEmployeeSeq);
                    if (response._errorCode == FenteRio.Data.Enumerations.ErrorCodes.Success)
                    {
                        ObservableCollection<DirectDeposit> ddList = response.DataList;
                        InitializeListProperties(ddList);
                    }
                    else
                    {
                        DisplayError(Resx.AppResources.UnexpectedErrorMsg);
                        IsBusy = false;
                        return;
                    }
                }

                // Runs after the list is set because SetMessages reads IsListEmpty, and
                // SetWarnings reads the list and the current mode.
                SetMessages();
                SetWarnings();
                ErrorText = "";
                ShowError = false;

                InitializeButtonVisibility();

                IsBusy = false;
            }
            catch (Exception ex)
            {
                IsBusy = false;
                DisplayError(Resx.AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// Builds the preview order: non-remainder accounts sorted by iOrder come first, followed
        /// by remainder accounts in their input order. Renumbering follows. Example: R(1), A(3),
        /// B(2) becomes B, A, R, numbered 1, 2, 3.
        /// </summary>
        public void LoadPreviewData(ObservableCollection<DirectDeposit> pDirectDepositList)
        {
            try
            {
                ObservableCollection<DirectDeposit> newDDList = new ObservableCollection<DirectDeposit>();

                IEnumerable<DirectDeposit> accounts = pDirectDepositList.Where(x => x.iDirectDepositDistributuionType != 0).OrderBy(x => x.iOrder);
                IEnumerable<DirectDeposit> remainderAccount = pDirectDepositList.Where(x => x.iDirectDepositDistributuionType == 0);

                foreach (DirectDeposit dd in accounts)
                    newDDList.Add(dd);
                
                foreach (DirectDeposit dd in remainderAccount)
                    newDDList.Add(dd);
                
                SetOrder(newDDList);
                InitializeListProperties(newDDList);
                // SetSubmitMode and SetMessages run after InitializeListProperties, so the preview
                // message replaces the standard one that it set.
                SetSubmitMode();
                SetMessages();
                SetWarnings();
                ErrorText = "";
                ShowError = false;
            }
            catch (Exception ex)
            {
                DisplayError(Resx.AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// Prepares each item for display in place. Account masking and the type strings are
        /// written into the items themselves, not into copies.
        /// </summary>
        private void InitializeListProperties(ObservableCollection<DirectDeposit> pDirectDepositList)
        {
            try
            {
                var currentColor = "";

                foreach (DirectDeposit dd in pDirectDepositList)
                {
                    if (App.accountNumberMask == 1)
                    {
                        ShowAccountNumber = false;
                    }
                    else if (App.accountNumberMask == 2)
                    {
                        // Mask mode 2 keeps the last four characters and fills the rest with
                        // asterisks. Example: "123456789" (length 9) becomes "*****6789". Numbers
                        // of four characters or fewer are left as they are.
                        int l = dd.cAccountNumber.Length;

                        if (l > 4)
                            dd.cAccountNumber = dd.cAccountNumber.Substring(l - 4).PadLeft(l, '*');

                        ShowAccountNumber = true;
                    }
                    else
                    {
                        ShowAccountNumber = true;
                    }

                    if (dd.iAccountType == 0)
                    {
                        dd.cAccountTypeString = Resx.AppResources.Checking;
                    }
                    else if (dd.iAccountType == 1)
                    {
                        dd.cAccountTypeString = Resx.AppResources.Savings;
                    }

                    // Exactly one of the amount, percent and remainder flags is set for types 1, 2
                    // and 0. Any other type leaves the flags as they were.
                    if (dd.iDirectDepositDistributuionType == 1)
                    {
                        dd.lShowAmount = true;
                        dd.lShowPercent = false;
                        dd.lShowRemainder = false;
                    }
                    else if (dd.iDirectDepositDistributuionType == 2)
                    {
                        dd.lShowAmount = false;
                        dd.lShowPercent = true;
                        dd.lShowRemainder = false;
                    }
                    else if (dd.iDirectDepositDistributuionType == 0)
                    {
                        dd.lShowAmount = false;
                        dd.lShowPercent = false;
                        dd.lShowRemainder = true;
                    }

                    // Uses the same alternating colours as SetRowColor, starting with white for
                    // the first row.
                    if (currentColor == "#FFFFFF")
                        currentColor = "#E1E1FE";
                    else
                        currentColor = "#FFFFFF";

                    dd.rowColor = currentColor;
                }

                // Wrapping the items in a new collection raises the property-changed event. The
                // move flags are then computed on that same collection.
                DirectDepositList = new ObservableCollection<DirectDeposit>(pDirectDepositList);
                CheckCanMoveUpOrDown(DirectDepositList);

                // At least two movable rows are needed for reordering to mean anything, so
                // remainder rows are not counted.
                if (DirectDepositList.Where(x => x.lShowRemainder == false).Count() >= 2)
                    EnableChangeOrderButton = true;

                if (DirectDepositList.Count == 0)
                {
                    IsListEmpty = true;
                    MessageText = Resx.AppResources.DirectDepositEmptyMsg;
                }
                else
                {
                    IsListEmpty = false;
                    MessageText = Resx.AppResources.DirectDepositStandardMsg;
                }
                ShowMessage = true;
            }
            catch (Exception ex)
            {
                DisplayError(Resx.AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// When editing is not allowed, only AllowEdit is cleared. The button flags keep whatever
        /// values they already had.
        /// </summary>
        private void InitializeButtonVisibility()
        {
            if (App.isDirectDepositEditable)
            {
                AllowEdit = true;
                if (App.isDirectDepositEmpty)
                {
                    ShowAddAccountButton = true;
                    ShowAddButton = false;
                    ShowChangeOrderButton = false;
                }
                else
                {
                    ShowAddAccountButton = false;
                    ShowAddButton = true;
                    ShowChangeOrderButton = true;
                }
            }
            else
            {
                AllowEdit = false;
            }
        }

        /// <summary>
        /// Puts the screen into preview: it turns change-order mode off and shows Add and Change
        /// Order again. EffectiveDate is set to today.
        /// </summary>
        private void SetSubmitMode()
        {
            AllowEdit = true;
            SubmitMode = true;
            EffectiveDate = DateTime.Today;

            ChangeOrderMode = false;
            NextButtonEnabled = false;

            MenuTitle = Resx.AppResources.PreviewAndSubmit;
            MessageText = Resx.AppResources.DirectDepositPreviewMsg;

            AllowChangeOrder = false;
            ShowCancelButton = false;
            ShowNextButton = false;

            ShowAddButton = true;
            ShowChangeOrderButton = true;
        }

        /// <summary>
        /// The message is chosen in this order: change-order mode first, then submit mode, then
        /// empty versus standard. ShowMessage is set in every case.
        /// </summary>
        private void SetMessages()
        {
            if (ChangeOrderMode)
                MessageText = Resx.AppResources.DirectDepositChangeOrderMsg;
            else 
            {
                if (!SubmitMode)
                    MessageText = IsListEmpty ? Resx.AppResources.DirectDepositEmptyMsg : Resx.AppResources.DirectDepositStandardMsg;
                else
                    MessageText = Resx.AppResources.DirectDepositPreviewMsg;
            }
                    ShowMessage = true;
        }

        /// <summary>
        /// Clears the warning first so that a stale warning never survives a mode change. No
        /// warning is shown in change-order mode. In standard mode the pending-change warning
        /// follows App.isDirectDepositPending.
        /// </summary>
        private void SetWarnings()
        {
            WarningText = "";
            ShowWarning = false;

            if (!ChangeOrderMode)
            {
                if (!SubmitMode)
                {
                    if (App.isDirectDepositPending)
                    {
                        WarningText = Resx.AppResources.DirectDepositPendingChangeMsg;
                        ShowWarning = true;
                    }
                }
                else if (DirectDepositList != null && DirectDepositList.Count > 0 && App.allowPartialCheck == 0)
                {
                    // In submit mode with allowPartialCheck at 0, a list with no remainder whose
                    // percentages sum below 1.0m gets only a warning. Example: 0.3 + 0.5 = 0.8
                    // warns. When allowPartialCheck is 2, the same case is a blocking error in
                    // SubmitCommand.
                    if (DirectDepositList.Where(dd => dd.iDirectDepositDistributuionType == 0).Count() == 0) //no one account is set as remainder
                    {
                        if (DirectDepositList.Sum(dd => dd.nPercentage) < 1.0m)
                        {
                            WarningText = Resx.AppResources.DirectDepositPartialCheckWarning;
                            ShowWarning = true;
                        }
                    }
                }
            }
        }
        #endregion
    }
}
