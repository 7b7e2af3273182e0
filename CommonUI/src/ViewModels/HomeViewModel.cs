/*
 * Backs the home screen. The constructor decides once whether the user counts as online and has
 * employee access, and it wires five commands. LoadData, called separately, fills the bindable
 * summaries: pay period hours, time-off balances, the last paycheck, today's punches and an
 * announcement. LoadData picks which loaders run from the app type and the provisioning and config
 * flags held in App.Context. Each list loader builds a new list and assigns it to its property in
 * one step. The four navigating commands share one in-progress flag, and the clock command checks
 * every punch function key against the employee's schedule before handing a copy of the chosen key
 * to the login manager.
 */
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models.AccrualModel;
using FenteRio.Data.Models.FunctionKeyModel;
using FenteRio.Data.Models.EmployeeModel;
using FenteRio.Data.Models.TimeOffHRModel;
using FenteRio.Data.Models.TimesheetModel;
using FenteRio.Data.Models.WebApiModel;
using FenteRio.Data.Models.ScheduleModel;
using FenteRio.Data.Models.PaycheckModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using CommonUI.Views;
using ImageCircle.Forms.Plugin;
using FenteRio.Data.Models;
using PortableResources.Resources;
using FenteRio.Data.Models.AnnouncementModel;
using MenuItem = FenteRio.Data.Models.MainMenuModel.MenuItem;

namespace CommonUI.ViewModels
{
    /// <summary>
    /// Uses _navigation, _terminatePage, IsBusy, DisplayError and PostError, which this class does
    /// not declare and so inherits from its base class.
    /// </summary>
    public class HomeViewModel : BaseViewModel
    {
        /// <summary>
        /// Guard shared by the dashboard, time-off, paycheck and clock commands. Each sets it
        /// before its awaited work and clears it afterwards, so taps that arrive while a page push
        /// is pending do nothing.
        /// </summary>
        private bool MenuNavigationInProgress = false;

        //Collections for Listview
        private List<RowItem> _payPeriodSummaryList = new List<RowItem>();
        /// <summary>
        /// These start as empty lists rather than null, so a view bound before LoadData runs sees
        /// zero rows.
        /// </summary>
        private List<RowItem> _timeOffBalanceList = new List<RowItem>();
        private List<RowItem> _paycheckList = new List<RowItem>();

        /// <summary>
        /// Caption and value pair used for every row of the three summary lists. The value is
        /// already display text, such as an hours figure followed by the localized hours word.
        /// </summary>
        public class RowItem
        {
            public string cCaption { get; set; }
            public string cValue { get; set; }
        }

        private string _MenuTitle;
        private bool _hasPaychecksEnabled = false;
        /// <summary>
        /// _wfmEnabled and _hasTimeOffEnabled start as true while the other feature flags start as
        /// false. These defaults stay in place whenever LoadData skips the flag assignments, and
        /// they decide what TimeOffOnTapCommand opens and whether NoOptionsEnabled can become true.
        /// </summary>
        private bool _wfmEnabled = true;
        private bool _hasTimeOffEnabled = true;
        private bool _hasPunchingEnable = false;
        private bool _hasInPunch = false;
        private bool _hasRequestTimeOff = false;
        private string _DashBoardPunchInColor;
        private string _DashBoardTSLastPunchInDate;
        private string _DashBoardTSLastPunchInTime;
        private bool _hasOutPunch = false;
        private string _DashBoardPunchOutColor;
        private string _DashBoardTSLastPunchOutDate;
        private string _DashBoardTSLastPunchOutTime;
        private ObservableCollection<Schedule> _SchedulesByEmployee;
        private bool _isOnline = false;
        private bool _hasEmployeeAccess = false;
        private bool _showDetails = false;
        private bool _noOptionsEnabled = false;

        public FenteRio.Data.Models.Base.FunctionKeyModel.FunctionKey FunctionKeyObject { get; set; }

        #region [Bindable]

        /// <summary>
        /// Every bindable property below stores its field and raises OnPropertyChanged with its own
        /// name on each set, even when the value is unchanged.
        /// </summary>
        public string MenuTitle
        {
            set
            {
                _MenuTitle = value;
                OnPropertyChanged("MenuTitle");
            }
            get { return _MenuTitle; }
        }

        /// <summary>
        /// A plain List raises no change events of its own, so the view refreshes only when a whole
        /// new list is assigned through this setter; adding to the existing list would not update
        /// the screen.
        /// </summary>
        public List<RowItem> PayPeriodSummaryList
        {
            set
            {
                _payPeriodSummaryList = value;
                OnPropertyChanged("PayPeriodSummaryList");
            }
            get { return _payPeriodSummaryList; }
        }

        public List<RowItem> TimeOffBalanceList
        {
            set
            {
                _timeOffBalanceList = value;
                OnPropertyChanged("TimeOffBalanceList");
            }
            get { return _timeOffBalanceList; }
        }

        public List<RowItem> PaycheckList
        {
            set
            {
                _paycheckList = value;
                OnPropertyChanged("PaycheckList");
            }
            get { return _paycheckList; }
        }

        public bool HasPaychecksEnabled
        {
            set
            {
                _hasPaychecksEnabled = value;
                OnPropertyChanged("HasPaychecksEnabled");
            }
            get { return _hasPaychecksEnabled; }
        }

