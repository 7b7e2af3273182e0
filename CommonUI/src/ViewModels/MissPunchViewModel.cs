/*
 * Backs two missing-punch screens with one view model, and each flow is wired by its own
 * constructor. In the employee flow, InitData loads pay periods and past timesheet rows that lack
 * an in or out punch. Editing a checked row opens a calendar page that shares _filterViewModel,
 * and that page's FilterClicked event adds a pending MissPunchDateTime and unchecks the row;
 * SubmitAction then posts every pending entry and reloads. In the approval flow, InitApproveData
 * fills ConfirmPunchList with copies of records that carry unconfirmed punches, and tap and
 * select-all commands flip per-row exception flags. ConfirmAction or UnConfirmAction then posts
 * the selected rows and refetches, while views follow property notifications and named
 * MessagingCenter messages.
 */
using static CommonUI.Controls.RensaLio;
using CommonUI.Views;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models.TimesheetModel;
using PortableResources.Resources;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using PayPeriod = FenteRio.Data.Models.PayPeriodModel.PayPeriod;
using PayPeriodType = FenteRio.Data.Enumerations.PayPeriod;

namespace CommonUI.ViewModels
{
    /// <summary>
    /// The first constructor assigns OnTapCommand, CancelAction, SubmitAction, MissPunchEditAction
    /// and RemoveMissPunchAction. The second assigns OnTapCommand, OnInTapCommand, OnOutTapCommand,
    /// ConfirmAction, UnConfirmAction, CloseAction, DashBoardToolBtnAction, SelectAllAction and
    /// UnSelectAllAction. Any command the chosen constructor does not assign stays null on that
    /// instance.
    /// </summary>
    public class MissPunchViewModel : BaseViewModel
    {
        #region <<< Variables >>>
        /// <summary>
        /// Employee sequence set by both constructors; it is sent with the submit entries and used
        /// for every pay period and timesheet fetch.
        /// </summary>
        private int _IEMPSEQ;
        /// <summary>
        /// Set only by the approval constructor.
        /// </summary>
        private int _IUSERSEQ;
        /// <summary>
        /// Set only by the employee constructor.
        /// </summary>
        private string _CEMPID;
        /// <summary>
        /// Pay periods fetched by InitData with null entries removed; the SelectedPayPeriod setter
        /// looks up _selectedPayPeriodObj here by the picker item's ID.
        /// </summary>
        private List<PayPeriod> _payPeriodObjList;
        /// <summary>
        /// Created only in the employee constructor and passed to every MissPunchCalendarView this
        /// model opens, so the page's chosen date, time, time sequence and pay code are read back
        /// from it in _filterViewModel_FilterClicked.
        /// </summary>
        private MissPunchCalendarViewModel _filterViewModel;
        /// <summary>
        /// Rows shown on the employee screen; the checked state of each row says whether it can
        /// still be edited.
        /// </summary>
        private ObservableCollection<TimesheetDetail> _timesheetList;
        /// <summary>
        /// Copies of the fetched records shown on the approval screen; their exception flags carry
        /// the user's selection.
        /// </summary>
        private ObservableCollection<TimesheetDetail> _ConfirmPunchList;
        /// <summary>
        /// Backing store for PayPeriodList; its items are ordered by ID, and InitData picks the
        /// selection by position in this list.
        /// </summary>
        public ObservableCollection<PickerItem> _payPeriodList;
        /// <summary>
        /// Null until InitData first picks a period. While it is null, InitData fetches pay periods
        /// and the setter does not trigger a reload.
        /// </summary>
        private PickerItem _selectedPayPeriod;
        private string _EmpFullName;
        private string _MenuTitle;
        private bool _isIOS;
        private bool _Page1;
        private bool _Page2;
        private bool _AllowReject;
        private string _PrevPageTitle;
        private string _EmployeeName;
        /// <summary>
        /// Chooses which records the approval list shows; see DashBoardToolBtnAction and
        /// InitApproveData for the two filters.
        /// </summary>
        private bool _IsDashBoardSelfSelected;
        /// <summary>
        /// IsSelectedAll and IsUnSelectedAll mirror the last bulk action; any single tap clears
        /// both.
        /// </summary>
        private bool _IsSelectedAll;
        private bool _IsUnSelectedAll;
        /// <summary>
        /// Pending punches the user has added but not yet submitted, in display order, each
        /// numbered by its Seq label.
        /// </summary>
        private ObservableCollection<MissPunchDateTime> _MissPunchDateTimeList;
        /// <summary>
        /// Backing field for the _unconfirmOrgList property.
        /// </summary>
        private List<TimesheetDetail> __unconfirmOrgList;
        /// <summary>
        /// Static, so it is shared by every instance. Each constructor overwrites it with the
        /// requested period, and the SelectedPayPeriod setter replaces it with the matching fetched
        /// period.
        /// </summary>
        private static PayPeriod _selectedPayPeriodObj = new PayPeriod();
        private bool _enableAcknowledgeMessage;
        /// <summary>
        /// Starts empty and keeps that value unless the acknowledgement feature is enabled for the
        /// employee.
        /// </summary>
        private string _acknowledgeMessage = "";

        #endregion

