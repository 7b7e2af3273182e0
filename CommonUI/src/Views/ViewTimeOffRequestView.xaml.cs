/*
 * Shows an employee's time-off requests as colored days on a calendar, and refreshes them from a
 * filter set in the view model. The constructor binds the view model and starts LoadData without
 * awaiting it. LoadData runs the view model's InitData, then GetRTO(true), which fetches requests
 * for the startDate–endDate window. GetRTO builds the sorted `list`, and ChangeLegend turns `list`
 * plus the selected dates in `dateArray` into SpecialDate cells through GetCalendarSpecialDate.
 * Message subscriptions are added on Appearing and removed on Disappearing. A "RefreshCalendar"
 * message copies the filter range into startDate and endDate and calls GetRTO(false), which reads
 * the view model's filtered list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CommonUI.Controls;
using CommonUI.ViewModels;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models;
using FenteRio.Data.Models.WebApiModel;
using FenteRio.Data.Models.TimeOffRequestModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views
{
    public partial class ViewTimeOffRequestView : ContentPage
    {
        public ViewTimeOffRequestViewModel _viewModel;
        /// <summary>
        /// Working list of requests that ChangeLegend colors; GetRTO replaces it on each run and
        /// keeps it sorted by work date, then status.
        /// </summary>
        public List<TimeOffRequest> list = new List<TimeOffRequest>();
        /// <summary>
        /// Default cell background; Device.OnPlatform takes the iOS, Android and Windows Phone
        /// values in that order, so only Android gets white.
        /// </summary>
        public Color _BGColor = Device.OnPlatform(Color.FromHex("#F8F8F8"), Color.FromHex("#FFFFFF"), Color.FromHex("#F8F8F8"));
        public Color _SelectColor = Color.FromHex("#A1A1A1");
        public Color _FGColor = Color.Black;
        public Color _BrColor = Color.Transparent;
        public Color _FGToday = Color.Blue;
        /// <summary>
        /// Base font size for calendar cells; on a phone it is used as is, and on a tablet
        /// GetCalendarSpecialDate adds to it.
        /// </summary>
        public double _FontSize = 20;
        /// <summary>
        /// Font size for today's cell only.
        /// </summary>
        public double _BigFont = 30;
        public int _BorderThickness = 1;
        /// <summary>
        /// Last result of the first-time fetch; it becomes an empty collection when the service
        /// returns an error code.
        /// </summary>
        ObservableCollection<TimeOffRequest> _reqList = new ObservableCollection<TimeOffRequest>();
        public DateTime[] listofDate;
        /// <summary>
        /// Date parts of `list`, rebuilt by GetRTO on every run; listofDate holds the same dates as
        /// an array.
        /// </summary>
        public List<DateTime> requestArray = new List<DateTime>();

        /// <summary>
        /// Zero offset used in every date comparison below, so those comparisons behave like plain
        /// equality.
        /// </summary>
        TimeSpan tsBug = TimeSpan.FromHours(0);
        /// <summary>
        /// Dates marked as selected; ChangeLegend gives each one the selection background, and that
        /// takes priority over any request status on the same day.
        /// </summary>
        public List<DateTime> dateArray
        {
            get
            {
                return _dateArray;
            }
            set
            {
                _dateArray = value;
                OnPropertyChanged("dateArray");
            }
        }

        List<DateTime> _dateArray = new List<DateTime>();
        public DateTime sDate;
        public DateTime RequestedDate;
        /// <summary>
        /// Window passed to the request fetch; the constructor sets it first, and a RefreshCalendar
        /// message later replaces it with the view model's filter dates.
        /// </summary>
        DateTime? startDate;
        DateTime? endDate;

        public ViewTimeOffRequestView()
        {
            try
            {
                InitializeComponent();
                // The view model receives this page's Navigation and becomes the BindingContext
                // below, so XAML bindings and the toolbar command go through it.
                _viewModel = new ViewTimeOffRequestViewModel(Navigation);
                _viewModel.IsDone = false;
                _viewModel.nTotal = 0;
                if (_viewModel.isIOS)
                    NavigationPage.SetHasNavigationBar(this, false);
                BindingContext = _viewModel;
                NavigationPage.SetBackButtonTitle(this, PortableResources.Resources.AppResources.Back);
                // Not awaited, so the constructor goes on to style the calendar while InitData
                // runs; the fetch in GetRTO only starts after InitData finishes.
                LoadData();
                Calendar.TitleLeftArrow.TextColor = Color.Navy;
                Calendar.TitleRightArrow.TextColor = Color.Navy;
                Calendar.SelectedBorderColor = Color.Blue;
                Calendar.SelectedBorderWidth = 3;
                // A positive TextSizeScale other than 1 divides the cell fonts by it. For example,
                // with a scale of 1.25, _FontSize goes from 20 to 16. A scale of exactly 1, zero
                // or a negative value instead sets the date font to 14.
                if(App.Context.TextSizeScale>0)
                {
                    if(App.Context.TextSizeScale!=1.0)
                    {
                        _FontSize = _FontSize/ App.Context.TextSizeScale;
                        // Dividing and then multiplying by the same scale returns the original
                        // value, e.g. (30 / 1.25) * 1.25 = 30.
                        _BigFont = (_BigFont / App.Context.TextSizeScale)* App.Context.TextSizeScale;
                        Calendar.WeekdaysFontSize = Calendar.WeekdaysFontSize / App.Context.TextSizeScale;
                        Calendar.SelectedFontSize = Calendar.SelectedFontSize / App.Context.TextSizeScale;
                        Calendar.DatesFontSize = Calendar.DatesFontSize / App.Context.TextSizeScale;
                        Calendar.DisabledFontSize = Calendar.DisabledFontSize / App.Context.TextSizeScale;
                        // The month header is the one part that grows with the scale instead of
                        // shrinking.
                        Calendar.MonthNavigationLayout.HeightRequest = Calendar.MonthNavigationLayout.HeightRequest * App.Context.TextSizeScale;
                    }
                    else
                    {
                        Calendar.DatesFontSize = 14;
                    }
                }
                else
                {
                    Calendar.DatesFontSize = 14;
                }
                Calendar.StartDate = DateTime.Today;
                var now = DateTime.Today;
                // The window runs from day 1 of the current month one year back to 1 January three
                // years ahead. For example, a day in month M of year Y gives day 1 of M in year
                // Y-1 through 1 January of year Y+3.
                startDate = new DateTime(now.Year - 1, now.Month, 1);
                endDate = new DateTime(now.Year + 3, 1, 1);

                Calendar.MinDate = startDate;
                Calendar.MaxDate = endDate;
                // The only toolbar item; Appearing later sets its text through ElementAt(0), and
                // that depends on this item being first.
                ToolbarItems.Add(new ToolbarItem
                {
                    Command = _viewModel.FilterAction,
                });
                // Runs on every appearance, so the toolbar label reflects the current FilterStatus
                // after the user returns from the filter.
                Appearing += (sender, e) =>
                {
                    _viewModel.MenuTitle = this.Title;
                    App.Context.ToolbarRightItemText = PortableResources.Resources.AppResources.Filter;
                    if (!App.EntryFromMenu)
                    {
                        App.LoadTitle(this.Title);
                    }
                    else
                    {
                        App.EntryFromMenu = false;
                    }
                    if (_viewModel.FilterStatus)
                    {
                        ToolbarItems.ElementAt(0).Text = PortableResources.Resources.AppResources.UnFiltered;
                    }
                    else
                    {
                        ToolbarItems.ElementAt(0).Text = PortableResources.Resources.AppResources.Filter;
                    }
                    // Subscribing here and unsubscribing in Disappearing keeps only one handler
                    // for each message while the page is visible.
                    SubscribeMessages();
                };

                Disappearing += (sender, e) =>
                {
                    App.Context.ToolbarRightItemText = "";
                    UnsubscribeMessages();

                };
            }
            catch (Exception ex)
            {
                // The null check is needed because the exception may come before the view model is
                // created.
                _viewModel?.PostError(ex);
                // The alert is delayed until Appearing because DisplayAlert needs the page to be
                // on screen.
                Appearing += (sender, e) =>
                {

                    DisplayAlert(PortableResources.Resources.AppResources.Error, PortableResources.Resources.AppResources.UnexpectedErrorMsg, PortableResources.Resources.AppResources.OK);
                };
            }
        }

        void SubscribeMessages()
        {
            MessagingCenter.Subscribe<BaseViewModel, string>(this, "ErrorMessage", (sender, arg) =>
            {
                var task = DisplayAlert(PortableResources.Resources.AppResources.Error, arg, PortableResources.Resources.AppResources.OK);
            });
            // The filter sends this message; the filter dates become the fetch window, and the
            // calendar is rebuilt from the view model's filtered list rather than refetched.
            MessagingCenter.Subscribe<ViewTimeOffRequestViewModel>(this, "RefreshCalendar", (sender) =>
            {
                startDate = _viewModel.fstartDate;
                endDate = _viewModel.fendDate;
                GetRTO(false);
            });
            MessagingCenter.Subscribe<ViewTimeOffRequestViewModel>(this, "Hamburger", async (sender) =>
            {
                await Navigation.PopAsync();
            });
        }

        void UnsubscribeMessages()
        {
            MessagingCenter.Unsubscribe<BaseViewModel, string>(this, "ErrorMessage");
            MessagingCenter.Unsubscribe<ViewTimeOffRequestViewModel>(this, "RefreshCalendar");
            MessagingCenter.Unsubscribe<ViewTimeOffRequestViewModel>(this, "Hamburger");

        }

        /// <summary>
        /// async void, so exceptions from InitData are caught here; GetRTO(true) still runs after
        /// an InitData failure.
        /// </summary>
        async void LoadData()
        {
            try
            {
                await _viewModel.InitData();
            }
            catch (Exception ex)
            {
                _viewModel.PostError(ex);
                var task = DisplayAlert(PortableResources.Resources.AppResources.Error, PortableResources.Resources.AppResources.UnexpectedErrorMsg, PortableResources.Resources.AppResources.OK);
            }
            GetRTO(true);
        }

        /// <summary>
        /// Builds one calendar cell. Background priority is: selection first, then status, then the
        /// default _BGColor. A null status, or a value that matches no case, keeps the default. RO,
        /// OT and NP get colors only when the view model is calendar-driven. A status of -999
        /// shares the Requested color.
        /// </summary>
        SpecialDate GetCalendarSpecialDate(int? _iStatus, DateTime CellDate, bool selection)
        {

            double Fs = _FontSize;
            var _FG = _FGColor;
            var _BG = _BGColor;
            var _BT = _BorderThickness;
            var _Br = _BrColor;
            if (selection)
            {
                _BG = Color.FromHex("#E3E3E3");

            }
            else if (_iStatus != null)
                switch (_iStatus ?? 0)
                {
                    case -999:
                        _BG = Color.FromHex("#EBD967");
                        break;
                    case (int)eAPITimeOffType.RO:
                        if (_viewModel.IsCalendarDriven)
                        {
                            _BG = Color.FromHex("#885EAD");
                        }
                        break;
                    case (int)eAPITimeOffType.OT:
                        if (_viewModel.IsCalendarDriven)
                        {
                            _BG = Color.FromHex("#0080FF");
                        }
                        break;
                    case (int)eAPITimeOffType.NP:
                        if (_viewModel.IsCalendarDriven)
                        {
                            _BG = Color.FromHex("#EE7600");
                        }
                        break;
                    case (int)eAPITimeOffRequestStatus.Rejected:
                        _BG = Color.FromHex("#FC6060");
                        break;
                    case (int)eAPITimeOffRequestStatus.Requested:
                        _BG = Color.FromHex("#EBD967");
                        break;
                    case (int)eAPITimeOffRequestStatus.Approved:
                        _BG = Color.FromHex("#57964E");
                        break;
                    case (int)eAPITimeOffRequestStatus.Taken:
                        _BG = Color.FromHex("#939393");
                        break;
                }

            // Today's cell gets black text, a black border, a border 2 wider than the others (1
            // becomes 3) and _BigFont. This applies even when the cell is also selected.
            if (CellDate.Date == DateTime.Today.Date - tsBug)
            {
                _FG = Color.Black;
                _Br = Color.Black;
                _BT += 2;
                Fs = _BigFont;

            }

            SpecialDate sDate = new SpecialDate(CellDate)
            {
                BorderWidth = _BT,
                BackgroundColor = _BG,
                TextColor = _FG,
                BorderColor = _Br,
                Selectable = true,
                FontSize = Device.Idiom == TargetIdiom.Tablet ? (Device.OS == TargetPlatform.Android ? Fs + 8 : Fs + 2) : Fs
            };
            return sDate;

        }

        /// <summary>
        /// Sizes list group header rows from their "upcomingStatus" label. Only a label that does
        /// not parse as a date and equals the Upcoming or Previous text gets the tall row (70 on
        /// tablet, 60 on phone). Date headers, other text and a missing label all get 38 or 33.
        /// </summary>
        void OnGroupHeaderCellBindingContextChanged(object sender, EventArgs a)
        {
            var cell = (Xamarin.Forms.ViewCell)sender;
            NOVALabel upcomingStatusLabel = cell.View.FindByName<NOVALabel>("upcomingStatus");
            if (upcomingStatusLabel != null)
            {
                DateTime trydate;
                if (!DateTime.TryParse(upcomingStatusLabel.Text, out trydate))
                {
                    if ((upcomingStatusLabel.Text.Trim() == PortableResources.Resources.AppResources.Upcoming) || (upcomingStatusLabel.Text.Trim() == PortableResources.Resources.AppResources.Previous))
                    {
                        if (Device.Idiom == TargetIdiom.Tablet)
                        {
                            cell.Height = 70;
                        }
                        else
                        {
                            cell.Height = 60;
                        }
                    }
                    else
                    {
                        if (Device.Idiom == TargetIdiom.Tablet)
                        {
                            cell.Height = 38;
                        }
                        else
                        {
                            cell.Height = 33;
                        }
                    }
                }
                else
                {
                    if (Device.Idiom == TargetIdiom.Tablet)
                    {
                        cell.Height = 38;
                    }
                    else
                    {
                        cell.Height = 33;
                    }
                }
            }
            else
            {
                if (Device.Idiom == TargetIdiom.Tablet)
                {
                    cell.Height = 38;
                }
                else
                {
                    cell.Height = 33;
                }
            }
        }

        /// <summary>
        /// Rebuilds the whole SpecialDates set on each call: one cell for each request in `list`,
        /// one for each selected date, and one for today if today is not selected. A day with
        /// several requests gets several cells, one per request.
        /// </summary>
        void ChangeLegend(DateTime dayCell)
        {

            try {
                List<SpecialDate> selections = new List<SpecialDate>();
                bool isSelectedDay = false;
                if (list != null)
                {
                    for (int i = 0, count = list.Count(); i < count; i++)
                    {
                        var workDate = list[i].dWorkDate;
                        var curDate = workDate.Date;
                        // Compares each full dWorkDate with the date part, so only requests whose
                        // work date has no time of day are counted. More than one count marks the
                        // day as having duplicates.
                        var checkDouble = list.Where(x => x.dWorkDate - tsBug == curDate).Count();
                        bool checkDoubleData = false;
                        checkDoubleData = (checkDouble > 1);
                        if (dateArray != null)
                        {
                            isSelectedDay = false;
                            foreach (var dd in dateArray)
                            {
                                if (dd.Date == curDate)
                                {
                                    isSelectedDay = true;
                                    break;
                                }
                            }
                        }
                        if (checkDoubleData)
                        {
                            if (isSelectedDay)
                            {
                                selections.Add(GetCalendarSpecialDate(null, curDate, true));
                            }
                            else
                            {
                                // A day with more than one request passes 99 instead of any one
                                // request's status, so every cell for that day gets the same color
                                // from GetCalendarSpecialDate.
                                selections.Add(GetCalendarSpecialDate(99, curDate, false));
                            }
                        }
                        else
                        {
                            if (isSelectedDay)
                            {
                                selections.Add(GetCalendarSpecialDate(null, curDate, true));
                            }
                            else
                            {
                                var status = list[i].iStatus;
                                selections.Add(GetCalendarSpecialDate(status, curDate, false));
                            }
                        }
                    }
                }
                bool _todayFlag = false;
                isSelectedDay = false;
                if (dateArray != null)
                {
                    foreach (var dd in dateArray)
                    {
                        if (dd.Date == DateTime.Today)
                        {
                            _todayFlag = true;
                        }
                        // With a zero tsBug this is always true, so every selected date is added,
                        // even when a request cell for the same day already exists.
                        if (dd.Date == (dd.Date + tsBug))
                        {
                            selections.Add(GetCalendarSpecialDate(null, dd.Date, true));
                        }
                    }
                }
                // Ensures today always gets its bordered, big-font cell, even with no requests and
                // no selection.
                if (!_todayFlag)
                {
                    selections.Add(GetCalendarSpecialDate(null, DateTime.Today, false));
                }
                if (selections != null)
                {
                    // Assigning a new list, instead of changing the old one, is what makes the
                    // calendar redraw the special dates.
                    Calendar.SpecialDates = selections;
                }
            }
            catch (Exception ex)
            {
                var task = DisplayAlert(PortableResources.Resources.AppResources.Error, PortableResources.Resources.AppResources.UnexpectedErrorMsg, PortableResources.Resources.AppResources.OK);
                _viewModel.PostError(ex);
            }
        }

        /// <summary>
        /// FirstTime fetches from the service for the employee and the startDate–endDate window.
        /// Otherwise it takes the view model's FilteredReqList and moves the calendar to the filter
        /// range. Both paths then sort, rebuild the date arrays and call ChangeLegend.
        /// </summary>
        async void GetRTO(bool FirstTime)
        {
            try
            {
                if (FirstTime)
                {
                    var seq = App.Context.Profile.Employee.iSeq;
                    DataResponseList<TimeOffRequest> RtoRequests = await App.Context.GetTimeOffRequests<TimeOffRequest>(startDate, endDate, seq, true);
                    if (RtoRequests._errorCode == ErrorCodes.Success)
                    {
                        _reqList = RtoRequests.DataList;
                    }
                    else
                    {
                        _reqList = new ObservableCollection<TimeOffRequest>();
                        // The error code is turned into text by the view model; the page continues
                        // with the empty list, so only today's cell is drawn.
                        await DisplayAlert(PortableResources.Resources.AppResources.Error, _viewModel.GetErrorMessage(RtoRequests._errorCode), PortableResources.Resources.AppResources.OK);
                    }
                    list = new List<TimeOffRequest>(_reqList);

                    // Drops requests before the window start, and copies each remaining one with
                    // only its work date and status.
                    list = list.Where(item => item.dWorkDate >= startDate).Select(item => new TimeOffRequest()
                    {
                        dWorkDate = item.dWorkDate,
                        iStatus = item.iStatus
                    }).OrderBy(item => item.dWorkDate).ThenBy(item => item.iStatus).ToList();
                }
                else
                {
                    list = new List<TimeOffRequest>(_viewModel.FilteredReqList);
                    if (list.Count() > 0)
                    {
                        // Read before the sort below, so the calendar opens on the first item in
                        // the view model's order, which may not be the earliest.
                        Calendar.StartDate = list[0].dWorkDate;
                    }
                    else
                    {
                        Calendar.StartDate = DateTime.Today;
                    }
                    Calendar.MinDate = _viewModel.fstartDate;
                    Calendar.MaxDate = _viewModel.fendDate;
                }
                // Sorting by date, then status, gives a stable order for the date arrays below.
                list = list.OrderBy(r => r.dWorkDate).ThenBy(r => r.iStatus).ToList();
                requestArray.Clear();
                for (int i = 0; i < list.Count(); i++)
                {
                    requestArray.Add(list[i].dWorkDate.Date);
                }
                listofDate = requestArray.ToArray();
                ChangeLegend(DateTime.Now);
            }
            catch (Exception ex)
            {

                var task = DisplayAlert(PortableResources.Resources.AppResources.Error, PortableResources.Resources.AppResources.UnexpectedErrorMsg, PortableResources.Resources.AppResources.OK);
                _viewModel.PostError(ex);
            }
        }

        /// <summary>
        /// Moves the calendar's displayed month back to today, without changing the allowed range
        /// or any cell colors.
        /// </summary>
        private void TodayClicked(object sender, EventArgs args)
        {
            Calendar.StartDate = DateTime.Today;
        }

    }
}
