/*
 * Loads time-off requests for a date range, narrows them with the status, name and paycode choices
 * held on one shared FilterViewModel, and groups them by day for a calendar tab and a detail tab.
 * FilterAction opens FilterView on that shared filter; when the filter raises FilterClicked,
 * LoadData runs InitData, copies the filter dates into fstartDate and fendDate, and sends
 * "RefreshCalendar" through MessagingCenter. InitData calls the server only when the date range
 * differs from the cached _startDate and _endDate. On every call it rebuilds FilteredReqList and
 * SchedulesGrouped from the cached _reqList. Setting SelectedRecord pushes a detail page.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using FenteRio.Data;
using Enumerations = FenteRio.Data.Enumerations;
using FenteRio.Data.Models.TimeOffRequestModel;
using FenteRio.DataAccess.Helpers;


namespace CommonUI.ViewModels
{
    /// <summary>
    /// Bindable state for the time-off request page. Each property setter raises OnPropertyChanged
    /// with its own name as a string, so a renamed property must also get a new string.
    /// </summary>
    public class ViewTimeOffRequestViewModel : BaseViewModel
    {
        /// <summary>
        /// Guards FilterAction against re-entry. It is set before the first await and cleared after
        /// the push, so taps made while the filter data loads are ignored.
        /// </summary>
        public bool AlreadyClicked = false;
        /// <summary>
        /// Copied from the filter's FromDate and ToDate after each LoadData, but only when those
        /// have values. Otherwise the previous value stays, and it is default(DateTime) before the
        /// first load.
        /// </summary>
        public DateTime fstartDate;
        public DateTime fendDate;
        public bool FilterStatus = false;
        /// <summary>
        /// Set right after the filter page is pushed. PushAsync completes once the page is shown,
        /// so the flag is already true while the user edits the filter. InitData reads it once to
        /// take the filter's dates and then clears it.
        /// </summary>
        public bool FilterClick = false;
        public ICommand CalendarClickAction { get; protected set; }
        public ICommand DetailClickAction { get; protected set; }

        /// <summary>
        /// Filter view model object.
        /// </summary>
        private FilterViewModel _filterViewModel;

        /// <summary>
        /// Page1 and Page2 choose the visible tab. SetTabSelected always sets one true and the
        /// other false, and InitData reapplies the tab from Page1 on every load.
        /// </summary>
        private bool _Page1 = true;
        public bool Page1
        {
            get { return _Page1; }
            set
            {
                _Page1 = value;
                OnPropertyChanged("Page1");
            }
        }

        private bool _Page2 = false;
        public bool Page2
        {
            get { return _Page2; }
            set
            {
                _Page2 = value;
                OnPropertyChanged("Page2");
            }
        }

        /// <summary>
        /// Resource colors are read once, when the instance is created. Color is a struct, so later
        /// changes to these dictionary entries do not reach this view model.
        /// </summary>
        public Color _selectedColor = (Color)App.MergedDictionary["TabSelected"];
        /// <summary>
        /// Unlike the other tab colors, this is a fixed hex value and not a dictionary resource.
        /// </summary>
        public Color _unSelectedColor = Color.FromHex("#C3C3C3");

        private Color _selectedTabTextColor = (Color)App.MergedDictionary["Link"];
        private Color _unSelectedTabTextColor = (Color)App.MergedDictionary["DefaultText"];
        private Color _selectedTabBackgroundColor = (Color)App.MergedDictionary["TabSelectedBackground"];
        private Color _unSelectedTabBackgroundColor = (Color)App.MergedDictionary["TabBackground"];


        /// <summary>
        /// The six calendar and detail tab colors are assigned only by SetTabSelected. They hold
        /// their default value until InitData first calls it.
        /// </summary>
        private Color _calendarLineColor;
        public Color CalendarLineColor
        {
            get { return _calendarLineColor; }
            set
            {
                _calendarLineColor = value;
                OnPropertyChanged("CalendarLineColor");
            }
        }

        private Color _calendarTextColor;
        public Color CalendarTextColor
        {
            get { return _calendarTextColor; }
            set
            {
                _calendarTextColor = value;
                OnPropertyChanged("CalendarTextColor");
            }
        }

        private Color _calendarBackgroundColor;
        public Color CalendarBackgroundColor
        {
            get { return _calendarBackgroundColor; }
            set
            {
                _calendarBackgroundColor = value;
                OnPropertyChanged("CalendarBackgroundColor");
            }
        }

        private Color _detailLineColor;
        public Color DetailLineColor
        {
            get { return _detailLineColor; }
            set
            {
                _detailLineColor = value;
                OnPropertyChanged("DetailLineColor");
            }
        }

        private Color _detailTextColor;
        public Color DetailTextColor
        {
            get { return _detailTextColor; }
            set
            {
                _detailTextColor = value;
                OnPropertyChanged("DetailTextColor");
            }
        }

        private Color _detailBackgroundColor;
        public Color DetailBackgroundColor
        {
            get { return _detailBackgroundColor; }
            set
            {
                _detailBackgroundColor = value;
                OnPropertyChanged("DetailBackgroundColor");
            }
        }

        private string _cEmployeeDetail;

        /// <summary>
        /// Built in InitData from the login and the full name. The login goes in brackets first
        /// under the Login_Description display setting, as "[abc] Full Name", and last otherwise,
        /// as "Full Name [abc]".
        /// </summary>
        public string cEmployeeDetail
        {
            get { return _cEmployeeDetail; }
            set
            {
                _cEmployeeDetail = value;
                OnPropertyChanged("cEmployeeDetail");
            }
        }

        private int _nTotal;

        public int nTotal
        {
            get { return _nTotal; }
            set
            {
                _nTotal = value;
                OnPropertyChanged("nTotal");
            }
        }

        private bool _IsDone;

        public bool IsDone
        {
            get { return _IsDone; }
            set
            {
                _IsDone = value;
                OnPropertyChanged("IsDone");
            }
        }
        
        private List<DateTime> _DateArray = new List<DateTime>();
        public List<DateTime> DateArray
        {
            get { return _DateArray; }
            set
            {
                _DateArray = value;
                OnPropertyChanged("DateArray");
            }
        }
        
        private bool _isRegularMode;

        /// <summary>
        /// The constructor starts in regular mode with select, approve and decline mode off.
        /// </summary>
        public bool IsRegularMode
        {
            get { return _isRegularMode; }
            set
            {
                _isRegularMode = value;
                OnPropertyChanged("IsRegularMode");
            }
        }

        private bool _isSelectMode;

        public bool IsSelectMode
        {
            get { return _isSelectMode; }
            set
            {
                _isSelectMode = value;
                OnPropertyChanged("IsSelectMode");
            }
        }

        private bool _isApproveMode;
        
        public bool IsApproveMode
        {
            get { return _isApproveMode; }
            set
            {
                _isApproveMode = value;
                OnPropertyChanged("IsApproveMode");
            }
        }

        private bool _isDeclineMode;

        public bool IsDeclineMode
        {
            get { return _isDeclineMode; }
            set
            {
                _isDeclineMode = value;
                OnPropertyChanged("IsDeclineMode");
            }
        }

        public ICommand SelectApproveAction { get; protected set; }
        public ICommand SelectDeclineAction { get; protected set; }
        public ICommand ApproveSelectedAction { get; protected set; }
        public ICommand DeclineSelectedAction { get; protected set; }
        public ICommand CancelAction { get; protected set; }
        public ICommand FilterAction { get; protected set; }
        public ICommand SelectAllAction { get; protected set; }
        public ICommand DeselectAllAction { get; protected set; }

        private ObservableCollection<FenteRio.DataAccess.Helpers.Grouping<string, FenteRio.Data.Models.TimeOffRequestModel.TimeOffRequest>> _schedulesGrouped;
        /// <summary>
        /// Day groups bound to the list. InitData replaces the whole collection instead of changing
        /// it in place, so bindings are refreshed through PropertyChanged.
        /// </summary>
        public ObservableCollection<FenteRio.DataAccess.Helpers.Grouping<string, FenteRio.Data.Models.TimeOffRequestModel.TimeOffRequest>> SchedulesGrouped
        {
            get
            {
                return _schedulesGrouped;
            }
            set
            {
                _schedulesGrouped = value;
                OnPropertyChanged("SchedulesGrouped");
            }
        }
        private ObservableCollection<FenteRio.DataAccess.Helpers.Grouping<string, FenteRio.Data.Models.TimeOffRequestModel.TimeOffRequest>> _schedulesGroupedTemp;
        /// <summary>
        /// Built first by InitData and then assigned as the same instance to SchedulesGrouped, so
        /// after a load both properties refer to one collection.
        /// </summary>
        public ObservableCollection<FenteRio.DataAccess.Helpers.Grouping<string, FenteRio.Data.Models.TimeOffRequestModel.TimeOffRequest>> SchedulesGroupedTemp
        {
            get
            {
                return _schedulesGroupedTemp;
            }
            set
            {
                _schedulesGroupedTemp = value;
                OnPropertyChanged("SchedulesGroupedTemp");
            }
        }

        /// <summary>
        /// record currently selected
        /// </summary>
        private FenteRio.Data.Models.TimeOffRequestModel.TimeOffRequest _selectedRecord;
        /// <summary>
        /// The setter ignores null and the current value, raises no PropertyChanged, and starts
        /// navigation. NavigateToDetail clears the backing field afterward, so tapping the same
        /// record again navigates again.
        /// </summary>
        public FenteRio.Data.Models.TimeOffRequestModel.TimeOffRequest SelectedRecord
        {
            get { return _selectedRecord; }
            set
            {
                if (_selectedRecord != value && value != null)
                {
                    _selectedRecord = value;
                    NavigateToDetail(_selectedRecord);
                }
            }
        }

        /// <summary>
        /// Taken from the profile employee's lCalendarDriven flag on each InitData.
        /// </summary>
        private bool _IsCalendarDriven;
        public bool IsCalendarDriven
        {
            get
            {
                return _IsCalendarDriven;
            }
            set
            {
                _IsCalendarDriven = value;
                OnPropertyChanged("IsCalendarDriven");
            }
        }
        /// <summary>
        /// Navigates to the request detail view.
        /// </summary>
        /// <param name="pSelectedRecord"></param>
        private async void NavigateToDetail(FenteRio.Data.Models.TimeOffRequestModel.TimeOffRequest pSelectedRecord)
        {
            // A record whose iStatus equals -999 is passed to the detail view as a whole. Any
            // other record is passed only by its iScheduleSeq.
            if (pSelectedRecord.iStatus == -999)
                await _navigation.PushAsync(new Views.ManageTimeOffRequestDetailsView(pSelectedRecord));
            else
                await _navigation.PushAsync(new Views.ManageTimeOffRequestDetailsView(pSelectedRecord.iScheduleSeq));
            // Cleared after the push so that reselecting the same record passes the setter's
            // inequality check.
            _selectedRecord = null;
        }

        /// <summary>
        /// Selected date array.
        /// </summary>
        public List<DateTime> reqList;
        /// <summary>
        /// Filtered request list. (For select Approve, Decline, All mode)
        /// </summary>
        public List<TimeOffRequest> FilteredReqList;

        private bool _isIOS;
        /// <summary>
        /// Set once in the constructor through Device.OnPlatform, which yields true on iOS and
        /// WinPhone and false on Android.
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

        public ICommand OnTapCommand { get; protected set; }

        /// <summary>
        /// View model constructor.
        /// </summary>
        public ViewTimeOffRequestViewModel(INavigation navigation)
        {
            CheckNetworkStatus();

            CalendarClickAction = new Command(() =>
            {
                SetTabSelected("Calendar");
            });

            DetailClickAction = new Command(() =>
            {
                SetTabSelected("Detail");
            });

            _navigation = navigation;

            // One filter view model lives as long as this view model, so status, name, paycode and
            // dates persist between visits to the filter page. The starting status is All (ID
            // 100), so InitData applies no status filter until the user picks another.
            _filterViewModel = new FilterViewModel(_navigation);
            _filterViewModel.SelectedStatusPickerItem = new Controls.RensaLio.PickerItem() { ID = 100, Description = PortableResources.Resources.AppResources.All };

            // The filter page's FilterClicked triggers a full LoadData, so applying a filter
            // re-runs InitData with the filter's dates.
            _filterViewModel.FilterClicked += (sender, e) => { _filterViewModel_FilterClicked(sender, e); };

            IsRegularMode = true;
            IsSelectMode = false;
            IsApproveMode = false;
            IsDeclineMode = false;

            isIOS = Device.OnPlatform<bool>(iOS: true, Android: false, WinPhone: true);

            OnTapCommand = new Command(() =>
            {
                MessagingCenter.Send<ViewTimeOffRequestViewModel>(this, "Hamburger"); // will toggle the hamburger button
            });

            FilterAction = new Command(async () =>
            {
                if (!AlreadyClicked)
                {
                    AlreadyClicked = true;
                    // Paycode picker data is loaded only on the first open, while the list is
                    // still null.
                    if (_filterViewModel.PaycodePickerItemList == null)
                    {
                        await _filterViewModel.InitData();
                    }

                    // The status picker is built once. ID 100 means All and turns the status
                    // filter off in InitData. The other IDs (0, 1, -1) are compared directly with
                    // each request's iStatus.
                    if (_filterViewModel.StatusPickerItemList == null)
                    {
                        List<Controls.RensaLio.PickerItem> pPickerItemList = new List<Controls.RensaLio.PickerItem>();
                        pPickerItemList.Add(new Controls.RensaLio.PickerItem() { ID = 100, Description = PortableResources.Resources.AppResources.All });
                        pPickerItemList.Add(new Controls.RensaLio.PickerItem() { ID = 0, Description = PortableResources.Resources.AppResources.Pending });
                        pPickerItemList.Add(new Controls.RensaLio.PickerItem() { ID = 1, Description = PortableResources.Resources.AppResources.Approved });
                        pPickerItemList.Add(new Controls.RensaLio.PickerItem() { ID = -1, Description = PortableResources.Resources.AppResources.Declined });
                        _filterViewModel.StatusPickerItemList = new ObservableCollection<Controls.RensaLio.PickerItem>(pPickerItemList);
                        // Selects the All entry from the new list, replacing the separate All item
                        // created in the constructor.
                        _filterViewModel.SelectedStatusPickerItem = _filterViewModel.StatusPickerItemList[0];
                    }

                    await _navigation.PushAsync(new Views.FilterView(_filterViewModel, "Back") { Title = PortableResources.Resources.AppResources.Filter_Requests });
                    // Set after the push, which lets the next InitData use the filter's dates
                    // instead of the default range.
                    FilterClick = true;
                    AlreadyClicked = false;
                }
            });

            SelectAllAction = new Command(() =>
            {
            });

            DeselectAllAction = new Command(() =>
            {
            });
        }

        /// <summary>
        /// Reloads whenever the filter page reports that a filter was applied.
        /// </summary>
        void _filterViewModel_FilterClicked(object sender, EventArgs e)
        {
            LoadData();
        }

        /// <summary>
        /// Highlights the selected tab.
        /// </summary>
        /// <param name="selectedTab"></param>
        private void SetTabSelected(string selectedTab)
        {
            // Any value other than "Calendar" or "Detail" leaves all tab colors and pages
            // unchanged.
            if (selectedTab == "Calendar")
            {
                CalendarLineColor = _selectedColor;
                CalendarBackgroundColor = _selectedTabBackgroundColor;
                CalendarTextColor = _selectedTabTextColor;

                DetailLineColor = _unSelectedColor;
                DetailBackgroundColor = _unSelectedTabBackgroundColor;
                DetailTextColor = _unSelectedTabTextColor;

                Page1 = true;
                Page2 = false;
            }
            else if (selectedTab == "Detail")
            {
                CalendarLineColor = _unSelectedColor;
                CalendarBackgroundColor = _unSelectedTabBackgroundColor;
                CalendarTextColor = _unSelectedTabTextColor;

                DetailLineColor = _selectedColor;
                DetailBackgroundColor = _selectedTabBackgroundColor;
                DetailTextColor = _selectedTabTextColor;

                Page1 = false;
                Page2 = true;
            }
        }

        /// <summary>
        /// Gets the UI content loaded.
        /// </summary>
        /// <param name="pForceRefresh"></param>
        public async void LoadData(bool pForceRefresh = false)
        {
            // InitData catches its own exceptions, so this method always reaches the line after
            // the await. That clears IsBusy even when a fetch failed partway.
            try
            {
                IsBusy = true;
                await InitData();
                IsBusy = false;

                // If the user cleared a date on the filter page, the matching field keeps its
                // earlier value.
                if (_filterViewModel.FromDate.HasValue)
                {
                    fstartDate = _filterViewModel.FromDate.Value;
                }

                if (_filterViewModel.ToDate.HasValue)
                {
                    fendDate = _filterViewModel.ToDate.Value;
                }

                // Sent after the groups and the dates are in place, so subscribers that rebuild
                // the calendar read the new data.
                MessagingCenter.Send<ViewTimeOffRequestViewModel>(this, "RefreshCalendar");
            }
            catch (Exception pEx)
            {
                PostError(pEx);
            }
        }

        /// <summary>
        /// Time off requests loaded for the current date range.
        /// </summary>
        private ObservableCollection<TimeOffRequest> _reqList = new ObservableCollection<TimeOffRequest>();

        /// <summary>
        /// Demarcate when starts and ends.
        /// </summary>
        private DateTime? _startDate;
        /// <summary>
        /// Together with _startDate, this records the range of the last fetch. Both start null, so
        /// the first InitData always fetches.
        /// </summary>
        private DateTime? _endDate;

        /// <summary>
        /// Initialize data.
        /// </summary>
        public async Task InitData()
        {
            try
            {
                // Default range: if today is in month M of year Y, the range runs from the first
                // day of month M in year Y-1 to January 1 of year Y+3. The start moves when the
                // month changes, which also forces a new fetch.
                DateTime today = DateTime.Today;
                DateTime startDate = new DateTime(today.Year - 1, today.Month, 1); // grab previous one year
                DateTime? endDate = new DateTime(today.Year + 3, 1, 1); // three years ahead

                string cFull = await App.Context.GetProfileEmployeeFullName();
                // Chooses where the login appears relative to the full name, following the
                // employee display setting.
                if (App.Context.Settings.nEmployeeDisplayEnum == (int)Enumerations.EmployeeDisplayEnum.Login_Description)
                {
                    cEmployeeDetail = "[" + App.Context.Profile.Employee.cLogin + "] " + cFull;
                }
                else
                {
                    cEmployeeDetail = cFull + " [" + App.Context.Profile.Employee.cLogin + "]";
                }

                IsCalendarDriven = App.Context.Profile.Employee.lCalendarDriven;

                // Reapplies the current tab so the tab colors are set even on the first load.
                if (Page1)
                {
                    SetTabSelected("Calendar");
                }
                else
                {
                    SetTabSelected("Detail");
                }

                // After the filter page, the filter's own dates replace the defaults. A null date
                // keeps the default for that end of the range.
                if (FilterClick)
                {
                    if (_filterViewModel.FromDate != null)
                        startDate = (DateTime)_filterViewModel.FromDate;
                    if (_filterViewModel.ToDate != null)
                        endDate = (DateTime)_filterViewModel.ToDate;
                    FilterClick = false;
                }
                else
                {
                    // Without a filter click, the default range is written back to the filter. The
                    // filter page then shows the range in use, and LoadData copies it into
                    // fstartDate and fendDate.
                    _filterViewModel.FromDate = startDate;
                    _filterViewModel.ToDate = endDate;
                }

                // A nullable compared with a DateTime is unequal while it is null. Only a change
                // of range calls the server; status, name and paycode filters work on the cached
                // _reqList.
                if (_startDate != startDate || _endDate != endDate)
                {
                    IsBusy = true;
                    FenteRio.Data.Models.WebApiModel.DataResponseList<TimeOffRequest> pResponse =
                        await App.Context.GetTimeOffRequests<TimeOffRequest>(startDate, endDate, App.Context.Profile.Employee.iSeq, true, (int)Enumerations.SupervisorEmployeeFilter.All);
                    IsBusy = false;

                    // On an error code, the list becomes empty and the error is shown. The range
                    // is still recorded below, so the same range is not fetched again until it
                    // changes.
                    if (pResponse._errorCode == Enumerations.ErrorCodes.NoErrors)
                        _reqList = pResponse.DataList;
                    else
                    {
                        _reqList = new ObservableCollection<TimeOffRequest>();
                        DisplayError(pResponse._errorCode);
                    }

                    _startDate = startDate;
                    _endDate = endDate;
                }

                // filtering
                List<TimeOffRequest> _reqListFilter = _reqList.ToList();
                // ID 100 (All) or no selection skips the status filter. Any other ID must equal
                // iStatus exactly.
                if (_filterViewModel.SelectedStatusPickerItem != null && _filterViewModel.SelectedStatusPickerItem.ID != 100)
                {
                    _reqListFilter = _reqListFilter.Where(r => r.iStatus == _filterViewModel.SelectedStatusPickerItem.ID).ToList();
                }

                // A null or whitespace-only name is skipped. Matching uses the untrimmed text with
                // string.Contains, which is ordinal and case-sensitive.
                if (_filterViewModel.Name != null && _filterViewModel.Name.Trim() != "")
                {
                    _reqListFilter = _reqListFilter.Where(r => r.cEmployeeFullName.Contains(_filterViewModel.Name)).ToList();
                }

                // A negative paycode ID, or no selection, applies no paycode filter.
                if (_filterViewModel.SelectedPaycodePickerItem != null && _filterViewModel.SelectedPaycodePickerItem.ID >= 0)
                {
                    _reqListFilter = _reqListFilter.Where(r => r.nPayCode == _filterViewModel.SelectedPaycodePickerItem.ID).ToList();
                }

                // Ordered by work date and then requested date. FilteredReqList holds this sorted,
                // filtered list.
                _reqListFilter = _reqListFilter.OrderBy(r => r.dWorkDate).ThenBy(r => r.dRequestedDate).ToList();
                FilteredReqList = _reqListFilter;

                // GROUPING: Upcoming -> NOW ---> Previous
                // Upcoming: from today to on
                // Previous: from today to past
                DateTime upcomingFirstDate = DateTime.MinValue;
                // The earliest work date on or after today, and the latest work date before today.
                // Each stays DateTime.MinValue when it has no requests.
                DateTime previousFirstDate = DateTime.MinValue;

                // Upcoming
                List<TimeOffRequest> tempOffReq = _reqListFilter.Where(x => x.dWorkDate >= DateTime.Today).OrderBy(x => x.dWorkDate).ToList();
                if (tempOffReq.Count > 0)
                {
                    upcomingFirstDate = tempOffReq[0].dWorkDate;
                }
                // Previous
                List<TimeOffRequest> tempOffReq2 = _reqListFilter.Where(x => x.dWorkDate < DateTime.Today).OrderByDescending(x => x.dWorkDate).ToList();
                if (tempOffReq2.Count > 0)
                {
                    previousFirstDate = tempOffReq2[0].dWorkDate;
                }

                // Groups by the date of tStartTime, which must have a value or the catch below
                // takes over. Labels read "DayName, MM/dd/yyyy". "||1" is appended to the group
                // whose key equals upcomingFirstDate, and "||0" to the one equal to
                // previousFirstDate. A marker is added only when that dWorkDate equals a group key
                // exactly.
                var schedulesGroupedTemporary = _reqListFilter
                   .OrderBy(s => s.dWorkDate).ThenBy(s => s.dRequestedDate)
                   .GroupBy(s => s.tStartTime.Value.Date)
                   .Select(grp => new Grouping<string, TimeOffRequest>(grp.Key.DayOfWeek + ", " + grp.Key.ToString("MM/dd/yyyy")
                        + (grp.Key == upcomingFirstDate ? "||" + 1 : "")    // this will enable to apply first time border effect on Calendar.
                        + (grp.Key == previousFirstDate ? "||" + 0 : ""), grp))
                    .ToList<Grouping<string, TimeOffRequest>>();

                // A new collection on each load, so earlier groups are never carried over.
                SchedulesGroupedTemp = new ObservableCollection<Grouping<string, TimeOffRequest>>();

                // Groups holding any request dated today or later come first, in ascending date
                // order. Each request's IsToday and IsTodayLastRecord flags are cleared.
                foreach (var recordsToday in schedulesGroupedTemporary.Where<FenteRio.DataAccess.Helpers.Grouping<string, FenteRio.Data.Models.TimeOffRequestModel.TimeOffRequest>>(o => o.Any<FenteRio.Data.Models.TimeOffRequestModel.TimeOffRequest>(p => p.dWorkDate >= DateTime.Today)))
                {
                    foreach (FenteRio.Data.Models.TimeOffRequestModel.TimeOffRequest item in recordsToday)
                    {
                        item.IsToday = false;
                        item.IsTodayLastRecord = false;
                    }

                    SchedulesGroupedTemp.Add(recordsToday);
                }

                // Groups holding any request dated before today are collected in ascending order.
                List<Grouping<string, TimeOffRequest>> SchedulesGroupedPrevious = schedulesGroupedTemporary.Where(o => o.Any(p => p.dWorkDate < DateTime.Today)).ToList<Grouping<string, TimeOffRequest>>();

                // Walked backward so past days follow the upcoming ones, newest first. With today
                // on day 4 and groups on days 1, 2, 5 and 6, the order is 5, 6, 2, 1.
                for (int i = SchedulesGroupedPrevious.Count - 1; i >= 0; i--)
                {
                    foreach (FenteRio.Data.Models.TimeOffRequestModel.TimeOffRequest pReq in SchedulesGroupedPrevious[i])
                    {
                        pReq.IsToday = false;
                        pReq.IsTodayLastRecord = false;
                    }

                    SchedulesGroupedTemp.Add(SchedulesGroupedPrevious[i]);
                }

                SchedulesGrouped = new ObservableCollection<Grouping<string, TimeOffRequest>>();
                // Both properties now refer to the same collection, and PropertyChanged for
                // SchedulesGrouped makes the list rebind.
                SchedulesGrouped = SchedulesGroupedTemp;

                foreach (Grouping<string, TimeOffRequest> pGroup in SchedulesGrouped)
                {
                    // The counter restarts in each group. The 1st, 3rd and later odd rows get
                    // RegularRowColor and the even rows get AlternateRowColor, stored on each
                    // request as a hex string.
                    int z = 0;
                    foreach (TimeOffRequest pReq in pGroup.GroupItems)
                    {
                        z++;
                        if (z % 2 == 1)
                            pReq.cRowColor = ((Color)App.MergedDictionary["RegularRowColor"]).ToHex();
                        else
                            pReq.cRowColor = ((Color)App.MergedDictionary["AlternateRowColor"]).ToHex();
                    }
                }
            }
            catch (Exception pEx)
            {
                // An exception here can leave partial state, such as a new SchedulesGroupedTemp
                // before SchedulesGrouped is replaced, or IsBusy still true from the fetch step.
                PostError(pEx);
            }
        }

        /// <summary>
        /// Event handler for when the selected group is pressed
        /// </summary>
        public event EventHandler SelectedGroupClicked;
    }
}