        #region --- Constructor ---
        /// <summary>
        /// Constructor of MissPunchViewModel (MissPunchView)
        /// </summary>
        public MissPunchViewModel(INavigation navigation, int pIEMPSEQ, string pCEMPID, PayPeriodType pSelectedPeriod, string pageMode)
        {
            // Any exception while wiring commands is reported through DisplayError and PostError
            // instead of being thrown from the constructor.
            try
            {
                CheckNetworkStatus();
                // Device.OnPlatform takes iOS, Android and Windows Phone values in that order, so
                // isIOS is true on iOS and Windows Phone and false on Android.
                isIOS = Device.OnPlatform(true, false, true);

                _navigation = navigation;
                _IEMPSEQ = pIEMPSEQ;
                _CEMPID = pCEMPID;
                // Only the enum is set here. InitApproveData reads this object, while the employee
                // flow fetches by the picker selection instead.
                _selectedPayPeriodObj = new PayPeriod { PayPeriodEnum = pSelectedPeriod };
                _filterViewModel = new MissPunchCalendarViewModel(_navigation);
                // The calendar page raises FilterClicked after the user chooses a date, time and
                // pay code; the handler turns that choice into a pending entry.
                _filterViewModel.FilterClicked += _filterViewModel_FilterClicked;

                // The null-conditional chain plus ?? false means a missing access record, employee
                // or flag leaves the message disabled.
                EnableAcknowledgeMessage = App.Context.Access?.Employee?.lEnableMissingPunchAcknowledgement ?? false;

                if (EnableAcknowledgeMessage)
                {
                    // Read only when the flag is on; a missing employee or message stores null
                    // here.
                    AcknowledgeMessage = App.Context.Access?.Employee?.cMissingPunchAcknowledgeMessage;
                }

                #region --- ON TAP ---
                // Broadcasts "Hamburger" with this model as sender; subscribers outside this class
                // handle opening the menu.
                OnTapCommand = new Command(() =>
                    MessagingCenter.Send(this, "Hamburger")
                );
                #endregion
                #region --- Cancel Action
                CancelAction = new Command(() =>
                {
                    CloseScreen();
                });
                #endregion
                #region --- Submit Action
                // Does nothing when there are no pending entries. Otherwise it converts each
                // pending entry into one insert request and posts them all in one call.
                SubmitAction = new Command(async () =>
                {
                    if (MissPunchDateTimeList != null && MissPunchDateTimeList.Count > 0)
                    {
                        List<UnconfirmedPunchObj> MissingPunchObjList = new List<UnconfirmedPunchObj>();
                        foreach (var Obj in MissPunchDateTimeList)
                        {
                            // Each request carries the punch both as a DateTime and as strings:
                            // the date as zero-padded month/day/year and the time on a 24-hour
                            // clock, so a punch at 3:05 PM gives TimeString "15:05:00".
                            MissingPunchObjList.Add(new UnconfirmedPunchObj
                            {
                                EmpSeq = _IEMPSEQ,
                                UnconfirmedPunchDate = Obj.PunchDateTime,
                                PayCode = Obj.PayCode,
                                DateString = Obj.PunchDateTime.ToString("MM/dd/yyyy"),
                                TimeString = Obj.PunchDateTime.ToString("HH:mm:ss")
                            });
                        }
                        // IsBusy stays true from here through the server call, the five-second
                        // wait and the reload below.
                        IsBusy = true;
                        var response = await App.Context.InsertUnconfirmedPunch(MissingPunchObjList);
                        // A non-OK error code counts as a failure of the whole batch; otherwise
                        // the per-entry Success flags decide.
                        if (response._errorCode == ErrorCodes.OK)
                        {
                            var result = response.DataList.Where(x => x.Success).ToList();
                            int resultCount = 0;
                            if (result != null)
                            {
                                resultCount = result.Count;
                            }
                            else
                            {
                                resultCount = 0;
                            }
                            // Success is reported only when every submitted entry succeeded; for
                            // example, 3 entries sent with 2 successes sends SubmitFail.
                            if (resultCount == MissingPunchObjList.Count)
                            {
                                // Marks the time records as changed; LoadData clears this flag
                                // after its next reload.
                                App.Context.TimeRecordModified = true;
                                MessagingCenter.Send(this, "SubmitSuccess");
                            }
                            else
                            {
                                MessagingCenter.Send(this, "SubmitFail");
                            }
                        }
                        else
                        {
                            MessagingCenter.Send(this, "SubmitFail");
                        }
                        // The five-second wait runs after both success and failure, before the
                        // list is reloaded.
                        await Task.Delay(5000);
                        // InitData starts a new, empty pending list and refetches TimesheetList
                        // for the currently selected pay period.
                        await InitData(MissPunchDateTimeList);
                        // Leaves the pending list null afterwards; _filterViewModel_FilterClicked
                        // creates a new collection on the next addition.
                        MissPunchDateTimeList = null;
                        MessagingCenter.Send(this, "RefreshMissPunchMainList");

                        IsBusy = false;
                    }

                });
                #endregion
                #region --- Edit Miss Punch text click
                // Opens the calendar page for one timesheet row so the user can choose a punch for
                // that row's work date, time sequence and pay code.
                MissPunchEditAction = new Command<TimesheetDetail>(async (TimesheetDetail obj) =>
                {
                    // Only checked rows open the calendar. A row is unchecked while a pending
                    // entry exists for it, or when it was loaded with lPendingCalc set.
                    if (obj.IsChecked)
                    {
                        try
                        {
                            IsBusy = true;
                            // Yields briefly after raising IsBusy, before navigation starts.
                            await Task.Delay(30);
                            // The page shares _filterViewModel, so its result comes back through
                            // FilterClicked rather than as a return value.
                            await _navigation.PushAsync(
                                new MissPunchCalendarView(_filterViewModel, MenuTitle, obj.dWorkDate, obj.iTimeSeq, obj.nPayCode, obj.cPaycode)
                                {
                                    Title = AppResources.SelectDate
                                });
                            IsBusy = false;
                        }
                        catch (Exception ex)
                        {
                            DisplayError(AppResources.UnexpectedErrorMsg);
                            PostError(ex);
                        }
                    }
                });
                #endregion
                #region --- RemoveMissPunchAction ---
                // Reverses an addition: removes the pending entry and re-checks the timesheet row
                // it came from so that row can be edited again.
                RemoveMissPunchAction = new Command<MissPunchDateTime>(async (MissPunchDateTime obj) =>
                {
                    MissPunchDateTimeList.Remove(obj);

                    // Renumbers the remaining labels from 1; for example, removing the second of
                    // "1.", "2.", "3." leaves "1." and "2.".
                    for (int i = 0; i < MissPunchDateTimeList.Count; i++)
                    {
                        MissPunchDateTimeList[i].Seq = (i + 1).ToString() + ".";
                    }

                    // RefreshMissPunchList tells the view the pending list changed; the collection
                    // instance itself is not replaced here.
                    MessagingCenter.Send(this, "RefreshMissPunchList");

                    // Rebuilds every row as a new TimesheetDetail, copying each listed property
                    // and setting IsChecked true for the row whose iTimeSeq equals the removed
                    // entry's TimeSeq; the other rows keep their checked state.
                    var _TsList = new ObservableCollection<TimesheetDetail>();
                    foreach (TimesheetDetail item in TimesheetList)
                    {
                        _TsList.Add(new TimesheetDetail
                        {
                            AccessibleGroupList = item.AccessibleGroupList,
                            bUseXamarinForm = item.bUseXamarinForm,
                            cAmount = item.cAmount,
                            cAmountShow = item.cAmountShow,
                            cEmployeeFirstName = item.cEmployeeFirstName,
                            cEmployeeID = item.cEmployeeID,
                            cEmployeeLastName = item.cEmployeeLastName,
                            cExpCode = item.cExpCode,
                            CheckBox1 = item.CheckBox1,
                            cInExpression = item.cInExpression,
                            cInGPS = item.cInGPS,
                            cMoreInfo = item.cMoreInfo,
                            cNotes = item.cNotes,
                            cOutGPS = item.cOutGPS,
                            cPaycode = item.cPaycode,
                            cReasonCode = item.cReasonCode,
                            cUnauthorizedOT = item.cUnauthorizedOT,
                            DailyApproval = item.DailyApproval,
                            DailyApprovalWithCheck = item.DailyApprovalWithCheck,
                            dIn = item.dIn,
                            dOut = item.dOut,
                            dPayPeriodEnd = item.dPayPeriodEnd,
                            dPayPeriodStart = item.dPayPeriodStart,
                            dPunchDate = item.dPunchDate,
                            dWorkDate = item.dWorkDate,
                            GroupByName = item.GroupByName,
                            GroupValueList = item.GroupValueList,
                            iEmployeeSeq = item.iEmployeeSeq,
                            iNoteSeq = item.iNoteSeq,
                            InTimeSpan = item.InTimeSpan,
                            IsChecked = item.iTimeSeq == obj.TimeSeq ? true : item.IsChecked,
                            isEdit = item.isEdit,
                            IsShowCheckBox = item.IsShowCheckBox,
                            iTimeSeq = item.iTimeSeq,
                            iTimesheetSeq = item.iTimesheetSeq,
                            lApprovalStatus = item.lApprovalStatus,
                            lCalcOverride = item.lCalcOverride,
                            lEarlyOutException = item.lEarlyOutException,
                            lHasGPS = item.lHasGPS,
                            lMissingInPunch = item.lMissingInPunch,
                            lMissingOutPunch = item.lMissingOutPunch,
                            lOvertimeException = item.lOvertimeException,
                            lPendingCalc = item.lPendingCalc,
                            lTardyException = item.lTardyException,
                            nApprovalStatus = item.nApprovalStatus,
                            nCalculate = item.nCalculate,
                            nCodeType = item.nCodeType,
                            nCompOTTotalHours = item.nCompOTTotalHours,
                            nDailyHours = item.nDailyHours,
                            nDailyTotalHours = item.nDailyTotalHours,
                            nDailyTSApprovalStatus = item.nDailyTSApprovalStatus,
                            nPayCode = item.nPayCode,
                            PendingCalc = item.PendingCalc,
                            rowColor = item.rowColor,
                            showDate = item.showDate,
                            TimeRecordStatus = item.TimeRecordStatus,
                            lPCType = item.lPCType,
                            lCalculate = item.lCalculate
                        });
                    }
                    // Assigning null and then the new collection raises two PropertyChanged
                    // notifications, so bindings read the fresh list.
                    TimesheetList = null;
                    TimesheetList = _TsList;
                    MessagingCenter.Send(this, "RefreshMissPunchMainList");
                });
                #endregion
            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// Approval constructor: it takes the employee's full name for display, and its commands
        /// work on ConfirmPunchList rather than TimesheetList.
        /// </summary>
        public MissPunchViewModel(INavigation navigation, int pIUSERSEQ, int pIEMPSEQ, PayPeriodType pSelectedPeriod, string pageMode, string EmployeeFullName)
        {
            try
            {
                CheckNetworkStatus();
                isIOS = Device.OnPlatform(true, false, true);

                _navigation = navigation;
                _IUSERSEQ = pIUSERSEQ;
                _IEMPSEQ = pIEMPSEQ;
                EmployeeName = EmployeeFullName;
                // InitApproveData fetches by this period's enum.
                _selectedPayPeriodObj = new PayPeriod { PayPeriodEnum = pSelectedPeriod };

                #region --- ON TAP ---
                OnTapCommand = new Command(() =>
                    MessagingCenter.Send(this, "Hamburger")
                );
                #endregion
                #region --- ON IN TAP ---
                // Toggles the in-punch exception flag of the tapped row. The argument is cast to
                // TimesheetDetail, and a null argument is ignored.
                OnInTapCommand = new Command<object>((object obj) =>
                {
                    try
                    {
                        if (obj != null)
                        {
                            var selectedItem = (TimesheetDetail)obj;

                            // The match is by iTimeSeq, and only the first matching row is
                            // toggled; taps on rows not in ConfirmPunchList do nothing.
                            if (ConfirmPunchList
                                .Where(x => x.iTimeSeq == selectedItem.iTimeSeq)
                                .FirstOrDefault() != null)
                            {
                                // A single tap breaks any bulk selection state, so both select-all
                                // indicators are cleared.
                                IsSelectedAll = false;
                                IsUnSelectedAll = false;
                                // Flips the flag: false means the in punch is selected for the
                                // next confirm or unconfirm, and true means it is left out.
                                ConfirmPunchList
                                    .Where(x => x.iTimeSeq == selectedItem.iTimeSeq)
                                    .FirstOrDefault().lUnconfirmedInException = !ConfirmPunchList
                                        .Where(x => x.iTimeSeq == selectedItem.iTimeSeq)
                                        .FirstOrDefault().lUnconfirmedInException;
                                // The flag is changed in place on the existing object, so the view
                                // is told to refresh by message.
                                MessagingCenter.Send(this, "RefreshConfirmPunchList");
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        IsBusy = false;
                        DisplayError(AppResources.UnexpectedErrorMsg);
                        PostError(ex);
                    }
                });
                #endregion
                #region --- ON OUT TAP ---
                // Same as OnInTapCommand, but it toggles the out-punch exception flag of the
                // matching row.
                OnOutTapCommand = new Command<object>((object obj) =>
                {
                    try
                    {
                        if (obj != null)
                        {
                            var selectedItem = (TimesheetDetail)obj;

                            if (ConfirmPunchList
                                .Where(x => x.iTimeSeq == selectedItem.iTimeSeq)
                                .FirstOrDefault() != null)
                            {
                                IsSelectedAll = false;
                                IsUnSelectedAll = false;
                                ConfirmPunchList
                                    .Where(x => x.iTimeSeq == selectedItem.iTimeSeq)
                                    .FirstOrDefault().lUnconfirmedOutException = !ConfirmPunchList
                                        .Where(x => x.iTimeSeq == selectedItem.iTimeSeq)
                                        .FirstOrDefault().lUnconfirmedOutException;
                                MessagingCenter.Send(this, "RefreshConfirmPunchList");
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        IsBusy = false;
                        DisplayError(AppResources.UnexpectedErrorMsg);
                        PostError(ex);
                    }
                });
                #endregion
                #region --- Confirm Action ---
                // Posts a confirmation for every row that has at least one selected unconfirmed
                // punch. If nothing qualifies, it sends NoMissedPunchSelected instead of calling
                // the server.
                ConfirmAction = new Command<object>(async (object obj) =>
                {
                    try
                    {
                        if (ConfirmPunchList != null && ConfirmPunchList.Count > 0)
                        {
                            List<UnconfirmedPunch> updateList = new List<UnconfirmedPunch>();
                            foreach (TimesheetDetail item in this.ConfirmPunchList)
                            {
                                // A row qualifies when its in punch is unconfirmed and selected
                                // (exception false), or when its out punch is.
                                if ((item.lUnconfirmedInPunch && !item.lUnconfirmedInException)
                                    || (item.lUnconfirmedOutPunch && !item.lUnconfirmedOutException))
                                {
                                    // inConfirmed and outConfirmed are the negated exception
                                    // flags. For example, a row with an unconfirmed in punch
                                    // selected and no unconfirmed out punch sends inConfirmed
                                    // true, inUnconfirmPunch true, outConfirmed true and
                                    // outUnconfirmPunch false.
                                    updateList.Add(new UnconfirmedPunch
                                    {
                                        workdate = item.dWorkDate,
                                        timeSeq = item.iTimeSeq,
                                        inConfirmed = !item.lUnconfirmedInException,
                                        inUnconfirmPunch = item.lUnconfirmedInPunch,
                                        outConfirmed = !item.lUnconfirmedOutException,
                                        outUnconfirmPunch = item.lUnconfirmedOutPunch,
                                    });
                                }
                            }
                            if (updateList.Count > 0)
                            {
                                IsBusy = true;

                                // All rows are posted under the employee sequence of the first row
                                // in ConfirmPunchList.
                                var response = await App.Context.PostUnconfirmedPunchProcess(updateList, ConfirmPunchList[0].iEmployeeSeq);

                                if (response._errorCode == ErrorCodes.OK)
                                {
                                    // Any one successful row sends ConfirmPunchSuccess and reloads
                                    // through InitApproveData(false). When the call is OK but no
                                    // row succeeded, neither message is sent.
                                    var result = response.DataList.Where(x => x.Success).ToList();
                                    if (result != null && result.Count > 0)
                                    {
                                        MessagingCenter.Send(this, "ConfirmPunchSuccess");
                                        await InitApproveData(false);
                                    }
                                }
                                else
                                {
                                    // Sent only when the call itself returns a non-OK error code.
                                    MessagingCenter.Send(this, "ConfirmPunchFail");
                                }
                                IsBusy = false;
                            }
                            else
                            {
                                // Every row's punches are deselected, so the view is told there is
                                // nothing to post.
                                MessagingCenter.Send(this, "NoMissedPunchSelected");
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        IsBusy = false;
                        DisplayError(AppResources.UnexpectedErrorMsg);
                        PostError(ex);
                    }
                });
                #endregion
                #region --- Unconfirm Action ---
                // Uses the same row selection as ConfirmAction, but it passes the exception flags
                // unchanged, so a selected punch (exception false) is sent with its confirmed
                // value false.
                UnConfirmAction = new Command<object>(async (object obj) =>
                {
                    try
                    {
                        if (ConfirmPunchList != null && ConfirmPunchList.Count > 0)
                        {
                            List<UnconfirmedPunch> updateList = new List<UnconfirmedPunch>();
                            foreach (TimesheetDetail item in this.ConfirmPunchList)
                            {
                                if ((item.lUnconfirmedInPunch && !item.lUnconfirmedInException)
                                    || (item.lUnconfirmedOutPunch && !item.lUnconfirmedOutException))
                                {
                                    // Example: a selected unconfirmed out punch gives outConfirmed
                                    // false and outUnconfirmPunch true.
                                    updateList.Add(new UnconfirmedPunch
                                    {
                                        workdate = item.dWorkDate,
                                        timeSeq = item.iTimeSeq,
                                        inConfirmed = item.lUnconfirmedInException,
                                        inUnconfirmPunch = item.lUnconfirmedInPunch,
                                        outConfirmed = item.lUnconfirmedOutException,
                                        outUnconfirmPunch = item.lUnconfirmedOutPunch,
                                    });
                                }
                            }
                            if (updateList.Count > 0)
                            {
                                IsBusy = true;

                                var response = await App.Context.PostUnconfirmedPunchProcess(updateList, ConfirmPunchList[0].iEmployeeSeq);

                                if (response._errorCode == ErrorCodes.OK)
                                {
                                    var result = response.DataList.Where(x => x.Success).ToList();
                                    // Unlike ConfirmAction, an OK call with zero successful rows
                                    // also reports UnconfirmPunchFail.
                                    if (result != null && result.Count > 0)
                                    {
                                        MessagingCenter.Send(this, "UnconfirmPunchSuccess");
                                        await InitApproveData(false);
                                    }
                                    else
                                    {
                                        MessagingCenter.Send(this, "UnconfirmPunchFail");
                                    }
                                }
                                else
                                {
                                    MessagingCenter.Send(this, "UnconfirmPunchFail");
                                }
                                IsBusy = false;
                            }
                            else
                            {
                                MessagingCenter.Send(this, "NoMissedPunchSelected");
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        IsBusy = false;
                        DisplayError(AppResources.UnexpectedErrorMsg);
                        PostError(ex);
                    }
                });
                #endregion
                #region --- Close Action ---
                // Closes the approval screen through the base class CloseScreen.
                CloseAction = new Command(async () =>
                {
                    CloseScreen();
                });
                #endregion
                #region --- DashBoardToolbar action ---
                // Switches between the two record filters and rebuilds ConfirmPunchList from
                // _unconfirmOrgList without refetching.
                DashBoardToolBtnAction = new Command(() =>
                {
                    try
                    {
                        IsDashBoardSelfSelected = !IsDashBoardSelfSelected;

                        // Each rebuilt copy has both exception flags false, which means every
                        // punch is selected, so the select-all state is set to match.
                        IsSelectedAll = true;
                        IsUnSelectedAll = false;

                        if (IsDashBoardSelfSelected)
                        {
                            List<TimesheetDetail> updateList = new List<TimesheetDetail>();
                            foreach (TimesheetDetail item in _unconfirmOrgList)
                            {
                                // With the toggle on, it keeps records where an unconfirmed punch
                                // currently has its exception flag set.
                                if ((
                                        item.lUnconfirmedInPunch
                                        && item.lUnconfirmedInException
                                    ) ||
                                    (
                                        item.lUnconfirmedOutPunch
                                        && item.lUnconfirmedOutException
                                    ))
                                {
                                    // The copies carry only the fields the approval list and the
                                    // confirm calls use, with both exception flags reset to false.
                                    updateList.Add(new TimesheetDetail
                                    {
                                        iEmployeeSeq = item.iEmployeeSeq,
                                        dWorkDate = item.dWorkDate,
                                        iTimeSeq = item.iTimeSeq,
                                        cExpCode = item.cExpCode,
                                        nPayCode = item.nPayCode,
                                        dIn = item.dIn,
                                        dOut = item.dOut,
                                        lUnconfirmedInException = false,
                                        lUnconfirmedInPunch = item.lUnconfirmedInPunch,
                                        lUnconfirmedOutException = false,
                                        lUnconfirmedOutPunch = item.lUnconfirmedOutPunch
                                    });
                                }
                            }
                            ConfirmPunchList = new ObservableCollection<TimesheetDetail>(updateList);
                        }
                        else
                        {
                            // With the toggle off, it keeps records where an unconfirmed punch has
                            // its exception flag clear, the opposite of the branch above.
                            List<TimesheetDetail> updateList = new List<TimesheetDetail>();
                            foreach (TimesheetDetail item in _unconfirmOrgList)
                            {
                                if ((item.lUnconfirmedInPunch && !item.lUnconfirmedInException)
                                    || (item.lUnconfirmedOutPunch && !item.lUnconfirmedOutException))
                                {
                                    updateList.Add(new TimesheetDetail
                                    {
                                        iEmployeeSeq = item.iEmployeeSeq,
                                        dWorkDate = item.dWorkDate,
                                        iTimeSeq = item.iTimeSeq,
                                        cExpCode = item.cExpCode,
                                        nPayCode = item.nPayCode,
                                        dIn = item.dIn,
                                        dOut = item.dOut,
                                        lUnconfirmedInException = false,
                                        lUnconfirmedInPunch = item.lUnconfirmedInPunch,
                                        lUnconfirmedOutException = false,
                                        lUnconfirmedOutPunch = item.lUnconfirmedOutPunch
                                    });
                                }
                            }
                            ConfirmPunchList = new ObservableCollection<TimesheetDetail>(updateList);
                        }

                        MessagingCenter.Send(this, "RefreshConfirmPunchList");
                    }
                    catch (Exception ex)
                    {
                        DisplayError(AppResources.UnexpectedErrorMsg);
                        PostError(ex);
                    }
                });
                #endregion
                #region --- SelectAll action ---
                // Selects every punch by clearing both exception flags on every row in place, then
                // asks the view to refresh.
                SelectAllAction = new Command(() =>
                {
                    IsSelectedAll = true;
                    IsUnSelectedAll = false;
                    foreach (TimesheetDetail timesheetDetail in ConfirmPunchList)
                    {
                        TimesheetDetail item = timesheetDetail;
                        item.lUnconfirmedInException = false;
                        item.lUnconfirmedOutException = false;
                    }

                    MessagingCenter.Send(this, "RefreshConfirmPunchList");
                });
                #endregion
                #region --- UnSelectAll action ---
                // Deselects every punch by setting both exception flags on every row;
                // ConfirmAction would then find nothing to post.
                UnSelectAllAction = new Command(() =>
                {
                    IsSelectedAll = false;
                    IsUnSelectedAll = true;
                    foreach (TimesheetDetail timesheetDetail in ConfirmPunchList)
                    {
                        TimesheetDetail item = timesheetDetail;
                        item.lUnconfirmedInException = true;
                        item.lUnconfirmedOutException = true;
                    }

                    MessagingCenter.Send(this, "RefreshConfirmPunchList");
                });
                #endregion
            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }
        #endregion

        #region Page Event
        /// <summary>
        /// Runs when the calendar page reports a choice. It appends a pending punch built from
        /// _filterViewModel's selections and unchecks the matching timesheet row, so the same row
        /// cannot get a second entry until that one is removed.
        /// </summary>
        private void _filterViewModel_FilterClicked(object sender, EventArgs e)
        {
            try
            {
                IsBusy = true;

                #region --- Set UnconfirmedPunch List ---
                // The list is null after a submit and may be null before the first addition.
                if (MissPunchDateTimeList == null)
                {
                    MissPunchDateTimeList = new ObservableCollection<MissPunchDateTime>();
                }
                // Labels are 1-based; with two pending entries, the new one is labeled "3.".
                var seq = MissPunchDateTimeList.Count + 1;
                // The cast assumes the calendar page set a date; otherwise the cast throws and the
                // catch below reports an unexpected error.
                var timeRecord = (DateTime)_filterViewModel.selectedMissPunchDate;
                var ObjCollection = MissPunchDateTimeList;
                // Adds the chosen time of day to the chosen date; for example, a date at midnight
                // plus 14:30 gives 2:30 PM that day.
                var ClockTime = timeRecord.Add(_filterViewModel.selectedMissPunchTime);
                // infoString is the display line: the date, the pay code description and a 12-hour
                // time such as "02:30 PM".
                ObjCollection.Add(new MissPunchDateTime()
                {
                    Seq = seq.ToString() + ".",
                    TimeSeq = _filterViewModel.selectedTimeSeq,
                    PayCode = _filterViewModel.SelectedPaycodePickerItem.ID,
                    PunchDateTime = ClockTime,
                    infoString = ClockTime.ToString("MM/dd/yyyy") + ", Paycode: " + _filterViewModel.SelectedPaycodePickerItem.Description + ", " + ClockTime.ToString("hh:mm tt")
                });

                // The collection was changed in place, so it is reassigned through null to raise
                // PropertyChanged for the bindings.
                MissPunchDateTimeList = null;
                MissPunchDateTimeList = ObjCollection;
                #endregion
                #region --- Refresh TimeSheetList ---
                // Rebuilds every row as a new object, setting IsChecked false for the row whose
                // iTimeSeq equals the calendar's selected time sequence; the other rows keep their
                // state.
                var _TsList = new ObservableCollection<TimesheetDetail>();
                foreach (TimesheetDetail item in TimesheetList)
                {
                    _TsList.Add(new TimesheetDetail
                    {
                        AccessibleGroupList = item.AccessibleGroupList,
                        bUseXamarinForm = item.bUseXamarinForm,
                        cAmount = item.cAmount,
                        cAmountShow = item.cAmountShow,
                        cEmployeeFirstName = item.cEmployeeFirstName,
                        cEmployeeID = item.cEmployeeID,
                        cEmployeeLastName = item.cEmployeeLastName,
                        cExpCode = item.cExpCode,
                        CheckBox1 = item.CheckBox1,
                        cInExpression = item.cInExpression,
                        cInGPS = item.cInGPS,
                        cMoreInfo = item.cMoreInfo,
                        cNotes = item.cNotes,
                        cOutGPS = item.cOutGPS,
                        cPaycode = item.cPaycode,
                        cReasonCode = item.cReasonCode,
                        cUnauthorizedOT = item.cUnauthorizedOT,
                        DailyApproval = item.DailyApproval,
                        DailyApprovalWithCheck = item.DailyApprovalWithCheck,
                        dIn = item.dIn,
                        dOut = item.dOut,
                        dPayPeriodEnd = item.dPayPeriodEnd,
                        dPayPeriodStart = item.dPayPeriodStart,
                        dPunchDate = item.dPunchDate,
                        dWorkDate = item.dWorkDate,
                        GroupByName = item.GroupByName,
                        GroupValueList = item.GroupValueList,
                        iEmployeeSeq = item.iEmployeeSeq,
                        iNoteSeq = item.iNoteSeq,
                        InTimeSpan = item.InTimeSpan,
                        IsChecked = item.iTimeSeq != _filterViewModel.selectedTimeSeq ? item.IsChecked : false,
                        isEdit = item.isEdit,
                        IsShowCheckBox = item.IsShowCheckBox,
                        iTimeSeq = item.iTimeSeq,
                        iTimesheetSeq = item.iTimesheetSeq,
                        lApprovalStatus = item.lApprovalStatus,
                        lCalcOverride = item.lCalcOverride,
                        lEarlyOutException = item.lEarlyOutException,
                        lHasGPS = item.lHasGPS,
                        lMissingInPunch = item.lMissingInPunch,
                        lMissingOutPunch = item.lMissingOutPunch,
                        lOvertimeException = item.lOvertimeException,
                        lPendingCalc = item.lPendingCalc,
                        lTardyException = item.lTardyException,
                        nApprovalStatus = item.nApprovalStatus,
                        nCalculate = item.nCalculate,
                        nCodeType = item.nCodeType,
                        nCompOTTotalHours = item.nCompOTTotalHours,
                        nDailyHours = item.nDailyHours,
                        nDailyTotalHours = item.nDailyTotalHours,
                        nDailyTSApprovalStatus = item.nDailyTSApprovalStatus,
                        nPayCode = item.nPayCode,
                        PendingCalc = item.PendingCalc,
                        rowColor = item.rowColor,
                        showDate = item.showDate,
                        TimeRecordStatus = item.TimeRecordStatus,
                        lPCType = item.lPCType,
                        lCalculate = item.lCalculate
                    });
                }
                // Assigns through null so the view rebinds to the rebuilt rows.
                TimesheetList = null;
                TimesheetList = _TsList;
                #endregion

                IsBusy = false;
            }
            catch (Exception ex)
            {
                IsBusy = false;
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        #endregion
        #region Miss Punch Event
        /// <summary>
        /// Loads the employee screen: it resets the pending list, fetches and selects a pay period
        /// when none is selected yet, and fills TimesheetList with past rows that have a missing
        /// punch. Errors are shown rather than thrown.
        /// </summary>
        public async Task InitData(ObservableCollection<MissPunchDateTime> _MissPunchDateTimeList = null)
        {
            try
            {
                #region --- Terminate memory check ---
                // Returns early when the base class _terminatePage flag is set, before any state
                // is touched.
                if (_terminatePage)
                    return;
                #endregion

                // Every reload discards pending entries that have not been submitted.
                MissPunchDateTimeList = new ObservableCollection<MissPunchDateTime>();
                #region --- Get Approval List ---
                var timesheetList = new ObservableCollection<TimesheetDetail>();

                // Pay periods are fetched only once per instance. Later reloads reuse the current
                // selection, which also keeps the setter's reload from looping back into this
                // fetch.
                if (SelectedPayPeriod == null)
                {
                    var response2 = await App.Context.GetPayPeriods<PayPeriod>(_IEMPSEQ);
                    if (response2._errorCode == ErrorCodes.OK)
                    {
                        _payPeriodObjList = response2.DataList.ToList();
                    }
                    else
                    {
                        // On failure the error is shown and the method returns without loading
                        // rows, leaving SelectedPayPeriod null so the next call tries again.
                        _payPeriodObjList = new List<PayPeriod>();
                        DisplayError(response2._errorCode);
                        return;
                    }

                    _payPeriodObjList = _payPeriodObjList.Where(p => p != null).ToList();

                    var result = new List<PickerItem>();
                    foreach (PayPeriod item in _payPeriodObjList)
                    {
                        if (item != null)
                        {
                            // Start and end are shown as month/day; a missing date leaves that
                            // side of the dash blank.
                            var dStart = item.dStartDate == null ? "" : ((DateTime)item.dStartDate).ToString("MM/dd");
                            var dEnd = item.dEndDate == null ? "" : ((DateTime)item.dEndDate).ToString("MM/dd");
                            // Any enum value other than Previous is labeled Current.
                            var strCurrent = item.PayPeriodEnum == PayPeriodType.Previous ? AppResources.Previous : AppResources.Current;
                            // The picker ID is the enum's numeric value; the setter and the
                            // timesheet fetch below map it back to the enum.
                            result.Add(new PickerItem
                            {
                                ID = (int)item.PayPeriodEnum,
                                Description = dStart + " - " + dEnd + " (" + strCurrent + ")"
                            });
                        }
                    }

                    // Sorting by ID puts the list in enum order, and the selection below is made
                    // by list position.
                    result = result.OrderBy(s => s.ID).ToList();

                    PayPeriodList = new ObservableCollection<PickerItem>(result);

                    var payEnumInt = App.Context.Settings.nPayPeriodEnum;

                    // A session value of -1 means no period was chosen yet in this session. The
                    // settings default is then used if it is a valid index, otherwise the first
                    // item; for example, default 1 with two items selects index 1, and default 5
                    // with two items selects index 0.
                    if (App.nPeriodSession == -1)
                    {
                        if (((payEnumInt) >= 0) && (payEnumInt < PayPeriodList.Count()))
                        {
                            // Assigning SelectedPayPeriod runs its setter. Because
                            // _selectedPayPeriod is still null, the setter stores and announces
                            // the value but does not trigger another load.
                            SelectedPayPeriod = PayPeriodList[payEnumInt];
                            App.nPeriodSession = payEnumInt;
                        }
                        else
                        {
                            // Falls back to the first item for an out-of-range default; with an
                            // empty list this indexing throws and the catch below reports it.
                            payEnumInt = 0;
                            SelectedPayPeriod = PayPeriodList[payEnumInt];
                            App.nPeriodSession = payEnumInt;
                        }
                    }
                    else
                    {
                        // A stored session value is tried first as an index; if it is out of
                        // range, the settings default is tried, and then index 0.
                        if (App.nPeriodSession < PayPeriodList.Count())
                        {
                            SelectedPayPeriod = PayPeriodList[App.nPeriodSession];
                        }
                        else if (payEnumInt >= 0 && payEnumInt < PayPeriodList.Count())
                        {
                            SelectedPayPeriod = PayPeriodList[payEnumInt];
                        }
                        else
                        {
                            payEnumInt = 0;
                            SelectedPayPeriod = PayPeriodList[payEnumInt];
                        }
                    }
                }

                timesheetList = new ObservableCollection<TimesheetDetail>();
                // Reads the backing field, which is set either just above or by an earlier
                // selection, and converts its ID back to the pay period enum.
                PayPeriodType _PayPeriod = (PayPeriodType)Enum.ToObject(typeof(PayPeriodType), _selectedPayPeriod.ID);
                var response = await App.Context.GetTimesheetDetailWithoutGroup<TimesheetDetail>(_IEMPSEQ, _PayPeriod);
                #endregion
                #region --- Build Timesheet List ---
                if (response._errorCode == ErrorCodes.OK)
                {
                    timesheetList = response.DataList;
                    if (timesheetList != null && timesheetList.Count > 0)
                    {
                        // Keeps rows with a real time record (iTimeSeq above 0) that miss an in or
                        // out punch and whose work date is before today, so today's open shift is
                        // not listed.
                        var TList = timesheetList.Where(x => x.iTimeSeq > 0
                            && (x.lMissingInPunch || x.lMissingOutPunch) && x.dWorkDate.Date < DateTime.Now.Date);
                        // The loop below groups rows by punch date for display: the first row of
                        // each group shows the date, and groups alternate between two row colors.
                        DateTime? _oldPunchDate = null;
                        string _rowColor = "";
                        bool isNewDate = false;
                        // TList is a lazy query over response.DataList, so this loop changes the
                        // same objects that the new collection below enumerates again.
                        foreach (TimesheetDetail item in TList)
                        {
                            // A new group starts when the punch date differs from the previous
                            // row's, or when the previous row started a group whose work date
                            // precedes its punch date.
                            if ((item.dPunchDate != _oldPunchDate) | isNewDate)
                            {
                                // A row worked on an earlier day than its punch date keeps the
                                // current color, taking the second color only if none is set yet,
                                // and marks the next row to start a new group as well.
                                if (item.dWorkDate.Date < item.dPunchDate.Date)
                                {
                                    isNewDate = true;
                                    if (_rowColor == "")
                                    {
                                        _rowColor = "#E1E1FE";
                                    }
                                }
                                else
                                {
                                    // Otherwise the color alternates. The first ordinary group
                                    // gets the first color because the empty starting value is not
                                    // the first color; for example, punch dates A, A, B give
                                    // colors 1, 1, 2 and show the date on rows one and three.
                                    if (_rowColor == "#FFFFFF")
                                    {
                                        _rowColor = "#E1E1FE";
                                    }
                                    else
                                    {
                                        _rowColor = "#FFFFFF";
                                    }
                                    isNewDate = false;
                                }
                                // The previous punch date is updated only when a new group starts.
                                _oldPunchDate = item.dPunchDate;
                                item.showDate = true;
                            }
                            else
                            {
                                item.showDate = false;
                                isNewDate = false;
                            }
                            item.rowColor = _rowColor;
                            // Rows still pending calculation start unchecked, so
                            // MissPunchEditAction ignores them.
                            item.IsChecked = !item.lPendingCalc;
                        }
                        // When the response holds no rows, the empty or null response list is
                        // assigned unchanged.
                        timesheetList = new ObservableCollection<TimesheetDetail>(TList);
                    }
                    TimesheetList = timesheetList;
                    // Sent on success, including when the list is empty, so the view redraws the
                    // rows.
                    MessagingCenter.Send(this, "RefreshMissPunchMainList");
                }
                else
                {
                    // On a non-OK response, the rows are cleared and the error code is shown.
                    TimesheetList = new ObservableCollection<TimesheetDetail>();
                    DisplayError(response._errorCode);
                }
                #endregion
            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// Loads the approval list for the static pay period. On first load it filters out records
        /// without a time sequence and turns the toggle on; on reloads after a confirm or unconfirm
        /// it keeps the user's toggle and sends RefreshConfirmPunchList.
        /// </summary>
        public async Task InitApproveData(bool isFirstLoad = true)
        {
            try
            {
                #region --- Terminate memory check ---
                if (_terminatePage)
                    return;
                #endregion

                #region --- Get Approval List ---
                // The first-load and reload branches fetch the same data; they differ in the
                // iTimeSeq filter, in whether the toggle is forced on, and in the error handling.
                if (isFirstLoad)
                {
                    var response = await App.Context.GetTimesheetDetailWithoutGroup<TimesheetDetail>(_IEMPSEQ, _selectedPayPeriodObj.PayPeriodEnum);
                    if (response._errorCode == ErrorCodes.OK)
                    {
                        // Only records with a real time sequence (above 0) are kept as the source
                        // for later toggling.
                        _unconfirmOrgList = response.DataList.Where(x => x.iTimeSeq > 0).ToList();
                        // The first load always starts with the toggle on and all punches
                        // selected.
                        IsDashBoardSelfSelected = true;
                        IsSelectedAll = true;
                        IsUnSelectedAll = false;
                        List<TimesheetDetail> updateList = new List<TimesheetDetail>();
                        foreach (TimesheetDetail item in _unconfirmOrgList)
                        {
                            // It keeps records where an unconfirmed punch has its exception flag
                            // set, which matches the toggle-on filter in DashBoardToolBtnAction.
                            if ((item.lUnconfirmedInPunch && item.lUnconfirmedInException)
                                || (item.lUnconfirmedOutPunch && item.lUnconfirmedOutException))
                            {
                                updateList.Add(new TimesheetDetail
                                {
                                    iEmployeeSeq = item.iEmployeeSeq,
                                    dWorkDate = item.dWorkDate,
                                    iTimeSeq = item.iTimeSeq,
                                    cExpCode = item.cExpCode,
                                    nPayCode = item.nPayCode,
                                    dIn = item.dIn,
                                    dOut = item.dOut,
                                    lUnconfirmedInException = false,
                                    lUnconfirmedInPunch = item.lUnconfirmedInPunch,
                                    lUnconfirmedOutException = false,
                                    lUnconfirmedOutPunch = item.lUnconfirmedOutPunch
                                });
                            }
                        }
                        // On a first-load error, ConfirmPunchList and _unconfirmOrgList keep their
                        // earlier values and no error is shown.
                        ConfirmPunchList = new ObservableCollection<TimesheetDetail>(updateList);
                    }
                }
                else
                {
                    var response = await App.Context.GetTimesheetDetailWithoutGroup<TimesheetDetail>(_IEMPSEQ, _selectedPayPeriodObj.PayPeriodEnum);
                    if (response._errorCode == ErrorCodes.OK)
                    {
                        // On reload, every returned record is kept as the source, with no iTimeSeq
                        // filter.
                        _unconfirmOrgList = response.DataList.ToList();
                        List<TimesheetDetail> updateList = new List<TimesheetDetail>();
                        IsSelectedAll = true;
                        IsUnSelectedAll = false;
                        // It reapplies whichever filter the toggle currently selects, so the list
                        // the user was viewing is rebuilt from fresh data.
                        if (IsDashBoardSelfSelected)
                        {
                            foreach (TimesheetDetail item in _unconfirmOrgList)
                            {
                                if ((
                                        item.lUnconfirmedInPunch
                                        && item.lUnconfirmedInException
                                    ) ||
                                    (
                                        item.lUnconfirmedOutPunch
                                        && item.lUnconfirmedOutException
                                    ))
                                {
                                    updateList.Add(new TimesheetDetail
                                    {
                                        iEmployeeSeq = item.iEmployeeSeq,
                                        dWorkDate = item.dWorkDate,
                                        iTimeSeq = item.iTimeSeq,
                                        cExpCode = item.cExpCode,
                                        nPayCode = item.nPayCode,
                                        dIn = item.dIn,
                                        dOut = item.dOut,
                                        lUnconfirmedInException = false,
                                        lUnconfirmedInPunch = item.lUnconfirmedInPunch,
                                        lUnconfirmedOutException = false,
                                        lUnconfirmedOutPunch = item.lUnconfirmedOutPunch
                                    });
                                }
                            }
                            ConfirmPunchList = new ObservableCollection<TimesheetDetail>(updateList);
                        }
                        else
                        {
                            foreach (TimesheetDetail item in _unconfirmOrgList)
                            {
                                if ((item.lUnconfirmedInPunch && !item.lUnconfirmedInException)
                                    || (item.lUnconfirmedOutPunch && !item.lUnconfirmedOutException))
                                {
                                    updateList.Add(new TimesheetDetail
                                    {
                                        iEmployeeSeq = item.iEmployeeSeq,
                                        dWorkDate = item.dWorkDate,
                                        iTimeSeq = item.iTimeSeq,
                                        cExpCode = item.cExpCode,
                                        nPayCode = item.nPayCode,
                                        dIn = item.dIn,
                                        dOut = item.dOut,
                                        lUnconfirmedInException = false,
                                        lUnconfirmedInPunch = item.lUnconfirmedInPunch,
                                        lUnconfirmedOutException = false,
                                        lUnconfirmedOutPunch = item.lUnconfirmedOutPunch
                                    });
                                }
                            }
                            ConfirmPunchList = new ObservableCollection<TimesheetDetail>(updateList);
                        }
                        // Unlike the first load, the reload tells the view to refresh explicitly.
                        MessagingCenter.Send(this, "RefreshConfirmPunchList");
                    }
                    else
                    {
                        // On a reload error, the list is emptied and the error code is shown.
                        ConfirmPunchList = new ObservableCollection<TimesheetDetail>();
                        DisplayError(response._errorCode);
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// async void, so callers such as the SelectedPayPeriod setter get control back at the
        /// first await and cannot wait for completion. InitData handles its own exceptions, so
        /// IsBusy is still reset afterwards.
        /// </summary>
        public async void LoadData()
        {
            IsBusy = true;
            await InitData();
            IsBusy = false;
            // Cleared after every load; SubmitAction sets it to true after a fully successful
            // submit.
            App.Context.TimeRecordModified = false;
        }
        /// <summary>
        /// Stores the page title, which MissPunchEditAction passes on to the calendar page.
        /// </summary>
        public void LoadTitle(string Title)
        {
            MenuTitle = Title;
        }
        #endregion

        #region <<< Properties >>>

        /// <summary>
        /// One pending missing punch chosen on the calendar page and not yet submitted.
        /// </summary>
        public class MissPunchDateTime
        {
            /// <summary>
            /// Display label such as "2.", kept in order by RemoveMissPunchAction.
            /// </summary>
            public string Seq { get; set; }
            /// <summary>
            /// The iTimeSeq of the timesheet row this entry was added for; removing the entry
            /// re-checks that row.
            /// </summary>
            public int TimeSeq { get; set; }
            public DateTime PunchDateTime { get; set; }
            /// <summary>
            /// The ID of the pay code picker item chosen on the calendar page.
            /// </summary>
            public int PayCode { get; set; }
            public string infoString { get; set; }
        }

        #region --- Tab Commands ---
        public ICommand TSItemSelected { get; protected set; }
        public ICommand SubmitAction { get; protected set; }
        public ICommand ConfirmAction { get; protected set; }
        public ICommand UnConfirmAction { get; protected set; }
        public ICommand CloseAction { get; protected set; }
        public ICommand DashBoardToolBtnAction { get; protected set; }
        public ICommand BackTap { get; protected set; }
        public ICommand CancelAction { get; protected set; }
        public ICommand SelectAllAction { get; protected set; }
        public ICommand UnSelectAllAction { get; protected set; }
        #endregion

        #region --- Lists ---
        /// <summary>
        /// Code in this class replaces the whole collection rather than adding to it, so the
        /// setter's notification is what updates the view; the SelectedPayPeriod setter clears it
        /// in place before a reload.
        /// </summary>
        public ObservableCollection<TimesheetDetail> TimesheetList
        {
            get { return _timesheetList; }
            set
            {
                _timesheetList = value;
                OnPropertyChanged("TimesheetList");
            }
        }

        /// <summary>
        /// Every entry is a copy built from _unconfirmOrgList, so toggling flags here does not
        /// change the source records.
        /// </summary>
        public ObservableCollection<TimesheetDetail> ConfirmPunchList
        {
            get { return _ConfirmPunchList; }
            set
            {
                _ConfirmPunchList = value;
                OnPropertyChanged("ConfirmPunchList");
            }
        }

        /// <summary>
        /// Filled once by InitData from the fetched pay periods, sorted by ID.
        /// </summary>
        public ObservableCollection<PickerItem> PayPeriodList
        {
            get { return _payPeriodList; }
            set
            {
                _payPeriodList = value;
                OnPropertyChanged("PayPeriodList");
            }
        }
        #endregion

        #region --- Pickers ---
        /// <summary>
        /// Changing the period after the first selection clears the rows and reloads through
        /// LoadData; the first assignment only stores the value.
        /// </summary>
        public PickerItem SelectedPayPeriod
        {
            get { return _selectedPayPeriod; }
            set
            {
                try
                {
                    // A reload is needed only when a period was already selected, so InitData's
                    // own initial assignment does not start a second load.
                    bool reload = false;
                    if (_selectedPayPeriod != null)
                    {
                        reload = true;
                    }


                    // Reassigning the current item does nothing, which avoids a redundant fetch.
                    if (_selectedPayPeriod != value)
                    {
                        _selectedPayPeriod = value;
                        // SingleOrDefault gives null when no fetched period has this ID, and it
                        // throws when more than one does; the throw is caught below.
                        _selectedPayPeriodObj = _payPeriodObjList.SingleOrDefault(p => (int)p.PayPeriodEnum == value.ID);
                        // The session value is kept across screens; InitData uses it as a list
                        // index when it next picks a period.
                        App.nPeriodSession = value.ID;
                        OnPropertyChanged("SelectedPayPeriod");
                        // The rows are emptied in place, and then LoadData refetches for the new
                        // period without being awaited.
                        if (reload)
                        {
                            TimesheetList.Clear();
                            LoadData();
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
        #endregion

        #region --- Employee full name ---
        public string EmpFullName
        {
            get { return _EmpFullName; }
            set
            {
                _EmpFullName = value;
                OnPropertyChanged("EmpFullName");
            }
        }
        #endregion

        #region --- Variable for displaying title of page ---
        public string MenuTitle
        {
            get { return _MenuTitle; }
            set
            {
                _MenuTitle = value;
                OnPropertyChanged("MenuTitle");
            }
        }
        #endregion
        /// <summary>
        /// Set once by each constructor from Device.OnPlatform.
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
        public bool Page1
        {
            get { return _Page1; }
            set
            {
                _Page1 = value;
                OnPropertyChanged("Page1");
            }
        }
        public bool Page2
        {
            get { return _Page2; }
            set
            {
                _Page2 = value;
                OnPropertyChanged("Page2");
            }
        }
        public ICommand OnTapCommand { get; protected set; }
        public ICommand OnInTapCommand { get; protected set; }
        public ICommand OnOutTapCommand { get; protected set; }
        public bool AllowReject
        {
            get { return _AllowReject; }
            set
            {
                _AllowReject = value;
                OnPropertyChanged("AllowReject");
            }
        }
        public string PrevPageTitle
        {
            get { return _PrevPageTitle; }
            set
            {
                _PrevPageTitle = value;
                OnPropertyChanged("PrevPageTitle");
            }
        }
        public string EmployeeName
        {
            get { return _EmployeeName; }
            set
            {
                _EmployeeName = value;
                OnPropertyChanged("EmployeeName");
            }
        }

        /// <summary>
        /// True means the approval list shows records whose unconfirmed punches have the exception
        /// flag set; false shows those with it clear.
        /// </summary>
        public bool IsDashBoardSelfSelected
        {
            get { return _IsDashBoardSelfSelected; }
            set
            {
                _IsDashBoardSelfSelected = value;
                OnPropertyChanged("IsDashBoardSelfSelected");
            }
        }

        public bool IsSelectedAll
        {
            get { return _IsSelectedAll; }
            set
            {
                _IsSelectedAll = value;
                OnPropertyChanged("IsSelectedAll");
            }
        }

        public bool IsUnSelectedAll
        {
            get { return _IsUnSelectedAll; }
            set
            {
                _IsUnSelectedAll = value;
                OnPropertyChanged("IsUnSelectedAll");
            }
        }

        public ObservableCollection<MissPunchDateTime> MissPunchDateTimeList
        {
            get { return _MissPunchDateTimeList; }
            set
            {
                _MissPunchDateTimeList = value;
                OnPropertyChanged("MissPunchDateTimeList");
            }
        }

        /// <summary>
        /// The last records fetched by InitApproveData, filtered only on first load.
        /// DashBoardToolBtnAction rebuilds ConfirmPunchList from this list without a server call.
        /// </summary>
        public List<TimesheetDetail> _unconfirmOrgList
        {
            get { return __unconfirmOrgList; }
            set
            {
                __unconfirmOrgList = value;
                OnPropertyChanged("_unconfirmOrgList");
            }
        }

        /// <summary>
        /// Assigned only by the employee constructor; see the command bodies there.
        /// </summary>
        public ICommand MissPunchEditAction { get; set; }
        public ICommand RemoveMissPunchAction { get; set; }

        /// <summary>
        /// Show or hide the missing punch acknowledgement message.
        /// </summary>
        public bool EnableAcknowledgeMessage
        {
            // Set only by the employee constructor, from the employee's access record.
            get => _enableAcknowledgeMessage;
            set
            {
                _enableAcknowledgeMessage = value;
                OnPropertyChanged(nameof(EnableAcknowledgeMessage));
            }
        }

        /// <summary>
        /// The missing punch acknowledgement message.
        /// </summary>
        public string AcknowledgeMessage
        {
            // Read only when EnableAcknowledgeMessage is true.
            get => _acknowledgeMessage;
            set
            {
                _acknowledgeMessage = value;
                OnPropertyChanged(nameof(AcknowledgeMessage));
            }
        }

        #endregion
    }

}
