/*
 * Builds the state behind an employee time dashboard. The constructor switches the shared context
 * to the employee profile, records connectivity and wires the navigation commands. LoadData then
 * posts offline punches and builds the More menu, and runs three loaders at once: today's latest
 * punch pair, up to three accrual balances with time-off links, and three progress bars. The
 * progress bars use the current pay period, shift, schedule, timesheet rows and overtime policy,
 * all fetched in parallel. Their ratios are scaled to ProgressBarWidth and capped. IsBusy is
 * shared between loading and the commands, so taps made while either is running are ignored.
 */
using CommonUI.Models;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models.AccrualModel;
using FenteRio.Data.Models.FunctionKeyModel;
using FenteRio.Data.Models.PayPeriodModel;
using FenteRio.Data.Models.PayPolicyModel;
using FenteRio.Data.Models.ScheduleModel;
using FenteRio.Data.Models.TimesheetModel;
using TimesheetDetail = FenteRio.Data.Models.TimesheetModel.TimesheetDetail;
using FenteRio.Data.Models.WebApiModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace CommonUI.ViewModels
{
    /// <summary>
    /// Exposes only bindable properties and commands; all data flows in through the private
    /// loaders, which assign properties whose setters notify the view.
    /// </summary>
    public class TimeDashboardViewModel : BaseViewModel
    {
        private string _MenuTitle;

        private bool _hasPunchingEnabled;
        private DateTime? _inPunchTime;
        private DateTime? _outPunchTime;

        private bool _hasViewAccruals;
        private string _viewAccrualsText;

        private bool _hasViewRequestStatus;
        private string _viewRequestStatusText;

        private bool _hasRequestTimeOff;
        private string _requestTimeOffText;

        private ObservableCollection<BlockItem> _accrualList;

        private bool _hasTimeOffEnabled;
        private double _accrualColumnWidth;
        /// <summary>
        /// Full width of every progress bar. Each bar width is a ratio times this value, capped at
        /// it, so while it is still zero every bar width comes out as zero.
        /// </summary>
        public double ProgressBarWidth;

        private double _approachingBreakProgressWidth;
        /// <summary>
        /// The three bar texts start empty so their labels show nothing until LoadProgressBars
        /// assigns them.
        /// </summary>
        private string _approachingBreakText = "";

        private double _scheduleWorkHoursProgressWidth;
        private string _scheduleWorkHoursText = "";

        private double _approachWeeklyOTProgressWidth;
        private string _approachWeeklyOTText = "";

        private bool _isMoreExpanded;
        private ObservableCollection<NavigationItem> _moreNavigationList;
        private bool _hasMoreMenu;

        /// <summary>
        /// Backing field for IsOnline; assigning this field directly skips the change notification
        /// that the property setter raises.
        /// </summary>
        public bool _isOnline;

        public TimeDashboardViewModel(INavigation navigation)
        {
            CheckNetworkStatusWithTemplateTypeOffLine();
            _navigation = navigation;

            // DataContext must be assigned before SetContextValues, because that method writes
            // into it.
            DataContext = App.Context;
            SetContextValues();

            // Captured once here; LoadMoreMenu, LoadPunchData and IsPunchingEnabled each query
            // Tools.IsOnline again on their own at load time.
            IsOnline = Tools.IsOnline();

            // Each time-off command uses IsBusy as a re-entry guard. A tap while busy, including
            // during LoadData, is dropped. The flag clears only after the awaited navigation
            // returns.
            ViewTimeOffCommand = new Command(async () =>
            {
                if (!IsBusy)
                {
                    IsBusy = true;

                    await NavigateToFirstWFMPage(FunctionKeyCode.AccrualSummary);

                    IsBusy = false;
                }

            });

            ViewRequestStatusCommand = new Command(async () =>
            {
                if (!IsBusy)
                {
                    IsBusy = true;

                    await NavigateToFirstWFMPage(FunctionKeyCode.TimeOffMobile);

                    IsBusy = false;
                }
            });

            RequestTimeOffCommand = new Command(async () =>
            {
                if (!IsBusy)
                {
                    IsBusy = true;

                    await NavigateToFirstWFMPage(FunctionKeyCode.TimeOff);

                    IsBusy = false;
                }
            });

            // Only toggles the expanded state and has no busy guard, so it works even while data
            // is loading.
            MoreClickCommand = new Command(() =>
            {
                IsMoreExpanded = !IsMoreExpanded;
            });

            // Besides the busy guard, it also ignores disabled items, which LoadMoreMenu marks
            // when offline and the key is not offline-enabled. It passes the whole function key
            // rather than a code.
            NavigationItemTapCommand = new Command<NavigationItem>(async param =>
            {
                if (!IsBusy && param.IsEnabled)
                {
                    IsBusy = true;

                    await NavigateToWFMPage(param.FunctionKey);

                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// The profile type is set first so that SetTimesheetFieldsInContext runs with the employee
        /// profile already in place.
        /// </summary>
        private void SetContextValues()
        {
            DataContext.CurrentProfileType = ProfileType.Employee;
            DataContext.SetTimesheetFieldsInContext();
        }

        /// <summary>
        /// Declared async void, so callers cannot await it. IsBusy stays true from here until all
        /// three loaders finish. The menu and offline-punch posting run first and synchronously.
        /// The three loaders then run concurrently and each writes a disjoint set of properties.
        /// </summary>
        public async void LoadData()
        {
            IsBusy = true;

            AutoPostOfflinePunches();
            LoadMoreMenu();

            await Task.WhenAll(new List<Task>()
            {
                LoadPunchData(),
                LoadTimeOffBalances(),
                LoadProgressBars()
            });

            IsBusy = false;
        }

        /// <summary>
        /// Punch times are fetched only when punching is enabled and the device is online. The flag
        /// is assigned after the await, so the punch area appears with its times already loaded.
        /// When offline with an offline-enabled punch key, the flag is true but the times are not
        /// fetched.
        /// </summary>
        private async Task LoadPunchData()
        {
            var hasPunchingEnabled = IsPunchingEnabled();

            if (hasPunchingEnabled && Tools.IsOnline())
            {
                await LoadPunchButtons();
            }

            HasPunchingEnabled = hasPunchingEnabled;
        }

        /// <summary>
        /// Collects employee function keys matching the listed codes. An item is enabled when
        /// online, or when its template type is OfflineEnabled.
        /// </summary>
        private void LoadMoreMenu()
        {
            var moreFKList = GetFunctionKeyListByCodeList(new List<int>()
            {
                (int)FunctionKeyCode.TimeEntry, 
                (int)FunctionKeyCode.TimeClock, 
                (int)FunctionKeyCode.TimeClockWithPhotoCapture, 
                54, 
                74
            }, ProfileType.Employee);

            // Computed from the database keys only, so a beacon entry added below does not by
            // itself make HasMoreMenu true.
            HasMoreMenu = moreFKList.Count > 0;
            var isOnline = Tools.IsOnline();

            var list = moreFKList.Select(p => new NavigationItem()
            {
                Index = p.nCode,
                Text = p.cDescription,
                IsEnabled = isOnline || p.nTemplateType == (int)FunctionKeyProfileTemplateType.OfflineEnabled,
                FunctionKey = p
            })
            .ToList();

            // Adding this separately since this is a local profile thing and should not be in the db
            if (DataContext.Access.Employee?.lBeaconEnabled ?? false)
            {
                // Inserted at index 0 so it is listed first. It is always enabled regardless of
                // connectivity.
                list.Insert(0, new NavigationItem()
                {
                    Index = (int)FunctionKeyCode.BeaconPunch,
                    Text = PortableResources.Resources.AppResources.PunchWithBeacons,
                    FunctionKey = new FunctionKey() { nCode = (int)FunctionKeyCode.BeaconPunch },
                    IsEnabled = true
                });
            }

            MoreNavigationList = new ObservableCollection<NavigationItem>(list);
        }

        /// <summary>
        /// Returns true only when the app-type condition holds, an employee key list exists, and
        /// that list contains a TimeClock, TimeClockWithPhotoCapture or TimeEntry key. When
        /// offline, only keys whose template type is OfflineEnabled count.
        /// </summary>
        private bool IsPunchingEnabled()
        {
            if (((App.AppType == AppType.WorkForceMobile && DataContext.Provisioning.dorneniaEnabled) || App.AppType == AppType.LaborForce) &&
                DataContext.FunctionKeyList.Employee != null)
            {
                var menuItems = DataContext.FunctionKeyList.Employee.OrderBy(a => a.cOrder).Select( a => new MainMenuViewModel.MenuItem {  FunctionKeyObject = a}).ToList();
                if (!Tools.IsOnline())
                {
                    menuItems = menuItems.Where(x => x.FunctionKeyObject.nTemplateType == (int)FunctionKeyProfileTemplateType.OfflineEnabled).ToList();
                }
                return menuItems.Any(f =>
                    f.FunctionKeyObject.nCode == (int)FunctionKeyCode.TimeClock ||
                    f.FunctionKeyObject.nCode == (int)FunctionKeyCode.TimeClockWithPhotoCapture ||
                    f.FunctionKeyObject.nCode == (int)FunctionKeyCode.TimeEntry);
            }
            return false;
        }

        private async Task LoadPunchButtons()
        {
            try
            {
                // Requests the employee's timesheet rows for the current pay period.
                var odtResponse = await DataContext.GetTimesheetDetail<TimesheetDetail>(DataContext.Profile.Employee.iSeq, FenteRio.Data.Enumerations.PayPeriod.Current, null);

                if (odtResponse._errorCode == ErrorCodes.OK)
                {
                    // Keeps today's rows ordered by descending iTimeSeq, so element 0 is the
                    // latest pair. For example, rows with seq 3 (8:00–12:00) and seq 5 (12:30, no
                    // out) show an in time of 12:30 and an out time of null. With no rows today,
                    // the previous values stay.
                    var timesheetDetails = odtResponse.DataList.Where(x => x.dWorkDate == DateTime.Today.Date).OrderByDescending(x => x.iTimeSeq).ToList();
                    if (timesheetDetails.Count > 0)
                    {
                        InPunchTime = timesheetDetails[0].dIn;
                        OutPunchTime = timesheetDetails[0].dOut;
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures show a generic message and are posted, so no exception reaches
                // LoadData's WhenAll from here.
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        private async Task LoadTimeOffBalances()
        {
            try
            {
                // Without both profile and access employees nothing is assigned, and
                // HasTimeOffEnabled keeps its previous value.
                if (DataContext.Profile?.Employee != null && DataContext.Access?.Employee != null)
                {
                    var odtResponse = await DataContext.GetAccrualSummary<Accrual>(DataContext.Profile.Employee.iSeq, DataContext.Access.Employee.iAccessSeq, false);

                    if (odtResponse._errorCode == ErrorCodes.OK)
                    {
                        // Take(3) keeps the first three balances in service order. Each body is
                        // formatted N2, for example 12.5 available hours becomes "12.50" followed
                        // by the hours label.
                        var accrualSummaryBlocks = odtResponse.DataList.Select(x => new BlockItem()
                        {
                            Title = x.cPaycode,
                            Body = x.nAvailableHours.ToString("N2") + " " + PortableResources.Resources.AppResources.Hrs
                        }).Take(3).ToList();

                        AccrualList = new ObservableCollection<BlockItem>(accrualSummaryBlocks);
                        // Splits the screen width minus 20 evenly among the shown blocks. For
                        // example, 380 wide with 3 blocks gives 120 each.
                        AccrualColumnWidth = (App.ScreenWidth - 20) / accrualSummaryBlocks.Count;
                    }

                    // Each of the three links below is shown only when a matching key exists, with
                    // its label taken from the first match. These flags are only ever set to true
                    // here, never back to false.
                    var viewAccrualsFK = GetFunctionKeyListByCode(FunctionKeyCode.AccrualSummary, ProfileType.Employee);
                    if (viewAccrualsFK.Count > 0)
                    {
                        HasViewAccruals = true;
                        ViewAccrualsText = viewAccrualsFK[0].cDescription;
                    }

                    var viewRequestStatusFK = GetFunctionKeyListByCode(FunctionKeyCode.TimeOffMobile, ProfileType.Employee);
                    if (viewRequestStatusFK.Count > 0)
                    {
                        HasViewRequestStatus = true;
                        ViewRequestStatusText = viewRequestStatusFK[0].cDescription;
                    }

                    var requestTimeOffFK = GetFunctionKeyListByCode(FunctionKeyCode.TimeOff, ProfileType.Employee);
                    if (requestTimeOffFK.Count > 0)
                    {
                        HasRequestTimeOff = true;
                        RequestTimeOffText = requestTimeOffFK[0].cDescription;
                    }

                    // The time-off section shows when there is any balance or any of the three
                    // links. A null AccrualList makes the first test false.
                    HasTimeOffEnabled = AccrualList?.Count > 0 || HasViewAccruals ||
                        HasViewRequestStatus || HasRequestTimeOff;
                }
            }
            catch (Exception ex)
            {
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// The pay periods are fetched first because the current period's dates feed the schedule
        /// and timesheet requests. Every helper returns null on a non-OK response, which the code
        /// below absorbs with null-conditional fallbacks.
        /// </summary>
        private async Task LoadProgressBars()
        {
            try
            {
            if (DataContext.Profile.Employee != null)
            {
                int employeeSeq = DataContext.Profile.Employee.iSeq;
                int empaccessSeq = DataContext.Profile.Employee.iAccessSeq;
                var response = await DataContext.GetPayPeriods<FenteRio.Data.Models.PayPeriodModel.PayPeriod>( employeeSeq);
                if (response._errorCode == ErrorCodes.OK)
                {
                    var currPeriod = response.DataList.Where(x => x.PayPeriodEnum == FenteRio.Data.Enumerations.PayPeriod.Current).FirstOrDefault();
                    // With no current period, both range ends fall back to today.
                    DateTime startDate = currPeriod?.dStartDate ?? DateTime.Today, endDate = currPeriod?.dEndDate ?? DateTime.Today;

                    var shiftSettingTask = GetShift();
                    var shiftScheduleHoursTask = GetScheduleHours(startDate, endDate);
                    var timeSheetTask = GetTimesheetDetails(startDate, endDate);
                    var policyOtTask = GetPolicyOvertime();

                    // All four requests run in parallel. Reading Result afterwards does not block,
                    // since every task has completed.
                    await Task.WhenAll(new List<Task>() { shiftSettingTask, shiftScheduleHoursTask, timeSheetTask, policyOtTask });

                    var shift = shiftSettingTask.Result;

                    #region setup the schedule of the employee, do not include breaks
                    var schedule = shiftScheduleHoursTask.Result;

                    #endregion

                    var timesheets = timeSheetTask.Result;

                    var policyOvertime = policyOtTask.Result;

                    #region to compute the approaching break
                    // GET THE MEAL BREAK  --- START ---
                    var lunches = (timesheets ?? new List<TimesheetDetail>()).Where(x => x.dWorkDate.Date == DateTime.Today && x.nPayCode == schedule?.nPayCode).ToList();
                    // Today's rows whose pay code equals the schedule's pay code feed both the
                    // break bar and the worked-hours bar. The count starts at 1 and rises by one
                    // per row whose cInExpression contains "M". So no such rows selects the first
                    // lunch threshold, and one such row selects the second.
                    int mealBreakCount = 1;

                    foreach (var item in lunches) // count the number of meal break deductions
                    {
                        if (item.cInExpression.ToString().IndexOf("M") > -1)
                        {
                            mealBreakCount++;
                        }
                    }
                    // GET THE MEAL BREAK  --- END ---

                    // GET THE APPROACHING BREAK -- START --
                    var firstDetail = lunches.FirstOrDefault();
                    var lastDetail = lunches.LastOrDefault();
                    decimal approachingBreakHours = 0;
                    
                    // If the last row has an out punch, elapsed time runs from the first row's in
                    // punch to that out punch. Otherwise the last row's nDailyHours is used.
                    if (firstDetail != null && lastDetail != null)
                    {
                        if (lastDetail.dOut.HasValue)
                        {
                            approachingBreakHours = getApproachMealTime(firstDetail.dIn, lastDetail.dOut);
                        }
                        else
                        {
                            approachingBreakHours = lastDetail.nDailyHours;
                        }
                    }

                    // A count above 4 matches no branch and leaves the threshold at zero, which
                    // produces the zero text below.
                    decimal mealBreakHours = 0;
                    if (mealBreakCount == 1)
                    {
                        mealBreakHours = shift?.NLUCH1HR ?? 0;
                    }
                    else if (mealBreakCount == 2)
                    {
                        mealBreakHours = shift?.NLUCH2HR ?? 0;
                    }
                    else if (mealBreakCount == 3)
                    {
                        mealBreakHours = shift?.NLUCH3HR ?? 0;
                    }
                    else if (mealBreakCount == 4)
                    {
                        mealBreakHours = shift?.NLUCH4HR ?? 0;
                    }

                    // GET THE APPROACHING BREAK -- END --

                    if (mealBreakHours != 0)
                    {
                        // Worked example: 3 hours toward a 5-hour threshold on a 300-wide bar
                        // gives a width of 180 and the text "3.00 / 5.00". Any ratio above 1 is
                        // capped to the full width.
                        ApproachingBreakProgressWidth = (double)(approachingBreakHours / mealBreakHours) * ProgressBarWidth;
                        ApproachingBreakText = approachingBreakHours.ToString("N2") + " / " + mealBreakHours.ToString("N2") + " " + PortableResources.Resources.AppResources.Hrs;

                        if (ApproachingBreakProgressWidth > ProgressBarWidth)
                        {
                            ApproachingBreakProgressWidth = ProgressBarWidth;
                        }
                    }
                    else
                    {
                        // Only the text is reset here; the width keeps whatever value it had
                        // before, which starts at 0.
                        ApproachingBreakText = "0.00 / 0.00 " + PortableResources.Resources.AppResources.Hrs;
                    }
                    #endregion

                    #region to compute the approaching schedule work hours 

                    // Sums nTotalHours over today's matching rows. For example, 4.00 + 3.50 gives
                    // 7.50 against 8.00 scheduled hours, a ratio of 0.9375.
                    decimal totalWorkedHours = lunches.Sum(x => x.nTotalHours);

                    decimal scheduleHours = schedule?.nScheduleHours ?? 0;
                    if (scheduleHours != 0)
                    {
                        ScheduleWorkHoursProgressWidth = (double)(totalWorkedHours / scheduleHours) * ProgressBarWidth;
                        ScheduleWorkHoursText = totalWorkedHours.ToString("N2") + " / " + scheduleHours.ToString("N2") + " " + PortableResources.Resources.AppResources.Hrs;

                        if (ScheduleWorkHoursProgressWidth > ProgressBarWidth)
                        {
                            ScheduleWorkHoursProgressWidth = ProgressBarWidth;
                        }
                    }
                    else
                    {
                        ScheduleWorkHoursText = "0.00 / 0.00 " + PortableResources.Resources.AppResources.Hrs;
                    }
                    #endregion

                    #region to compute the approaching weekly ot

                    // Weekly hours come from the last row in the order the service returns them,
                    // or 0 when there are no rows.
                    decimal approachingWeeklyOTHours = timesheets?.LastOrDefault()?.nWeeklyHours ?? 0;
                    
                    decimal maximumWorkedHours = policyOvertime?.nMaxWkReg ?? 0;
                    if (maximumWorkedHours == 0)
                    {
                        // With no policy, or a zero limit, 999.99 becomes the denominator, so the
                        // division never hits zero.
                        maximumWorkedHours = 999.99m;
                    }

                    // For example, 32 weekly hours against 40 on a 300-wide bar gives 240, capped
                    // at the full width once the hours pass the limit.
                    ApproachWeeklyOTProgressWidth = (double)(approachingWeeklyOTHours / maximumWorkedHours) * ProgressBarWidth;
                    ApproachWeeklyOTText = approachingWeeklyOTHours.ToString("N2") + " / " + maximumWorkedHours.ToString("N2") + " " + PortableResources.Resources.AppResources.Hrs;

                    if (ApproachWeeklyOTProgressWidth > ProgressBarWidth)
                    {
                        ApproachWeeklyOTProgressWidth = ProgressBarWidth;
                    }
                    #endregion
                }
            }
            }
            catch (Exception ex)
            {
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// Looks up the employee's shift by shift number and returns the first entry, or null on a
        /// non-OK response.
        /// </summary>
        private async Task<ShiftSettingV2> GetShift()
        {
            var res = await DataContext.GetShiftByShiftNum<ShiftSettingV2>(DataContext.Profile.Employee.nShiftNumber);
            if (res._errorCode == ErrorCodes.OK)
            {
                return res.DataList.FirstOrDefault();
            }
            return null;
        }

        /// <summary>
        /// Sends today's date along with the period range and returns the single Data object, or
        /// null on a non-OK response.
        /// </summary>
        private async Task<TimesheetDetailV2> GetScheduleHours(DateTime startDate, DateTime endDate)
        {
            var currentDate = DateTime.Today;

            var res = await DataContext.GetTimesheetSchedule<TimesheetDetailV2>(DataContext.Profile.Employee.iSeq, currentDate, startDate, endDate);

            if (res._errorCode == ErrorCodes.OK)
            {
                return res.Data;
            }

            return null;
        }

        /// <summary>
        /// Queries by both the access sequence and the employee sequence. It returns null on a
        /// non-OK response and also when DataList is null.
        /// </summary>
        private async Task<List<TimesheetDetail>> GetTimesheetDetails(DateTime startDate, DateTime endDate)
        {
            var odtResponse = await DataContext.GetTimesheetDetailWithDateRange<TimesheetDetail>(DataContext.Profile.Employee.iAccessSeq, DataContext.Profile.Employee.iSeq, startDate, endDate);

            if (odtResponse._errorCode == ErrorCodes.OK)
            {
                return odtResponse.DataList?.ToList();
            }

            return null;
        }
        /// <summary>
        /// A missing pay policy number is sent as 0. It returns the first entry with nAppWkOt equal
        /// to 1, or null.
        /// </summary>
        private async Task<PayPolicyV2> GetPolicyOvertime()
        {
            var res = await DataContext.GetPolicyOvertimeList<PayPolicyV2>(DataContext.Profile.Employee.nPayPolicy ?? default(int));

            if (res._errorCode == ErrorCodes.OK)
            {
                return res.DataList?.FirstOrDefault(x => x.nAppWkOt == 1);
            }
            return null;
        }

        /// <summary>
        /// Converts a span to decimal hours as whole hours modulo 24, plus minutes over 60, plus
        /// seconds over 3600, with negative parts clamped to 0. For example, 8:00 to 12:45:30 is
        /// 17,130,000 ms, giving 4 + 0.75 + 0.0083 ≈ 4.7583. A null punch-in throws inside the try,
        /// so the error is shown and 0 is returned.
        /// </summary>
        private decimal getApproachMealTime(DateTime? punchin, DateTime? punchout)
        {
            DateTime currentDateTime = DateTime.Now;
            decimal tmDiff = 0;
            decimal hours = 0;
            decimal minutes = 0;
            decimal seconds = 0;
            decimal total = 0;
            try
            {
                if (punchout.HasValue)
                {
                    tmDiff = (decimal)(punchout.Value - punchin.Value).TotalMilliseconds;

                }
                else
                {
                    tmDiff = currentDateTime.Millisecond - punchin.Value.Millisecond;
                }

                seconds = Math.Floor((tmDiff / 1000) % 60) < 0 ? 0 : Math.Floor((tmDiff / 1000) % 60);
                minutes = Math.Floor(((tmDiff / 60) / 1000) % 60) < 0 ? 0 : Math.Floor(((tmDiff / 60) / 1000) % 60);

                total = (Math.Floor((tmDiff / (1000 * 3600)) % 24) < 0 ? 0 : Math.Floor((tmDiff / (1000 * 3600)) % 24)) + (minutes / 60) + (seconds / 3600);

            }
            catch (Exception ex)
            {
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }

            return total;
        }

        #region Binding Properties and Commands

        /// <summary>
        /// Every property setter in this region stores the value and raises OnPropertyChanged with
        /// its own name, with no equality check, so each assignment notifies the view.
        /// </summary>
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

        public bool HasPunchingEnabled
        {
            get
            {
                return _hasPunchingEnabled;
            }
            set
            {
                _hasPunchingEnabled = value;
                OnPropertyChanged("HasPunchingEnabled");
            }
        }

        /// <summary>
        /// Holds the latest today row's in punch; OutPunchTime is null while that row has no out
        /// punch.
        /// </summary>
        public DateTime? InPunchTime
        {
            get
            {
                return _inPunchTime;
            }
            set
            {
                _inPunchTime = value;
                OnPropertyChanged("InPunchTime");
            }
        }

        public DateTime? OutPunchTime
        {
            get
            {
                return _outPunchTime;
            }
            set
            {
                _outPunchTime = value;
                OnPropertyChanged("OutPunchTime");
            }
        }

        public bool HasViewAccruals
        {
            get
            {
                return _hasViewAccruals;
            }
            set
            {
                _hasViewAccruals = value;
                OnPropertyChanged("HasViewAccruals");
            }
        }

        public string ViewAccrualsText
        {
            get
            {
                return _viewAccrualsText;
            }
            set
            {
                _viewAccrualsText = value;
                OnPropertyChanged("ViewAccrualsText");
            }
        }

        public bool HasViewRequestStatus
        {
            get
            {
                return _hasViewRequestStatus;
            }
            set
            {
                _hasViewRequestStatus = value;
                OnPropertyChanged("HasViewRequestStatus");
            }
        }

        public string ViewRequestStatusText
        {
            get
            {
                return _viewRequestStatusText;
            }
            set
            {
                _viewRequestStatusText = value;
                OnPropertyChanged("ViewRequestStatusText");
            }
        }

        public bool HasRequestTimeOff
        {
            get
            {
                return _hasRequestTimeOff;
            }
            set
            {
                _hasRequestTimeOff = value;
                OnPropertyChanged("HasRequestTimeOff");
            }
        }

        public string RequestTimeOffText
        {
            get
            {
                return _requestTimeOffText;
            }
            set
            {
                _requestTimeOffText = value;
                OnPropertyChanged("RequestTimeOffText");
            }
        }

        /// <summary>
        /// Replaced as a whole collection by LoadTimeOffBalances rather than edited in place, so
        /// the setter's notification rebinds the list.
        /// </summary>
        public ObservableCollection<BlockItem> AccrualList
        {
            get
            {
                return _accrualList;
            }
            set
            {
                _accrualList = value;
                OnPropertyChanged("AccrualList");
            }
        }

        public bool HasTimeOffEnabled
        {
            get
            {
                return _hasTimeOffEnabled;
            }
            set
            {
                _hasTimeOffEnabled = value;
                OnPropertyChanged("HasTimeOffEnabled");
            }
        }

        public double AccrualColumnWidth
        {
            get
            {
                return _accrualColumnWidth;
            }
            set
            {
                _accrualColumnWidth = value;
                OnPropertyChanged("AccrualColumnWidth");
            }
        }

        /// <summary>
        /// LoadProgressBars caps this at ProgressBarWidth; the same holds for the other two bar
        /// widths.
        /// </summary>
        public double ApproachingBreakProgressWidth
        {
            get
            {
                return _approachingBreakProgressWidth;
            }
            set
            {
                _approachingBreakProgressWidth = value;
                OnPropertyChanged("ApproachingBreakProgressWidth");
            }
        }

        public string ApproachingBreakText
        {
            get
            {
                return _approachingBreakText;
            }
            set
            {
                _approachingBreakText = value;
                OnPropertyChanged("ApproachingBreakText");
            }
        }

        public double ScheduleWorkHoursProgressWidth
        {
            get
            {
                return _scheduleWorkHoursProgressWidth;
            }
            set
            {
                _scheduleWorkHoursProgressWidth = value;
                OnPropertyChanged("ScheduleWorkHoursProgressWidth");
            }
        }

        public string ScheduleWorkHoursText
        {
            get
            {
                return _scheduleWorkHoursText;
            }
            set
            {
                _scheduleWorkHoursText = value;
                OnPropertyChanged("ScheduleWorkHoursText");
            }
        }

        public double ApproachWeeklyOTProgressWidth
        {
            get
            {
                return _approachWeeklyOTProgressWidth;
            }
            set
            {
                _approachWeeklyOTProgressWidth = value;
                OnPropertyChanged("ApproachWeeklyOTProgressWidth");
            }
        }

        public string ApproachWeeklyOTText
        {
            get
            {
                return _approachWeeklyOTText;
            }
            set
            {
                _approachWeeklyOTText = value;
                OnPropertyChanged("ApproachWeeklyOTText");
            }
        }


        public bool IsMoreExpanded
        {
            get
            {
                return _isMoreExpanded;
            }
            set
            {
                _isMoreExpanded = value;
                OnPropertyChanged("IsMoreExpanded");
            }
        }

        /// <summary>
        /// Rebuilt as a new collection on every LoadMoreMenu call, with the beacon entry first when
        /// present.
        /// </summary>
        public ObservableCollection<NavigationItem> MoreNavigationList
        {
            get
            {
                return _moreNavigationList;
            }
            set
            {
                _moreNavigationList = value;
                OnPropertyChanged("MoreNavigationList");
            }
        }

        public bool HasMoreMenu
        {
            get
            {
                return _hasMoreMenu;
            }
            set
            {
                _hasMoreMenu = value;
                OnPropertyChanged("HasMoreMenu");
            }
        }

        /// <summary>
        /// Assigned only in the constructor, so it reflects connectivity when the view model was
        /// created.
        /// </summary>
        public bool IsOnline
        {
            get
            {
                return _isOnline;
            }
            set
            {
                _isOnline = value;
                OnPropertyChanged("IsOnline");
            }
        }

        /// <summary>
        /// All five commands are created in the constructor; the protected setters let subclasses
        /// replace them.
        /// </summary>
        public ICommand ViewTimeOffCommand { get; protected set; }
        public ICommand ViewRequestStatusCommand { get; protected set; }
        public ICommand RequestTimeOffCommand { get; protected set; }
        public ICommand MoreClickCommand { get; protected set; }
        public ICommand NavigationItemTapCommand { get; protected set; }
        #endregion
    }
}