        public bool WFMEnabled
        {
            set
            {
                _wfmEnabled = value;
                OnPropertyChanged("WFMEnabled");
            }
            get { return _wfmEnabled; }
        }

        public bool HasTimeOffEnabled
        {
            set
            {
                _hasTimeOffEnabled = value;
                OnPropertyChanged("HasTimeOffEnabled");
            }
            get { return _hasTimeOffEnabled; }
        }

        public bool HasPunchingEnabled
        {
            set
            {
                _hasPunchingEnable = value;
                OnPropertyChanged("HasPunchingEnabled");
            }
            get { return _hasPunchingEnable; }
        }

        /// <summary>
        /// Set by LoadPunchButtons: true when today's latest timesheet line has an in time.
        /// </summary>
        public bool HasInPunch
        {
            set
            {
                _hasInPunch = value;
                OnPropertyChanged("HasInPunch");
            }
            get { return _hasInPunch; }
        }

        public bool HasRequestTimeOff
        {
            set
            {
                _hasRequestTimeOff = value;
                OnPropertyChanged("HasRequestTimeOff");
            }
            get { return _hasRequestTimeOff; }
        }

        /// <summary>
        /// Holds a color string that LoadPunchButtons chooses from whether the latest line has an
        /// in time: one value when it does, another when it is missing.
        /// </summary>
        public string DashBoardPunchInColor
        {
            set
            {
                _DashBoardPunchInColor = value;
                OnPropertyChanged("DashBoardPunchInColor");
            }
            get { return _DashBoardPunchInColor; }
        }

        public string DashBoardTSLastPunchInDate
        {
            set
            {
                _DashBoardTSLastPunchInDate = value;
                OnPropertyChanged("DashBoardTSLastPunchInDate");
            }
            get { return _DashBoardTSLastPunchInDate; }
        }

        public string DashBoardTSLastPunchInTime
        {
            set
            {
                _DashBoardTSLastPunchInTime = value;
                OnPropertyChanged("DashBoardTSLastPunchInTime");
            }
            get { return _DashBoardTSLastPunchInTime; }
        }

        public bool HasOutPunch
        {
            set
            {
                _hasOutPunch = value;
                OnPropertyChanged("HasOutPunch");
            }
            get { return _hasOutPunch; }
        }

        public string DashBoardPunchOutColor
        {
            set
            {
                _DashBoardPunchOutColor = value;
                OnPropertyChanged("DashBoardPunchOutColor");
            }
            get { return _DashBoardPunchOutColor; }
        }

        public string DashBoardTSLastPunchOutDate
        {
            set
            {
                _DashBoardTSLastPunchOutDate = value;
                OnPropertyChanged("DashBoardTSLastPunchOutDate");
            }
            get { return _DashBoardTSLastPunchOutDate; }
        }

        public string DashBoardTSLastPunchOutTime
        {
            set
            {
                _DashBoardTSLastPunchOutTime = value;
                OnPropertyChanged("DashBoardTSLastPunchOutTime");
            }
            get { return _DashBoardTSLastPunchOutTime; }
        }

        /// <summary>
        /// GetEmployeeScheduleAndVerifyPaycode fills the backing field directly as a cache, so that
        /// fill raises no change notification. While the field is non-null, no further schedule
        /// request is made.
        /// </summary>
        public ObservableCollection<Schedule> SchedulesByEmployee
        {
            set
            {
                _SchedulesByEmployee = value;
                OnPropertyChanged("SchedulesByEmployee");
            }
            get { return _SchedulesByEmployee; }
        }

        /// <summary>
        /// Set once in the constructor. When it is false, LoadData only sets the offline section
        /// and the profile type and leaves every feature flag at its default.
        /// </summary>
        public bool IsOnline
        {
            set
            {
                _isOnline = value;
                OnPropertyChanged("IsOnline");
            }
            get { return _isOnline; }
        }

        public bool HasEmployeeAccess
        {
            set
            {
                _hasEmployeeAccess = value;
                OnPropertyChanged("HasEmployeeAccess");
            }
            get { return _hasEmployeeAccess; }
        }

        /// <summary>
        /// Starts as IsOnline &amp;&amp; HasEmployeeAccess. Afterwards only LoadData changes it,
        /// and only to false when no option is enabled.
        /// </summary>
        public bool ShowDetails
        {
            set
            {
                _showDetails = value;
                OnPropertyChanged("ShowDetails");
            }
            get { return _showDetails; }
        }

        public bool NoOptionsEnabled
        {
            set
            {
                _noOptionsEnabled = value;
                OnPropertyChanged("NoOptionsEnabled");
            }
            get { return _noOptionsEnabled; }
        }

        /// <summary>
        /// All five commands are created once in the constructor. The setters are protected, so
        /// only this class or a subclass can replace them.
        /// </summary>
        public ICommand ViewDashboardOnTapCommand { protected set; get; }
        public ICommand TimeOffOnTapCommand { protected set; get; }
        public ICommand LastPaycheckOnTapCommand { protected set; get; }
        public ICommand ClockInOutCommand { protected set; get; }
        public ICommand CloseAnnouncementCommand { protected set; get; }

        /// <summary>
        /// Set by LoadLastPaycheck only when a paycheck is found. LastPaycheckOnTapCommand reads
        /// its sequence and number.
        /// </summary>
        private Paycheck _lastPaycheck;
        private bool _hasLastPayCheck;
        /// <summary>
        /// This class only ever sets it to true. It stays false when no paycheck comes back.
        /// </summary>
        public bool HasLastPaycheck
        {
            set
            {
                _hasLastPayCheck = value;
                OnPropertyChanged("HasLastPaycheck");
            }
            get { return _hasLastPayCheck; }
        }

