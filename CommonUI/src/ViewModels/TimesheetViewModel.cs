/*
 * Backs a timesheet screen for one employee and pay period. It loads records, summary, pay codes
 * and approvals from App.Context, decorates each record for display, and turns taps into approve,
 * submit, reject and navigation actions. The constructor only wires commands. InitData loads the
 * data, then CheckApprovedDaily and CheckButtonStatus derive per-row checkbox state and the Allow*
 * button flags from TimesheetList, TsSummary and the approval level. Most actions first send a
 * MessagingCenter confirmation such as ConfirmApprove, and public methods such as
 * ApproveActionConfirm do the server work, mostly reloading through InitData after success. The
 * selected period object is static, so every instance shares it.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using CommonUI.Models;
using PortableResources.Resources;
using System.Collections.Generic;
using Xamarin.Forms;
using System.Windows.Input;
using static CommonUI.Controls.RensaLio;
using FenteRio.Data.Models;
using FenteRio.DataAccess;
using FenteRio.Data.Enumerations;
using CommonUI.Views;
using System.Threading.Tasks;
using FenteRio.Data.Models.GroupModel;
using FenteRio.Data.Models.WebApiModel;
using EmployeeModel = FenteRio.Data.Models.EmployeeModel;
using FunctionKeyModel = FenteRio.Data.Models.FunctionKeyModel;
using PayPeriodModel = FenteRio.Data.Models.PayPeriodModel;
using TimesheetModel = FenteRio.Data.Models.TimesheetModel;
using PayCodeModel = FenteRio.Data.Models.PayCodeModel;
using WebApiModel = FenteRio.Data.Models.WebApiModel;

namespace CommonUI.ViewModels
{
    public class TimesheetViewModel : BaseViewModel
    {
        /// <summary>
        /// True when the signed-in profile's iApproveType is 2; the constructor sets this only
        /// outside clock mode. It switches approval and submission to the per-record flow.
        /// SubmitAction collects checked rows, CheckApprovedDaily reads nDailyTSApprovalStatus
        /// instead of nApprovalStatus, and CheckButtonStatus offers Select and Cancel instead of a
        /// single Approve or Submit button.
        /// </summary>
        public bool DailyApprovalSetting;
        /// <summary>
        /// True only while select mode is on. SelectAction sets it, and CancelAction and
        /// CheckApprovedDaily(true) clear it. When false, tapping a row opens its detail page,
        /// ApproveAction confirms the whole timesheet and ApproveTimesheet closes the screen after
        /// success. When true, taps toggle checkboxes and the screen stays open.
        /// </summary>
        public bool DailyApprovalEnabled;
        /// <summary>
        /// Progressive-approval switch, refreshed by CheckApprovedDaily from the user's
        /// lProgressiveApproval and set to false for employees. InitData reads it for the status
        /// text and CheckButtonStatus reads it for the pay-period button. ApproveTimesheet declares
        /// its own local with the same name and does not touch this field.
        /// </summary>
        public bool RequireProgressive;
        /// <summary>
        /// Approval level of the signed-in user or employee. CheckApprovedDaily treats rows whose
        /// status is below it as still actionable; under progressive approval, only rows one level
        /// below it or at status 0 qualify. The constructor leaves it at 0 in clock mode.
        /// </summary>
        public int ApprovalLevel;
        public bool Approvable;
        /// <summary>
        /// Employee's pay periods, passed on to every detail page this class opens.
        /// ProcessEmployeePayPeriod fills it without being awaited, so it reads null until that
        /// load finishes.
        /// </summary>
        public List<PayPeriodModel.PayPeriod> EmployeePayPeriodList;
        /// <summary>
        /// Summary rows for the selected period; only element 0 is ever read. It supplies the
        /// approval status, the employee approval level, reject rights, exception counts, and the
        /// timesheet sequence when no detail rows exist. InitData and CheckButtonStatus replace it,
        /// and CancelAction, RejectTimesheet and SetExceptionCounts read it.
        /// </summary>
        ObservableCollection<TimesheetModel.TimesheetSummary> TsSummary;
        /// <summary>
        /// Employee sequence and ID given to the constructor. The sequence keys the pay period,
        /// detail, summary, pay code and approval-history loads, and OpenTimesheet.
        /// </summary>
        private int _IEMPSEQ;
        private string _CEMPID;

        /// <summary>
        /// Static, so it is shared by every instance of this view model. The constructor overwrites
        /// it with a stub that carries only PayPeriodEnum. The SelectedPayPeriod setter later swaps
        /// in the full entry from _payPeriodObjList, whose start and end dates feed AddPunchAction,
        /// ProcessDates, OpenTimesheet and the approval-history query.
        /// </summary>
        private static PayPeriodModel.PayPeriod _selectedPayPeriodObj = new PayPeriodModel.PayPeriod();
        /// <summary>
        /// Server timesheet sequence for the period; 0 means none is known yet. InitData resets it
        /// and re-derives it from the first detail row or from the summary. ApproveTimesheet and
        /// SubmitTimesheet call OpenTimesheet to obtain one while it is still 0.
        /// </summary>
        private int _timesheetSeq;
        /// <summary>
        /// Access sequence of the employee shown in clock mode, taken from EmployeeInfo, and 0
        /// otherwise. It is passed to every EmployeeTimesheetDetailView that this class opens.
        /// </summary>
        private int _employeeAccessSeq;

        /// <summary>
        /// Pay periods returned by GetPayPeriods, with null entries removed. The picker holds only
        /// IDs and labels, so the SelectedPayPeriod setter looks the full object up here by
        /// matching (int)PayPeriodEnum against the picker ID.
        /// </summary>
        private List<PayPeriodModel.PayPeriod> _payPeriodObjList;
        /// <summary>
        /// Device.OnPlatform takes the iOS, Android and Windows Phone values in that order. The
        /// image prefix is therefore empty on iOS, Drawable/ on Android and Assets/ on Windows
        /// Phone.
        /// </summary>
        public string ImagePath = Device.OnPlatform<string>(string.Empty, "Drawable/", "Assets/");
        /// <summary>
        /// Employee record fetched by InitData in clock mode; it is the source of the header text
        /// and of _employeeAccessSeq.
        /// </summary>
        EmployeeModel.ValidatedEmployee EmployeeInfo;
        private TimesheetViewModel pTimesheetViewModel;

        /// <summary>
        /// Re-entrancy guard for AddPunchAction. It is set while a detail page is being opened and
        /// cleared on both the success path and the exception path, so a double tap cannot start a
        /// second navigation.
        /// </summary>
        public bool bProcessingNavigateToTimesheetDetail;
        /// <summary>
        /// Detail page last opened by AddPunchAction. It is kept only to block a second push while
        /// it is still appearing; once it has disappeared it is dropped and a fresh page is built.
        /// </summary>
        EmployeeTimesheetDetailView employeeTimesheetDetailView;

        /// <summary>
        /// Set to true when GetPayCodes returns at least one pay code, and never set back to false
        /// in this class. CheckButtonStatus ANDs AllowEdit with it, so editing stays off until some
        /// load finds a pay code.
        /// </summary>
        private bool _hasAccessToPaycode;
        private TimesheetModel.TimesheetDetail _selectedRecord;

        /// <summary>
        /// Stores navigation and identity, builds the period stub and wires the commands; it loads
        /// no timesheet data itself, which LoadData or TimesheetViewRefresh does. The
        /// exception-info, expand/collapse and view-points commands are created for any function
        /// key. The remaining commands are assigned only when the key is Employee_Timesheet,
        /// My_Timesheet or Approve_Timesheet. An exception part-way through is reported and leaves
        /// every later command null.
        /// </summary>
        public TimesheetViewModel(INavigation navigation, int pIEMPSEQ, string pCEMPID, PayPeriod pSelectedPeriod, FunctionKeyModel.FunctionKey pFunctionKeyObj, string pageMode)
        {
            try
            {
                CheckNetworkStatus();
                // The OnPlatform arguments are iOS, Android and Windows Phone, so isIOS is true on
                // iOS and Windows Phone and false on Android.
                isIOS = Device.OnPlatform<bool>(true, false, true);

                _navigation = navigation;
                DataContext = App.Context;
                _IEMPSEQ = pIEMPSEQ;
                _CEMPID = pCEMPID;
                // Only the enum is known at this point. The dates stay null until
                // SelectedPayPeriod is set during InitData, so AddPunchAction used before that
                // falls back to today's date.
                _selectedPayPeriodObj = new PayPeriodModel.PayPeriod { PayPeriodEnum = pSelectedPeriod };
                _functionKeyObj = pFunctionKeyObj;
                pTimesheetViewModel = this;

                // Message names are plain strings. A subscriber must use exactly the same text and
                // the same type arguments, meaning TimesheetViewModel plus the payload type where
                // one is sent, or it receives nothing.
                ExceptionInfoAction = new Command(() =>
                {
                    MessagingCenter.Send<TimesheetViewModel>(this, "ExceptionInfoAction");
                });

                ExpandCollapseExceptionCommand = new Command(() =>
                {
                    IsExceptionExpanded = !IsExceptionExpanded;
                });

                ViewPointsCommand = new Command(async () =>
                {
                    // IsBusy doubles as a guard here: a second tap while the first navigation is
                    // still running is ignored.
                    if (!IsBusy)
                    {
                        IsBusy = true;
                        await NavigateToFirstWFMPage(FunctionKeyCode.ViewPoints);
                        IsBusy = false;
                    }
                });                
                // Any other key, or no key, hides the timesheet and returns before the remaining
                // commands and approval settings are set up. Those commands stay null, and
                // LoadData and the other reload paths skip InitData because ShowTimesheet is
                // false.
                if (_functionKeyObj == null || (_functionKeyObj.nCode != (int)FunctionKeyCode.Employee_Timesheet &&
                    _functionKeyObj.nCode != (int)FunctionKeyCode.My_Timesheet
                    && _functionKeyObj.nCode != (int)FunctionKeyCode.Approve_Timesheet))
                {
                    ShowTimesheet = false;
                    return;
                }
                // ProcessEmployeePayPeriod is async void, so the constructor continues without
                // waiting for the pay period list.
                ProcessEmployeePayPeriod(_IEMPSEQ);
                DailyApprovalSetting = false;
                // Clock mode skips this block, so ApprovalLevel stays 0 and DailyApprovalSetting
                // stays false. Otherwise the level and approve type come from the user profile in
                // user view, and from the employee profile otherwise.
                if (!IsClock)
                {
                    if (IsUser) //user view
                    {
                        ApprovalLevel = App.Context.Access.User.nApprovalLevel;
                        if (App.Context.Profile.User.iApproveType == 2) //dau
                        {
                            DailyApprovalSetting = true;
                        }
                    }
                    else
                    {
                        ApprovalLevel = App.Context.Access.Employee.nApprovalLevel;
                        if (App.Context.Profile.Employee.iApproveType == 2) //dau
                        {
                            DailyApprovalSetting = true;
                        }
                    }
                }
                // Select mode starts off. SelectAction is the only place that turns it on.
                DailyApprovalEnabled = false;

                OnTapCommand = new Command(() =>
                {
                    MessagingCenter.Send<TimesheetViewModel>(this, "Hamburger");
                });

                // Counts the rows a bulk approval would offer: rows not labelled Absent whose
                // nDailyTSApprovalStatus is 0 or 1. For rows at statuses 0, 1 and 2 plus one
                // Absent placeholder at 0, the count is 2. The count only feeds the
                // ConfirmApproveAll message.
                ApproveAllAction = new Command(() =>
                {
                    int SelectMax = 0;
                    if (TimesheetList == null)
                        return;
                    foreach (TimesheetModel.TimesheetDetail ts in TimesheetList)
                    {
                        if (ts.cPaycode.CompareTo(AppResources.Absent) != 0 && ts.nDailyTSApprovalStatus <= 1)
                        {
                            SelectMax += 1;
                        }
                    }
                    MessagingCenter.Send<TimesheetViewModel, int>(this, "ConfirmApproveAll", SelectMax);
                    IsShowReject = false;
                });

                // Asks for confirmation of a whole pay period. The message always carries 1, and
                // ApprovePayPeriodActionConfirm then works at period level rather than per record.
                ApprovePayPeriodAction = new Command(() =>
                {
                    int SelectMax = 0;
                    if (TimesheetList == null)
                        return;
                    foreach (TimesheetModel.TimesheetDetail ts in TimesheetList)
                    {
                        if (ts.cPaycode.CompareTo(AppResources.Absent) != 0 && ts.nDailyTSApprovalStatus <= 1)
                        {
                            SelectMax += 1;
                        }
                    }
                    MessagingCenter.Send<TimesheetViewModel, int>(this, "ConfirmApprovePayPeriod", 1);
                });

                // Leaves select mode: every row loses its check-mode flag and its checkbox, then
                // the buttons return to their default set. The status label is recomputed only
                // when the list is empty or null. With an empty list it is shown when the first
                // summary row is approved and hidden when there is no summary. With a null list it
                // is hidden. When rows are present it keeps its value. The redraw message is
                // needed because changing row flags does not change the collection itself.
                CancelAction = new Command(() =>
                {
                    DailyApprovalEnabled = false;                  
                    foreach (TimesheetModel.TimesheetDetail tsDetail in _timesheetList)
                    {
                        tsDetail.DailyApprovalWithCheck = false;
                        tsDetail.IsShowCheckBox = false;
                    }
                    if (TimesheetList != null)
                    {
                        if (TimesheetList.Count <= 0)
                        {
                            if (TsSummary != null)
                            {
                                if (TsSummary.Count > 0)
                                {
                                    if (TsSummary[0].lApprovalStatus == true)
                                    {
                                        ShowStatusLabel = true;
                                    }
                                    else
                                    {
                                        ShowStatusLabel = false;
                                    }
                                }
                            }
                            else
                            {
                                ShowStatusLabel = false;
                            }
                        }
                    }
                    else
                    {
                        ShowStatusLabel = false;
                    }

                    CheckButtonStatus(true, false, false);
                    IsShowReject = false;
                    MessagingCenter.Send<TimesheetViewModel>(this, "RefreshListView");
                });

                // Enters select mode. CheckApprovedDaily(false) recomputes which rows may be
                // checked and shows their checkboxes. The buttons switch to the selected, all,
                // pay-period and Cancel set, and the reject button follows AllowReject as computed
                // by InitData.
                SelectAction = new Command(() =>
                {
                    DailyApprovalEnabled = true;                    
                    CheckApprovedDaily(false);
                    CheckButtonStatus(false, true, false);
                    ShowStatusLabel = false;                    
                    if(AllowReject)  
                    {
                        IsShowReject = true;
                    }
                    else
                    {
                        IsShowReject = false;
                    }
                    MessagingCenter.Send<TimesheetViewModel>(this, "RefreshListView");
                });

                ViewTimesheetHoursAction = new Command(() =>
                {
                    try
                    {
                        string title = "";
                        // The title is copied only when the top page is a TimesheetView, so the
                        // pushed page inherits that caption; from any other page it gets an empty
                        // title. The same pattern recurs before most pushes below.
                        Page page = _navigation.NavigationStack[_navigation.NavigationStack.Count - 1];
                        if (page.GetType() == typeof(CommonUI.Views.TimesheetView))
                        {
                            title = page.Title;
                        }
                        // Picker IDs were built from (int)PayPeriodEnum in InitData, so
                        // Enum.ToObject turns the selected ID back into the enum. Before any
                        // period is selected, _selectedPayPeriod is null and the catch reports an
                        // error.
                        PayPeriod pSelectedPayPeriodEnum = (PayPeriod)Enum.ToObject(typeof(PayPeriod), _selectedPayPeriod.ID);
                        // PushAsync is not awaited, so the command returns before the hours page
                        // is shown.
                        _navigation.PushAsync(new TimesheetHoursView(_IEMPSEQ, pSelectedPayPeriodEnum) { Title = title });                        
                    }
                    catch (Exception ex)
                    {
                        DisplayError(AppResources.UnexpectedErrorMsg);
                        PostError(ex);
                    }
                });

                AddPunchAction = new Command(async () =>
                {
                    try
                    {
                        if (bProcessingNavigateToTimesheetDetail)
                            return;

                        bProcessingNavigateToTimesheetDetail = true;
                        string title = "";
                        Page page = _navigation.NavigationStack[_navigation.NavigationStack.Count - 1];
                        if (page.GetType() == typeof(CommonUI.Views.TimesheetView))
                        {
                            title = page.Title;
                        }
                        // Work date for the new punch: today when today lies inside the period,
                        // otherwise the period start. For a period running from day 1 to day 14, a
                        // today of day 5 gives day 5, and a today of day 20 gives day 1. Missing
                        // period dates fall back to today.
                        DateTime startDate = DateTime.Today;
                        DateTime endDate = DateTime.Today;
                        if (_selectedPayPeriodObj != null)
                        {
                            startDate = _selectedPayPeriodObj.dStartDate != null ? (DateTime)_selectedPayPeriodObj.dStartDate : DateTime.Today;
                            endDate = _selectedPayPeriodObj.dEndDate != null ? (DateTime)_selectedPayPeriodObj.dEndDate : DateTime.Today;
                        }
                        DateTime dWorkdate = startDate;
                        if (startDate <= DateTime.Today && DateTime.Today <= endDate)
                        {
                            dWorkdate = DateTime.Today;
                        }

                        IsBusy = true;
                        // Awaiting a short delay hands control back to the UI loop, so the busy
                        // indicator can update before the page is constructed.
                        await Task.Delay(10);


                        // A cached page that is no longer appearing is discarded. One that is
                        // still appearing is kept, which makes the null test below false so
                        // nothing is pushed; repeated taps therefore cannot stack detail pages.
                        if(employeeTimesheetDetailView != null)
                        {
                            if (!employeeTimesheetDetailView.bAppearing)
                            {
                                employeeTimesheetDetailView = null;
                            }
                        }

                        if (employeeTimesheetDetailView == null)
                        {
                            // Time sequence 0 is passed here, the same value
                            // NavigateToTimesheetDetail uses for rows without a record. The
                            // employee values are the constructor arguments captured by this
                            // lambda.
                            employeeTimesheetDetailView = new EmployeeTimesheetDetailView(0, pIEMPSEQ, pCEMPID, startDate, endDate, _selectedPayPeriodObj.PayPeriodEnum, EmployeePayPeriodList, _functionKeyObj, dWorkdate, _employeeAccessSeq) { Title = title };
                            await navigation.PushAsync(employeeTimesheetDetailView);
                        }

                        IsBusy = false;
                        IsShowReject = false;

                    }
                    catch (Exception ex)
                    {
                        bProcessingNavigateToTimesheetDetail = false;
                        DisplayError(AppResources.UnexpectedErrorMsg);
                        PostError(ex);
                    }

                    bProcessingNavigateToTimesheetDetail = false;
                });

                // Outside select mode the count is forced to 1, so the confirmation covers the
                // whole timesheet. In select mode it is the number of checked rows, and with none
                // checked no message is sent.
                ApproveAction = new Command(() =>
                {
                    int SelectMax = 0;
                    if (TimesheetList == null)
                        return;
                    foreach (TimesheetModel.TimesheetDetail ts in TimesheetList)
                    {
                        if (ts.IsChecked)
                        {
                            SelectMax += 1;
                        }
                    }
                    if (!DailyApprovalEnabled)
                    {
                        SelectMax = 1;
                    }
                    if (SelectMax > 0)
                    {
                        MessagingCenter.Send<TimesheetViewModel, int>(this, "ConfirmApprove", SelectMax);
                    }
                });

                // In select mode, builds a comma-separated list of the checked rows' iTimeSeq
                // values. An unchecked row is also kept in TimesheetListSelected when it shares
                // the punch date of the most recent checked row above it. Take rows A (day 1,
                // checked, 11), B (day 1, unchecked, 12), C (day 2, unchecked, 13) and D (day 2,
                // checked, 14): timeSeqs becomes 11,14 and the kept rows are A, B and D. With
                // nothing checked the command stops. Outside select mode timeSeqs stays empty,
                // which SubmitTimesheet treats as submitting the whole timesheet.
                SubmitAction = new Command(() =>
                {
                    string timeSeqs = "";
                    if (DailyApprovalSetting)
                    {
                        try
                        {
                            if (DailyApprovalEnabled)
                            {
                                DateTime? dtPosDate = null;
                                TimesheetListSelected = new ObservableCollection<TimesheetModel.TimesheetDetail>();
                                TimesheetListSelected.Clear();
                                foreach (TimesheetModel.TimesheetDetail tsDetail in TimesheetList)
                                {
                                    if (tsDetail.IsChecked)
                                    {
                                        dtPosDate = tsDetail.dPunchDate;
                                        if (timeSeqs == "")
                                        {
                                            timeSeqs = tsDetail.iTimeSeq.ToString();
                                        }
                                        else
                                        {
                                            timeSeqs = timeSeqs + "," + tsDetail.iTimeSeq.ToString();
                                        }
                                        TimesheetListSelected.Add(tsDetail);
                                    }
                                    else
                                    {
                                        if (tsDetail.dPunchDate == dtPosDate)
                                        {
                                            TimesheetListSelected.Add(tsDetail);
                                        }
                                    }
                                }
                                // Replacing TimesheetList narrows what SubmitTimesheet validates,
                                // and what the agreement page receives, to the selected days.
                                if (timeSeqs != "")
                                {
                                    TimesheetList = TimesheetListSelected;
                                }
                                else
                                    return;
                            }
                        }
                        catch (Exception ex)
                        {
                            DisplayError(AppResources.UnexpectedErrorMsg);
                            PostError(ex);
                        }
                    }
                    SubmitTimesheet(timeSeqs);
                });
                
                TimesheetViewRefresh = new Command(() =>
                {
                    TimesheetViewRefreshPage();
                });

                // With more than two pages stacked, the page beneath the current one is removed
                // instead of popping, so the timesheet stays on top: Home, Unopened, Timesheet
                // becomes Home, Timesheet. With two or fewer pages, CloseScreen handles closing.
                BackTap = new Command(() =>
                {
                    if (_navigation.NavigationStack.Count > 2)
                    {
                        Page page = _navigation.NavigationStack[_navigation.NavigationStack.Count - 2];
                        _navigation.RemovePage(page);
                    }
                    else
                    {
                        CloseScreen();
                    }
                });

                RejectAction = new Command(() =>
                {
                    // Only asks for confirmation; RejectTimesheet performs the rejection.
                    MessagingCenter.Send<TimesheetViewModel>(this, "ConfirmReject");
                });

                // Opens the missed-punch page for this employee and period, passing both the menu
                // title and the current page title. Unlike MissedPunchAction it has no busy guard.
                ConfirmPunchAction = new Command(async () =>
                {
                    string title = "";
                    Page page = _navigation.NavigationStack[_navigation.NavigationStack.Count - 1];
                    if (page.GetType() == typeof(CommonUI.Views.TimesheetView))
                    {
                        title = page.Title;
                    }
                    await _navigation.PushAsync(new MissPunchView(_IEMPSEQ, _selectedPayPeriodObj.PayPeriodEnum, MenuTitle, title) { Title = title });
                });

                // Opens the missed-punch page with only the menu title. IsBusy blocks a second tap
                // while the push is in progress.
                MissedPunchAction = new Command(async () =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    await _navigation.PushAsync(new MissPunchView(MenuTitle) {Title = AppResources.MissedPunch});
                    IsBusy = false;
                });
            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// Approves the rows checked in select mode. Selection follows the same rule as
        /// SubmitAction: checked rows plus unchecked rows sharing the last checked row's punch
        /// date. Here, though, TimesheetList is left unchanged and the timesheet sequence comes
        /// from the first checked row. When the profile's lTimesheetMessage is set, the agreement
        /// page receives the selection; otherwise UpdateRecord posts it directly with an empty
        /// comment. With no rows, or nothing checked, nothing happens.
        /// </summary>
        public async Task ApproveActionConfirm()
        {
            try
            {

                if (TimesheetList == null || TimesheetList.Count <= 0)
                {
                    return;
                }
                string timesheetSeqs = "";
                string timeSeqs = "";
                string pApproveComment = "";

                DateTime? dtPosDate = new DateTime?();
                TimesheetListSelected = new ObservableCollection<TimesheetModel.TimesheetDetail>();
                TimesheetListSelected.Clear();
                foreach (TimesheetModel.TimesheetDetail tsDetail in TimesheetList)
                {
                    if (tsDetail.IsChecked)
                    {
                        dtPosDate = tsDetail.dPunchDate;
                        // Only the first checked row supplies timesheetSeqs; later rows add only
                        // their time sequence.
                        if (timeSeqs == "")
                        {
                            timeSeqs = tsDetail.iTimeSeq.ToString();
                            timesheetSeqs = tsDetail.iTimesheetSeq.ToString();
                        }
                        else
                        {
                            timeSeqs = timeSeqs + "," + tsDetail.iTimeSeq.ToString();
                        }
                        TimesheetListSelected.Add(tsDetail);
                    }
                    else
                    {
                        if (tsDetail.dPunchDate == dtPosDate)
                        {
                            TimesheetListSelected.Add(tsDetail);
                        }
                    }
                }
                if (timeSeqs != "")
                {
                    bool ssTsAgreementEmpForApproval = false;
                    if (IsUser)
                    {
                        if (App.Context.Access.User != null)
                            ssTsAgreementEmpForApproval = App.Context.Access.User.lTimesheetMessage;
                    }
                    else
                    {
                        if (App.Context.Access.Employee != null)
                            ssTsAgreementEmpForApproval = App.Context.Access.Employee.lTimesheetMessage;
                    }
                    // In agreement mode the selection and sequences go to
                    // TimesheetAgreementViewModel, and this method posts nothing.
                    if (ssTsAgreementEmpForApproval == true) //  TimesheetAgreementEmp
                    {
                        string title = "";
                        Page page = _navigation.NavigationStack[_navigation.NavigationStack.Count - 1];
                        if (page.GetType() == typeof(CommonUI.Views.TimesheetView))
                        {
                            title = page.Title;
                        }
                        TimesheetAgreementViewModel model = new TimesheetAgreementViewModel(_navigation, TimesheetListSelected, _selectedPayPeriodObj, _timesheetSeq, _IEMPSEQ, timeSeqs);
                        await _navigation.PushAsync(new TimesheetAgreementView(model) { Title = title });
                    }
                    else
                    {
                        await UpdateRecord(timesheetSeqs, timeSeqs, pApproveComment);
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
        /// Approves or submits, in one post, every row whose nDailyTSApprovalStatus is 0 or 1,
        /// using the timesheet sequence of the first such row. The agreement page receives the full
        /// TimesheetList rather than only those rows. There is no try/catch, so exceptions reach
        /// the awaiting caller. An empty or null list returns at once.
        /// </summary>
        public async Task ApproveAllActionConfirm()
        {
            string timesheetSeqs = "";
            string strTimeSeqs = "";
            string pApproveComment = "";

            if(TimesheetList == null || TimesheetList.Count <= 0)
            {
                return;
            }

            foreach (TimesheetModel.TimesheetDetail tsDetail in TimesheetList)
            {
                if (tsDetail.nDailyTSApprovalStatus <= 1)
                {
                    if (strTimeSeqs == "")
                    {
                        strTimeSeqs = tsDetail.iTimeSeq.ToString();
                        timesheetSeqs = tsDetail.iTimesheetSeq.ToString();
                    }
                    else
                    {
                        strTimeSeqs = strTimeSeqs + "," + tsDetail.iTimeSeq.ToString();
                    }
                }
            }
            if (strTimeSeqs != "")
            {
                bool ssTsAgreementEmpForApproval = false;
                if (IsUser)
                {
                    if (App.Context.Access.User != null)
                        ssTsAgreementEmpForApproval = App.Context.Access.User.lTimesheetMessage;
                }
                else
                {
                    if (App.Context.Access.Employee != null)
                        ssTsAgreementEmpForApproval = App.Context.Access.Employee.lTimesheetMessage;
                }
                if (ssTsAgreementEmpForApproval == true) //  TimesheetAgreementEmp
                {
                    string title = "";
                    Page page = _navigation.NavigationStack[_navigation.NavigationStack.Count - 1];
                    if (page.GetType() == typeof(CommonUI.Views.TimesheetView))
                    {
                        title = page.Title;
                    }
                    TimesheetAgreementViewModel model = new TimesheetAgreementViewModel(_navigation, TimesheetList, _selectedPayPeriodObj, _timesheetSeq, _IEMPSEQ, strTimeSeqs);
                    await _navigation.PushAsync(new TimesheetAgreementView(model) { Title = title });
                }
                else
                {
                    // IsBusy brackets the post. UpdateRecord also toggles it around its own
                    // reload.
                    IsBusy = true;
                    await UpdateRecord(timesheetSeqs, strTimeSeqs, pApproveComment);
                    IsBusy = false;
                }
            }
        }

        /// <summary>
        /// Approves or submits the whole pay period. With lTimesheetMessage set, the agreement page
        /// opens without time sequences. Otherwise the target is the first row's iTimesheetSeq, or
        /// _timesheetSeq when there are no rows. A user approves it through ApproveTimesheets and
        /// reloads on success. An employee goes through SubmitTimesheet with an empty sequence
        /// list, which submits the whole timesheet after its own checks.
        /// </summary>
        public async Task ApprovePayPeriodActionConfirm()
        {
            bool ssTsAgreementEmp = false;
            if (IsUser)
            {
                if (App.Context.Access.User != null)
                    ssTsAgreementEmp = App.Context.Access.User.lTimesheetMessage;
            }
            else
            {
                if (App.Context.Access.Employee != null)
                    ssTsAgreementEmp = App.Context.Access.Employee.lTimesheetMessage;
            }
            if (ssTsAgreementEmp == true) //  TimesheetAgreementEmp
            {
                string title = "";
                Page page = _navigation.NavigationStack[_navigation.NavigationStack.Count - 1];
                if (page.GetType() == typeof(CommonUI.Views.TimesheetView))
                {
                    title = page.Title;
                }
                TimesheetAgreementViewModel model = new TimesheetAgreementViewModel(_navigation, TimesheetList, _selectedPayPeriodObj, _timesheetSeq, _IEMPSEQ);
                await _navigation.PushAsync(new TimesheetAgreementView(model) { Title = title });
            }
            else
            {
                IsBusy = true;
                string TimesheetSeqs = "";
                if (TimesheetList != null)
                {
                    if (TimesheetList.Count > 0)
                    {
                        TimesheetSeqs = TimesheetList[0].iTimesheetSeq.ToString();
                        //data approval this api only have timesheetsset. timeseqs approval will use timesheetagreementview page.
                    }
                    else
                    {
                        TimesheetSeqs = _timesheetSeq.ToString();
                    }
                }
                else
                {
                    TimesheetSeqs = _timesheetSeq.ToString();
                }

                if (IsUser)
                {
                    DataResponseList<WebApiModel.PostResponseObject> postResponse = await App.Context.ApproveTimesheets(TimesheetSeqs, CheckNetworkConnection(), "");
                    // Busy is cleared before the result check so the indicator also stops on
                    // failure; it is set again around the reload.
                    IsBusy = false;
                    if (postResponse._errorCode == ErrorCodes.Service_NoError)
                    {
                        IsShowReject = false;
                        // After success, a TimesheetUnopenedView directly beneath this page is
                        // removed, so going back skips it. Other pages beneath are left alone. The
                        // same step appears in UpdateRecord and ApproveTimesheet.
                        if (_navigation.NavigationStack.Count > 2)
                        {
                            Page page = _navigation.NavigationStack[_navigation.NavigationStack.Count - 2];
                            if (page.GetType() == typeof(CommonUI.Views.TimesheetUnopenedView))
                            {
                                _navigation.RemovePage(page);
                            }
                        }
                        IsBusy = true;
                        if (ShowTimesheet)
                        {
                            await InitData();
                        }

                        if (ShowEmployeeMobileView)
                        {
                            InitEmployeeMobileView();
                        }
                        IsBusy = false;
                        MessagingCenter.Send<TimesheetViewModel>(this, "ApproveSuccess");
                    }
                    else
                    {
                        MessagingCenter.Send<TimesheetViewModel>(this, "ApproveError");
                    }
                }
                else
                {
                    string timeSeqs = "";
                    IsBusy = false;
                    SubmitTimesheet(timeSeqs);
                }
            }
        }

        /// <summary>
        /// Loads everything for the selected period, in this order: clock header, pay period picker
        /// (first load only), detail rows with display decoration, and then, outside clock mode,
        /// summary, pay codes, timesheet sequence, daily colouring, reject rights, button flags and
        /// status text. TimesheetDetailList is built last. Each failed server call shows its error
        /// and returns at once, so every later step, including TimesheetDetailList, keeps its
        /// previous value.
        /// </summary>
        public async Task InitData()
        {
            try
            {
                if (IsClock == true)
                {
                    IsShowTitle = true;
                    EmployeeInfo = await Tools.GetEmployeeByEmpSeq(App.Context, _IEMPSEQ);
                    _employeeAccessSeq = IsClock == true ? EmployeeInfo.iAccessSeq : 0;
                    EmpFullName = EmployeeInfo.nCardNumber.ToString() + " [" + Tools.GetEmployeeNameDisplayString(EmployeeInfo.cFirstName, EmployeeInfo.cLastName,App.Context.Settings.cLanguage) + "]";
                }
                else
                {
                    IsShowTitle = false;
                }

                // _terminatePage stops loading right after the clock header has been filled.
                if (_terminatePage)
                {
                    return;
                }

                // Reset so that a sequence from the previously shown period is not reused. It is
                // re-derived further down from the rows or the summary.
                _timesheetSeq = 0;
                // The picker is built only while no period is selected, which is the first load.
                // Later loads reuse PayPeriodList and _payPeriodObjList as they are.
                if (SelectedPayPeriod == null)
                {
                    DataResponseList<PayPeriodModel.PayPeriod> payPeriodsWebApiResponse = await App.Context.GetPayPeriods<PayPeriodModel.PayPeriod>(_IEMPSEQ);
                    if (payPeriodsWebApiResponse._errorCode == ErrorCodes.Service_NoError)
                    {
                        _payPeriodObjList = payPeriodsWebApiResponse.DataList.ToList<PayPeriodModel.PayPeriod>();
                    }
                    else
                    {
                        _payPeriodObjList = new List<PayPeriodModel.PayPeriod>();
                        DisplayError(payPeriodsWebApiResponse._errorCode);
                        return;
                    }
                    _payPeriodObjList = _payPeriodObjList.Where(p => p != null).ToList();
                    List<PickerItem> payPeriodPickerItems = new List<PickerItem>();

                    foreach (PayPeriodModel.PayPeriod payPeriod in _payPeriodObjList)
                    {
                        if (payPeriod != null)
                        {
                            // Each label reads start - end followed by Previous or Current in
                            // brackets, with MM/dd dates. A missing date leaves its side blank,
                            // and any enum value other than Previous is labelled Current.
                            string startDate = payPeriod.dStartDate == null ? "" : ((DateTime)payPeriod.dStartDate).ToString("MM/dd");
                            string endDate = payPeriod.dEndDate == null ? "" : ((DateTime)payPeriod.dEndDate).ToString("MM/dd");
                            string currentPeriod = payPeriod.PayPeriodEnum == PayPeriod.Previous ? AppResources.Previous : AppResources.Current;
                            payPeriodPickerItems.Add(new PickerItem
                            {
                                ID = (int)payPeriod.PayPeriodEnum,
                                Description = startDate + " - " + endDate + " (" + currentPeriod + ")"
                            });
                        }
                    }
                    // Sorting by ID makes list positions follow enum order. App.nPeriodSession and
                    // Settings.nPayPeriodEnum are then used as list positions, while the
                    // SelectedPayPeriod setter stores the picker ID into nPeriodSession. The two
                    // agree when the sorted IDs run 0, 1, 2 and so on.
                    payPeriodPickerItems = payPeriodPickerItems.OrderBy(s => s.ID).ToList<PickerItem>();
                    PayPeriodList = new ObservableCollection<PickerItem>(payPeriodPickerItems);
                    //initialized current date (refreshed from webdb)
                    Int32 dataPeriod = App.Context.Settings.nPayPeriodEnum;

                    // A session value of -1 means no period has been picked yet this session. In
                    // that case the saved setting is used when it is a valid index, else index 0,
                    // and the choice is remembered. Otherwise the session value is preferred, then
                    // the setting, then 0. With two periods, session -1 and setting 5, index 0 is
                    // chosen. An empty list makes index 0 throw, which the outer catch reports.
                    // These assignments trigger no reload because _selectedPayPeriod was still
                    // null.
                    if (App.nPeriodSession == -1)
                    {
                        if (dataPeriod >= 0 && dataPeriod < PayPeriodList.Count())
                        {
                            SelectedPayPeriod = PayPeriodList[dataPeriod];
                            App.nPeriodSession = dataPeriod;
                        }
                        else
                        {
                            dataPeriod = 0;
                            SelectedPayPeriod = PayPeriodList[dataPeriod];
                            App.nPeriodSession = dataPeriod;
                        }
                    }
                    else
                    {
                        if (App.nPeriodSession < PayPeriodList.Count())
                        {
                            SelectedPayPeriod = PayPeriodList[App.nPeriodSession];
                        }
                        else if (dataPeriod >= 0 && dataPeriod < PayPeriodList.Count())
                        {
                            SelectedPayPeriod = PayPeriodList[dataPeriod];
                        }
                        else
                        {
                            dataPeriod = 0;
                            SelectedPayPeriod = PayPeriodList[dataPeriod];
                        }
                    }
                }

                // Rows with a negative iTimeSeq are placeholders, which the loop below labels from
                // TimeRecordStatus.
                IsShowUnconfirmPunch = false;
                ObservableCollection<TimesheetModel.TimesheetDetail> temp;
                PayPeriod selectedPayPeriodEnum = (PayPeriod)Enum.ToObject(typeof(PayPeriod), _selectedPayPeriod.ID);
                temp = new ObservableCollection<TimesheetModel.TimesheetDetail>();
                DataResponseList<TimesheetModel.TimesheetDetail> tsWebApiResponseData = await App.Context.GetTimesheetDetailWithoutGroup<TimesheetModel.TimesheetDetail>(_IEMPSEQ, selectedPayPeriodEnum);
                if (tsWebApiResponseData._errorCode == ErrorCodes.Service_NoError)
                {
                    temp = tsWebApiResponseData.DataList;
                    if (temp != null)
                    {
                        // Resetting the totals runs their setters. TotalHours rewrites
                        // TotalHoursButtonText, while WorkTotalHours and OTTotalHours rebuild
                        // ButtonShowOtLine, which replaces that text after the loop.
                        TotalHours = 0.0M;
                        WorkTotalHours = 0.0M;
                        WorkTotalHours = 0.0M;
                        OTTotalHours = 0.0M;
                        DailyTotalHrs = 0.0M;
                        if (temp.Count > 0)
                        {
                            // Period totals include only real records (iTimeSeq > 0). Rows of 8
                            // work plus 1.5 OT1 and of 4 work, plus a placeholder, give TotalHours
                            // 13.5, OTTotalHours 1.5 and WorkTotalHours 12. OTTotalHours is
                            // assigned before WorkTotalHours, and each setter reads both, so
                            // ButtonShowOtLine is complete after the second assignment.
                            TotalHours = temp.Where(x => x.iTimeSeq > 0).Sum(x => x.nWorkHours + x.nOT1Hours + x.nOT2Hours + x.nOT3Hours + x.nOT4Hours + x.nOT5Hours);
                            OTTotalHours = temp.Where(x => x.iTimeSeq > 0).Sum(x => x.nOT1Hours + x.nOT2Hours + x.nOT3Hours + x.nOT4Hours + x.nOT5Hours);
                            WorkTotalHours = temp.Where(x => x.iTimeSeq > 0).Sum(x => x.nWorkHours);
                            DateTime? dtPosDate = null;
                            string rowColor = "";
                            bool lShowDate = false;
                            int rowNum = 0;
                            int NumOfRowspan = 0;

                            // The day whose daily total is being accumulated. It moves forward
                            // when the next row carries a different punch date.
                            DateTime dtCurrentDate = temp[0].dPunchDate;

                            Color alternateColor = (Color)App.MergedDictionary["AlternateGroupedRowColor"];
                            Color regularColor = (Color)App.MergedDictionary["RegularGroupedRowColor"];

                            // Assigns date headers and alternating day colours. A row starts a new
                            // group when its punch date differs from the current group's, or when
                            // the previous row forced it through lShowDate. Rows within a group
                            // show no date and share the colour. Normal groups alternate, starting
                            // with the regular colour, so three days read regular, alternate,
                            // regular. A row whose work date is earlier than its punch date takes
                            // the alternate colour only if none is set yet, otherwise keeps the
                            // current one, and forces the next row to open a group too.
                            foreach (TimesheetModel.TimesheetDetail tsDetail in temp)
                            {
                                if (tsDetail.dPunchDate != dtPosDate || lShowDate == true)
                                {
                                    if (tsDetail.dWorkDate.Date < tsDetail.dPunchDate.Date)
                                    {
                                        lShowDate = true;
                                        if (rowColor == "")
                                        {
                                            rowColor = alternateColor.ToHex();
                                        }
                                    }
                                    else
                                    {
                                        if (rowColor == regularColor.ToHex())
                                        {
                                            rowColor = alternateColor.ToHex();
                                        }
                                        else
                                        {
                                            rowColor = regularColor.ToHex();
                                        }
                                        lShowDate = false;
                                    }
                                    dtPosDate = tsDetail.dPunchDate;
                                    tsDetail.showDate = true;
                                }
                                else
                                {
                                    tsDetail.showDate = false;
                                    lShowDate = false;
                                }
                                tsDetail.rowColor = rowColor;

                                // Code type 1 rows show hours summed across work and the five
                                // overtime buckets, so 7.5 becomes 7.50 followed by the Hrs text.
                                // Other rows show nPayAmount in the current culture's currency
                                // format.
                                if (tsDetail.nCodeType == 1) //time
                                {
                                    tsDetail.cAmount = (tsDetail.nWorkHours + tsDetail.nOT1Hours + tsDetail.nOT2Hours + tsDetail.nOT3Hours + tsDetail.nOT4Hours + tsDetail.nOT5Hours).ToString("N2") + " " + AppResources.Hrs;
                                }
                                else
                                {
                                    tsDetail.cAmount = tsDetail.nPayAmount.ToString("C2");
                                }
                                // Rows awaiting calculation hide their amount and show the pending
                                // marker instead.
                                if (tsDetail.lPendingCalc)
                                {
                                    tsDetail.cAmountShow = false;
                                    tsDetail.PendingCalc = true;
                                }
                                else
                                {
                                    tsDetail.cAmountShow = true;
                                    tsDetail.PendingCalc = false;
                                }

                                // Placeholder rows get text labels from TimeRecordStatus: 2 and
                                // unknown values become Absent, 3 becomes Schedule, and 4 becomes
                                // the literal Unscheduled with its amount hidden. Their date
                                // header is suppressed. ApproveAllAction and OnTapped compare
                                // against these labels when they test for Absent.
                                if (tsDetail.iTimeSeq < 0)
                                {
                                    switch (tsDetail.TimeRecordStatus)
                                    {
                                        case 2:
                                            tsDetail.cPaycode = AppResources.Absent;
                                            tsDetail.cExpCode = AppResources.Absent;
                                            break;
                                        case 3:
                                            tsDetail.cPaycode = AppResources.Schedule;
                                            tsDetail.cExpCode = AppResources.Schedule;
                                            break;
                                        case 4:
                                            tsDetail.cPaycode = "Unscheduled";
                                            tsDetail.cExpCode = "Unscheduled";
                                            tsDetail.cAmountShow = false;
                                            break;
                                        default:
                                            tsDetail.cPaycode = AppResources.Absent;
                                            tsDetail.cExpCode = AppResources.Absent;
                                            break;
                                    }

                                    tsDetail.showDate = false;
                                }

                                // Overtime-exception rows store their overtime sum on the row.
                                // Other rows keep the model's existing OTTotalHoursOnePunch, which
                                // is still added to the day total below.
                                if (tsDetail.lOvertimeException)
                                {
                                    tsDetail.OTTotalHoursOnePunch = tsDetail.nOT1Hours + tsDetail.nOT2Hours + tsDetail.nOT3Hours + tsDetail.nOT4Hours + tsDetail.nOT5Hours;
                                }

                                // Daily totals: every row adds its hours, and the total is printed
                                // on the last row of a day only when that day has two or more rows
                                // with hours. Take day 1 with 4 and 3.5 hours, then day 2 with one
                                // 8-hour row. Row 1 is counted, row 2 sees the date change and
                                // shows (Daily Hrs: 7.50) before resetting, and day 2's single row
                                // shows nothing. Overtime-exception rows print / 7.50 in column 2
                                // instead of the labelled text in column 1.
                                DailyTotalHrs += tsDetail.nWorkHours + tsDetail.OTTotalHoursOnePunch;
                                tsDetail.nDailyTotalHrsCol = 2;
                                tsDetail.DailyTotalHours = "";
                                tsDetail.lDailyTotalHrs = false;

                                //Last one of end of day has no data jump.
                                if (NumOfRowspan > 0 && DailyTotalHrs > 0)
                                {
                                    // The next row is compared with dtCurrentDate, the day being
                                    // accumulated, not with this row's own date.
                                    if (rowNum + 1 < temp.Count())
                                    {
                                        if (temp[rowNum + 1].dPunchDate == dtCurrentDate)
                                        {
                                            tsDetail.lDailyTotalHrs = false;
                                        }
                                        else
                                        {
                                            tsDetail.lDailyTotalHrs = true;
                                            if (tsDetail.lOvertimeException)
                                            {
                                                tsDetail.nDailyTotalHrsCol = 2;
                                                tsDetail.DailyTotalHours = "/ " + DailyTotalHrs.ToString("F2");
                                            }
                                            else
                                            {
                                                tsDetail.nDailyTotalHrsCol = 1;
                                                tsDetail.DailyTotalHours = "(" + AppResources.Daily + " " + AppResources.Hrs + ": " + DailyTotalHrs.ToString("F2") + ")";
                                            }
                                            DailyTotalHrs = 0.0M;
                                            dtCurrentDate = temp[rowNum + 1].dPunchDate;

                                            NumOfRowspan = 0;
                                        }
                                    }
                                    else if (rowNum + 1 == temp.Count())
                                    {
                                        // On the last row of the list the total is printed without
                                        // a reset, since nothing follows.
                                        tsDetail.lDailyTotalHrs = true;
                                        if (tsDetail.lOvertimeException)
                                        {
                                            tsDetail.nDailyTotalHrsCol = 2;
                                            tsDetail.DailyTotalHours = "/ " + DailyTotalHrs.ToString("F2");
                                        }
                                        else
                                        {
                                            tsDetail.nDailyTotalHrsCol = 1;
                                            tsDetail.DailyTotalHours = "(" + AppResources.Daily + " " + AppResources.Hrs + ": " + DailyTotalHrs.ToString("F2") + ")";
                                        }
                                    }
                                }
                                else
                                {
                                    // This branch handles the first row of a day, or a day with no
                                    // hours so far. A date change right after it resets the count
                                    // and the total, so a single-row day prints nothing. Otherwise
                                    // the row count grows, so that the next row can print the
                                    // total.
                                    if (rowNum + 1 < temp.Count())
                                    {
                                        if (temp[rowNum + 1].dPunchDate != dtCurrentDate)
                                        {
                                            dtCurrentDate = temp[rowNum + 1].dPunchDate;

                                            NumOfRowspan = 0;
                                            DailyTotalHrs = 0.0M;
                                        }
                                        else
                                        {
                                            NumOfRowspan += 1;
                                        }
                                    }
                                    else if (rowNum + 1 == temp.Count())
                                    {
                                        NumOfRowspan += 1;
                                    }
                                    tsDetail.lDailyTotalHrs = false;
                                }
                                rowNum += 1;
                            }
                        }

                        // Users see an unconfirmed-punch indicator when any row has an unconfirmed
                        // in or out punch. Employees instead see the missed-punch button, but only
                        // when their profile allows adding missing punches and a real record dated
                        // before today lacks an in or out punch.
                        if (IsUser)
                        {
                            if (temp.ToList().Where(x => x.lUnconfirmedInPunch == true || x.lUnconfirmedOutPunch == true).ToList().Count > 0)
                            {
                                IsShowUnconfirmPunch = true;
                            }
                        }
                        else
                        {
                            IsShowMissedPunch = (App.Context.Access.Employee?.lAllowAddEmpMissingPunch ?? false) &&
                                temp.ToList().Where(x => x.iTimeSeq > 0 && (x.lMissingInPunch || x.lMissingOutPunch) && (x.dWorkDate.Date < System.DateTime.Now.Date)).ToList().Count > 0;
                        }
                    }

                    // Replaces the plain total set by the TotalHours setter with the
                    // regular/overtime/total line.
                    TotalHoursButtonText = ButtonShowOtLine;

                    TimesheetList = temp;
                }
                else
                {
                    // On a failed detail load the list is emptied so the screen shows no stale
                    // rows, and the rest of the load is skipped.
                    TimesheetList = new ObservableCollection<TimesheetModel.TimesheetDetail>();
                    DisplayError(tsWebApiResponseData._errorCode);
                    return;
                }
                // Only non-clock views load the summary, pay codes and approval state. Clock mode
                // jumps to the else branch, which disables approve, submit and edit.
                if (IsClock == false)
                {
                    TsSummary = new ObservableCollection<TimesheetModel.TimesheetSummary>();
                    DataResponseList<TimesheetModel.TimesheetSummary> tsSummaryData = await App.Context.GetTimesheetSummary<TimesheetModel.TimesheetSummary>(selectedPayPeriodEnum, "", _IEMPSEQ, null);
                    if (tsSummaryData._errorCode == ErrorCodes.Service_NoError)
                    {
                        TsSummary = tsSummaryData.DataList;
                    }
                    else
                    {
                        DisplayError(tsSummaryData._errorCode);
                        return;
                    }

                    // Any returned pay code enables editing through _hasAccessToPaycode. An empty
                    // list leaves that flag as it was.
                    DataResponseList<PayCodeModel.PayCode> payCodeData = await App.Context.GetPayCodes<PayCodeModel.PayCode>(_IEMPSEQ);
                    if (payCodeData._errorCode == ErrorCodes.Service_NoError)
                    {
                        if (payCodeData.DataList.Count > 0)
                        {
                            _hasAccessToPaycode = true;
                        }
                    }
                    else
                    {
                        DisplayError(payCodeData._errorCode);
                        return;
                    }

                    //get timesheetseq again after user clicking approve and the timesheet is new record.
                    if (_timesheetList != null && _timesheetList.Count > 0)
                    {
                        _timesheetSeq = _timesheetList.Select(a => a.iTimesheetSeq).FirstOrDefault();
                    }
                    // Colour-only pass: marks which rows are still actionable and leaves select
                    // mode.
                    if (IsClock == false && _timesheetList != null && _timesheetList.Count > 0)
                    {
                        CheckApprovedDaily(true); //daily approval color status
                    }

                    // The first summary row decides the status label and reject rights. A status
                    // below ApprovalLevel hides the label. A user may reject when the timesheet
                    // sits exactly at the employee's approval level, the user's level is higher,
                    // and reject messages are enabled. With employee level 1, status 1 and user
                    // level 2, rejecting is allowed. In daily approval mode the reject button
                    // waits for SelectAction instead of showing now.
                    if (TsSummary.Count > 0)
                    {
                        if (TsSummary[0].nApprovalStatus < ApprovalLevel)
                        {
                            ShowStatusLabel = false;
                        }
                        if (IsUser)
                        {
                            if (TsSummary[0].nApprovalStatus == TsSummary[0].nEmpApprovalLevel && ApprovalLevel > TsSummary[0].nEmpApprovalLevel &&
                                App.Context.Access.User.lTimesheetRejectMsg == true)
                            {
                                AllowReject = true;
                                if (!DailyApprovalSetting)
                                {
                                    IsShowReject = true;
                                }
                                else
                                {
                                    IsShowReject = false;
                                }
                            }
                            else
                            {
                                IsShowReject = false;
                                AllowReject = false;
                            }
                        }
                        else
                        {
                            IsShowReject = false;
                            AllowReject = false;
                        }
                    }

                    // Default button set when rows exist. CheckButtonStatus is async void, and its
                    // employee daily branch awaits a summary call, so some flags settle after
                    // InitData has moved on.
                    if (TimesheetList != null && TimesheetList.Count > 0)
                    {
                        CheckButtonStatus(true, false, false);
                    }

                    //No records on TimesheetDetail, there is no record existing on ValidatedTimeRecord either. The TimesheetSummary has approved/in-process records. 
                    if (TimesheetList.Count <= 0)
                    {
                        // No detail rows, but a summary exists. An approved summary disables every
                        // action and shows the status; an unapproved one re-enables actions
                        // through CheckButtonStatus. Either way the sequence is taken from the
                        // summary, so approve and submit target the existing timesheet instead of
                        // opening a new one.
                        if (TsSummary.Count > 0)
                        {
                            if (TsSummary[0].lApprovalStatus == true)
                            {
                                AllowApprove = false;
                                AllowSubmit = false;
                                AllowApproveSelected = false;
                                AllowCancel = false;
                                AllowApproveAll = false;
                                AllowApprovePayPeriod = false;
                                AllowSelect = false;
                                
                                AllowEdit = false;
                                ShowStatusLabel = true;
                                
                            }
                            else
                            {
                                ShowStatusLabel = false;
                                CheckButtonStatus(false, false, true);                                
                            }
                            _timesheetSeq = TsSummary[0].iTimesheetSeq;
                        }
                        else
                        {
                            // Nothing exists for the period. CheckButtonStatus(false, false, true)
                            // may enable select, approve or submit, but the assignments right
                            // after it switch those off again, so at most AllowEdit stays on.
                            TimesheetList = new ObservableCollection<TimesheetModel.TimesheetDetail>();
                            CheckButtonStatus(false, false, true);
                            AllowApprove = false;
                            AllowSubmit = false;
                            AllowApproveSelected = false;
                            AllowCancel = false;
                            AllowApproveAll = false;
                            AllowApprovePayPeriod = false;
                            AllowSelect = false;
                            ShowStatusLabel = false;
                        }
                    }
                    else if (TsSummary.Count > 0 && TsSummary[0].lApprovalStatus == true)
                    {
                        AllowApprove = false;
                        AllowSubmit = false;
                        AllowApproveSelected = false;
                        AllowCancel = false;
                        AllowApproveAll = false;
                        AllowApprovePayPeriod = false;
                        AllowSelect = false;
                        AllowEdit = false;
                        ShowStatusLabel = true;                       
                    }

                    // The status text needs the approval history only while the label is shown,
                    // and the newest entry comes first. The period dates are cast from nullable,
                    // so a period without dates throws into the catch.
                    if (_showStatusLabel)
                    {
                        ObservableCollection<TimesheetModel.TimesheetApproval> tsApproval = new ObservableCollection<TimesheetModel.TimesheetApproval>();
                        DataResponseList<TimesheetModel.TimesheetApproval> tsApprovalData = await App.Context.GetTimesheetApprovals<TimesheetModel.TimesheetApproval>((DateTime)_selectedPayPeriodObj.dStartDate, (DateTime)_selectedPayPeriodObj.dEndDate, _IEMPSEQ);
                        if (tsApprovalData._errorCode == ErrorCodes.Service_NoError)
                        {
                            tsApproval = new ObservableCollection<TimesheetModel.TimesheetApproval>(tsApprovalData.DataList.OrderByDescending(a => a.dApprovalDate));
                        }
                        else
                        {
                            DisplayError(tsApprovalData._errorCode);
                            return;
                        }
                        if (tsApproval.Count > 0)
                        {
                            TimesheetModel.TimesheetApproval firstTsApproval = tsApproval[0];
                            // In daily mode the text follows the first detail row. Daily status 1
                            // reads as submitted, progressive approval shows the not-allowed
                            // message, and anything else reads as approved. With no rows, a user
                            // sees approved and an employee sees submitted. Outside daily mode,
                            // the newest approval record decides.
                            if (DailyApprovalSetting)
                            {
                                if (TimesheetList != null)
                                {
                                    if (TimesheetList.Count > 0)
                                    {
                                        if (TimesheetList[0].nDailyTSApprovalStatus == 1)
                                        {
                                            StatusText = AppResources.TimesheetSubmittedMsg;                                            
                                        }
                                        else if (RequireProgressive)
                                        {
                                            StatusText = AppResources.TimesheetApprovalNotAllow;
                                        }
                                        else
                                        {
                                            StatusText = AppResources.TimesheetStatus + ": " + AppResources.Approved;
                                        }
                                    }
                                    else
                                    {
                                        if(IsUser)
                                        {
                                            StatusText = AppResources.TimesheetStatus + ": " + AppResources.Approved;
                                        }
                                        else
                                        {
                                            StatusText = AppResources.TimesheetSubmittedMsg;
                                        }
                                    }
                                }
                            }
                            else if (firstTsApproval.nApprovalStatus == 1) // submit state
                            {
                                StatusText = AppResources.TimesheetSubmittedMsg;
                            }
                            else
                            {
                                StatusText = AppResources.TimesheetStatus + ": " + AppResources.Approved;
                            }
                        }
                    }
                }
                else
                {
                    AllowApprove = false;
                    AllowSubmit = false;
                    AllowEdit = false;
                }
                // A second projection of the same rows, for bindings that expect the view-level
                // TimesheetDetail type.
                TimesheetDetailList = ConvertedFromTSModelTSDetail(TimesheetList);
            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// Wraps each model row in a new TimesheetDetail, keeping the order. A null or empty input
        /// gives an empty collection rather than null.
        /// </summary>
        public ObservableCollection<TimesheetDetail> ConvertedFromTSModelTSDetail(ObservableCollection<TimesheetModel.TimesheetDetail> tsModelTsDetailList)
        {
            ObservableCollection<TimesheetDetail> newTimesheetDetailList = new ObservableCollection<TimesheetDetail>();

            if (tsModelTsDetailList?.Count > 0)
            {
                foreach (TimesheetModel.TimesheetDetail tsDetail in tsModelTsDetailList)
                {
                    TimesheetDetail newTimesheetInstance = new TimesheetDetail(tsDetail);
                    newTimesheetDetailList.Add(newTimesheetInstance);
                }
            }

            return newTimesheetDetailList;
        }

        /// <summary>
        /// Fills the employee dashboard. Exception colours are set synchronously. Exception counts
        /// come from SetExceptionCounts, which is not awaited, so they arrive later. The
        /// view-points button comes from the first ViewPoints function key, and HasViewPoints is
        /// not cleared when no key is found.
        /// </summary>
        public void InitEmployeeMobileView()
        {
            SetExceptionColors();
            SetExceptionCounts();
            List<FunctionKeyModel.FunctionKey> viewPointsKeys = GetFunctionKeyListByCode(FunctionKeyCode.ViewPoints, ProfileType.Employee);
            if (viewPointsKeys.Count > 0)
            {
                HasViewPoints = true;
                ViewPointsText = viewPointsKeys[0].cDescription;
            }
        }

        /// <summary>
        /// Reload entry point, also called by the SelectedPayPeriod setter. It is async void, so
        /// callers cannot await it. It clears App.Context.TimeRecordModified once the reload has
        /// finished.
        /// </summary>
        public async void LoadData()
        {
            IsBusy = true;
            if (ShowTimesheet)
            {
                await InitData();
            }

            if (ShowEmployeeMobileView)
            {
                InitEmployeeMobileView();
            }
            IsBusy = false;
            App.Context.TimeRecordModified = false;
        }

        /// <summary>
        /// Setting a non-null row hands it to ProcessingSelectedTimesheetRecord. Null is ignored,
        /// so clearing the selection in the view does not reset the stored value;
        /// NavigateToTimesheetDetail resets the backing field directly.
        /// </summary>
        public TimesheetModel.TimesheetDetail SelectedRecord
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
                        ProcessingSelectedTimesheetRecord(_selectedRecord);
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
        /// Outside select mode, a tap opens the detail page unless App.PageActive_TimesheetDetail
        /// shows one is already open. In select mode, the row matching both time and timesheet
        /// sequence has its check toggled when its checkbox is visible and it is either actionable
        /// or not in check mode. Rows with TimeRecordStatus 2, 3 or 4 lose their checkbox instead
        /// of being checked.
        /// </summary>
        public void ProcessingSelectedTimesheetRecord(TimesheetModel.TimesheetDetail selectedRecord)
        {
            if (!DailyApprovalEnabled)
            {
                if (!App.PageActive_TimesheetDetail)
                {
                    NavigateToTimesheetDetail(selectedRecord);
                }
                return;
            }

            foreach (TimesheetModel.TimesheetDetail tsDetail in _timesheetList)
            {
                if (tsDetail.iTimeSeq == selectedRecord.iTimeSeq && tsDetail.iTimesheetSeq == selectedRecord.iTimesheetSeq)
                {
                    if (!tsDetail.DailyApprovalWithCheck || tsDetail.DailyApproval)
                    {
                        if (tsDetail.IsShowCheckBox)
                        {
                            bool canCheck = true;
                            if (tsDetail.TimeRecordStatus == 2 || tsDetail.TimeRecordStatus == 3 || tsDetail.TimeRecordStatus == 4)
                            {
                                canCheck = false;
                                tsDetail.IsShowCheckBox = false;
                            }
                            if (canCheck)
                            {
                                tsDetail.IsChecked = !tsDetail.IsChecked;
                            }
                        }
                    }
                }
            }
            MessagingCenter.Send<TimesheetViewModel>(this, "RefreshListView");
        }

        /// <summary>
        /// Posts a daily approve or submit for the given sequences and summarises the per-record
        /// results. With 3 successes and 1 failure, a user sees 3 plus the success text, a dash,
        /// then 1 plus the approval-failed text. Employees get the submission-failed text instead,
        /// and an empty result gives the no-record text. An unopened page beneath is removed only
        /// when nothing failed. The screen reloads before DailyApproval or DailySubmittal is sent.
        /// A transport error only shows its error code.
        /// </summary>
        private async Task UpdateRecord(string pTimesheetSeqs, string TimeSeqs, string pApproveComment)
        {
            int success = 0;
            int failed = 0;
            string cMessage = "";
            DataResponseList<WebApiModel.PostResponseObject> postResponse = await App.Context.DailyApproveSubmitTimesheets(pTimesheetSeqs, TimeSeqs, CheckNetworkConnection(), pApproveComment, "");
            if (postResponse._errorCode == ErrorCodes.Service_NoError)
            {
                foreach (WebApiModel.PostResponseObject response in postResponse.DataList)
                {
                    if (response.Success)
                    {
                        success += 1;
                    }
                    else
                    {
                        failed += 1;
                    }
                }

                if (success == 0)
                {
                    if (failed == 0)
                    {
                        cMessage = AppResources.NoRecordUpdated;
                    }
                    else if (IsUser)
                    {
                        cMessage = failed.ToString() + " " + AppResources.ApprovalFailed;
                    }
                    else
                    {
                        cMessage = failed.ToString() + " " + AppResources.SubmissionFailed;
                    }
                }
                else if (failed == 0)
                {
                    if (_navigation.NavigationStack.Count > 2)
                    {
                        Page page = _navigation.NavigationStack[_navigation.NavigationStack.Count - 2];
                        if (page.GetType() == typeof(CommonUI.Views.TimesheetUnopenedView))
                        {
                            _navigation.RemovePage(page);
                        }
                    }
                    cMessage = success.ToString() + " " + AppResources.Success;
                }
                else if (IsUser)
                {
                    cMessage = success.ToString() + " " + AppResources.Success + " - " + failed.ToString() + " " + AppResources.ApprovalFailed;
                }
                else
                {
                    cMessage = success.ToString() + " " + AppResources.Success + " - " + failed.ToString() + " " + AppResources.SubmissionFailed;
                }

                IsBusy = true;
                if (ShowTimesheet)
                {
                    await InitData();
                }

                if (ShowEmployeeMobileView)
                {
                    InitEmployeeMobileView();
                }
                IsBusy = false;

                if (IsUser)
                {
                    MessagingCenter.Send<TimesheetViewModel, string>(this, "DailyApproval", cMessage);
                }
                else
                {
                    MessagingCenter.Send<TimesheetViewModel, string>(this, "DailySubmittal", cMessage);
                }
            }
            else
            {
                DisplayError(postResponse._errorCode);
            }
        }

        /// <summary>
        /// Opens the detail page for a tapped row, and does nothing for the clock profile. Real
        /// records open with their own time sequence and employee. Placeholders open with time
        /// sequence 0 for this screen's employee, but only when editing is allowed; otherwise
        /// nothing is pushed and the active-page flag is cleared again. After a push the flag stays
        /// set, which blocks further taps in ProcessingSelectedTimesheetRecord.
        /// </summary>
        private async void NavigateToTimesheetDetail(TimesheetModel.TimesheetDetail pSelectedRecord)
        {
            try
            {
                if (App.Context.CurrentProfileType == ProfileType.Clock)
                {
                    return;
                }

                string title = "";
                App.PageActive_TimesheetDetail = true;
                Page page = _navigation.NavigationStack[_navigation.NavigationStack.Count - 1];
                if (page.GetType() == typeof(CommonUI.Views.TimesheetView))
                {
                    title = page.Title;
                }

                DateTime startDate = DateTime.Today;
                DateTime endDate = startDate;
                DateTime workDate = startDate;
                ProcessDates(pSelectedRecord, ref startDate, ref endDate, ref workDate);

                if (pSelectedRecord.iTimeSeq > 0)
                {
                    IsBusy = true;
                    await Task.Delay(10);
                    await _navigation.PushAsync(new EmployeeTimesheetDetailView(pSelectedRecord.iTimeSeq, pSelectedRecord.iEmployeeSeq, pSelectedRecord.cEmployeeID, startDate, endDate, _selectedPayPeriodObj.PayPeriodEnum, EmployeePayPeriodList, _functionKeyObj, workDate, _employeeAccessSeq) { Title = title });
                    IsBusy = false;
                }
                else if (_allowEdit)
                {
                    IsBusy = true;
                    await Task.Delay(10);
                    await _navigation.PushAsync(new EmployeeTimesheetDetailView(0, _IEMPSEQ, _CEMPID, startDate, endDate, _selectedPayPeriodObj.PayPeriodEnum, EmployeePayPeriodList, _functionKeyObj, workDate, _employeeAccessSeq) { Title = title });
                    IsBusy = false;
                }
                else
                {
                    // Nothing was opened, so the flag is cleared to let the next tap try again.
                    App.PageActive_TimesheetDetail = false;
                }
                _selectedRecord = null;
            }
            catch (Exception ex)
            {
                App.PageActive_TimesheetDetail = false;
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// The work date comes from the row: dWorkDate is formatted and parsed back with the
        /// current culture. TryParse writes DateTime.MinValue when it fails, hence the fallback to
        /// today if today lies within the period, otherwise to the period start. With no row, the
        /// work date is simply the period start.
        /// </summary>
        private void ProcessDates(TimesheetModel.TimesheetDetail pSelectedRecord, ref DateTime startDate, ref DateTime endDate, ref DateTime workDate)
        {
            if (_selectedPayPeriodObj != null)
            {
                startDate = _selectedPayPeriodObj.dStartDate != null ? (DateTime)_selectedPayPeriodObj.dStartDate : DateTime.Today;
                endDate = _selectedPayPeriodObj.dEndDate != null ? (DateTime)_selectedPayPeriodObj.dEndDate : DateTime.Today;
            }

            workDate = startDate;
            if (pSelectedRecord != null && !DateTime.TryParse(Convert.ToString(pSelectedRecord.dWorkDate), out workDate))
            {
                if (startDate <= DateTime.Today && DateTime.Today <= endDate)
                {
                    workDate = DateTime.Today;
                    return;
                }
                workDate = startDate;
            }
        }

        /// <summary>
        /// Loads the employee's pay periods into EmployeePayPeriodList. Failures are logged but not
        /// shown.
        /// </summary>
        private async void ProcessEmployeePayPeriod(int EmployeeSequenceNumber)
        {
            try
            {
                EmployeePayPeriodList = await Tools.GetEmployeePayPeriodByEmpSeq(App.Context, EmployeeSequenceNumber);
            }
            catch (Exception ex)
            {
                PostError(ex);
            }
        }

        /// <summary>
        /// Whole-timesheet approval by a user. Checks run in a fixed order (progressive level,
        /// missing punches, absences, unconfirmed punches), and the first failure is sent as
        /// ApproveCheckFailed with its message. After that, either the agreement page takes over,
        /// or a timesheet is opened if needed and ApproveTimesheets posts it. Success removes an
        /// unopened page beneath, closes the screen unless select mode is on, and sends
        /// ApproveSuccess.
        /// </summary>
        public async void ApproveTimesheet()
        {
            try
            {
                if (_terminatePage)
                {
                    return;
                }

                bool RequireProgressive = false;
                if (App.Context.Access.User != null)
                {
                    RequireProgressive = App.Context.Access.User.lProgressiveApproval;
                }
                bool ProgressivePassed = true;
                string ProgressiveMsg = "";
                int currentStatus = 0;
                int absentCount = 0;

                PayPeriod selectedPayPeriodEnum = (PayPeriod)Enum.ToObject(typeof(PayPeriod), _selectedPayPeriod.ID);
                ObservableCollection<TimesheetModel.TimesheetSummary> tsSummary = new ObservableCollection<TimesheetModel.TimesheetSummary>();
                DataResponseList<TimesheetModel.TimesheetSummary> tsSummaryData = await App.Context.GetTimesheetSummary<TimesheetModel.TimesheetSummary>(selectedPayPeriodEnum, "", _IEMPSEQ, null, 0);
                if (tsSummaryData._errorCode == ErrorCodes.Service_NoError)
                {
                    tsSummary = tsSummaryData.DataList;
                    // The absence count comes from the summary's exception counter, not from the
                    // rows.
                    absentCount = tsSummary.Count > 0 ? tsSummary[0].nAbsenceException : 0;
                }
                else
                {
                    DisplayError(tsSummaryData._errorCode);
                    return;
                }

                // Progressive approval requires each row to sit exactly one level below the user.
                // With user level 2, every row must have nApprovalStatus 1, and a single row at 0
                // fails the check. With no rows, the summary status is tested instead.
                if (RequireProgressive)
                {
                    int userApprovalLevel = 0;
                    if (App.Context.Access.User != null)
                    {
                        userApprovalLevel = App.Context.Access.User.nApprovalLevel;
                    }

                    if (TimesheetList.Count > 0)
                    {
                        foreach (TimesheetModel.TimesheetDetail tsDetail in TimesheetList)
                        {
                            if (tsDetail.nApprovalStatus + 1 != userApprovalLevel)
                            {
                                ProgressivePassed = false;
                                break;
                            }
                        }
                    }
                    else
                    {
                        if (tsSummary.Count > 0)
                        {
                            currentStatus = tsSummary[0].nApprovalStatus;
                        }
                        if (currentStatus + 1 != userApprovalLevel)
                        {
                            ProgressivePassed = false;
                        }
                    }

                    if (!ProgressivePassed)
                    {
                        ProgressiveMsg = AppResources.TimesheetApprovalProgressiveMsg;
                        string statusDescription = "";
                        // Statuses 0, 1 and 2 are named Open, Submit and Payroll, in quotes. Any
                        // other value leaves the inserted text empty.
                        switch (currentStatus)
                        {
                            case 0:
                                statusDescription = statusDescription + "'" + AppResources.Open + "'";
                                break;
                            case 1:
                                statusDescription = statusDescription + "'" + AppResources.Submit + "'";
                                break;
                            case 2:
                                statusDescription = statusDescription + "'" + AppResources.Payroll + "'";
                                break;
                        }
                        ProgressiveMsg = string.Format(AppResources.Culture, ProgressiveMsg, statusDescription);
                    }
                }

                // Missing punches block approval unless the user may approve with them. Every row
                // with a missing in or out punch counts, including today's, unlike the employee
                // submit check.
                bool checkMissingPunch = false;
                if (App.Context.Access.User != null)
                {
                    checkMissingPunch = !App.Context.Access.User.lAllowApproveWithMissingPunch;
                }
                bool missingPunchPassed = true;
                string missingPunchMsg = "";
                if (checkMissingPunch)
                {
                    int missingPunchCount = TimesheetList.Count(t => t.lMissingInPunch || t.lMissingOutPunch);
                    if (missingPunchCount > 0)
                    {
                        missingPunchPassed = false;
                        missingPunchMsg = AppResources.TimesheetApprovalMissingPunchMsg;
                        missingPunchMsg = string.Format(AppResources.Culture, missingPunchMsg, missingPunchCount.ToString());
                    }
                }

                bool checkAbsent = false;
                if (App.Context.Access.User != null)
                {
                    checkAbsent = !App.Context.Access.User.lAllowApproveWithAbsent;
                }
                bool absentPassed = true;
                string absentMsg = "";
                // Absences block approval only when the user may not approve with absences and the
                // summary reports at least one.
                if (checkAbsent && absentCount > 0)
                {
                    absentPassed = false;
                    absentMsg = AppResources.TimesheetApprovalAbsentMsg;
                    absentMsg = string.Format(AppResources.Culture, absentMsg, absentCount.ToString());
                }

                int unconfirmedPunchCount = GetUnconfirmedPunchExceptionCount(TimesheetList.ToList(), true);

                if (!ProgressivePassed)
                {
                    MessagingCenter.Send<TimesheetViewModel, string>(this, "ApproveCheckFailed", ProgressiveMsg);
                    return;
                }
                if (!missingPunchPassed)
                {
                    MessagingCenter.Send<TimesheetViewModel, string>(this, "ApproveCheckFailed", missingPunchMsg);
                    return;
                }
                if (!absentPassed)
                {
                    MessagingCenter.Send<TimesheetViewModel, string>(this, "ApproveCheckFailed", absentMsg);
                    return;
                }
                if (unconfirmedPunchCount > 0)
                {
                    string unconfirmedPunchMsg = string.Format(AppResources.Culture, AppResources.TimesheetApprovalUnconfirmPunchMsg, unconfirmedPunchCount.ToString());
                    MessagingCenter.Send<TimesheetViewModel, string>(this, "ApproveCheckFailed", unconfirmedPunchMsg);
                    return;
                }

                bool ssTsAgreementEmp = false;
                if (App.Context.Access.User != null)
                {
                    ssTsAgreementEmp = App.Context.Access.User.lTimesheetMessage;
                }
                // In agreement mode the agreement page receives the whole list with empty sequence
                // strings, and this method stops there.
                if (ssTsAgreementEmp) //  TimesheetAgreementEmp
                {
                    string title = "";
                    Page page = _navigation.NavigationStack[_navigation.NavigationStack.Count - 1];
                    if (page.GetType() == typeof(CommonUI.Views.TimesheetView))
                    {
                        title = page.Title;
                    }
                    TimesheetAgreementViewModel model = new TimesheetAgreementViewModel(_navigation, TimesheetList, _selectedPayPeriodObj, _timesheetSeq, _IEMPSEQ, "", "");
                    await _navigation.PushAsync(new TimesheetAgreementView(model) { Title = title });
                    return;
                }

                IsBusy = true;
                int approvedCount = 1;
                // A period with no timesheet yet gets one opened first. This needs the period
                // dates, which are present once SelectedPayPeriod has resolved the full period
                // object. On failure, busy is cleared and the error is shown.
                if (_timesheetSeq == 0)
                {
                    DataResponse<int> openResponse = await App.Context.OpenTimesheet(_IEMPSEQ, _selectedPayPeriodObj.dStartDate.Value, _selectedPayPeriodObj.dEndDate.Value, CheckNetworkConnection());
                    if (openResponse._errorCode == ErrorCodes.Service_NoError)
                    {
                        _timesheetSeq = openResponse.Data;
                    }
                    else
                    {
                        IsBusy = false;
                        DisplayError(openResponse._errorCode);
                        return;
                    }
                }

                DataResponseList<WebApiModel.PostResponseObject> postResponse = await App.Context.ApproveTimesheets(_timesheetSeq.ToString(), CheckNetworkConnection(), "");
                if (postResponse._errorCode == ErrorCodes.Service_NoError && postResponse.DataList != null)
                {
                    // Approval counts as done when at least one returned record reports success. A
                    // transport error or a null list counts as zero.
                    approvedCount = postResponse.DataList.Count(x => x.Success);
                }
                else
                {
                    approvedCount = 0;
                }
                IsBusy = false;

                if (approvedCount > 0)
                {
                    IsShowReject = false;
                    if (_navigation.NavigationStack.Count > 2)
                    {
                        Page page = _navigation.NavigationStack[_navigation.NavigationStack.Count - 2];
                        if (page.GetType() == typeof(CommonUI.Views.TimesheetUnopenedView))
                        {
                            _navigation.RemovePage(page);
                        }
                    }
                    // Outside select mode the screen closes after approval; in select mode it
                    // stays open.
                    if (!DailyApprovalEnabled)
                    {
                        CloseScreen();
                    }
                    MessagingCenter.Send<TimesheetViewModel>(this, "ApproveSuccess");
                    return;
                }
                MessagingCenter.Send<TimesheetViewModel>(this, "ApproveError");
            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// Employee submission: the whole timesheet when TimeSeqs is empty, otherwise only the
        /// listed records. It runs the missing-punch, absence and unconfirmed-punch checks in that
        /// order, then either opens the agreement page or posts directly. Success needs at least
        /// one success and no failures, and triggers a reload and SubmitSuccess. Anything else,
        /// including a transport error, sends SubmitError.
        /// </summary>
        private async void SubmitTimesheet(string TimeSeqs)
        {
            try
            {
                if (_terminatePage)
                {
                    return;
                }

                bool checkMissingPunch = false;
                if (App.Context.Access.Employee != null)
                {
                    checkMissingPunch = !App.Context.Access.Employee.lAllowApproveWithMissingPunch;
                }
                bool missingPunchPassed = true;
                string missingPunchMsg = "";
                if (checkMissingPunch)
                {
                    // Rows whose work date is today are excluded, so a missing out punch today
                    // passes while one on any other day fails.
                    int missingPunchCount = TimesheetList.Count(t => t.dWorkDate.Date != DateTime.Today.Date && (t.lMissingInPunch || t.lMissingOutPunch));
                    if (missingPunchCount > 0)
                    {
                        missingPunchPassed = false;
                        missingPunchMsg = AppResources.TimesheetSubmitMissingPunchMsg;
                        missingPunchMsg = string.Format(AppResources.Culture, missingPunchMsg, missingPunchCount.ToString());
                    }
                }

                bool checkAbsent = false;
                if (App.Context.Access.Employee != null)
                {
                    checkAbsent = !App.Context.Access.Employee.lAllowApproveWithAbsent;
                }
                bool absentPassed = true;
                string absentMsg = "";
                if (checkAbsent)
                {
                    // Only placeholder rows with status 2, the ones labelled Absent, are counted,
                    // again excluding today.
                    int absentCount = TimesheetList.Count(t => t.iTimeSeq < 0 && t.dWorkDate.Date != DateTime.Today.Date && t.TimeRecordStatus == 2);
                    if (absentCount > 0)
                    {
                        absentPassed = false;
                        absentMsg = AppResources.TimesheetSubmitAbsentMsg;
                        absentMsg = string.Format(AppResources.Culture, absentMsg, absentCount.ToString());
                    }
                }

                int unconfirmedPunchCount = GetUnconfirmedPunchExceptionCount(TimesheetList.ToList(), false);

                if (!missingPunchPassed)
                {
                    MessagingCenter.Send<TimesheetViewModel, string>(this, "ApproveCheckFailed", missingPunchMsg);
                    return;
                }
                if (!absentPassed)
                {
                    MessagingCenter.Send<TimesheetViewModel, string>(this, "ApproveCheckFailed", absentMsg);
                    return;
                }
                if (unconfirmedPunchCount > 0)
                {
                    string unconfirmedPunchMsg = string.Format(AppResources.Culture, AppResources.TimesheetSubmitUnconfirmPunchMsg, unconfirmedPunchCount.ToString());
                    MessagingCenter.Send<TimesheetViewModel, string>(this, "ApproveCheckFailed", unconfirmedPunchMsg);
                    return;
                }

                bool ssTsAgreementEmp = false;
                if (App.Context.Access.Employee != null)
                {
                    ssTsAgreementEmp = App.Context.Access.Employee.lTimesheetMessage;
                }
                if (ssTsAgreementEmp) //  TimesheetAgreementEmp
                {
                    string title = "";
                    Page page = _navigation.NavigationStack[_navigation.NavigationStack.Count - 1];
                    if (page.GetType() == typeof(CommonUI.Views.TimesheetView))
                    {
                        title = page.Title;
                    }
                    TimesheetAgreementViewModel model;
                    if (TimeSeqs.Length > 0)
                    {
                        model = new TimesheetAgreementViewModel(_navigation, TimesheetList, _selectedPayPeriodObj, _timesheetSeq, _IEMPSEQ, TimeSeqs, "");
                    }
                    else
                    {
                        model = new TimesheetAgreementViewModel(_navigation, TimesheetList, _selectedPayPeriodObj, _timesheetSeq, _IEMPSEQ, "", "");
                    }
                    await _navigation.PushAsync(new TimesheetAgreementView(model) { Title = title });
                    return;
                }

                IsBusy = true;
                // Same open-if-needed step as in ApproveTimesheet.
                if (_timesheetSeq == 0)
                {
                    DataResponse<int> openResponse = await App.Context.OpenTimesheet(_IEMPSEQ, _selectedPayPeriodObj.dStartDate.Value, _selectedPayPeriodObj.dEndDate.Value, CheckNetworkConnection());
                    if (openResponse._errorCode == ErrorCodes.Service_NoError)
                    {
                        _timesheetSeq = openResponse.Data;
                    }
                    else
                    {
                        IsBusy = false;
                        DisplayError(openResponse._errorCode);
                        return;
                    }
                }

                int status = 0;
                int failed = 0;
                // An empty TimeSeqs submits the whole timesheet, and a positive returned value
                // counts as success. Otherwise each posted record counts as either a success or a
                // failure. A whole submit also sends the agreement email when the employee profile
                // asks for it, without checking that call's result.
                if (TimeSeqs == "")
                {
                    DataResponse<int> submitResponse = await App.Context.SubmitTimesheet(_timesheetSeq.ToString(), CheckNetworkConnection(), "");
                    if (submitResponse._errorCode == ErrorCodes.Service_NoError)
                    {
                        status = submitResponse.Data;
                        if (App.Context.Access.Employee != null && App.Context.Access.Employee.lSendTimesheetAgreeEmail)
                        {
                            await App.Context.SendTimesheetSubmitEmail(_IEMPSEQ, _timesheetSeq, true, "");
                        }
                    }
                }
                else
                {
                    DataResponseList<WebApiModel.PostResponseObject> postResponse = await App.Context.DailyApproveSubmitTimesheets(_timesheetSeq.ToString(), TimeSeqs, CheckNetworkConnection(), "", "");
                    if (postResponse._errorCode == ErrorCodes.Service_NoError)
                    {
                        foreach (WebApiModel.PostResponseObject response in postResponse.DataList)
                        {
                            if (response.Success)
                            {
                                status += 1;
                            }
                            else
                            {
                                failed += 1;
                            }
                        }
                    }
                }
                IsBusy = false;

                // Partial success is treated as an error here, while UpdateRecord reports mixed
                // counts instead.
                if (status > 0 && failed == 0)
                {
                    IsBusy = true;
                    if (ShowTimesheet)
                    {
                        await InitData();
                    }

                    if (ShowEmployeeMobileView)
                    {
                        InitEmployeeMobileView();
                    }
                    IsBusy = false;
                    MessagingCenter.Send<TimesheetViewModel>(this, "SubmitSuccess");
                    return;
                }
                MessagingCenter.Send<TimesheetViewModel>(this, "SubmitError");
            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        public void LoadTitle(string Title)
        {
            MenuTitle = Title;
        }

        /// <summary>
        /// Sets per-row approval flags. DailyApproval marks a row as still actionable at this
        /// level, DailyApprovalWithCheck puts it in check mode, and OnTapApprove gives it a
        /// tap-to-approve command. With OnlyShowColor the flags only colour rows and select mode is
        /// left. Otherwise checkbox visibility is also computed, limited to one checkbox per day.
        /// The status label ends up shown only when rows exist and none passes the level test.
        /// </summary>
        public void CheckApprovedDaily(bool OnlyShowColor)
        {
            try
            {
                Approvable = true;
                if (IsUser)
                {
                    ApprovalLevel = App.Context.Access.User.nApprovalLevel;
                    RequireProgressive = false;
                    if (App.Context.Access.User != null)
                    {
                        RequireProgressive = App.Context.Access.User.lProgressiveApproval;
                    }
                }
                else
                {
                    ApprovalLevel = App.Context.Access.Employee.nApprovalLevel;
                    RequireProgressive = false;
                }

                ShowStatusLabel = true;
                if (_timesheetList.Count == 0)
                {
                    ShowStatusLabel = false;
                }

                foreach (TimesheetModel.TimesheetDetail tsDetail in _timesheetList)
                {
                    tsDetail.DailyApproval = false;
                    tsDetail.DailyApprovalWithCheck = false;
                    tsDetail.IsShowCheckBox = false;

                    // Progressive daily mode: a row one level below the user gets the tap command,
                    // a row at 0 is actionable without it, and any other row is in check mode but
                    // not actionable. With user level 3, daily statuses 2, 0 and 1 give
                    // tap-approvable, actionable and blocked.
                    if (RequireProgressive)
                    {
                        if (DailyApprovalSetting)
                        {
                            if (tsDetail.nDailyTSApprovalStatus == ApprovalLevel - 1)
                            {
                                ShowStatusLabel = false;
                                tsDetail.DailyApproval = true;
                                tsDetail.DailyApprovalWithCheck = true;
                                tsDetail.OnTapApprove = new Command(OnTapped);
                            }
                            else if (tsDetail.nDailyTSApprovalStatus == 0)
                            {
                                ShowStatusLabel = false;
                                tsDetail.DailyApproval = true;
                                tsDetail.DailyApprovalWithCheck = true;
                            }
                            else
                            {
                                tsDetail.DailyApprovalWithCheck = true;
                            }
                        }
                        else if (tsDetail.nApprovalStatus == ApprovalLevel - 1)
                        {
                            ShowStatusLabel = false;
                            tsDetail.DailyApproval = true;
                            tsDetail.DailyApprovalWithCheck = true;
                            tsDetail.OnTapApprove = new Command(OnTapped);
                        }
                        else if (tsDetail.nApprovalStatus == 0)
                        {
                            ShowStatusLabel = false;
                            tsDetail.DailyApproval = true;
                            tsDetail.DailyApprovalWithCheck = true;
                        }
                    }
                    else if (DailyApprovalSetting)
                    {
                        // Non-progressive daily mode: every row below the user's level is
                        // tap-approvable. With level 3, statuses 0, 1 and 2 qualify and 3 does
                        // not.
                        if (tsDetail.nDailyTSApprovalStatus < ApprovalLevel)
                        {
                            ShowStatusLabel = false;
                            tsDetail.DailyApproval = true;
                            tsDetail.DailyApprovalWithCheck = true;
                            tsDetail.OnTapApprove = new Command(OnTapped);
                        }
                        else
                        {
                            tsDetail.DailyApprovalWithCheck = true;
                        }
                    }
                    else if (tsDetail.nApprovalStatus < ApprovalLevel)
                    {
                        ShowStatusLabel = false;
                        tsDetail.DailyApproval = true;
                        tsDetail.DailyApprovalWithCheck = true;
                        tsDetail.OnTapApprove = new Command(OnTapped);
                    }

                    // Without daily approval, every row is actionable and none is in check mode,
                    // so the checkbox logic below treats all rows alike.
                    if (!DailyApprovalSetting)
                    {
                        tsDetail.DailyApproval = true;
                        tsDetail.DailyApprovalWithCheck = false;
                    }
                    // Actionable rows start unchecked on each pass.
                    if (tsDetail.DailyApproval)
                    {
                        tsDetail.IsChecked = false;
                    }

                    if (!OnlyShowColor)
                    {
                        if (RequireProgressive)
                        {
                            // With progressive approval, a checkbox shows on rows not in check
                            // mode. Among check-mode rows it shows only on those one level below
                            // the user, so status-0 rows get none unless the user's level is 1.
                            if ((!tsDetail.DailyApprovalWithCheck || tsDetail.nDailyTSApprovalStatus == ApprovalLevel - 1 || tsDetail.nDailyTSApprovalStatus != 0) && (!tsDetail.DailyApprovalWithCheck || tsDetail.DailyApproval))
                            {
                                tsDetail.IsShowCheckBox = true;
                            }
                        }
                        else if (tsDetail.DailyApprovalWithCheck && !tsDetail.DailyApproval)
                        {
                            tsDetail.IsShowCheckBox = false;
                        }
                        else
                        {
                            tsDetail.IsShowCheckBox = true;
                            if (tsDetail.TimeRecordStatus == 2 || tsDetail.TimeRecordStatus == 3 || tsDetail.TimeRecordStatus == 4)
                            {
                                tsDetail.IsShowCheckBox = false;
                            }
                        }
                    }
                }

                //only one check box per day
                if (_timesheetList.Count > 0)
                {
                    // Walks each day from period start to period end inclusive and keeps only the
                    // first visible checkbox among that day's rows; later rows on the same day
                    // lose theirs. When the end is 13 days after the start, i runs from 0 to 13.
                    // Rows match only when dPunchDate equals the start plus i days exactly, time
                    // of day included.
                    DateTime TSStartDate = _timesheetList[0].dPayPeriodStart;
                    double totalDays = (_timesheetList[0].dPayPeriodEnd - TSStartDate).TotalDays;
                    for (int i = 0; i <= totalDays; i++)
                    {
                        bool hasCheckBox = false;
                        List<TimesheetModel.TimesheetDetail> tsList = _timesheetList.Where(x => x.dPunchDate == TSStartDate.AddDays(i)).ToList();
                        for (int j = 0; j < tsList.Count(); j++)
                        {
                            if (!hasCheckBox && tsList[j].IsShowCheckBox)
                            {
                                hasCheckBox = true;
                            }
                            else
                            {
                                // The row is looked up again by time sequence, so rows sharing a
                                // time sequence resolve to the first of them.
                                _timesheetList.Where(x => x.iTimeSeq == tsList[j].iTimeSeq).FirstOrDefault().IsShowCheckBox = false;
                            }
                        }
                    }
                }

                // The colour-only pass leaves select mode so that row taps navigate again, then
                // clears check mode on every row and redraws.
                if (OnlyShowColor)
                {
                    DailyApprovalEnabled = false;
                    foreach (TimesheetModel.TimesheetDetail tsDetail in _timesheetList)
                    {
                        tsDetail.DailyApprovalWithCheck = false;
                    }
                    MessagingCenter.Send<TimesheetViewModel>(this, "RefreshListView");
                }
            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// Sets the Allow* flags for one of three moments, tested in this order: the default view,
        /// just after Select, or a state where actions are possible again. Users get
        /// approve-oriented buttons and employees submit-oriented ones, and daily approval replaces
        /// the single button with Select. Flags that a branch does not set keep their previous
        /// values. Afterwards the hide-approve option can switch approval off, and AllowEdit needs
        /// a template type other than 5 plus pay code access. A null function key skips everything.
        /// </summary>
        public async void CheckButtonStatus(bool DefaultStatus, bool AfterPressSelect, bool AllowApproveOrSubmitOrSelect)
        {
            if (_functionKeyObj == null)
            {
                return;
            }

            if (IsUser)
            {
                if (DailyApprovalSetting)
                {
                    if (DefaultStatus)
                    {
                        AllowApprove = false;
                        AllowSubmit = false;
                        AllowApproveSelected = false;
                        AllowCancel = false;
                        AllowApproveAll = false;
                        AllowApprovePayPeriod = false;
                        if (ShowStatusLabel)
                        {
                            AllowSelect = false;
                            AllowEdit = false;
                        }
                        else
                        {
                            AllowSelect = true;
                            AllowEdit = _functionKeyObj.nTemplateType != 5;
                        }
                    }
                    else if (AfterPressSelect)
                    {
                        AllowApprove = false;
                        AllowSubmit = false;
                        AllowApproveSelected = true;
                        AllowCancel = true;
                        AllowApproveAll = true;
                        if (RequireProgressive)
                        {
                            // Under progressive approval the pay-period button needs the first row
                            // to sit one level below the user. With no rows it is off.
                            if (_timesheetList.Count > 0)
                            {
                                AllowApprovePayPeriod = _timesheetList[0].nApprovalStatus == ApprovalLevel - 1;
                            }
                            else
                            {
                                AllowApprovePayPeriod = false;
                            }
                        }
                        else
                        {
                            AllowApprovePayPeriod = true;
                        }
                        AllowSelect = false;
                        AllowEdit = false;
                        // Captions use approve wording here and submit wording in the employee
                        // branch.
                        ApproveAll = AppResources.ApproveAll;
                        ApprovePayPeriod = AppResources.ApprovePayPeriod;
                        ApproveSelected = AppResources.ApproveSelected;
                    }
                    else if (AllowApproveOrSubmitOrSelect)
                    {
                        AllowSelect = true;
                        AllowEdit = _functionKeyObj.nTemplateType != 5;
                    }
                }
                else if (DefaultStatus)
                {
                    AllowSelect = false;
                    AllowSubmit = false;
                    AllowApproveSelected = false;
                    AllowCancel = false;
                    AllowApproveAll = false;
                    AllowApprovePayPeriod = false;
                    if (ShowStatusLabel)
                    {
                        AllowApprove = false;
                        AllowEdit = false;
                    }
                    else
                    {
                        AllowApprove = true;
                        AllowEdit = _functionKeyObj.nTemplateType != 5;
                    }
                }
                else if (AllowApproveOrSubmitOrSelect)
                {
                    AllowApprove = true;
                    AllowEdit = _functionKeyObj.nTemplateType != 5;
                }

                // The profile's hide-approve option overrides whatever the branches above decided.
                // A missing user profile counts as not hidden.
                AllowApprove = AllowApprove && !(App.Context.Access.User?.lHideApproveButton ?? false);
                AllowApprovePayPeriod = AllowApprovePayPeriod && !(App.Context.Access.User?.lHideApproveButton ?? false);
            }
            else
            {
                if (DailyApprovalSetting)
                {
                    if (DefaultStatus)
                    {
                        AllowApprove = false;
                        AllowSubmit = false;
                        AllowApproveSelected = false;
                        AllowCancel = false;
                        AllowApproveAll = false;
                        // An employee whose status label is showing gets a freshly fetched
                        // summary, which also replaces TsSummary. If it says not yet approved, the
                        // label is hidden and Submit is enabled. Because the method is async void,
                        // these flags change after the caller has continued.
                        if (ShowStatusLabel)
                        {
                            AllowSelect = false;
                            TsSummary = new ObservableCollection<TimesheetModel.TimesheetSummary>();
                            PayPeriod selectedPayPeriodEnum = (PayPeriod)Enum.ToObject(typeof(PayPeriod), _selectedPayPeriod.ID);
                            DataResponseList<TimesheetModel.TimesheetSummary> tsSummaryData = await App.Context.GetTimesheetSummary<TimesheetModel.TimesheetSummary>(selectedPayPeriodEnum, "", _IEMPSEQ, null, 0);
                            if (tsSummaryData._errorCode == ErrorCodes.Service_NoError)
                            {
                                TsSummary = tsSummaryData.DataList;
                            }
                            if (TsSummary != null && TsSummary.Count > 0 && !TsSummary[0].lApprovalStatus)
                            {
                                ShowStatusLabel = false;
                                AllowSubmit = true;
                            }
                            AllowEdit = false;
                        }
                        else
                        {
                            AllowSelect = true;
                            AllowEdit = _functionKeyObj.nTemplateType != 5;
                        }
                    }
                    else if (AfterPressSelect)
                    {
                        AllowApprove = false;
                        AllowSubmit = false;
                        AllowApproveSelected = true;
                        AllowCancel = true;
                        AllowApproveAll = true;
                        AllowApprovePayPeriod = true;
                        AllowSelect = false;
                        AllowEdit = false;
                        ApproveAll = AppResources.SubmitAll;
                        ApprovePayPeriod = AppResources.SubmitPayPeriod;
                        ApproveSelected = AppResources.SubmitSelected;
                    }
                    else if (AllowApproveOrSubmitOrSelect)
                    {
                        AllowSelect = true;
                        AllowEdit = _functionKeyObj.nTemplateType != 5;
                    }
                }
                else if (DefaultStatus)
                {
                    AllowSelect = false;
                    AllowApprove = false;
                    AllowApproveSelected = false;
                    AllowCancel = false;
                    AllowApproveAll = false;
                    AllowApprovePayPeriod = false;
                    if (ShowStatusLabel)
                    {
                        AllowSubmit = false;
                        AllowEdit = false;
                    }
                    else
                    {
                        AllowSubmit = true;
                        AllowEdit = _functionKeyObj.nTemplateType != 5;
                    }
                }
                else if (AllowApproveOrSubmitOrSelect)
                {
                    AllowSubmit = true;
                    AllowEdit = _functionKeyObj.nTemplateType != 5;
                }

                AllowSubmit = AllowSubmit && !(App.Context.Access.Employee?.lHideApproveButton ?? false);
                AllowApprovePayPeriod = AllowApprovePayPeriod && !(App.Context.Access.Employee?.lHideApproveButton ?? false);
            }
            // Editing additionally requires at least one accessible pay code, found by InitData.
            AllowEdit = AllowEdit && _hasAccessToPaycode;
        }

        /// <summary>
        /// Rejects the timesheet identified by the first summary row. With reject messages enabled,
        /// the agreement page opens in reject mode through its boolean argument. Otherwise the
        /// reject is posted directly and the outcome is sent as RejectMsg. An empty summary makes
        /// the agreement path throw into the catch and the direct path do nothing. Busy is cleared
        /// after the try block, which the early return skips.
        /// </summary>
        public async void RejectTimesheet()
        {
            try
            {
                bool ssTsRejectMsg = false;
                if (_terminatePage)
                {
                    return;
                }
                if (App.Context.Access.User != null)
                {
                    ssTsRejectMsg = App.Context.Access.User.lTimesheetRejectMsg;
                }

                if (ssTsRejectMsg)
                {
                    string title = "";
                    Page page = _navigation.NavigationStack[_navigation.NavigationStack.Count - 1];
                    if (page.GetType() == typeof(CommonUI.Views.TimesheetView))
                    {
                        title = page.Title;
                    }
                    TimesheetAgreementViewModel model = new TimesheetAgreementViewModel(_navigation, TimesheetList, _selectedPayPeriodObj, TsSummary[0].iTimesheetSeq, _IEMPSEQ, true, "", "");
                    await _navigation.PushAsync(new TimesheetAgreementView(model) { Title = title });
                }
                else if (TsSummary != null && TsSummary.Count > 0)
                {
                    IsBusy = true;
                    DataResponseList<WebApiModel.PostResponseObject> postResponse = await App.Context.RejectTimesheets(TsSummary[0].iTimesheetSeq.ToString(), CheckNetworkConnection(), "");
                    if (postResponse._errorCode == ErrorCodes.Service_NoError)
                    {
                        IsShowReject = false;
                        MessagingCenter.Send<TimesheetViewModel, string>(this, "RejectMsg", AppResources.RejectSuccessfully);
                    }
                    else
                    {
                        MessagingCenter.Send<TimesheetViewModel, string>(this, "RejectMsg", AppResources.RejectFailed);
                        DisplayError(postResponse._errorCode);
                    }
                }
            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
            IsBusy = false;
        }

        private ObservableCollection<TimesheetModel.TimesheetDetail> _timesheetList;
        /// <summary>
        /// Assigning the property raises a change, but editing rows or their flags does not, which
        /// is why the commands send RefreshListView after changing flags.
        /// </summary>
        public ObservableCollection<TimesheetModel.TimesheetDetail> TimesheetList
        {
            get { return _timesheetList; }
            set
            {
                _timesheetList = value;
                OnPropertyChanged("TimesheetList");
            }
        }

        private ObservableCollection<TimesheetDetail> _timesheetDetailList;
        public ObservableCollection<TimesheetDetail> TimesheetDetailList
        {
            get { return _timesheetDetailList; }
            set
            {
                _timesheetDetailList = value;
                OnPropertyChanged("TimesheetDetailList");
            }
        }

        private ObservableCollection<TimesheetModel.TimesheetDetail> _timesheetListSelected;
        public ObservableCollection<TimesheetModel.TimesheetDetail> TimesheetListSelected
        {
            get { return _timesheetListSelected; }
            set
            {
                _timesheetListSelected = value;
                OnPropertyChanged("TimesheetListSelected");
            }
        }

        private decimal _TotalHours;
        /// <summary>
        /// Every assignment also rewrites TotalHoursButtonText with the plain total, so this must
        /// be set before anything else that writes that text.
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

        private decimal _DailyTotalHrs;
        public decimal DailyTotalHrs
        {
            get
            {
                return _DailyTotalHrs;
            }
            set
            {
                _DailyTotalHrs = value;
                OnPropertyChanged("DailyTotalHrs");
            }
        }

        private string _totalHoursButtonText;
        public string TotalHoursButtonText
        {
            get { return _totalHoursButtonText; }
            set
            {
                _totalHoursButtonText = value;
                OnPropertyChanged("TotalHoursButtonText");
            }
        }

        /// <summary>
        /// Rebuilds ButtonShowOtLine from work and overtime hours, each rounded to 2 places before
        /// summing. Work 12 and overtime 1.5 give a second line of 12.00/1.50/13.50 followed by the
        /// Hrs text. No change is raised for this property or for the line; InitData copies the
        /// line into TotalHoursButtonText to show it.
        /// </summary>
        private decimal _WorkTotalHours;
        public decimal WorkTotalHours
        {
            get
            {
                return _WorkTotalHours;
            }
            set
            {
                _WorkTotalHours = value;
                decimal intWk = WorkTotalHours;
                decimal intOT = _OTTotalHours;
                ButtonShowOtLine = AppResources.RegOT + "/" + AppResources.Daily + "\r\n" + WorkTotalHours.ToString("N2") + "/" + _OTTotalHours.ToString("N2") + "/" + (Math.Round(intWk, 2) + Math.Round(intOT, 2)).ToString("N2") + " " + AppResources.Hrs;
            }
        }

        /// <summary>
        /// Performs the same rebuild as WorkTotalHours, so whichever of the two is assigned last
        /// decides the final line.
        /// </summary>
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
                decimal intWk = WorkTotalHours;
                decimal intOT = _OTTotalHours;
                ButtonShowOtLine = AppResources.RegOT + "/" + AppResources.Daily + "\r\n" + WorkTotalHours.ToString("N2") + "/" + _OTTotalHours.ToString("N2") + "/" + (Math.Round(intWk, 2) + Math.Round(intOT, 2)).ToString("N2") + " " + AppResources.Hrs;
            }
        }

        /// <summary>
        /// Plain storage with no change notification. It reaches the UI only by being copied into
        /// TotalHoursButtonText.
        /// </summary>
        private string _ButtonShowOtLine;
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

        public ObservableCollection<PickerItem> _payPeriodList;
        public ObservableCollection<PickerItem> PayPeriodList
        {
            get
            {
                return _payPeriodList;
            }
            set
            {
                _payPeriodList = value;
                OnPropertyChanged("PayPeriodList");
            }
        }

        private PickerItem _selectedPayPeriod;
        public PickerItem SelectedPayPeriod
        {
            get
            {
                return _selectedPayPeriod;
            }
            set
            {
                try
                {
                    // Don't call LoadData() the first time.
                    // (PickerIndexChanged event may fire while intializing)
                    bool isReloadRequired = false;
                    if (_selectedPayPeriod != null)
                    {
                        isReloadRequired = true;
                    }

                    // Assigning the same item is ignored. A new item resolves the full period by
                    // enum value; SingleOrDefault gives null when nothing matches and throws on
                    // duplicates. The item's ID is recorded as the session choice. On any later
                    // change, the current rows are emptied before LoadData fetches the new period.
                    if (_selectedPayPeriod != value)
                    {
                        _selectedPayPeriod = value;
                        _selectedPayPeriodObj = _payPeriodObjList.SingleOrDefault(p => ((int)p.PayPeriodEnum) == value.ID);
                        App.nPeriodSession = value.ID;
                        OnPropertyChanged("SelectedPayPeriod");
                        if (isReloadRequired)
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

        /// <summary>
        /// Button flags from here on are set by CheckButtonStatus and InitData. Each setter raises
        /// PropertyChanged so that bound buttons follow.
        /// </summary>
        private bool _allowApprove;
        public bool AllowApprove
        {
            get
            {
                return _allowApprove;
            }
            set
            {
                _allowApprove = value;
                OnPropertyChanged("AllowApprove");
            }
        }

        private bool _allowSubmit;
        public bool AllowSubmit
        {
            get
            {
                return _allowSubmit;
            }
            set
            {
                _allowSubmit = value;
                OnPropertyChanged("AllowSubmit");
            }
        }

        private bool _allowSelect;
        public bool AllowSelect
        {
            get
            {
                return _allowSelect;
            }
            set
            {
                _allowSelect = value;
                OnPropertyChanged("AllowSelect");
            }
        }

        private bool _allowApproveSelected;
        public bool AllowApproveSelected
        {
            get
            {
                return _allowApproveSelected;
            }
            set
            {
                _allowApproveSelected = value;
                OnPropertyChanged("AllowApproveSelected");
            }
        }
        private bool _allowCancel;
        public bool AllowCancel
        {
            get
            {
                return _allowCancel;
            }
            set
            {
                _allowCancel = value;
                OnPropertyChanged("AllowCancel");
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

        private bool _allowApproveAll;
        public bool AllowApproveAll
        {
            get
            {
                return _allowApproveAll;
            }
            set
            {
                _allowApproveAll = value;
                OnPropertyChanged("AllowApproveAll");
            }
        }

        private bool _allowApprovePayPeriod;
        public bool AllowApprovePayPeriod
        {
            get
            {
                return _allowApprovePayPeriod;
            }
            set
            {
                _allowApprovePayPeriod = value;
                OnPropertyChanged("AllowApprovePayPeriod");
            }
        }        

        private string _approveSelected;
        public string ApproveSelected
        {
            get
            {
                return _approveSelected;
            }
            set
            {
                _approveSelected = value;
                OnPropertyChanged("ApproveSelected");
            }
        }

        /// <summary>
        /// Text shown next to the status label. InitData sets it only while the label is shown and
        /// approval history exists, so otherwise it keeps its earlier value.
        /// </summary>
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

        private string _approveAll;
        public string ApproveAll
        {
            get
            {
                return _approveAll;
            }
            set
            {
                _approveAll = value;
                OnPropertyChanged("ApproveAll");
            }
        }

        private string _approvePayPeriod;
        public string ApprovePayPeriod
        {
            get
            {
                return _approvePayPeriod;
            }
            set
            {
                _approvePayPeriod = value;
                OnPropertyChanged("ApprovePayPeriod");
            }
        }       

        /// <summary>
        /// Refresh-indicator state. TimesheetViewRefreshPage clears it one second after reloading.
        /// </summary>
        public bool _IsTimesheetViewRefresh;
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
        /// Reloads like LoadData, but without the busy flag or the TimeRecordModified reset, then
        /// waits one second before clearing IsTimesheetViewRefresh.
        /// </summary>
        private async void TimesheetViewRefreshPage()
        {
            if (ShowTimesheet)
            {
                await InitData();
            }

            if (ShowEmployeeMobileView)
            {
                InitEmployeeMobileView();
            }
            await Task.Delay(1000);
            IsTimesheetViewRefresh = false;
        }

        /// <summary>
        /// Employee header visibility. InitData turns it on only in clock mode.
        /// </summary>
        private bool _IsShowTitle;
        public bool IsShowTitle
        {
            get
            {
                return _IsShowTitle;
            }
            set
            {
                _IsShowTitle = value;
                OnPropertyChanged("IsShowTitle");
            }
        }

        /// <summary>
        /// Clock-mode header: the card number followed by the formatted name in brackets, for
        /// example 1234 [name].
        /// </summary>
        private string _EmpFullName;
        public string EmpFullName
        {
            get
            {
                return _EmpFullName;
            }
            set
            {
                _EmpFullName = value;
                OnPropertyChanged("EmpFullName");
            }
        }

        /// <summary>
        /// Menu caption set by LoadTitle and passed on to both missed-punch pages.
        /// </summary>
        private string _MenuTitle;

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
        /// Clock-mode inactivity timer. EnableTimer creates it, and DisableTimer disposes it and
        /// sets it to null.
        /// </summary>
        private Timer_PageDisplay PageDisplayTimer;

        /// <summary>
        /// Starts a fresh timer, disposing any existing one first. Delay and interval both equal
        /// the clock's iKeyPressTimeout in milliseconds, so a setting of 15 sets both to 15000.
        /// Each tick runs OnTick. Failures are only logged.
        /// </summary>
        public void EnableTimer()
        {
            try
            {
                if (PageDisplayTimer != null)
                {
                    DisableTimer();

                    PageDisplayTimer = new Timer_PageDisplay();
                }
                else
                {
                    PageDisplayTimer = new Timer_PageDisplay();
                }

                PageDisplayTimer.TimerEnabled = true;
                //iKeyPressTimeout config at limited in 10 to 30 seconds on ClockProfile.
                PageDisplayTimer.IntervalInMilliSeconds = 1000 * App.Context.ClockProfile.iKeyPressTimeout;
                PageDisplayTimer.DelayStartInMilliSeconds = 1000 * App.Context.ClockProfile.iKeyPressTimeout;
                PageDisplayTimer.Timing(new TimerCallback2(OnTick), null);
            }
            catch (Exception ex)
            {
                PostError(ex);
            }
        }

        /// <summary>
        /// Stops and disposes the timer and clears the field, so EnableTimer builds a new one next
        /// time.
        /// </summary>
        public void DisableTimer()
        {
            try
            {
                if (PageDisplayTimer != null)
                {
                    PageDisplayTimer.TimerEnabled = false;
                    PageDisplayTimer.StopTiming();
                    PageDisplayTimer.Dispose();
                    if (PageDisplayTimer != null)
                        PageDisplayTimer = null;
                }
            }
            catch (Exception ex)
            {
                PostError(ex);
            }
        }

        /// <summary>
        /// Timeout action for clock mode. It removes the page beneath when more than two pages are
        /// stacked, sends CloseActiveControls, starts CloseScreen4Clock without waiting for it, and
        /// stops the timer. OnTick ignores the false return value.
        /// </summary>
        private bool OnPunchTimerTick()
        {
            try
            {
                if (_navigation.NavigationStack.Count > 2)
                {
                    Page page = _navigation.NavigationStack[_navigation.NavigationStack.Count - 2];
                    _navigation.RemovePage(page);
                }

                MessagingCenter.Send<TimesheetViewModel>(this, "CloseActiveControls");

                CloseScreen4Clock();
                if (PageDisplayTimer != null)
                {
                    PageDisplayTimer.StopTiming();
                }
            }
            catch (Exception ex)
            {
                PostError(ex);
            }

            return false;
        }

        /// <summary>
        /// Timer callback. It wraps the tick so that exceptions are shown and logged instead of
        /// escaping the callback.
        /// </summary>
        private void OnTick(object args)
        {
            try
            {
                OnPunchTimerTick();
            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// Manual counterpart of the timeout: it does the same page removal, awaits
        /// CloseScreen4Clock and stops the timer, but sends no CloseActiveControls message. It
        /// returns true when it completed and false when an exception was logged.
        /// </summary>
        public async Task<bool> CloseCurrentScreen()
        {
            bool retVal = false;
            try
            {
                if (_navigation.NavigationStack.Count > 2)
                {
                    Page page = _navigation.NavigationStack[_navigation.NavigationStack.Count - 2];
                    _navigation.RemovePage(page);
                }
                await CloseScreen4Clock();
                if (PageDisplayTimer != null)
                {
                    PageDisplayTimer.StopTiming();
                }
                retVal = true;
            }
            catch (Exception ex)
            {
                PostError(ex);
            }

            return retVal;
        }
        /// <summary>
        /// Each dashboard colour uses the profile value unless that value is blank or white after
        /// trimming, compared case-insensitively with #FFFFFF; otherwise it falls back to #f0f0f0.
        /// A value of #FF0000 is kept untrimmed, while #ffffff or spaces give the fallback.
        /// </summary>
        public void SetExceptionColors()
        {
            if (IsUser)
            {
                DashBoardMissingColor = (App.Context.Access.User.cMissingPunchExceptionColor.Trim() != "" && App.Context.Access.User.cMissingPunchExceptionColor.Trim().ToUpper() != "#FFFFFF") ? App.Context.Access.User.cMissingPunchExceptionColor : "#f0f0f0";
                DashBoardAbsentColor = (App.Context.Access.User.cAbsentExceptionColor.Trim() != "" && App.Context.Access.User.cAbsentExceptionColor.Trim().ToUpper() != "#FFFFFF") ? App.Context.Access.User.cAbsentExceptionColor : "#f0f0f0";
                DashBoardTardyColor = (App.Context.Access.User.cTardyExceptionColor.Trim() != "" && App.Context.Access.User.cTardyExceptionColor.Trim().ToUpper() != "#FFFFFF") ? App.Context.Access.User.cTardyExceptionColor : "#f0f0f0";
                DashBoardEarlyOutColor = (App.Context.Access.User.cEarlyOutExceptionColor.Trim() != "" && App.Context.Access.User.cEarlyOutExceptionColor.Trim().ToUpper() != "#FFFFFF") ? App.Context.Access.User.cEarlyOutExceptionColor : "#f0f0f0";
                DashBoardOvertimeColor = (App.Context.Access.User.cOvertimeExceptionColor.Trim() != "" && App.Context.Access.User.cOvertimeExceptionColor.Trim().ToUpper() != "#FFFFFF") ? App.Context.Access.User.cOvertimeExceptionColor : "#f0f0f0";
            }
            else if (IsUser==false)
            {
                DashBoardMissingColor = (App.Context.Access.Employee.cMissingPunchExceptionColor.Trim() != "" && App.Context.Access.Employee.cMissingPunchExceptionColor.Trim().ToUpper() != "#FFFFFF") ? App.Context.Access.Employee.cMissingPunchExceptionColor : "#f0f0f0";
                DashBoardAbsentColor = (App.Context.Access.Employee.cAbsentExceptionColor.Trim() != "" && App.Context.Access.Employee.cAbsentExceptionColor.Trim().ToUpper() != "#FFFFFF") ? App.Context.Access.Employee.cAbsentExceptionColor : "#f0f0f0";
                DashBoardTardyColor = (App.Context.Access.Employee.cTardyExceptionColor.Trim() != "" && App.Context.Access.Employee.cTardyExceptionColor.Trim().ToUpper() != "#FFFFFF") ? App.Context.Access.Employee.cTardyExceptionColor : "#f0f0f0";
                DashBoardEarlyOutColor = (App.Context.Access.Employee.cEarlyOutExceptionColor.Trim() != "" && App.Context.Access.Employee.cEarlyOutExceptionColor.Trim().ToUpper() != "#FFFFFF") ? App.Context.Access.Employee.cEarlyOutExceptionColor : "#f0f0f0";
                DashBoardOvertimeColor = (App.Context.Access.Employee.cOvertimeExceptionColor.Trim() != "" && App.Context.Access.Employee.cOvertimeExceptionColor.Trim().ToUpper() != "#FFFFFF") ? App.Context.Access.Employee.cOvertimeExceptionColor : "#f0f0f0";
            }
        }
        /// <summary>
        /// Fills the dashboard exception counts for the selected period, or for Previous when none
        /// is selected yet. Nothing changes when _IEMPSEQ is not positive. Cached TsSummary and
        /// TimesheetList are used when present; otherwise they are fetched, and a failed summary
        /// fetch is shown but does not stop the method. Missing, absent, tardy and early-out counts
        /// come from the first summary row.
        /// </summary>
        public async Task SetExceptionCounts()
        {
            int empAccessSeq = 0;
            if (IsUser)
            {
                empAccessSeq = App.Context.Profile.User.iAccessSeq;
            }
            else
            {
                empAccessSeq = App.Context.Profile.Employee.iAccessSeq;
            }
            PayPeriod selectedPayPeriodEnum = PayPeriod.Previous;
            if (_selectedPayPeriod != null)
            {
                selectedPayPeriodEnum = (PayPeriod)Enum.ToObject(typeof(PayPeriod), _selectedPayPeriod.ID);
            }

            if (_IEMPSEQ > 0)
            {
                DashboardTSMissingCount = 0;
                DashboardTSAbsentCount = 0;
                DashboardTSTardyCount = 0;
                DashboardTSEarlyOutCount = 0;
                DashboardTSOvertimeCount = 0;

                ObservableCollection<TimesheetModel.TimesheetSummary> timesheetSummaryList = new ObservableCollection<TimesheetModel.TimesheetSummary>();
                DataResponseList<TimesheetModel.TimesheetSummary> tsSummaryData = new DataResponseList<TimesheetModel.TimesheetSummary>();
                if (TsSummary == null)
                {
                    tsSummaryData = await App.Context.GetTimesheetSummary<TimesheetModel.TimesheetSummary>(selectedPayPeriodEnum, "", _IEMPSEQ, null, empAccessSeq);
                    if (tsSummaryData._errorCode == ErrorCodes.Service_NoError)
                    {
                        timesheetSummaryList = tsSummaryData.DataList;
                    }
                    else
                    {
                        DisplayError(tsSummaryData._errorCode);
                    }
                }
                else
                {
                    timesheetSummaryList = TsSummary;
                }

                if (timesheetSummaryList != null && timesheetSummaryList.Count > 0)
                {
                    DashboardTSMissingCount = timesheetSummaryList[0].nMissPunchException;
                    DashboardTSAbsentCount = timesheetSummaryList[0].nAbsenceException;
                    DashboardTSTardyCount = timesheetSummaryList[0].nTardyException;
                    DashboardTSEarlyOutCount = timesheetSummaryList[0].nEarlyOutException;
                }

                DataResponseList<TimesheetModel.TimesheetDetail> tsDetailDataList = new DataResponseList<TimesheetModel.TimesheetDetail>();
                ObservableCollection<TimesheetModel.TimesheetDetail> tsData = TimesheetList;
                if (tsData == null)
                {
                    tsDetailDataList = await App.Context.GetTimesheetDetail<TimesheetModel.TimesheetDetail>(_IEMPSEQ, selectedPayPeriodEnum, null);
                    if (tsDetailDataList._errorCode == ErrorCodes.Service_NoError && tsDetailDataList.DataList.Count > 0)
                    {
                        tsData = tsDetailDataList.DataList;
                    }
                }


                //overtime count
                List<TimesheetModel.TimesheetDetail> tsList = tsData?.Where(x => x.nPayCode == 0).ToList();
                // Overtime counts rows, not hours. Among rows with pay code 0, each row with any
                // non-zero overtime bucket adds one, so a row with 2 OT1 hours and another with
                // 0.5 OT3 hours count 2. A failed or empty detail fetch leaves the count at 0.
                if (tsList != null)
                {
                    foreach (TimesheetModel.TimesheetDetail td in tsList)
                    {
                        if (td.nOT1Hours != 0 || td.nOT2Hours != 0 || td.nOT3Hours != 0 || td.nOT4Hours != 0 || td.nOT5Hours != 0)
                        {
                            DashboardTSOvertimeCount += 1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Set in the constructor from Device.OnPlatform, and raises PropertyChanged for its
        /// bindings.
        /// </summary>
        private bool _isIOS;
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

        public ICommand TSItemSelected { protected set; get; }

        /// <summary>
        /// Commands are plain auto-properties assigned in the constructor. They raise no
        /// PropertyChanged, so a binding reads whatever value is set when the binding is made.
        /// </summary>
        public ICommand OnTapCommand { protected set; get; }

        public ICommand ViewTimesheetHoursAction { protected set; get; }

        public ICommand ApproveAction { protected set; get; }

        public ICommand SubmitAction { protected set; get; }

        public ICommand AddPunchAction { protected set; get; }

        public ICommand TimesheetViewRefresh { protected set; get; }

        public ICommand BackTap { protected set; get; }

        public ICommand SelectAction { protected set; get; }

        public ICommand CancelAction { protected set; get; }

        public ICommand SubmitDailyAction { protected set; get; }

        public ICommand ApproveAllAction { protected set; get; }

        public ICommand ApprovePayPeriodAction { protected set; get; }

        public ICommand ConfirmPunchAction { protected set; get; }

        public ICommand MissedPunchAction { protected set; get; }
                
        /// <summary>
        /// Computed by InitData from the summary and the user's reject-message setting.
        /// SelectAction uses it to decide whether the reject button shows in select mode.
        /// </summary>
        private bool _AllowReject;
        public bool AllowReject
        {
            get
            {
                return _AllowReject;
            }
            set
            {
                _AllowReject = value;
                OnPropertyChanged("AllowReject");
            }
        }

        /// <summary>
        /// Visibility of the reject button. It is hidden again after approvals, cancels and
        /// successful rejects.
        /// </summary>
        private bool _IsShowReject;
        public bool IsShowReject
        {
            get
            {
                return _IsShowReject;
            }
            set
            {
                _IsShowReject = value;
                OnPropertyChanged("IsShowReject");
            }
        }

        /// <summary>
        /// User view only: set by InitData when any row has an unconfirmed punch.
        /// </summary>
        private bool _IsShowUnconfirmPunch;
        public bool IsShowUnconfirmPunch
        {
            get
            {
                return _IsShowUnconfirmPunch;
            }
            set
            {
                _IsShowUnconfirmPunch = value;
                OnPropertyChanged("IsShowUnconfirmPunch");
            }
        }

        /// <summary>
        /// Employee view only: set by InitData from the past-day missing-punch rule.
        /// </summary>
        private bool _IsShowMissedPunch;
        public bool IsShowMissedPunch
        {
            get
            {
                return _IsShowMissedPunch;
            }
            set
            {
                _IsShowMissedPunch = value;
                OnPropertyChanged("IsShowMissedPunch");
            }
        }

        /// <summary>
        /// Hex colour strings chosen by SetExceptionColors; the same holds for the four colour
        /// properties that follow.
        /// </summary>
        private string _DashBoardMissingColor;
        public string DashBoardMissingColor
        {
            get
            {
                return _DashBoardMissingColor;
            }
            set
            {
                _DashBoardMissingColor = value;
                OnPropertyChanged("DashBoardMissingColor");
            }
        }

        private string _DashBoardAbsentColor;
        public string DashBoardAbsentColor
        {
            get
            {
                return _DashBoardAbsentColor;
            }
            set
            {
                _DashBoardAbsentColor = value;
                OnPropertyChanged("DashBoardAbsentColor");
            }
        }

        private string _DashBoardTardyColor;
        public string DashBoardTardyColor
        {
            get
            {
                return _DashBoardTardyColor;
            }
            set
            {
                _DashBoardTardyColor = value;
                OnPropertyChanged("DashBoardTardyColor");
            }
        }

        private string _DashBoardEarlyOutColor;
        public string DashBoardEarlyOutColor
        {
            get
            {
                return _DashBoardEarlyOutColor;
            }
            set
            {
                _DashBoardEarlyOutColor = value;
                OnPropertyChanged("DashBoardEarlyOutColor");
            }
        }

        private string _DashBoardOvertimeColor;
        public string DashBoardOvertimeColor
        {
            get
            {
                return _DashBoardOvertimeColor;
            }
            set
            {
                _DashBoardOvertimeColor = value;
                OnPropertyChanged("DashBoardOvertimeColor");
            }
        }

        /// <summary>
        /// Exception counts filled by SetExceptionCounts from the first summary row.
        /// </summary>
        private int _DashboardTSMissingCount;
        public int DashboardTSMissingCount
        {
            get
            {
                return _DashboardTSMissingCount;
            }
            set
            {
                _DashboardTSMissingCount = value;
                OnPropertyChanged("DashboardTSMissingCount");
            }
        }

        private int _DashboardTSAbsentCount;
        public int DashboardTSAbsentCount
        {
            get
            {
                return _DashboardTSAbsentCount;
            }
            set
            {
                _DashboardTSAbsentCount = value;
                OnPropertyChanged("DashboardTSAbsentCount");
            }
        }

        private int _DashboardTSTardyCount;
        public int DashboardTSTardyCount
        {
            get
            {
                return _DashboardTSTardyCount;
            }
            set
            {
                _DashboardTSTardyCount = value;
                OnPropertyChanged("DashboardTSTardyCount");
            }
        }

        private int _DashboardTSEarlyOutCount;
        public int DashboardTSEarlyOutCount
        {
            get
            {
                return _DashboardTSEarlyOutCount;
            }
            set
            {
                _DashboardTSEarlyOutCount = value;
                OnPropertyChanged("DashboardTSEarlyOutCount");
            }
        }

        /// <summary>
        /// Incremented by one per overtime row, though it is typed as double.
        /// </summary>
        private double _DashboardTSOvertimeCount;
        public double DashboardTSOvertimeCount
        {
            get
            {
                return _DashboardTSOvertimeCount;
            }
            set
            {
                _DashboardTSOvertimeCount = value;
                OnPropertyChanged("DashboardTSOvertimeCount");
            }
        }

        
        /// <summary>
        /// Posts ExceptionInfoAction. It is assigned for any function key.
        /// </summary>
        public ICommand ExceptionInfoAction { get; set; }

        public ICommand ExpandCollapseExceptionCommand { get; set; }


        /// <summary>
        /// Toggled by ExpandCollapseExceptionCommand.
        /// </summary>
        private bool isExceptionExpanded;
        public bool IsExceptionExpanded
        {
            get => isExceptionExpanded;
            set
            {
                isExceptionExpanded = value;
                OnPropertyChanged("IsExceptionExpanded");
            }
        }

        /// <summary>
        /// Set when a ViewPoints function key exists for the employee profile; ViewPointsText then
        /// holds that key's description.
        /// </summary>
        private bool _hasViewPoints;
        public bool HasViewPoints
        {
            get { return _hasViewPoints; }
            set
            {
                _hasViewPoints = value;
                OnPropertyChanged("HasViewPoints");
            }
        }

        /// <summary>
        /// Navigates to the view-points page under the busy guard.
        /// </summary>
        public ICommand ViewPointsCommand { get; set; }

        private string _viewPointsText = "";
        public string ViewPointsText
        {
            get { return _viewPointsText; }
            set
            {
                _viewPointsText = value;
                OnPropertyChanged("ViewPointsText");
            }
        }

        /// <summary>
        /// Starts as true. The constructor clears it for non-timesheet function keys, and each
        /// reload path in this class checks it before calling InitData.
        /// </summary>
        private bool _showTimesheet = true;

        public bool ShowTimesheet
        {
            get { return _showTimesheet; }
            set
            {
                _showTimesheet = value;
                OnPropertyChanged("ShowTimesheet");
            }
        }

        /// <summary>
        /// Tap-to-approve handler attached to rows by CheckApprovedDaily. The parameter is compared
        /// as text with each row's time sequence, so 12 and "12" both match row 12. The first match
        /// decides: rows labelled Absent are ignored, and any other row sends ConfirmOnTapped with
        /// the same parameter. A null or empty parameter does nothing.
        /// </summary>
        private void OnTapped(object s)
        {
            try
            {
                if (s != null && s.ToString().Length > 0)
                {
                    foreach (TimesheetModel.TimesheetDetail tsDetail in TimesheetList)
                    {
                        if (s.ToString().CompareTo(tsDetail.iTimeSeq.ToString()) == 0)
                        {
                            if(tsDetail.cPaycode.CompareTo(AppResources.Absent)== 0)
                            {
                                break;
                            }
                            else
                            {
                                MessagingCenter.Send<TimesheetViewModel, object>(this, "ConfirmOnTapped", s);

                                break;
                            }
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
        /// Approves or submits one tapped row after confirmation. The first row whose time-sequence
        /// text equals the parameter is selected, and its own timesheet sequence is used. No match,
        /// or an empty parameter, returns quietly. Agreement mode opens the agreement page with
        /// that single row; otherwise UpdateRecord posts it under the busy flag.
        /// </summary>
        public async void OnTappedConfirm(object s)
        {
            try
            {
                string timesheetSeqs = "";
                string timeSeqs = "";
                string pApproveComment = "";
                TimesheetListSelected = new ObservableCollection<TimesheetModel.TimesheetDetail>();
                TimesheetListSelected.Clear();
                bool lGetOneRecord = false;

                if (s != null && s.ToString().Length > 0)
                {
                    if (s != null)
                    {
                        timeSeqs = s.ToString();
                    }
                    if (s != null)
                    {
                        foreach (TimesheetModel.TimesheetDetail tsDetail in TimesheetList)
                        {
                            if (timeSeqs.CompareTo(tsDetail.iTimeSeq.ToString()) == 0)
                            {
                                TimesheetListSelected.Add(tsDetail);
                                lGetOneRecord = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    return;
                }

                if (lGetOneRecord == false)
                {
                    return;
                }

                bool ssTsAgreementEmpForApproval = false;
                timesheetSeqs = TimesheetListSelected[0].iTimesheetSeq.ToString();
                if (IsUser)
                {
                    if (App.Context.Access.User != null)
                        ssTsAgreementEmpForApproval = App.Context.Access.User.lTimesheetMessage;
                }
                else
                {
                    if (App.Context.Access.Employee != null)
                        ssTsAgreementEmpForApproval = App.Context.Access.Employee.lTimesheetMessage;
                }
                if (ssTsAgreementEmpForApproval == true) //  TimesheetAgreementEmp
                {
                    string title = "";
                    Page page = _navigation.NavigationStack[_navigation.NavigationStack.Count - 1];
                    if (page.GetType() == typeof(CommonUI.Views.TimesheetView))
                    {
                        title = page.Title;
                    }
                    TimesheetAgreementViewModel model = new TimesheetAgreementViewModel(_navigation, TimesheetListSelected, _selectedPayPeriodObj, _timesheetSeq, _IEMPSEQ, timeSeqs);
                    await _navigation.PushAsync(new TimesheetAgreementView(model) { Title = title });
                }
                else
                {
                    IsBusy = true;

                    await UpdateRecord(timesheetSeqs, timeSeqs, pApproveComment);

                    IsBusy = false;
                }
            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// Assigned in the constructor; it only asks for confirmation of the reject.
        /// </summary>
        public ICommand RejectAction { protected set; get; }
    }
}
