/*
 * Backs a screen where a manager reviews employee time entries for a chosen pay period and
 * approves them either day by day or as a whole timesheet. LoadData first builds the pay-period
 * picker through GetPayPeriod, then InitData fetches the detail rows for the current filter,
 * groups them by GroupByName, totals the hours and sets the Allow* flags and the display fields on
 * each row. Commands built in the constructor switch between a browse mode and a selection mode,
 * and the approval commands join the chosen rows into a comma-separated list of
 * "timesheetSeq:timeSeq" pairs for UpdateRecord. ApproveTimesheet instead approves the whole
 * timesheet after progressive, missing-punch, absence and unconfirmed-punch checks. The view is
 * driven through MessagingCenter messages sent with this view model as the sender.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using static CommonUI.Controls.RensaLio;
using CommonUI.Views;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models;
using FenteRio.Data.Models.EmployeeModel;
using FenteRio.Data.Models.FunctionKeyModel;
using FenteRio.Data.Models.PayPeriodModel;
using FenteRio.Data.Models.TimesheetModel;
using FenteRio.Data.Models.WebApiModel;
using FenteRio.DataAccess;
using FenteRio.DataAccess.Helpers;
using PortableResources.Resources;
using FenteRio.Data.Models.GroupModel;
using Xamarin.Forms;
using PayPeriod = FenteRio.Data.Models.PayPeriodModel.PayPeriod;

namespace CommonUI.ViewModels
{
    public class TimesheetDailyApprovalViewModel : BaseViewModel
    {
        /// <summary>
        /// Group filter values chosen on the filter screen. _filterViewModel_FilterClicked rebuilds
        /// this list and InitData passes it unchanged to the detail query. It stays null until the
        /// filter has been applied once, and InitData then passes null.
        /// </summary>
        public List<GroupValue> pGroupValueList;

        /// <summary>
        /// Stops FilterAction from running twice while the filter page is being prepared and
        /// pushed. It is set before the first await and cleared after the push or after its
        /// failure, so a second tap in that window returns at once.
        /// </summary>
        public bool FilterAlreadyClicked = false;
        public GroupFilterViewModel _filterViewModel;
        /// <summary>
        /// Set by InitData: true when the first name, the last name or any of the eight group texts
        /// on the filter view model is not an empty string.
        /// </summary>
        public bool FilterStatus;
        /// <summary>
        /// True only when the profile user's iApproveType is 2. When it is false,
        /// CheckApprovedDaily clears DailyApproval on every row and attaches no tap command, so the
        /// per-day approval buttons stay off.
        /// </summary>
        public bool DailyApprovalSetting = false;
        /// <summary>
        /// True while selection mode is on: SelectAction sets it and CancelState clears it. While
        /// it is true, the SelectedRecord setter toggles a row's check mark instead of opening the
        /// detail page.
        /// </summary>
        public bool DailyApprovalEnabled = false;
        /// <summary>
        /// Copied from the access user in InitData and CheckApprovedDaily. With progressive
        /// approval, a day can be approved only when its status is exactly one below ApprovalLevel.
        /// Without it, any status below the level qualifies. Example: at level 3, progressive mode
        /// accepts only status 2, while the other mode accepts 0, 1 and 2.
        /// </summary>
        public bool RequireProgressive = false;
        public int ApprovalLevel = 0;
        public bool Approvable = false;

        private bool _approveOrSubmit;
        /// <summary>
        /// Set to true by SelectAction and to false by CancelState. The setter raises a change
        /// notification so the view can switch between its browse and approve button sets.
        /// </summary>
        public bool ApproveOrSubmit
        {
            get { return _approveOrSubmit; }
            set
            {
                _approveOrSubmit = value;
                OnPropertyChanged("ApproveOrSubmit");
            }
        }

        private bool _allowSelect;
        /// <summary>
        /// Set to false in selection mode and whenever InitData finds nothing left to approve.
        /// CheckApprovedDaily shows the row checkboxes only while this is false.
        /// </summary>
        public bool AllowSelect
        {
            get { return _allowSelect; }
            set
            {
                _allowSelect = value;
                OnPropertyChanged("AllowSelect");
            }
        }

        /// <summary>
        /// Handler that CheckApprovedDaily attaches to each row's OnTapApprove when daily approval
        /// is configured. Its argument is the row's iTimeSeq. Without the user's timesheet-message
        /// setting, it sends "ConfirmOnTapped" to ask the view for a confirmation that leads to
        /// OnTappedConfirm. With the setting, it goes straight to UpdateRecord, which then opens
        /// the agreement screen.
        /// </summary>
        private async void OnTapped(object s)
        {

            bool TimesheetSummaryMessage = false;
            // With no access user the flag stays false, so the tap takes the confirmation path.
            if (App.Context.Access.User != null)
            {
                TimesheetSummaryMessage = App.Context.Access.User.lTimesheetMessage;
            }
            if (!TimesheetSummaryMessage)
            {
                MessagingCenter.Send<TimesheetDailyApprovalViewModel, object>(this, "ConfirmOnTapped", s);
            }
            else
            {
                // Finds the row by comparing the string form of each row's iTimeSeq with the
                // tapped value, then builds a single pair. Example: a row with iTimesheetSeq 40
                // and iTimeSeq 7 gives "40:7". First throws when no row has that iTimeSeq.
                string ApproveTimesheets = TimesheetList.First(t => t.iTimeSeq.ToString() == s.ToString()).iTimesheetSeq.ToString();
                string ApproveTimes = s.ToString();
                string Timesheets = ApproveTimesheets + ":" + ApproveTimes;
                await UpdateRecord(Timesheets);
            }
        }

        /// <summary>
        /// Leaves selection mode and restores the browse-mode flags, undoing what SelectAction set.
        /// It clears DailyApproval and checkbox visibility on each row but leaves IsChecked as it
        /// is, then asks the view to redraw.
        /// </summary>
        public void CancelState()
        {

            DailyApprovalEnabled = false;
            ApproveOrSubmit = false;
            AllowEdit = true;
            AllowSelect = true;
            AllowApprove = false;
            Approvable = false;
            ShowPicker = true;
            ShowSelect = false;
            foreach (TimesheetDetail item in TimesheetList)
            {
                item.DailyApproval = false;
                item.IsShowCheckBox = false;
            }

            // The rows were changed in place, so the view is told explicitly to redraw the list.
            MessagingCenter.Send<TimesheetDailyApprovalViewModel>(this, "RefreshListView");
        }

        /// <summary>
        /// Runs after the user confirms a per-day approval that OnTapped asked for. It builds the
        /// same single "timesheetSeq:timeSeq" pair and hands it to UpdateRecord. Any exception,
        /// including First finding no matching row, is shown through DisplayError and logged with
        /// PostError.
        /// </summary>
        public async void OnTappedConfirm(object s)
        {
            try
            {
                string ApproveTimesheets = TimesheetList.First(t => t.iTimeSeq.ToString() == s.ToString()).iTimesheetSeq.ToString();
                string ApproveTimes = s.ToString();
                string Timesheets = ApproveTimesheets + ":" + ApproveTimes;

                await UpdateRecord(Timesheets);
            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// Wires the filter view model and builds every command but loads no data itself; LoadData
        /// or a change of SelectedPayPeriod does the loading. pSelectedPeriod only seeds
        /// PayPeriodEnum on the pay-period object, whose dates are filled in later by UpdateRecord
        /// or ApproveTimesheet.
        /// </summary>
        public TimesheetDailyApprovalViewModel(INavigation navigation, int pIEMPSEQ, string pCEMPID, FenteRio.Data.Enumerations.PayPeriod pSelectedPeriod, FunctionKey pFunctionKeyObj)
        {
            try
            {
                CheckNetworkStatus();

                // Device.OnPlatform picks the value given for the running platform: true on iOS
                // and WinPhone, false on Android.
                isIOS = Device.OnPlatform<bool>(iOS: true, Android: false, WinPhone: true);
                _navigation = navigation;
                _filterViewModel = new GroupFilterViewModel(_navigation, FilterType.Timesheet);
                // When the user applies the filter, the handler copies the filter values into this
                // view model and reloads through LoadData.
                _filterViewModel.FilterClicked += _filterViewModel_FilterClicked;

                _IEMPSEQ = pIEMPSEQ;
                _CEMPID = pCEMPID;
                // _selectedPayPeriodObj is static, so creating a new instance replaces the object
                // that every instance of this view model reads.
                _selectedPayPeriodObj = new PayPeriod { PayPeriodEnum = pSelectedPeriod };
                _functionKeyObj = pFunctionKeyObj;
                pTimesheetViewModel = this;

                DailyApprovalSetting = false;
                // Approve type 2 turns on day-by-day approval for the whole screen.
                if (App.Context.Profile.User.iApproveType == 2)
                {
                    DailyApprovalSetting = true;
                }
                DailyApprovalEnabled = false;
                // Writes the backing field directly, so the AllowApprove setter's IsEmployee rule
                // and its change notification are skipped here. The getter still returns false for
                // employees.
                _allowApprove = !DailyApprovalSetting;

                // Builds the filter pickers the first time and then pushes the filter page.
                // Applying the filter there raises FilterClicked, which leads back to this view
                // model.
                FilterAction = new Command(async () =>
                {

                    if (FilterAlreadyClicked) { return; }
                    FilterAlreadyClicked = true;

                    try
                    {

                        // A null paycode list means the filter data has not been loaded yet. After
                        // InitData the first entry is selected, so an empty list throws here, and
                        // the catch below reports it.
                        if (_filterViewModel.PaycodePickerItemList == null)
                        {
                            await _filterViewModel.InitData();
                            _filterViewModel.SelectedPaycodePickerItem = _filterViewModel.PaycodePickerItemList[0];

                        }
                        // The status list is built only once. IDs 0 to 4 stand for All, Approved,
                        // Clean punch, Missing punch and Absent, and the first entry, All, is
                        // preselected and its text stored as PickerAll.
                        if (_filterViewModel.StatusPickerItemList == null)
                        {
                            List<PickerItem> NewList = new List<PickerItem>();
                            NewList.Add(new PickerItem() { ID = 0, Description = AppResources.All });
                            NewList.Add(new PickerItem() { ID = 1, Description = AppResources.Approved });
                            NewList.Add(new PickerItem() { ID = 2, Description = AppResources.CleanPunch });
                            NewList.Add(new PickerItem() { ID = 3, Description = AppResources.MissingPunch });
                            NewList.Add(new PickerItem() { ID = 4, Description = AppResources.Absent });

                            _filterViewModel.StatusPickerItemList = new ObservableCollection<PickerItem>(NewList);
                            _filterViewModel.SelectedStatusPickerItem = _filterViewModel.StatusPickerItemList[0];
                            _filterViewModel.PickerAll = _filterViewModel.StatusPickerItemList[0].Description;
                        }

                        await _navigation.PushAsync(new GroupFilterView(_filterViewModel)
                        {
                            Title = AppResources.FilterTimesheets
                        });

                    }
                    catch (Exception ex)
                    {
                        DisplayError(AppResources.UnexpectedErrorMsg);
                        PostError(ex);
                    }
                    // Cleared after both the normal path and the catch, so the filter button works
                    // again even when opening the filter page failed.
                    FilterAlreadyClicked = false;
                });

                // Asks the view, by message, to open the side menu.
                OnTapCommand = new Command(() =>
                {
                    MessagingCenter.Send<TimesheetDailyApprovalViewModel>(this, "Hamburger");
                });

                // Checks every row, whether or not its day can be approved, and asks the view to
                // redraw.
                SelectAllAction = new Command(async () =>
                {
                    foreach (TimesheetDetail item in TimesheetList)
                    {
                        item.IsChecked = true;
                    }
                    MessagingCenter.Send<TimesheetDailyApprovalViewModel>(this, "RefreshListView");
                });

                // Clears the check mark on every row and asks the view to redraw.
                DeselectAllAction = new Command(async () =>
                {
                    foreach (TimesheetDetail item in TimesheetList)
                    {
                        item.IsChecked = false;
                    }
                    MessagingCenter.Send<TimesheetDailyApprovalViewModel>(this, "RefreshListView");
                });

                // Marks every row as checked and submits all of them. Pairs are joined with commas
                // with no leading comma. Example: rows (40,7) and (40,8) give "40:7,40:8". An
                // empty list leaves the string empty, and UpdateRecord is then skipped.
                ApproveAllAction = new Command(async () =>
                {
                    IsBusy = true;
                    string Timesheets = "";
                    foreach (TimesheetDetail item in TimesheetList)
                    {
                        item.IsChecked = true;
                        if (Timesheets == "")
                        {
                            Timesheets = Timesheets + item.iTimesheetSeq.ToString() + ":" + item.iTimeSeq.ToString();
                        }
                        else
                        {
                            Timesheets = Timesheets + "," + item.iTimesheetSeq.ToString() + ":" + item.iTimeSeq.ToString();
                        }
                    }
                    if (!string.IsNullOrEmpty(Timesheets))
                    {
                        await UpdateRecord(Timesheets);
                    }
                    IsBusy = false;
                });

                // Submits only the rows whose IsChecked is true, in list order, using the same
                // comma-separated "timesheetSeq:timeSeq" format as ApproveAllAction.
                ApproveSelectedAction = new Command(async () =>
                {
                    IsBusy = true;
                    string Timesheets = "";
                    foreach (TimesheetDetail item in TimesheetList)
                    {
                        if (item.IsChecked == true)
                        {
                            if (Timesheets == "")
                            {
                                Timesheets = Timesheets + item.iTimesheetSeq.ToString() + ":" + item.iTimeSeq.ToString();
                            }
                            else
                            {
                                Timesheets = Timesheets + "," + item.iTimesheetSeq.ToString() + ":" + item.iTimeSeq.ToString();
                            }

                        }
                    }
                    // When nothing is checked, no request is sent and IsBusy is simply cleared.
                    if (Timesheets != "")
                    {
                        await UpdateRecord(Timesheets);
                    }
                    IsBusy = false;
                });

                CancelAction = new Command(() =>
                {

                    CancelState();
                });

                // Enters selection mode: it hides the period picker, shows the selection bar and
                // turns on approve while turning off edit and select.
                SelectAction = new Command(() =>
                {
                    DailyApprovalEnabled = true;
                    ApproveOrSubmit = true;
                    AllowEdit = false;
                    AllowSelect = false;
                    AllowApprove = true;
                    ShowPicker = false;
                    ShowSelect = true;

                    // Must come after AllowSelect is set to false, because CheckApprovedDaily
                    // shows the row checkboxes only while AllowSelect is false.
                    CheckApprovedDaily();
                    MessagingCenter.Send<TimesheetDailyApprovalViewModel>(this, "RefreshListView");
                });

                // Reloads the rows for pull-to-refresh. TimesheetViewRefreshPage clears
                // IsTimesheetViewRefresh one second after the reload.
                TimesheetViewRefresh = new Command(() =>
                {
                    TimesheetViewRefreshPage();
                });

                // With more than two pages on the stack, removes the page just below this one and
                // keeps this page shown. Example: a stack of three pages loses the middle one.
                // With two or fewer pages, CloseScreen is used instead.
                BackTap = new Command(() =>
                {
                    if (_navigation.NavigationStack.Count > 2)
                    {
                        Page aPage = _navigation.NavigationStack[_navigation.NavigationStack.Count - 2];
                        _navigation.RemovePage(aPage);
                    }
                    else
                    {
                        CloseScreen();
                    }
                });

            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// Name filters copied from the filter screen by _filterViewModel_FilterClicked; an empty
        /// string adds no name filter to the query.
        /// </summary>
        public string cFilterFirstName = "";
        public string cFilterLastName = "";
        public string cFilterGroup = "";
        /// <summary>
        /// The three pay-type flags start as true, so the query includes every pay type until the
        /// filter screen changes them.
        /// </summary>
        public bool lFilterPayType1 = true;
        public bool lFilterPayType2 = true;
        public bool lFilterPayType3 = true;

        /// <summary>
        /// Set by GetPayPeriod to the Code of the selected picker item, which is the pay-cycle
        /// description.
        /// </summary>
        public string cPayCycle = "";
        /// <summary>
        /// Folder prefix for image files on each platform: empty on iOS, "Drawable/" on Android and
        /// "Assets/" on WinPhone.
        /// </summary>
        public string ImagePath = Device.OnPlatform<string>(iOS: "", Android: "Drawable/", WinPhone: "Assets/");
        /// <summary>
        /// Pay-cycle descriptions that GetPayPeriod fetches; each one becomes a pair of Previous
        /// and Current picker items.
        /// </summary>
        public ObservableCollection<PayCycleDescription> PayCycleDesc = new ObservableCollection<PayCycleDescription>();

        /// <summary>
        /// Main load. It sets the clock-mode header, fetches the detail rows for the current filter
        /// and period, groups them, sets the Allow* flags from their approval state, totals the
        /// hours and fills each row's display fields. An error response leaves an empty list and
        /// returns early, which keeps the flags and totals from the previous load. Other exceptions
        /// are reported through DisplayError and PostError.
        /// </summary>
        public async Task InitData()
        {
            try
            {
                // In clock mode, a header shows the card number followed by the employee's name in
                // brackets. Example: card 1234 gives "1234 [name]", with the name order decided by
                // GetEmployeeNameDisplayString for the configured language.
                if (IsClock)
                {
                    IsShowTitle = true;
                    EmployeeInfo = await Tools.GetEmployeeByEmpSeq(App.Context, _IEMPSEQ);
                    int cardNo = EmployeeInfo.nCardNumber;
                    EmpFullName = cardNo.ToString() + " [" + FenteRio.DataAccess.Tools.GetEmployeeNameDisplayString(EmployeeInfo.cFirstName, EmployeeInfo.cLastName, App.Context.Settings.cLanguage) + "]";

                }
                else
                {
                    IsShowTitle = false;
                }

                if (_terminatePage)
                    return;

                // The non-short-circuit | evaluates all ten comparisons. Any text other than ""
                // makes FilterStatus true.
                if (_filterViewModel.FirstName != "" | _filterViewModel.LastName != "" | _filterViewModel.GroupText1 != "" | _filterViewModel.GroupText2 != "" | _filterViewModel.GroupText3 != "" | _filterViewModel.GroupText4 != "" | _filterViewModel.GroupText5 != "" | _filterViewModel.GroupText6 != "" | _filterViewModel.GroupText7 != "" | _filterViewModel.GroupText8 != "")
                {
                    FilterStatus = true;
                }
                else
                {
                    FilterStatus = false;
                }

                int _EmployeeSeq = App.Context.Profile.User.iSeq;
                int _FilterMode = 1;

                string _PayCycle = selectedPayCycleDesc;
                List<GroupValue> _Group = pGroupValueList;
                string _FilterFirstName = cFilterFirstName;
                string _FilterLastName = cFilterLastName;
                Boolean _lFilterPayType1 = lFilterPayType1;
                Boolean _lFilterPayType2 = lFilterPayType2;
                Boolean _lFilterPayType3 = lFilterPayType3;

                IsBusy = true;
                // The query is run for the signed-in user's sequence with filter mode 1, the
                // chosen groups and names, the three pay-type flags, the selected period enum and
                // the selected pay-cycle description.
                DataResponseList<TimesheetDetail> response = await App.Context.GetAllEmpTimesheetDetail<TimesheetDetail>(_EmployeeSeq, _FilterMode, _Group, this.selectedPeriodEnum, _PayCycle, _FilterFirstName, _FilterLastName, _lFilterPayType1, _lFilterPayType2, _lFilterPayType3);
                IsBusy = false;
                // On any error code the list becomes empty, the error is shown, and the method
                // returns before the flags, totals and grouping are updated.
                if (response._errorCode == ErrorCodes.Valid)
                {
                    TimesheetList = response.DataList;

                }
                else
                {
                    TimesheetList = new ObservableCollection<TimesheetDetail>();
                    DisplayError(response._errorCode);
                    return;
                }

                // Groups the rows by GroupByName in sorted order. LINQ runs this query only when
                // it is read at the ObservableCollection construction further down, so the grouped
                // rows already carry the display fields set in the loop below.
                filteredTimesheetList = from ts in TimesheetList.OrderBy(ts => ts.GroupByName)
                                        group ts by ts.GroupByName into EmployeeGroup
                                        select new Grouping<string, TimesheetDetail>(EmployeeGroup.Key, EmployeeGroup);


                // The first row's timesheet sequence becomes the current timesheet, or 0 when
                // there are no rows. A value of 0 makes ApproveTimesheet open a new timesheet.
                _timesheetSeq = (from a in TimesheetList select a.iTimesheetSeq).FirstOrDefault();
                // The employee identity is reset and then taken from the first row. With no rows
                // it stays 0 and "", which selects the final else branch below.
                _IEMPSEQ = 0;
                _CEMPID = "";

                if (TimesheetList.Count > 0)
                {
                    _IEMPSEQ = TimesheetList[0].iEmployeeSeq;
                    _CEMPID = TimesheetList[0].cEmployeeID;
                }

                // With no period picked and an employee known, the employee's pay periods are
                // fetched and null entries are dropped. An error response clears the list, shows
                // the error and ends the load.
                if (SelectedPayPeriod == null && _IEMPSEQ > 0)
                {
                    DataResponseList<PayPeriod> response2 = await App.Context.GetPayPeriods<PayPeriod>(_IEMPSEQ);

                    if (response2._errorCode == ErrorCodes.Valid)
                    {
                        _payPeriodObjList = response2.DataList.ToList();
                    }
                    else
                    {
                        _payPeriodObjList = new List<PayPeriod>();
                        DisplayError(response2._errorCode);
                        return;
                    }
                    _payPeriodObjList = _payPeriodObjList.Where(p => (p as PayPeriod) != null).ToList();

                    List<PickerItem> payPeriodList = new List<PickerItem>();
                    foreach (PayPeriod period in _payPeriodObjList)
                    {
                        if (period != null)
                        {
                            // A missing start or end date gives an empty part, so the label can
                            // read " - " followed by the other date.
                            string start = period.dStartDate == null ? "" : period.dStartDate.Value.ToString("MM/dd");
                            string end = period.dEndDate == null ? "" : period.dEndDate.Value.ToString("MM/dd");
                            string prevcurr = period.PayPeriodEnum == FenteRio.Data.Enumerations.PayPeriod.Prev ? AppResources.Previous : AppResources.Current;

                            payPeriodList.Add(new PickerItem { ID = (int)period.PayPeriodEnum, Description = start + " - " + end + " (" + prevcurr + ")" });
                        }
                    }

                    payPeriodList = payPeriodList.OrderBy(s => s.ID).ToList();

                }

                // The timesheet counts as fully handled unless at least one row has
                // nDailyTSApprovalStatus equal to 1. In that case approve, submit, edit and select
                // are all turned off and the status label is shown.
                if (TimesheetList.Count > 0)
                {

                    bool AllApproved = true;
                    foreach (TimesheetDetail ts in TimesheetList)
                    {
                        if (ts.nDailyTSApprovalStatus == 1)
                        {
                            AllApproved = false;
                            break;
                        }
                    }

                    if (AllApproved)
                    {
                        AllowApprove = false;
                        AllowSubmit = false;
                        AllowEdit = false;
                        ShowStatusLabel = true;
                        AllowSelect = false;

                    }
                    else
                    {
                        AllowSelect = true;
                        AllowApprove = true;
                        AllowSubmit = true;
                        ShowStatusLabel = false;

                        // The TCTimesheetView template is read-only, so editing stays off even
                        // while approval is possible.
                        if (_functionKeyObj.nTemplateType == (int)AppConstants.TemplateType.TCTimesheetView)
                        {
                            AllowEdit = false;
                        }
                        else
                        {
                            AllowEdit = true;
                        }

                        // Marks the rows that open an approvable day and attaches the per-day tap
                        // commands.
                        CheckApprovedDaily();
                    }

                }
                else if (_IEMPSEQ > 0)
                {

                    ObservableCollection<TimesheetSummary> SummaryList = new ObservableCollection<TimesheetSummary>();
                    DataResponseList<TimesheetSummary> response2 = await App.Context.GetTimesheetSummary<TimesheetSummary>(this.selectedPeriodEnum, "", _IEMPSEQ);
                    if (response2._errorCode == ErrorCodes.Valid)
                    {
                        SummaryList = response2.DataList;
                    }
                    else
                    {
                        DisplayError(response2._errorCode);
                        return;
                    }

                    if (SummaryList.Count > 0)
                    {
                        if (SummaryList[0].lApprovalStatus == true)
                        {
                            AllowApprove = false;
                            AllowSubmit = false;
                            AllowEdit = false;
                            ShowStatusLabel = true;

                        }
                        else
                        {
                            AllowSelect = true;
                            AllowApprove = true;
                            AllowSubmit = true;
                            ShowStatusLabel = false;

                            if (_functionKeyObj.nTemplateType == (int)AppConstants.TemplateType.TCTimesheetView)
                            {
                                AllowEdit = false;
                            }
                            else
                            {
                                AllowEdit = true;
                            }

                        }
                        _timesheetSeq = SummaryList[0].iTimesheetSeq;
                    }
                    else
                    {
                        AllowApprove = false;
                        AllowSubmit = false;
                        AllowEdit = false;
                        ShowStatusLabel = true;
                        AllowSelect = false;

                    }

                }
                else
                {
                    // No rows and no employee: nothing can be acted on, so every action is turned
                    // off and the status label is shown.
                    AllowApprove = false;
                    AllowSubmit = false;
                    AllowEdit = false;
                    ShowStatusLabel = true;
                    AllowSelect = false;

                }

                // Totals count only rows with iTimeSeq above 0, which leaves out the absence rows
                // that carry negative sequences. Example: one row with 8 work hours and 1.5 OT1
                // hours gives a total of 9.5, an OT total of 1.5 and a work total of 8.
                TotalHours = (from x in TimesheetList where x.iTimeSeq > 0 select x.nWorkHours + x.nOT1Hours + x.nOT2Hours + x.nOT3Hours + x.nOT4Hours + x.nOT5Hours).Sum();

                // Each of these two setters rebuilds ButtonShowOtLine from both values, so after
                // the second assignment the line holds the final work and OT totals.
                OTTotalHours = (from x in TimesheetList where x.iTimeSeq > 0 select x.nOT1Hours + x.nOT2Hours + x.nOT3Hours + x.nOT4Hours + x.nOT5Hours).Sum();
                WorkTotalHours = (from x in TimesheetList where x.iTimeSeq > 0 select x.nWorkHours).Sum();

                // ApprovalLevel and the progressive flag are read again here because the loop
                // below uses the same rules as CheckApprovedDaily.
                Approvable = true;
                ApprovalLevel = App.Context.Access.User.nApprovalLevel;
                RequireProgressive = false;
                if (App.Context.Access.User != null)
                {
                    RequireProgressive = App.Context.Access.User.lProgressiveApproval;
                }


                // Walks the rows in list order. The first row of each punch date within a group
                // can become a day-approval row. Rows get alternating colors, and amounts and
                // labels are formatted. tempSeq holds the date last checked for approval, and
                // tempSeqRow holds the date last used for coloring.
                string tempGroup = "";
                DateTime? tempSeq = null;
                DateTime? tempSeqRow = null;
                string tempColor = "";

                foreach (TimesheetDetail Ts in TimesheetList)
                {
                    Ts.DailyApproval = false;

                    // A new group restarts the date tracking. Example: dates D1, D1, D2 in one
                    // group check the first D1 row and the D2 row, while the second D1 row keeps
                    // DailyApproval false.
                    if (Ts.GroupByName != tempGroup)
                    {
                        if (RequireProgressive)
                        {
                            if (Ts.nDailyTSApprovalStatus == ApprovalLevel - 1)
                            {
                                Ts.DailyApproval = true;
                            }
                        }
                        else
                        {
                            if (Ts.nDailyTSApprovalStatus < ApprovalLevel)
                            {
                                Ts.DailyApproval = true;
                            }
                        }

                        tempSeq = Ts.dPunchDate;
                        tempGroup = Ts.GroupByName;
                    }
                    else
                    {
                        if (Ts.dPunchDate != tempSeq)
                        {

                            if (RequireProgressive)
                            {
                                if (Ts.nDailyTSApprovalStatus == ApprovalLevel - 1)
                                {
                                    Ts.DailyApproval = true;
                                }
                            }
                            else
                            {
                                if (Ts.nDailyTSApprovalStatus < ApprovalLevel)
                                {
                                    Ts.DailyApproval = true;
                                }
                            }
                            tempSeq = Ts.dPunchDate;
                        }
                    }

                    // The date is shown only on rows that start an approvable day, so each day's
                    // header appears once, beside its approval control.
                    if (Ts.DailyApproval == true)
                    {
                        Ts.showDate = true;
                    }
                    else
                    {
                        Ts.showDate = false;
                    }

                    // The color toggles whenever the date differs from the previous row, even
                    // across group boundaries. tempColor starts as "", so the first row gets
                    // "#FFFFFF" and the next date gets "#E1E1FE".
                    if (Ts.dPunchDate != tempSeqRow)
                    {
                        if (tempColor == "#FFFFFF")
                        {
                            tempColor = "#E1E1FE";
                        }
                        else
                        {
                            tempColor = "#FFFFFF";
                        }

                        tempSeqRow = Ts.dPunchDate;
                    }
                    Ts.rowColor = tempColor;


                    // Code type 1 rows show hours, formatted N2 with the hours suffix; for example
                    // 8 work plus 1.5 OT hours shows "9.50" and the suffix. Other rows show
                    // nPayAmount in the current culture's currency format.
                    if (Ts.nCodeType == 1)
                    {
                        Ts.cAmount = (Ts.nWorkHours + Ts.nOT1Hours + Ts.nOT2Hours + Ts.nOT3Hours + Ts.nOT4Hours + Ts.nOT5Hours).ToString("N2") + " " + AppResources.Hrs;
                    }
                    else
                    {
                        Ts.cAmount = Ts.nPayAmount.ToString("C2");
                    }

                    // A negative time sequence marks an absence row, and its paycode text is
                    // replaced with the Absent label.
                    if (Ts.iTimeSeq < 0)
                    {
                        Ts.cPaycode = AppResources.Absent;
                    }

                    // While a row is waiting for calculation, its amount is hidden and the pending
                    // marker is shown instead.
                    if (Ts.lPendingCalc)
                    {
                        Ts.cAmountShow = false;
                        Ts.PendingCalc = true;
                    }
                    else
                    {
                        Ts.cAmountShow = true;
                        Ts.PendingCalc = false;
                    }

                    // A row with an overtime exception gets its own OT total. The total button
                    // then switches to the regular/OT line, which replaces the text that the
                    // TotalHours setter wrote earlier.
                    if (Ts.lOvertimeException)
                    {
                        Ts.OTTotalHoursOnePunch = Ts.nOT1Hours + Ts.nOT2Hours + Ts.nOT3Hours + Ts.nOT4Hours + Ts.nOT5Hours;
                        TotalHoursButtonText = ButtonShowOtLine;
                    }
                }

                if (_showStatusLabel)
                {
                    StatusText = AppResources.TimesheetAllSubmittedMsg;
                }

                // Reading the deferred query here builds the groups from the rows as they now
                // stand, and the new collection raises its own change notification.
                TimesheetListGrouped = new ObservableCollection<Grouping<string, TimesheetDetail>>(filteredTimesheetList);

                MessagingCenter.Send<TimesheetDailyApprovalViewModel>(this, "RefreshListView");

                // Clock mode turns these actions off last, overriding whatever the branches above
                // set.
                if (IsClock)
                {
                    AllowApprove = false;
                    AllowSubmit = false;
                    AllowEdit = false;
                }
            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// Copies the filter screen's choices into this view model and reloads. Null names become
        /// "". Only group selections whose cGroupValue is not null are added, so unused group slots
        /// do not narrow the query.
        /// </summary>
        private void _filterViewModel_FilterClicked(object sender, EventArgs e)
        {
            try
            {
                pGroupValueList = new List<GroupValue>();
                cFilterFirstName = "";
                cFilterLastName = "";
                if (_filterViewModel.FirstName != null)
                {
                    cFilterFirstName = _filterViewModel.FirstName;
                }
                if (_filterViewModel.LastName != null)
                {
                    cFilterLastName = _filterViewModel.LastName;
                }

                if (_filterViewModel.SelectedGroupItem1.cGroupValue != null)
                {
                    pGroupValueList.Add(_filterViewModel.SelectedGroupItem1);
                }
                if (_filterViewModel.SelectedGroupItem2.cGroupValue != null)
                {
                    pGroupValueList.Add(_filterViewModel.SelectedGroupItem2);
                }
                if (_filterViewModel.SelectedGroupItem3.cGroupValue != null)
                {
                    pGroupValueList.Add(_filterViewModel.SelectedGroupItem3);
                }
                if (_filterViewModel.SelectedGroupItem4.cGroupValue != null)
                {
                    pGroupValueList.Add(_filterViewModel.SelectedGroupItem4);
                }
                if (_filterViewModel.SelectedGroupItem5.cGroupValue != null)
                {
                    pGroupValueList.Add(_filterViewModel.SelectedGroupItem5);
                }
                if (_filterViewModel.SelectedGroupItem6.cGroupValue != null)
                {
                    pGroupValueList.Add(_filterViewModel.SelectedGroupItem6);
                }
                if (_filterViewModel.SelectedGroupItem7.cGroupValue != null)
                {
                    pGroupValueList.Add(_filterViewModel.SelectedGroupItem7);
                }
                if (_filterViewModel.SelectedGroupItem8.cGroupValue != null)
                {
                    pGroupValueList.Add(_filterViewModel.SelectedGroupItem8);
                }

                lFilterPayType1 = _filterViewModel.PayType1.IsSelected;
                lFilterPayType2 = _filterViewModel.PayType2.IsSelected;
                lFilterPayType3 = _filterViewModel.PayType3.IsSelected;

                // LoadData is async void, so the reload continues after this handler returns, and
                // its errors are not caught here.
                LoadData();

            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// Reloads the picker and then the rows. GetPayPeriod builds the picker only while
        /// PayPeriodList is null. On the first run it assigns SelectedPayPeriod, whose setter
        /// starts a nested LoadData that skips the picker and goes straight to InitData.
        /// </summary>
        public async void LoadData()
        {
            IsBusy = true;
            await GetPayPeriod();
            await InitData();
            IsBusy = false;

            // After a picker change, which sets EntryFromMenu to false, and while actions are
            // still open, the view is told to leave selection mode.
            if (!App.EntryFromMenu && !ShowStatusLabel)
            {
                MessagingCenter.Send<TimesheetDailyApprovalViewModel>(this, "CancelState");
            }
        }

        private TimesheetDetail _selectedRecord;
        /// <summary>
        /// The list's selected-item binding. A null value, such as a cleared selection, is ignored.
        /// In selection mode, the setter toggles IsChecked on rows matching both iTimeSeq and
        /// iTimesheetSeq. Otherwise it opens the detail page for the row.
        /// </summary>
        public TimesheetDetail SelectedRecord
        {
            get
            {
                return _selectedRecord;
            }

            set
            {
                try
                {
                    if (value != null)
                    {
                        _selectedRecord = value;
                        if (DailyApprovalEnabled)
                        {
                            foreach (TimesheetDetail ts in _timesheetList)
                            {
                                if ((ts.iTimeSeq == _selectedRecord.iTimeSeq) && (ts.iTimesheetSeq == _selectedRecord.iTimesheetSeq))
                                {
                                    ts.IsChecked = !ts.IsChecked;
                                }
                            }
                            MessagingCenter.Send<TimesheetDailyApprovalViewModel>(this, "RefreshListView");

                        }
                        else
                        {
                            NavigateToTimesheetDetail(_selectedRecord);
                        }
                    }
                }
                catch (Exception ex)
                {
                    DisplayError(AppResources.UnexpectedErrorMsg);
                    PostError(ex);
                }
            }

        }

        /// <summary>
        /// Sends a list of "timesheetSeq:timeSeq" pairs for day approval. With the user's
        /// timesheet-message setting on, it opens the agreement screen with the list instead of
        /// posting it. Otherwise it posts the list, counts successes and failures, reloads, and
        /// sends "CancelState" and then "DailyApproval" with a summary message.
        /// </summary>
        private async Task UpdateRecord(string Timesheets)
        {
            try
            {
                bool TimesheetSummaryMessage = false;
                if (App.Context.Access.User != null)
                {
                    TimesheetSummaryMessage = App.Context.Access.User.lTimesheetMessage;
                }

                if (TimesheetSummaryMessage == true)
                {
                    string Title = "";
                    // The agreement page takes its title from the top page only when that page is
                    // a TimesheetView; otherwise the title is empty.
                    Page Tpage = _navigation.NavigationStack[_navigation.NavigationStack.Count - 1];
                    if (Tpage.GetType() == typeof(TimesheetView))
                    {
                        Title = Tpage.Title;
                    }

                    // Reads the first row's employee, so an empty TimesheetList throws here and
                    // the catch reports it. The first returned period is used when its enum
                    // matches the selected one, and the second otherwise. An error response keeps
                    // the current shared period object.
                    var response3 = await App.Context.GetPayPeriods<PayPeriod>(TimesheetList[0].iEmployeeSeq);
                    if (response3._errorCode == ErrorCodes.Valid)
                    {
                        List<PayPeriod> payPeriodObjList = response3.DataList.ToList();

                        if (this.selectedPeriodEnum == ((PayPeriod)payPeriodObjList[0]).PayPeriodEnum)
                        {
                            _selectedPayPeriodObj = payPeriodObjList[0];
                        }
                        else
                        {
                            _selectedPayPeriodObj = payPeriodObjList[1];
                        }
                    }

                    TimesheetAgreementViewModel pTimesheetAgreementViewModel = new TimesheetAgreementViewModel(_navigation, TimesheetList, _selectedPayPeriodObj, _timesheetSeq, _IEMPSEQ, "", Timesheets);
                    await _navigation.PushAsync(new TimesheetAgreementView(pTimesheetAgreementViewModel)
                    {
                        Title = Title
                    });
                }
                else
                {
                    int success = 0;
                    int failed = 0;
                    string msg2Show = "";

                    // The pair list is the only data argument; the other string arguments are
                    // passed empty, and CheckNetworkConnection supplies the connection state.
                    var response2 = await App.Context.DailyApproveSubmitTimesheets("", "", CheckNetworkConnection(), "", Timesheets);

                    if (response2._errorCode == ErrorCodes.Valid)
                    {
                        foreach (PostResponseObject item in response2.DataList)
                        {
                            if (item.Success)
                                success++;
                            else
                                failed++;
                        }

                        // Builds the summary from the counts. Example: 3 successes and no failures
                        // give "3 " plus the success text. 2 successes and 1 failure give both
                        // parts joined by " - ". No results at all give the no-record text.
                        if (success == 0)
                        {
                            if (failed == 0)
                                msg2Show = AppResources.NoRecordUpdated;
                            else
                                msg2Show = failed + " " + AppResources.ApprovalFailed;
                        }
                        else
                        {
                            if (failed == 0)
                                msg2Show = success + " " + AppResources.Success;
                            else
                                msg2Show = success + " " + AppResources.Success + " - " + failed + " " + AppResources.ApprovalFailed;
                        }
                        IsBusy = true;
                        // Reloads before the messages so the view redraws with the new statuses.
                        // An error response from the post skips the reload and every message.
                        await InitData();
                        IsBusy = false;

                        MessagingCenter.Send<TimesheetDailyApprovalViewModel>(this, "CancelState");
                        MessagingCenter.Send<TimesheetDailyApprovalViewModel, string>(this, "DailyApproval", msg2Show);
                    }

                }
            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }

        }

        /// <summary>
        /// Marks the rows whose day can be approved, using the same group and date walk and level
        /// rules as InitData, but without touching showDate or colors. When daily approval is not
        /// configured, DailyApproval is cleared on every row. Approvable rows lose their check
        /// mark. Each row gets a fresh OnTapped command whenever DailyApprovalSetting is true.
        /// </summary>
        public void CheckApprovedDaily()
        {
            try
            {
                Approvable = true;
                ApprovalLevel = App.Context.Access.User.nApprovalLevel;
                RequireProgressive = false;
                if (App.Context.Access.User != null)
                {
                    RequireProgressive = App.Context.Access.User.lProgressiveApproval;
                }

                DateTime? tempSeq = null;
                string tempGroup = "";
                foreach (TimesheetDetail Ts in _timesheetList)
                {
                    // Checkboxes are turned on only while AllowSelect is false, which is the case
                    // in selection mode. This method never hides them; CancelState does that.
                    if (!AllowSelect)
                    {
                        Ts.IsShowCheckBox = true;
                    }
                    Ts.DailyApproval = false;
                    if (Ts.GroupByName != tempGroup)
                    {
                        if (RequireProgressive)
                        {
                            if (Ts.nDailyTSApprovalStatus == ApprovalLevel - 1)
                            {
                                Ts.DailyApproval = true;
                            }
                        }
                        else
                        {
                            if (Ts.nDailyTSApprovalStatus < ApprovalLevel)
                            {
                                Ts.DailyApproval = true;
                            }
                        }

                        tempSeq = Ts.dPunchDate;
                        tempGroup = Ts.GroupByName;
                    }
                    else
                    {
                        if (Ts.dPunchDate != tempSeq)
                        {

                            if (RequireProgressive)
                            {
                                if (Ts.nDailyTSApprovalStatus == ApprovalLevel - 1)
                                {
                                    Ts.DailyApproval = true;
                                }
                            }
                            else
                            {
                                if (Ts.nDailyTSApprovalStatus < ApprovalLevel)
                                {
                                    Ts.DailyApproval = true;
                                }
                            }

                            tempSeq = Ts.dPunchDate;
                        }
                    }

                    if (!DailyApprovalSetting)
                    {
                        Ts.DailyApproval = false;
                    }

                    // Approvable day rows start unchecked each time this runs, so entering
                    // selection mode clears their earlier check marks.
                    if (Ts.DailyApproval == true)
                    {
                        Ts.IsChecked = false;
                    }

                    if (DailyApprovalSetting)
                    {
                        Ts.OnTapApprove = new Command(OnTapped);
                    }
                }

            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// Opens the detail page for a tapped row. The period dates come from the shared pay-period
        /// object and fall back to today when missing. A real entry, with iTimeSeq above 0, opens
        /// that entry for the row's employee. Any other row opens a new entry, with sequence 0, for
        /// the loaded employee, and only when editing is allowed.
        /// </summary>
        private async void NavigateToTimesheetDetail(TimesheetDetail pSelectedRecord)
        {
            try
            {
                string Title = "";
                Page Tpage = _navigation.NavigationStack[_navigation.NavigationStack.Count - 1];
                // The title is carried over only from the timesheet list page or the daily
                // approval page; under any other page it stays empty.
                if (Tpage.GetType() == typeof(TimesheetView) || Tpage.GetType() == typeof(TimesheetDailyApprovalView))
                {
                    Title = Tpage.Title;
                }

                DateTime startDate = DateTime.Today;
                DateTime endDate = DateTime.Today;
                _selectedPayPeriodObj.PayPeriodEnum = this.selectedPeriodEnum;

                if (_selectedPayPeriodObj != null)
                {
                    startDate = _selectedPayPeriodObj.dStartDate == null ? DateTime.Today : _selectedPayPeriodObj.dStartDate.Value;
                    endDate = _selectedPayPeriodObj.dEndDate == null ? DateTime.Today : _selectedPayPeriodObj.dEndDate.Value;
                }

                if (pSelectedRecord.iTimeSeq > 0)
                {
                    IsBusy = true;
                    var payPeriods = await Tools.GetEmployeePayPeriodByEmpSeq(App.Context, pSelectedRecord.iEmployeeSeq);
                    await _navigation.PushAsync(new EmployeeTimesheetDetailView(pSelectedRecord.iTimeSeq, pSelectedRecord.iEmployeeSeq, pSelectedRecord.cEmployeeID, startDate, endDate, this.selectedPeriodEnum, payPeriods, _functionKeyObj)
                    {
                        Title = Title
                    });
                    IsBusy = false;
                }
                else if (_allowEdit)
                {
                    IsBusy = true;
                    var payPeriods = await Tools.GetEmployeePayPeriodByEmpSeq(App.Context, _IEMPSEQ);
                    await _navigation.PushAsync(new EmployeeTimesheetDetailView(0, _IEMPSEQ, _CEMPID, startDate, endDate, this.selectedPeriodEnum, payPeriods, _functionKeyObj)
                    {
                        Title = Title
                    });
                    IsBusy = false;
                }

                // Clears the stored selection so that tapping the same row again counts as a new
                // selection.
                _selectedRecord = null;
            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }


        }

        /// <summary>
        /// Approves the whole timesheet. The checks run in a fixed order: progressive level,
        /// missing punches, absences and unconfirmed punches. The first one that fails is sent as
        /// "ApproveCheckFailed" with its message, and nothing is approved. When all pass, the
        /// method either opens the agreement screen or opens the timesheet if needed and approves
        /// it directly.
        /// </summary>
        public async void ApproveTimesheet()
        {
            try
            {
                if (_terminatePage)
                    return;

                bool RequireProgressive = false;
                if (App.Context.Access.User != null)
                {
                    RequireProgressive = App.Context.Access.User.lProgressiveApproval;
                }

                //Check Progressive Approval
                bool ProgressivePassed = true;
                string ProgressiveMsg = "";
                int currentStatus = 0;
                int nabcount = 0;
                ObservableCollection<TimesheetSummary> SummaryList = new ObservableCollection<TimesheetSummary>();
                // The summary's first row supplies the absence-exception count that the absence
                // check uses below.
                var response2 = await App.Context.GetTimesheetSummary<TimesheetSummary>(this.selectedPeriodEnum, "", _IEMPSEQ);
                if (response2._errorCode == ErrorCodes.Valid)
                {
                    SummaryList = response2.DataList;
                    nabcount = SummaryList[0].nAbsenceException;
                }
                else
                {
                    DisplayError(response2._errorCode);
                    return;
                }


                // The current status comes from the first detail row, or from the summary when
                // there are no rows, and must be exactly one below the user's approval level.
                // Example: status 1 passes at level 2, while status 0 fails. The failure message
                // names Open, Submit or Payroll in quotes, and any other status gives an empty
                // name.
                if (RequireProgressive)
                {
                    if (TimesheetList.Count > 0)
                    {
                        currentStatus = TimesheetList[0].nApprovalStatus;
                    }
                    else if (SummaryList.Count > 0)
                    {
                        currentStatus = SummaryList[0].nApprovalStatus;
                    }

                    int approvalLevel = 0;
                    if (App.Context.Access.User != null)
                    {
                        approvalLevel = App.Context.Access.User.nApprovalLevel;
                    }

                    if (currentStatus + 1 != approvalLevel)
                    {
                        ProgressivePassed = false;
                        ProgressiveMsg = AppResources.TimesheetApprovalProgressiveMsg;
                        string currStatusStr = "";
                        switch (currentStatus)
                        {
                            case (int)AppConstants.TimesheetStatus.Open:
                                currStatusStr = currStatusStr + "'" + AppResources.Open + "'";
                                break;
                            case (int)AppConstants.TimesheetStatus.Submit:
                                currStatusStr = currStatusStr + "'" + AppResources.Submit + "'";
                                break;
                            case (int)AppConstants.TimesheetStatus.Payroll:
                                currStatusStr = currStatusStr + "'" + AppResources.Payroll + "'";
                                break;
                        }
                        ProgressiveMsg = string.Format(AppResources.Culture, ProgressiveMsg, currStatusStr);
                    }
                }

                //Check Missing Punch
                bool MissingPunchPassed = false;
                // True means the user may not approve with missing punches, so the count below is
                // enforced.
                if (App.Context.Access.User != null)
                {
                    MissingPunchPassed = !App.Context.Access.User.lAllowApproveWithMissingPunch;
                }
                bool missingPunchCheckPassed = true;
                string missingPunchCheckMsg = "";
                int missingPunchCount;
                if (MissingPunchPassed)
                {
                    // Counts the rows that lack either an in punch or an out punch; any count
                    // above zero blocks approval and goes into the message.
                    missingPunchCount = (from t in TimesheetList where t.lMissingInPunch == true || t.lMissingOutPunch == true select t).Count();
                    if (missingPunchCount > 0)
                    {
                        missingPunchCheckPassed = false;
                        missingPunchCheckMsg = AppResources.TimesheetApprovalMissingPunchMsg;
                        missingPunchCheckMsg = string.Format(AppResources.Culture, missingPunchCheckMsg, missingPunchCount.ToString());
                    }
                }


                // True means the user may not approve with absences, so a positive absence count
                // from the summary blocks approval.
                bool AbsentPunchPassed = false;
                if (App.Context.Access.User != null)
                {
                    AbsentPunchPassed = !App.Context.Access.User.lAllowApproveWithAbsent;
                }
                bool AbsentPunchCheckPassed = true;
                string AbsentPunchCheckMsg = "";

                if (AbsentPunchPassed && nabcount > 0)
                {
                    AbsentPunchCheckPassed = false;
                    AbsentPunchCheckMsg = AppResources.TimesheetApprovalAbsentMsg;
                    AbsentPunchCheckMsg = string.Format(AppResources.Culture, AbsentPunchCheckMsg, nabcount.ToString());
                }

                // Any positive count of unconfirmed punch exceptions from the base helper blocks
                // approval, but only after the three checks above have passed.
                int OutPunchCount = GetUnconfirmedPunchExceptionCount(TimesheetList.ToList(), true);

                string TscClockMsg;

                if (!ProgressivePassed)
                {
                    MessagingCenter.Send<TimesheetDailyApprovalViewModel, string>(this, "ApproveCheckFailed", ProgressiveMsg);
                }
                else if (!missingPunchCheckPassed)
                {
                    MessagingCenter.Send<TimesheetDailyApprovalViewModel, string>(this, "ApproveCheckFailed", missingPunchCheckMsg);
                }
                else if (!AbsentPunchCheckPassed)
                {
                    MessagingCenter.Send<TimesheetDailyApprovalViewModel, string>(this, "ApproveCheckFailed", AbsentPunchCheckMsg);

                }
                else if (OutPunchCount > 0)
                {
                    TscClockMsg = string.Format(AppResources.Culture, AppResources.TimesheetApprovalUnconfirmPunchMsg, OutPunchCount.ToString());
                    MessagingCenter.Send<TimesheetDailyApprovalViewModel, string>(this, "ApproveCheckFailed", TscClockMsg);

                }
                else
                {

                    bool TimesheetSummaryMessage = false;
                    if (App.Context.Access.User != null)
                    {
                        TimesheetSummaryMessage = App.Context.Access.User.lTimesheetMessage;
                    }

                    // A timesheet not open yet is opened for the dates of the employee's period.
                    if (_timesheetSeq == 0)
                        _selectedPayPeriodObj = (await App.Context.GetPayPeriods<PayPeriod>(_IEMPSEQ)).DataList.First(p => p.PayPeriodEnum == this.selectedPeriodEnum);

                    // The agreement screen receives an empty pair list, which sets it apart from
                    // the day-approval call in UpdateRecord.
                    if (TimesheetSummaryMessage)
                    {

                        string Title = "";
                        Page Tpage = _navigation.NavigationStack[_navigation.NavigationStack.Count - 1];
                        if (Tpage.GetType() == typeof(TimesheetDailyApprovalView))
                        {
                            Title = Tpage.Title;
                        }


                        TimesheetAgreementViewModel pTimesheetAgreementViewModel = new TimesheetAgreementViewModel(_navigation, TimesheetList, _selectedPayPeriodObj, _timesheetSeq, _IEMPSEQ, "", "");
                        await _navigation.PushAsync(new TimesheetAgreementView(pTimesheetAgreementViewModel)
                        {
                            Title = Title
                        });

                    }
                    else
                    {
                        IsBusy = true;

                        // Every branch below reassigns nCounter, and it ends as the number of
                        // entries marked successful, or 0 on an error or a null list.
                        int nCounter = 1;
                        // With no timesheet yet, one is opened for the shared period's start and
                        // end dates, and the new sequence is approved next. Opening fails when
                        // either date is missing, and the catch reports it.
                        if (_timesheetSeq == 0)
                        {
                            var response = await App.Context.OpenTimesheet(_IEMPSEQ, _selectedPayPeriodObj.dStartDate.Value, _selectedPayPeriodObj.dEndDate.Value, CheckNetworkConnection());
                            if (response._errorCode == ErrorCodes.Valid)
                            {
                                _timesheetSeq = response.Data;
                            }
                            else
                            {
                                DisplayError(response._errorCode);
                                return;
                            }
                        }


                        var approveResponse = await App.Context.ApproveTimesheets(_timesheetSeq.ToString(), CheckNetworkConnection(), "");
                        if (approveResponse._errorCode == ErrorCodes.Valid)
                        {
                            if (approveResponse.DataList != null)
                            {
                                var resultMsg = approveResponse.DataList.Where(x => x.Success == true).ToList();

                                if (resultMsg != null)
                                {
                                    nCounter = resultMsg.Count;
                                }
                                else
                                {
                                    nCounter = 0;
                                }
                            }
                            else
                            {
                                nCounter = 0;
                            }
                        }
                        else
                        {
                            nCounter = 0;
                        }


                        IsBusy = false;

                        // On success, an unopened-timesheet page directly below this one is
                        // removed before closing, so that going back skips it. Then
                        // "ApproveSuccess" is sent.
                        if (nCounter > 0)
                        {
                            if (_navigation.NavigationStack.Count > 2)
                            {
                                Page aPage = _navigation.NavigationStack[_navigation.NavigationStack.Count - 2];
                                if (aPage.GetType() == typeof(TimesheetUnopenedView))
                                    _navigation.RemovePage(aPage);
                            }

                            CloseScreen();


                            MessagingCenter.Send<TimesheetDailyApprovalViewModel>(this, "ApproveSuccess");
                        }
                        else
                        {
                            MessagingCenter.Send<TimesheetDailyApprovalViewModel>(this, "ApproveError");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }

        }

        /// <summary>
        /// Sets the menu title that the view binds to.
        /// </summary>
        public void LoadTitle(string Title)
        {
            MenuTitle = Title;
        }

        #region BindableProperties

        /// <summary>
        /// Command properties have protected setters and raise no change notification, so the
        /// constructor assigns the ones in use before the view reads them.
        /// </summary>
        public ICommand FilterAction
        {
            get;
            protected set;
        }

        public ICommand TSItemSelected
        {
            get;
            protected set;
        }

        public ICommand ViewTimesheetHoursAction
        {
            get;
            protected set;
        }

        public ICommand ApproveAction
        {
            get;
            protected set;
        }

        public ICommand SubmitAction
        {
            get;
            protected set;
        }

        public ICommand AddPunchAction
        {
            get;
            protected set;
        }

        public ICommand TimesheetViewRefresh
        {
            get;
            protected set;
        }

        public ICommand BackTap
        {
            get;
            protected set;
        }

        public ICommand SelectAction
        {
            get;
            protected set;
        }

        public ICommand SelectAllAction
        {
            get;
            protected set;
        }

        public ICommand DeselectAllAction
        {
            get;
            protected set;
        }

        public ICommand CancelAction
        {
            get;
            protected set;
        }

        public ICommand SubmitDailyAction
        {
            get;
            protected set;
        }

        public ICommand ApproveAllAction
        {
            get;
            protected set;
        }

        public ICommand ApproveSelectedAction
        {
            get;
            protected set;
        }
        private ObservableCollection<TimesheetDetail> _timesheetList;
        /// <summary>
        /// InitData replaces the whole collection on each load. Changes to rows in place do not go
        /// through this setter, so those changes come with an explicit "RefreshListView" message.
        /// </summary>
        public ObservableCollection<TimesheetDetail> TimesheetList
        {
            get
            {
                return _timesheetList;
            }

            set
            {
                _timesheetList = value;

                OnPropertyChanged("TimesheetList");
            }
        }

        private decimal _TotalHours;
        /// <summary>
        /// The setter also rewrites the total button text with the N2 format. Example: 9.5 gives
        /// the total label followed by ": 9.50". InitData may later replace that text with the
        /// regular/OT line.
        /// </summary>
        public decimal TotalHours
        {
            get
            {
                return _TotalHours;
            }

            set
            {
                _TotalHours = value;
                TotalHoursButtonText = AppResources.TotalHours + ": " + _TotalHours.ToString("N2");
                OnPropertyChanged("TotalHours");
            }
        }

        private string _totalHoursButtonText;
        public string TotalHoursButtonText
        {
            get
            {
                return _totalHoursButtonText;
            }

            set
            {
                _totalHoursButtonText = value;
                OnPropertyChanged("TotalHoursButtonText");
            }
        }

        private decimal _WorkTotalHours;
        /// <summary>
        /// Example: 8 work hours and 1.5 OT hours give the RegOT label, then ": 8.00/1.50" and the
        /// hours suffix.
        /// </summary>
        public decimal WorkTotalHours
        {
            get
            {
                return _WorkTotalHours;
            }

            set
            {
                _WorkTotalHours = value;
                ButtonShowOtLine = AppResources.RegOT + ": " + WorkTotalHours.ToString("N2") + "/" + _OTTotalHours.ToString("N2") + " " + AppResources.Hrs;
            }
        }

        private decimal _OTTotalHours;
        public decimal OTTotalHours
        {
            get
            {
                return _OTTotalHours;
            }

            set
            {
                _OTTotalHours = value;
                ButtonShowOtLine = AppResources.RegOT + ": " + WorkTotalHours.ToString("N2") + "/" + _OTTotalHours.ToString("N2") + " " + AppResources.Hrs;
            }
        }

        private string _ButtonShowOtLine;
        /// <summary>
        /// Holds the regular/OT text that InitData copies into TotalHoursButtonText when a row has
        /// an overtime exception.
        /// </summary>
        public string ButtonShowOtLine
        {
            get
            {
                return _ButtonShowOtLine;
            }

            set
            {
                _ButtonShowOtLine = value;
            }
        }

        /// <summary>
        /// Set by the SelectedPayPeriod setter and by GetPayPeriod; both the detail query and the
        /// summary query use it.
        /// </summary>
        public FenteRio.Data.Enumerations.PayPeriod selectedPeriodEnum;
        public string selectedPayCycleDesc;
        /// <summary>
        /// Static, so every instance of this view model reads and writes the same pay-period
        /// object.
        /// </summary>
        private static PayPeriod _selectedPayPeriodObj;
        private List<PayPeriod> _payPeriodObjList;
        private ValidatedEmployee EmployeeInfo;
        private TimesheetDailyApprovalViewModel pTimesheetViewModel;
        private PickerItem _selectedPayPeriod;
        private int _IEMPSEQ;
        private string _CEMPID;
        /// <summary>
        /// 0 means no timesheet has been opened for the period yet, and ApproveTimesheet then opens
        /// one before approving.
        /// </summary>
        private int _timesheetSeq;

        /// <summary>
        /// Acts only when the value changes. It stores the item's index in the list, matched by
        /// both ID and Code, as App.nPeriodSession; IndexOf returns -1 when no item matches. A
        /// negative ID maps to Prev and any other ID to Curr. Example: ID -2 is the previous period
        /// of the second cycle. The setter then reloads through LoadData.
        /// </summary>
        public PickerItem SelectedPayPeriod
        {
            get
            {
                return _selectedPayPeriod;
            }

            set
            {
                if (_selectedPayPeriod != value)
                {
                    _selectedPayPeriod = value;
                    var pp = PayPeriodList.Where(x => x.ID == _selectedPayPeriod.ID && x.Code == _selectedPayPeriod.Code).FirstOrDefault();
                    // The stored index lets a later GetPayPeriod, including one on a new instance,
                    // restore this choice instead of the settings default.
                    App.nPeriodSession = PayPeriodList.IndexOf(pp);
                    int iSelectedPayPeriod = _selectedPayPeriod.ID;
                    selectedPeriodEnum = iSelectedPayPeriod < 0 ? FenteRio.Data.Enumerations.PayPeriod.Prev : FenteRio.Data.Enumerations.PayPeriod.Curr;
                    selectedPayCycleDesc = _selectedPayPeriod.Code;
                    App.EntryFromMenu = false;
                    LoadData();
                    OnPropertyChanged("SelectedPayPeriod");
                }
            }
        }



        public ObservableCollection<PickerItem> _payPeriodList;
        public ObservableCollection<PickerItem> PayPeriodList
        {
            get { return _payPeriodList; }
            set
            {
                _payPeriodList = value;
                OnPropertyChanged("PayPeriodList");
            }
        }

        private string _statusText;
        public string StatusText
        {
            get
            {
                return _statusText;
            }
            set
            {
                _statusText = value;
                OnPropertyChanged("StatusText");
            }
        }

        private bool _allowEdit;
        public bool AllowEdit
        {
            get
            {
                return _allowEdit;
            }
            set
            {
                _allowEdit = value;
                OnPropertyChanged("AllowEdit");
            }
        }

        private bool _allowApprove;
        /// <summary>
        /// Employees can never approve: both the getter and the setter force false whenever
        /// IsEmployee is true.
        /// </summary>
        public bool AllowApprove
        {
            get
            {
                if (IsEmployee)
                {
                    return false;
                }
                return _allowApprove;
            }
            set
            {
                if (IsEmployee)
                {
                    _allowApprove = false;
                }
                else
                {
                    _allowApprove = value;
                }
                OnPropertyChanged("AllowApprove");
            }
        }

        private bool _allowSubmit;
        /// <summary>
        /// Both the getter and the setter force false whenever IsUser is true, so such users never
        /// see submit enabled.
        /// </summary>
        public bool AllowSubmit
        {
            get
            {
                if (IsUser)
                {
                    return false;
                }
                return _allowSubmit;
            }
            set
            {
                if (IsUser)
                {
                    _allowSubmit = false;
                }
                else
                {
                    _allowSubmit = value;
                }
                OnPropertyChanged("AllowSubmit");
            }
        }

        private bool _showStatusLabel;
        public bool ShowStatusLabel
        {
            get
            {
                return _showStatusLabel;
            }
            set
            {
                _showStatusLabel = value;
                OnPropertyChanged("ShowStatusLabel");
            }
        }

        public bool _IsTimesheetViewRefresh = false;
        /// <summary>
        /// Bound to the view's refreshing state; TimesheetViewRefreshPage resets it to false after
        /// reloading.
        /// </summary>
        public bool IsTimesheetViewRefresh
        {
            get
            {
                return _IsTimesheetViewRefresh;
            }
            set
            {

                _IsTimesheetViewRefresh = value;
                OnPropertyChanged("IsTimesheetViewRefresh");
            }
        }
        /// <summary>
        /// The one-second delay keeps the refresh indicator visible briefly after the reload has
        /// finished.
        /// </summary>
        private async void TimesheetViewRefreshPage()
        {
            await InitData();
            await Task.Delay(1000);
            IsTimesheetViewRefresh = false;

        }


        /// <summary>
        /// Builds the period picker once, while PayPeriodList is null. Each pay-cycle description
        /// yields two items, Previous with ID -i and Current with ID +i, both with the description
        /// as Code. Example: two cycles give IDs -1, 1, -2 and 2. The method then selects the
        /// remembered item or the default one.
        /// </summary>
        private async Task GetPayPeriod()
        {
            try
            {
                if (PayPeriodList == null)
                {
                    // An error here is shown but the method goes on, using whatever descriptions
                    // PayCycleDesc already held.
                    DataResponseList<PayCycleDescription> response = await App.Context.GetPayCycleDescriptions<PayCycleDescription>();
                    if (response._errorCode == ErrorCodes.Valid)
                    {
                        PayCycleDesc = response.DataList;
                    }
                    else
                    {
                        DisplayError(response._errorCode);
                    }

                    ObservableCollection<PickerItem> payPeriodList = new ObservableCollection<PickerItem>();
                    int i = 1;
                    if (PayCycleDesc.Count() > 0)
                    {
                        foreach (var desc in PayCycleDesc)
                        {
                            payPeriodList.Add(new PickerItem()
                            {
                                ID = (i * -1),
                                Description = "[" + AppResources.Previous_Pay_Period + "] - " + desc.cDescription,
                                Code = desc.cDescription
                            });
                            payPeriodList.Add(new PickerItem()
                            {
                                ID = i,
                                Description = "[" + AppResources.Current_Pay_Period + "] - " + desc.cDescription,
                                Code = desc.cDescription
                            });
                            i++;
                        }
                    }
                    else
                    {
                        // A second request is made when the first one returned no descriptions.
                        DataResponseList<PayCycleDescription> response2 = await App.Context.GetPayCycleDescriptions<PayCycleDescription>();
                        if (response2._errorCode == ErrorCodes.Valid)
                        {
                            PayCycleDesc = response2.DataList;
                        }
                        else
                        {
                            DisplayError(response2._errorCode);
                        }

                        if (PayCycleDesc.Count() > 0)
                        {
                            foreach (var desc in PayCycleDesc)
                            {
                                payPeriodList.Add(new PickerItem()
                                {
                                    ID = (i * -1),
                                    Description = "[" + AppResources.Previous_Pay_Period + "] - " + desc.cDescription,
                                    Code = desc.cDescription
                                });
                                payPeriodList.Add(new PickerItem()
                                {
                                    ID = i,
                                    Description = "[" + AppResources.Current_Pay_Period + "] - " + desc.cDescription,
                                    Code = desc.cDescription
                                });
                                i++;
                            }
                        }
                        else
                        {
                            // When there are still no descriptions, two generic items with IDs -1
                            // and 1 and no Code are used.
                            payPeriodList.Add(new PickerItem() { ID = -1, Description = "[" + AppResources.Previous_Pay_Period + "]" });
                            payPeriodList.Add(new PickerItem() { ID = 1, Description = "[" + AppResources.Current_Pay_Period + "]" });
                        }
                    }




                    PayPeriodList = new ObservableCollection<PickerItem>(payPeriodList);
                    var defPeriodEnum = App.Context.Settings.nPayPeriodEnum;
                    var defPayCycle = App.Context.Settings.cPayCycleDescription;

                    int defIdx = 0;
                    int periodEnum = 0;

                    // Looks for the item whose Code is the default pay cycle and whose sign, 1 for
                    // Current and -1 for Previous, equals the settings value nPayPeriodEnum. When
                    // several items match, the last one wins, and with no match the first item is
                    // used. Example: with items [-1 Weekly, 1 Weekly] and a default of 1, the
                    // second item is chosen.
                    for (int x = 0; x < PayPeriodList.Count(); x++)
                    {
                        if (PayPeriodList[x].Code == defPayCycle && periodEnum == defPeriodEnum)
                        {
                            defIdx = x;
                        }

                        if (PayPeriodList[x].Code == defPayCycle)
                        {
                            if (PayPeriodList[x].ID > 0)
                            {
                                periodEnum = 1;
                            }
                            else
                            {
                                periodEnum = -1;
                            }

                            if (periodEnum == defPeriodEnum)
                            {
                                defIdx = x;
                            }

                        }
                    }


                    // -1 means no period has been chosen in this session, so the default is used
                    // and remembered. Otherwise the stored index is reused.
                    if (App.nPeriodSession == -1)
                    {
                        // Assigning the property runs its setter, which sets selectedPeriodEnum
                        // and the pay-cycle description and starts LoadData.
                        SelectedPayPeriod = PayPeriodList[defIdx];
                        App.nPeriodSession = defIdx;
                    }
                    else
                    {
                        SelectedPayPeriod = PayPeriodList[App.nPeriodSession];
                    }

                    cPayCycle = SelectedPayPeriod.Code;

                    // The enum is then recomputed from the ID's sign: underlying value 1 for a
                    // positive ID and 0 otherwise.
                    int temp = 0;
                    if (SelectedPayPeriod.ID > 0)
                    {
                        temp = 1;
                    }

                    this.selectedPeriodEnum = (FenteRio.Data.Enumerations.PayPeriod)Enum.ToObject(typeof(FenteRio.Data.Enumerations.PayPeriod), temp);

                }


            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }


        private bool _ShowSelect = false;
        /// <summary>
        /// Shown only in selection mode: SelectAction sets it and CancelState clears it.
        /// </summary>
        public bool ShowSelect
        {
            get
            {
                return _ShowSelect;
            }
            set
            {

                _ShowSelect = value;
                OnPropertyChanged("ShowSelect");
            }
        }

        private bool _ShowPicker = true;
        /// <summary>
        /// Visible in browse mode and hidden by SelectAction while rows are being selected.
        /// </summary>
        public bool ShowPicker
        {
            get
            {
                return _ShowPicker;
            }
            set
            {

                _ShowPicker = value;
                OnPropertyChanged("ShowPicker");
            }
        }


        private bool _IsShowTitle;
        /// <summary>
        /// True only in clock mode, where InitData also fills EmpFullName.
        /// </summary>
        public bool IsShowTitle
        {
            get { return _IsShowTitle; }
            set { _IsShowTitle = value; OnPropertyChanged("IsShowTitle"); }
        }

        private string _EmpFullName;
        public string EmpFullName
        {
            get { return _EmpFullName; }
            set { _EmpFullName = value; OnPropertyChanged("EmpFullName"); }
        }

        private string _MenuTitle;
        public string MenuTitle
        {
            get { return _MenuTitle; }
            set { _MenuTitle = value; OnPropertyChanged("MenuTitle"); }
        }

        /// <summary>
        /// The deferred grouping query that InitData builds; it is read when TimesheetListGrouped
        /// is created.
        /// </summary>
        public IEnumerable<Grouping<string, TimesheetDetail>> filteredTimesheetList;

        private ObservableCollection<Grouping<string, TimesheetDetail>> _TimesheetListGrouped;
        /// <summary>
        /// Grouped rows for the list view, rebuilt from filteredTimesheetList at the end of each
        /// successful InitData.
        /// </summary>
        public ObservableCollection<Grouping<string, TimesheetDetail>> TimesheetListGrouped
        {
            get
            {
                return _TimesheetListGrouped;
            }

            set
            {
                _TimesheetListGrouped = value;
                OnPropertyChanged("TimesheetListGrouped");
            }
        }

        private bool _isIOS;

        /// <summary>
        /// Set once in the constructor from the running platform.
        /// </summary>
        public bool isIOS
        {
            get { return _isIOS; }
            set
            {
                _isIOS = value;
                OnPropertyChanged("isIOS");
            }
        }

        public ICommand OnTapCommand
        {
            get;
            protected set;
        }

        #endregion


    }
}