        private string _timeOffLink;
        /// <summary>
        /// Holds resource text for the time-off link. It is the request-time-off text when the
        /// employee function key list drives the screen, and the view-leave-balances text on the
        /// HR-only path.
        /// </summary>
        public string TimeOffLink
        {
            set
            {
                _timeOffLink = value;
                OnPropertyChanged("TimeOffLink");
            }
            get { return _timeOffLink; }
        }

        private bool _showAnnouncement;
        /// <summary>
        /// Kept separate from App.ShowAnnouncement. This copy drives the banner on this screen,
        /// while the app-level flag decides whether LoadData fetches the announcement at all.
        /// </summary>
        public bool ShowAnnouncement
        {
            set
            {
                _showAnnouncement = value;
                OnPropertyChanged("ShowAnnouncement");
            }
            get { return _showAnnouncement; }
        }

        private string _announcementTitle;
        public string AnnouncementTitle
        {
            set
            {
                _announcementTitle = value;
                OnPropertyChanged("AnnouncementTitle");
            }
            get { return _announcementTitle; }
        }

        private string _announcementBody;
        public string AnnouncementBody
        {
            set
            {
                _announcementBody = value;
                OnPropertyChanged("AnnouncementBody");
            }
            get { return _announcementBody; }
        }

        private bool _showOfflineSection;
        /// <summary>
        /// Set by LoadData from App.OfflinePunchCount.
        /// </summary>
        public bool ShowOfflineSection
        {
            set
            {
                _showOfflineSection = value;
                OnPropertyChanged("ShowOfflineSection");
            }
            get { return _showOfflineSection; }
        }

        #endregion

        /// <summary>
        /// Online state and employee access are decided here, once. LoadData relies on them and
        /// does not recompute them, so a token obtained later has no effect on this instance.
        /// </summary>
        public HomeViewModel(INavigation navigation) : base()
        {

            this._navigation = navigation;
            // Allow browsing for offline mode
            if (App.AppType == AppType.OnDemand)
            {
                // For OnDemand apps with dorneniaEnabled, a token is needed to count as online.
                // Without that flag, the app counts as online whether or not a token exists.
                if (App.Context.Provisioning.dorneniaEnabled)
                {
                    IsOnline = App.Context.Auth.uAuthToken != null;
                }
                else
                {
                    IsOnline = true;
                }
                
                // OnDemand apps always grant employee access.
                HasEmployeeAccess = true;
            }
            else
            {
                IsOnline = App.Context.Auth.uAuthToken != null;
                // Access is granted when an employee access record exists, and also when there is
                // no employee profile at all. Only a profile without an access record is denied.
                HasEmployeeAccess = App.Context.Access.Employee != null || App.Context.Profile.Employee == null;
            }
            ShowDetails = IsOnline && HasEmployeeAccess;

            // Passes no function key, only a view name, to the login manager.
            ViewDashboardOnTapCommand = new Command(async () =>
            {
                if (!MenuNavigationInProgress)
                {
                    IsBusy = true;
                    MenuNavigationInProgress = true;
                    await App.loginManager.NavigateToFenteRioPage(null, "DashboardView");
                    MenuNavigationInProgress = false;
                    IsBusy = false;
                }
                      
            });

            // The WFMEnabled check comes first, so the request page wins over the HR time-off page
            // when both flags are true. When both are false, nothing is pushed but the guard and
            // busy flags are still reset.
            TimeOffOnTapCommand = new Command(async () =>
            {
                if (!MenuNavigationInProgress)
                {
                    IsBusy = true;
                    MenuNavigationInProgress = true;
                    if (WFMEnabled)
                    {
                        await _navigation.PushAsync(new RequestTimeOffView() { Title = AppResources.RequestTimeOff });
                    }
                    else if (HasTimeOffEnabled)
                    {
                        await _navigation.PushAsync(new TimeOffHRView() { Title = AppResources.TimeOff });
                    }
                    MenuNavigationInProgress = false;
                    IsBusy = false;
                }

            });

            // The page title is the check-number caption, two spaces, and the number of the
            // paycheck stored in _lastPaycheck.
            LastPaycheckOnTapCommand = new Command(async () =>
            {
                if (!MenuNavigationInProgress)
                {
                    IsBusy = true;
                    MenuNavigationInProgress = true;
                    await _navigation.PushAsync(new PaycheckDetailsView(_lastPaycheck.iPaycheckSeq) { Title = AppResources.CheckNum + "  " + _lastPaycheck.cPaycheckNumber });
                    MenuNavigationInProgress = false;
                    IsBusy = false;
                }

            });

            // The command parameter identifies the pressed button. After trimming, only "ClockIn"
            // or "ClockOut" selects a key; any other value ends the tap without navigating.
            ClockInOutCommand = new Command<object>( async (object obj) =>
            {
                var SelectedBtn = obj.ToString().Trim();
                if(!MenuNavigationInProgress)
                {
                    IsBusy = true;
                    MenuNavigationInProgress = true;
                    // Without an employee function key list, nothing is evaluated and the guard
                    // and busy flags are simply reset.
                    if (App.Context.FunctionKeyList.Employee != null)
                    {
                        // Items are built in cOrder order, so the selection below takes the
                        // lowest-ordered enabled key of each code.
                        List<MenuItem> menuItems = App.Context.FunctionKeyList.Employee.OrderBy(a => a.cOrder).Select(a => new MenuItem() { FunctionKeyObject = a, PageLabel = a.cDescription }).ToList();
                        // These two variables live outside the loop, so network time is requested
                        // at most once per tap and is reused by every later schedule-based key.
                        DateTime? CurrentDateTime = null;
                        bool IsGetNetworkTime = false;
                        foreach (MenuItem item in menuItems)
                        {
                            // Only the four punch codes are evaluated here; items with any other
                            // code are left untouched.
                            switch (item.FunctionKeyObject.nCode)
                            {
                                case (int)EmployeeFuncKeyCode.ClockIn:
                                case (int)EmployeeFuncKeyCode.ClockOut:
                                case (int)EmployeeFuncKeyCode.BreakIn:
                                case (int)EmployeeFuncKeyCode.BreakOut:
                                    // A schedule-based key must pass the schedule window check,
                                    // while any other punch key is enabled outright.
                                    if (item.FunctionKeyObject.IsBaseOnPayCodeSchedule)
                                    {
                                        // With override access, the time comes from
                                        // App.Context.GetNetworkTime; otherwise it comes from the
                                        // device clock. If the page is already terminating before
                                        // the first fetch, CurrentDateTime stays null and the
                                        // schedule check then disables the key.
                                        if (App.Context.Access.Employee.lOverrideAccessTime)
                                        {
                                            if (!IsGetNetworkTime)
                                            {
                                                if (!_terminatePage)
                                                {
                                                    IsGetNetworkTime = true;
                                                    CurrentDateTime = await App.Context.GetNetworkTime();
                                                }
                                            }
                                        }
                                        else
                                        {
                                            CurrentDateTime = DateTime.Now;
                                        }
                                        // The method writes item.IsEnabled itself, so its returned
                                        // bool is not needed here.
                                        await GetEmployeeScheduleAndVerifyPaycode(item, CurrentDateTime);
                                    }
                                    else
                                    {
                                        item.IsEnabled = true;
                                    }
                                    break;
                            }
                        }

                        FenteRio.Data.Models.Base.FunctionKeyModel.FunctionKey SelectedFuncObj = null;
        
                        // For "ClockIn", the first enabled ClockIn key is used; when there is
                        // none, the first enabled BreakOut key is taken instead.
                        if (SelectedBtn == "ClockIn")
                        {
                            var EnabledClkIn = menuItems.Where(x=> x.IsEnabled && x.FunctionKeyObject.nCode == (int)EmployeeFuncKeyCode.ClockIn ).FirstOrDefault();
                            if (EnabledClkIn != null)
                            {
                                SelectedFuncObj = EnabledClkIn.FunctionKeyObject;
                            }
                            else
                            {
                                var EnabledBkIn = menuItems.Where(x => x.IsEnabled && x.FunctionKeyObject.nCode == (int)EmployeeFuncKeyCode.BreakOut).FirstOrDefault();
                                if (EnabledBkIn != null)
                                {
                                    SelectedFuncObj = EnabledBkIn.FunctionKeyObject;
                                }
                            }
                        }
                        else if (SelectedBtn == "ClockOut")
                        {
                            // For "ClockOut", the search starts with the first enabled ClockOut
                            // key.
                            var EnabledClkOut = menuItems.Where(x => x.IsEnabled && x.FunctionKeyObject.nCode == (int)EmployeeFuncKeyCode.ClockOut ).FirstOrDefault();
                            if (EnabledClkOut != null)
                            {
                                SelectedFuncObj = EnabledClkOut.FunctionKeyObject;
                            }
                            else
                            {
                                var EnabledBkOut = menuItems.Where(x => x.IsEnabled && x.FunctionKeyObject.nCode == (int)EmployeeFuncKeyCode.BreakOut).FirstOrDefault();
                                if (EnabledBkOut != null)
                                {
                                    SelectedFuncObj = EnabledBkOut.FunctionKeyObject;
                                }
                            }
                        }
                        // When no key qualifies, the tap ends without any message to the user.
                        if (SelectedFuncObj != null)
                        {
                            // Create new object so multiple punches don't share it
                            FunctionKey FuncKey = new FunctionKey()
                            {
                                cDescription = SelectedFuncObj.cDescription,
                                cGroupNumbers = SelectedFuncObj.cGroupNumbers,
                                cOrder = SelectedFuncObj.cOrder,
                                iAccessSeq = SelectedFuncObj.iAccessSeq,
                                iFunctionKeySeq = SelectedFuncObj.iFunctionKeySeq,
                                iFunctionKeyTemplateID = SelectedFuncObj.iFunctionKeyTemplateID,
                                nCode = SelectedFuncObj.nCode,
                                nTemplateType = SelectedFuncObj.nTemplateType,
                                nEmployeeKeyType = SelectedFuncObj.nEmployeeKeyType,
                                IsBaseOnPayCodeSchedule = SelectedFuncObj.IsBaseOnPayCodeSchedule,
                                IsEnableNote = SelectedFuncObj.IsEnableNote,
                                IsSubmitRule = SelectedFuncObj.IsSubmitRule,
                                FunckeyLanguage = SelectedFuncObj.FunckeyLanguage,
                                lReasonCode = SelectedFuncObj.lReasonCode,
                                nPayCode = SelectedFuncObj.nPayCode
                            };
                           // Passes the copied key with an empty page name, whereas the dashboard
                           // command passes a page name with no key.
                           await App.loginManager.NavigateToFenteRioPage(FuncKey, "");
                        }
                    }
                    MenuNavigationInProgress = false;
                    IsBusy = false;
                }
            });

            // Also clears the app-wide flag, so LoadData skips the announcement fetch while that
            // flag stays false.
            CloseAnnouncementCommand = new Command(() => {
                ShowAnnouncement = false;
                App.ShowAnnouncement = false;
            });
        }

        /// <summary>
        /// Runs, in order: the offline section, the profile type, the feature flags and summaries,
        /// the announcement, then the no-options check. An exception from any awaited step lands in
        /// the catch below and is shown as the generic error message; the loaders also catch their
        /// own errors.
        /// </summary>
        public async Task LoadData()
        {
            try
            {
                if (!_terminatePage)
                {
                    // A null count counts as unknown and shows the section. A count of 0 hides it,
                    // and a count of 3 shows it.
                    ShowOfflineSection = App.OfflinePunchCount == null || App.OfflinePunchCount > 0;

                    //Set default profile type as employee
                    App.Context.CurrentProfileType = ProfileType.Employee;

                    // Allow browsing for offline mode
                    if (IsOnline)
                    {
                        // On the OnDemand path, the features come from the provisioning, HR and
                        // payroll config flags.
                        if (App.AppType == AppType.OnDemand)
                        {
                            IsBusy = true;
                            WFMEnabled = App.Context.Provisioning.dorneniaEnabled;
                            // Time off is on whenever the WFMEnabled flag is on, or when HR time
                            // off is configured.
                            HasTimeOffEnabled = WFMEnabled || App.Context.HRConfig.timeOffEnabled;
                            HasPaychecksEnabled = App.Context.PayrollConfig.payCheckEnabled;

                            if (HasPaychecksEnabled)
                            {
                                // LoadLastPaycheck is async void and is not awaited. It can still
                                // be running, and set PaycheckList, after IsBusy has gone back to
                                // false.
                                LoadLastPaycheck();
                            }
                            // The full dashboard needs both the flag and an employee profile.
                            // Otherwise the code falls back to HR balances only, if time off is
                            // enabled.
                            if (WFMEnabled && App.Context.Profile.Employee != null)
                            {
                                // Load Main Items                                     
                                await LoadWeeklySummary();
                                await LoadTimeOffBalances();

                                HasPunchingEnabled = IsPunchingEnabled();
                                if (HasPunchingEnabled)
                                {
                                    await LoadPunchButtons();
                                }
                                // The request link is shown only when the employee function key
                                // list contains the RequestTimeOff code. The list must be non-null
                                // when this line runs.
                                HasRequestTimeOff = App.Context.FunctionKeyList.Employee.Any(f => f.nCode == (int)EmployeeFuncKeyCode.RequestTimeOff); 
                                TimeOffLink = AppResources.RequestTimeOff;
                            }
                            else if (HasTimeOffEnabled)
                            {
                                // On the HR-only path, the balances load and the link always reads
                                // as view leave balances.
                                await LoadTimeOffBalances();
                                HasRequestTimeOff = true;
                                TimeOffLink = AppResources.ViewLeaveBalances;
                            }
                            IsBusy = false;
                        }
                        else
                        {
                            // The non-OnDemand path loads nothing without an employee profile, and
                            // leaves the feature flags at their defaults.
                            if (App.Context.Profile.Employee != null)
                            {
                                IsBusy = true;
                                await LoadWeeklySummary();
                                await LoadTimeOffBalances();

                                HasPunchingEnabled = IsPunchingEnabled();
                                if (HasPunchingEnabled)
                                {
                                    await LoadPunchButtons();
                                }

                                // Paychecks need both HR and payroll provisioning on this path.
                                HasPaychecksEnabled = App.Context.Provisioning.hrEnabled && App.Context.Provisioning.payrollEnabled;
                                if (HasPaychecksEnabled)
                                {
                                    LoadLastPaycheck();
                                }

                                HasRequestTimeOff = App.Context.FunctionKeyList.Employee.Any(f => f.nCode == (int)EmployeeFuncKeyCode.RequestTimeOff);
                                TimeOffLink = AppResources.RequestTimeOff;
                                IsBusy = false;
                            }
                        }

                        // The announcement is fetched only with HR provisioning and while the
                        // app-level flag is still set. Published sets both flags, so an
                        // unpublished announcement stays hidden and is not requested again.
                        if(App.Context.Provisioning.hrEnabled && App.ShowAnnouncement)
                        {
                            DataResponse<Announcement> AnnouncementResponse = await App.Context.GetAnnouncement();
                            AnnouncementTitle = AnnouncementResponse.Data.Title;
                            AnnouncementBody = AnnouncementResponse.Data.Message;
                            App.ShowAnnouncement = AnnouncementResponse.Data.Published;
                            ShowAnnouncement = AnnouncementResponse.Data.Published;
                            
                        }
                        // Uses the flags as they stand after the steps above. On the non-OnDemand
                        // path without a profile, the default true values of WFMEnabled and
                        // HasTimeOffEnabled keep this false.
                        NoOptionsEnabled = !WFMEnabled &&
                            !HasPaychecksEnabled &&
                            !HasPunchingEnabled &&
                            !HasTimeOffEnabled;

                        if (NoOptionsEnabled)
                        {
                            ShowDetails = false;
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
        /// Returns true when any employee function key has the ClockIn, ClockOut or BreakOut code;
        /// a list holding only BreakIn keys returns false. FunctionKeyList.Employee must be
        /// non-null when this runs.
        /// </summary>
        private bool IsPunchingEnabled()
        {
            List<MainMenuViewModel.MenuItem> menuItems = App.Context.FunctionKeyList.Employee.OrderBy(a => a.cOrder).Select(a => new MainMenuViewModel.MenuItem() { FunctionKeyObject = a }).ToList();

            return menuItems.Any(f => f.FunctionKeyObject.nCode == (int)EmployeeFuncKeyCode.ClockIn ||
                                          f.FunctionKeyObject.nCode == (int)EmployeeFuncKeyCode.ClockOut ||
                                          f.FunctionKeyObject.nCode == (int)EmployeeFuncKeyCode.BreakOut);
        }

        /// <summary>
        /// Builds rows for the current pay period: regular hours, one row per overtime level and an
        /// exception count. Without overtime captions on the profile nothing is requested, and on
        /// an error response the previous list is kept.
        /// </summary>
        private async Task LoadWeeklySummary()
        {
            try
            {
                List<RowItem> payPeriodSummaryList = new List<RowItem>();
                if (App.Context.Profile != null && App.Context.Profile.Employee != null && App.Context.Profile.Employee.cOvertimeCaptions != null)
                {
                    var response = await App.Context.GetTimesheetSummary<TimesheetSummary>(PayPeriod.CurrentPayPeriod, "", App.Context.Profile.Employee.iSeq, null, App.Context.Profile.Employee.iAccessSeq);
                    if (response._errorCode == ErrorCodes.OK)
                    {
                        var TimesheetList = response.DataList;
                        // OTLevel limits how many overtime rows are added, up to the five handled
                        // below.
                        int OTLevel = App.Context.SystemSettings.nOTLevelCount;
                        if (TimesheetList.Count > 0)
                        {
                            // Only the first summary entry is read. With no entries, the
                            // regular-hours row is left out, but the overtime and exception rows
                            // still appear.
                            payPeriodSummaryList.Add(new RowItem() { cCaption = AppResources.Regular, cValue = string.Format($"{TimesheetList[0].nWorkHours.ToString("N2")} {AppResources.hours}") });
                        }
                        // Captions are comma separated, and a row needs both a caption at that
                        // position and an OTLevel of at least that level. For example, captions
                        // "OT,DT" with an OTLevel of 3 give two overtime rows. Split always
                        // returns at least one element, so an empty caption string still gives one
                        // row with an empty caption when OTLevel is 1 or more.
                        List<string> OTDescList = App.Context.Profile.Employee.cOvertimeCaptions.Split(",".ToCharArray()).ToList();
                        if (OTDescList.Count > 0 && OTLevel >= 1)
                        {
                            // Hours default to 0 when no summary came back, so the row still shows
                            // 0.00.
                            double OT1Hrs = 0;
                            if (TimesheetList.Count > 0)
                            {
                                OT1Hrs = TimesheetList[0].nOT1Hours;
                            }
                            payPeriodSummaryList.Add(new RowItem() { cCaption = OTDescList[0], cValue = string.Format($"{OT1Hrs.ToString("N2")} {AppResources.hours}") });
                        }
                        if (OTDescList.Count > 1 && OTLevel >= 2)
                        {
                            double OT2Hrs = 0;
                            if (TimesheetList.Count > 0)
                            {
                                OT2Hrs = TimesheetList[0].nOT2Hours;
                            }
                            payPeriodSummaryList.Add(new RowItem() { cCaption = OTDescList[1], cValue = string.Format($"{OT2Hrs.ToString("N2")} {AppResources.hours}") });
                        }
                        if (OTDescList.Count > 2 && OTLevel >= 3)
                        {
                            double OT3Hrs = 0;
                            if (TimesheetList.Count > 0)
                            {
                                OT3Hrs = TimesheetList[0].nOT3Hours;
                            }
                            payPeriodSummaryList.Add(new RowItem() { cCaption = OTDescList[2], cValue = string.Format($"{OT3Hrs.ToString("N2")} {AppResources.hours}") });
                        }
                        if (OTDescList.Count > 3 && OTLevel >= 4)
                        {
                            double OT4Hrs = 0;
                            if (TimesheetList.Count > 0)
                            {
                                OT4Hrs = TimesheetList[0].nOT4Hours;
                            }
                            payPeriodSummaryList.Add(new RowItem() { cCaption = OTDescList[3], cValue = string.Format($"{OT4Hrs.ToString("N2")} {AppResources.hours}") });
                        }
                        if (OTDescList.Count > 4 && OTLevel >= 5)
                        {
                            double OT5Hrs = 0;
                            if (TimesheetList.Count > 0)
                            {
                                OT5Hrs = TimesheetList[0].nOT5Hours;
                            }
                            payPeriodSummaryList.Add(new RowItem() { cCaption = OTDescList[4], cValue = string.Format($"{OT5Hrs.ToString("N2")} {AppResources.hours}") });
                        }
                        // The exception count sums the missed-punch, absence, tardy and early-out
                        // counts of the first entry, or shows 0 when there is no entry. For
                        // example, counts of 1, 0, 2 and 0 show 3.
                        payPeriodSummaryList.Add(new RowItem() { cCaption = AppResources.Exceptions, cValue = TimesheetList.Count > 0 ? (TimesheetList[0].nMissPunchException + TimesheetList[0].nAbsenceException + TimesheetList[0].nTardyException + TimesheetList[0].nEarlyOutException).ToString() : "0" });
                        PayPeriodSummaryList = payPeriodSummaryList;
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
        /// Uses accrual balances when both the profile employee and the access employee exist.
        /// Otherwise it uses HR leave balances when HR time off is configured. With neither, the
        /// list is set to empty.
        /// </summary>
        private async Task LoadTimeOffBalances()
        {
            try
            {
                List<RowItem> balanceList = new List<RowItem>();
                if ((App.Context.Profile != null && App.Context.Profile.Employee != null) && (App.Context.Access != null && App.Context.Access.Employee != null))
                {
                    var response = await App.Context.GetAccrualSummary<Accrual>(App.Context.Profile.Employee.iSeq, App.Context.Access.Employee.iAccessSeq);
                    if (response._errorCode == ErrorCodes.OK)
                    {
                        foreach (Accrual balance in response.DataList)
                        {
                            // Each accrual pay code becomes a row with its available hours; for
                            // example, 12.5 shows as 12.50 followed by the hours word.
                            balanceList.Add(new RowItem() { cCaption = balance.cPaycode, cValue = balance.nAvailableHours.ToString("N2") + " " + AppResources.hours });
                        }
                    }
                    else
                    {
                        // On an error code, the code is shown and the early return keeps the
                        // previous list.
                        DisplayError(response._errorCode);
                        return;
                    }
                }
                else if (App.Context.HRConfig.timeOffEnabled)
                {
                    // HR balances are requested as of today's date, with the time part dropped.
                    var response = await App.Context.GetHRTimeOffAvailableList(DateTime.Now.Date);
                    if (response._errorCode == ErrorCodes.OK)
                    {
                        TimeOffModelHR model = response.Data as TimeOffModelHR;
                        foreach (var balance in model.AvailableLeave)
                        {
                            // The caption joins the model's leave unit and the leave type. A
                            // missing amount shows as 0.00, and this value carries no unit suffix.
                            balanceList.Add(new RowItem() { cCaption = $"{model.LeaveUnit} of {balance.LeaveType}", cValue = balance.AvailableAmount.HasValue ? balance.AvailableAmount.Value.ToString("N2") : "0.00" });
                        }
                    }
                    else
                    {
                        DisplayError(response._errorCode);
                        return;
                    }
                }
                TimeOffBalanceList = balanceList;
            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// Calls GetPaycheckList with arguments 1 and 1, then picks the newest paycheck by date and
        /// breaks ties with the larger check number compared as text, so "900" sorts after "1000".
        /// Being async void, callers cannot await it, and its own catch handles all of its errors.
        /// </summary>
        private async void LoadLastPaycheck()
        {
            try
            {
                List<RowItem> checkList = new List<RowItem>();
                var response = await App.Context.GetPaycheckList(1, 1);
                if (response._errorCode == ErrorCodes.OK)
                {
                    var lastCheck = response.Data.PagedList.OrderByDescending(c => (c).dPaycheckDate).ThenByDescending(c => (c).cPaycheckNumber).FirstOrDefault();
                    if (lastCheck != null)
                    {
                        HasLastPaycheck = true;
                        _lastPaycheck = lastCheck;
                        checkList.Add(new RowItem() { cCaption = AppResources.CheckNum, cValue = lastCheck.cPaycheckNumber });
                        // The check date is shown in month, day, year order.
                        checkList.Add(new RowItem() { cCaption = AppResources.CheckDate, cValue = lastCheck.dPaycheckDate.ToString("MM/dd/yyyy") });
                    }
                }
                // Assigned even when the request fails or returns no check, which leaves the list
                // empty.
                PaycheckList = checkList;
            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// Reads the current pay period's timesheet lines, keeps only today's, and shows the in and
        /// out times of the latest line. The employee profile must be non-null.
        /// </summary>
        private async Task LoadPunchButtons()
        {
            try
            {
                var responseManual = await App.Context.GetTimesheetDetail<TimesheetDetail>(App.Context.Profile.Employee.iSeq, PayPeriod.CurrentPayPeriod);
                if (responseManual._errorCode == ErrorCodes.OK)
                {
                    // Sorting by highest iTimeSeq first makes index 0 the latest line of the day.
                    List<TimesheetDetail> TSDList = responseManual.DataList.Where(x => x.dWorkDate == DateTime.Today.Date).OrderByDescending(x => x.iTimeSeq).ToList();
                    if (TSDList.Count > 0)
                    {
                        // Each side is handled on its own. A missing time gives the not-punched
                        // color, an empty date and "--:--" for the time, while a present time
                        // shows in 12-hour form with AM or PM, such as 01:05 PM.
                        HasInPunch = TSDList[0].dIn != null;

                        DashBoardPunchInColor = TSDList[0].dIn != null ? "#2d9c65" : "#CC0000";
                        DashBoardTSLastPunchInDate = TSDList[0].dIn == null ? "" : TSDList[0].dIn.Value.ToString("MMM dd, yyyy");
                        DashBoardTSLastPunchInTime = TSDList[0].dIn == null ? "--:--" : TSDList[0].dIn.Value.ToString("hh:mm tt");

                        HasOutPunch = TSDList[0].dOut != null;
                        DashBoardPunchOutColor = TSDList[0].dOut != null ? "#2d9c65" : "#CC0000";
                        DashBoardTSLastPunchOutDate = TSDList[0].dOut == null ? "" : TSDList[0].dOut.Value.ToString("MMM dd, yyyy");
                        DashBoardTSLastPunchOutTime = TSDList[0].dOut == null ? "--:--" : TSDList[0].dOut.Value.ToString("hh:mm tt");
                    }
                    else
                    {
                        // With no line for today, both sides show as not punched; the date
                        // properties are left unchanged.
                        HasInPunch = false;
                        DashBoardPunchInColor = "#CC0000";
                        DashBoardTSLastPunchInTime = "--:--";
                        HasOutPunch = false;
                        DashBoardPunchOutColor = "#CC0000";
                        DashBoardTSLastPunchOutTime = "--:--";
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
        /// Decides whether a schedule-based punch key is allowed now, writes that result to
        /// MenuItem.IsEnabled and also returns it. A key passes when a schedule with its pay code,
        /// dated today or yesterday, has a window from start minus the rounding-in minutes to end
        /// plus the rounding-out minutes that contains CurrentDateTime.
        /// </summary>
        private async Task<bool> GetEmployeeScheduleAndVerifyPaycode(MenuItem MenuItem, DateTime? CurrentDateTime)
        {
            var IsPass = false;
            decimal BeforeScheduleStart = 0;
            decimal AfterScheduleEnd = 0;
            try
            {
                if (MenuItem.FunctionKeyObject.IsBaseOnPayCodeSchedule)
                {
                    IsBusy = true;
                    // Fails closed: a terminating page or a missing time disables the key.
                    if (_terminatePage || !CurrentDateTime.HasValue)
                    {
                        IsBusy = false;
                        MenuItem.IsEnabled = IsPass;
                        return IsPass;
                    }

                    ObservableCollection<Schedule> schList;
                    // Without an employee access record, the result stays false.
                    if (App.Context.Access.Employee != null)
                    {
                        // Schedules from yesterday to tomorrow are fetched once and kept in
                        // _SchedulesByEmployee for the life of this view model, so later taps
                        // reuse them. On an error the cache stays null and an empty list is used
                        // here, so the next call tries again.
                        if (this._SchedulesByEmployee == null)
                        {
                            schList = new ObservableCollection<Schedule>();

                            var scheduleResponse = await App.Context.GetSchedulesByEmployee<Schedule>(DateTime.Now.AddDays(-1), DateTime.Now.AddDays(1), App.Context.Profile.Employee.iSeq);
                            if (scheduleResponse._errorCode == ErrorCodes.OK)
                            {
                                schList = scheduleResponse.DataList;
                                _SchedulesByEmployee = scheduleResponse.DataList;
                            }
                        }
                        else
                        {
                            schList = this._SchedulesByEmployee;
                        }
                        if (schList != null && CurrentDateTime.HasValue)
                        {
                            
                            if (App.Context.Profile.Employee != null)
                            {
                                // Margins apply only when shift rounding is on. Otherwise both
                                // stay 0 and the window runs exactly from start to end.
                                if (App.Context.Profile.Employee.lApplyShiftRoundingPunch)
                                {
                                    BeforeScheduleStart = App.Context.Profile.Employee.nShiftRoundingIn;
                                    var AfterScheduleStart = App.Context.Profile.Employee.nShiftGraceIn;
                                    var BeforeScheduleEnd = App.Context.Profile.Employee.nShiftGraceOut;
                                    AfterScheduleEnd = App.Context.Profile.Employee.nShiftRoundingOut;
                                }
                            }

                            // Only schedules carrying this key's pay code are considered, earliest
                            // work date first.
                            List<Schedule> orderedSchList = schList.Where(x => x.nPayCode == MenuItem.FunctionKeyObject.nPayCode).OrderBy(y => y.dWorkDate).ToList();
                            foreach (Schedule sch in orderedSchList)
                            {
                                // A schedule dated yesterday is also checked, so a shift that
                                // began on the previous work date can still contain the current
                                // time.
                                if (sch.dWorkDate.Date == CurrentDateTime.Value.Date || sch.dWorkDate.Date == CurrentDateTime.Value.Date.AddDays(-1))
                                {
                                    // For example, a start of 08:00, an end of 16:00, rounding in
                                    // of 15 and rounding out of 10 give a window from 07:45 to
                                    // 16:10. A punch at 07:50 passes and one at 16:20 does not;
                                    // the first matching schedule ends the loop.
                                    if (sch.tStartTime.Value.AddMinutes(-(double)BeforeScheduleStart) <= CurrentDateTime.Value)
                                    {
                                        if (sch.tEndTime.Value.AddMinutes((double)AfterScheduleEnd) >= CurrentDateTime.Value)
                                        {
                                            IsPass = true;
                                            break;
                                        }
                                    }
                                }
                            }

                        }
                    }
                }
                else
                {
                    // A key that is not schedule-based always passes.
                    IsPass = true;
                }
            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
            // Also reached after a caught error, which leaves the key disabled and clears the busy
            // flag.
            MenuItem.IsEnabled = IsPass;
            IsBusy = false;
            return IsPass;

        }
    }
}
