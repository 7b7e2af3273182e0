/*
 * Hosts a calendar control where the user taps days to build a list of selected dates, colouring
 * each day from the current employee's time-off requests. The constructor sets the calendar's
 * range and fonts and starts LoadData, which awaits the view model's InitData and then GetRTO.
 * GetRTO fetches the requests into list, and ChangeLegend turns list plus dateArray into the
 * calendar's SpecialDates. Each tap goes through UpdateSelectionList, which toggles the date and
 * updates the count label, and then through ChangeLegend. In single-day mode the first tap hands
 * dateArray to the view model and pops the page, while in multi-day mode DoneClicked does that.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CommonUI.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CommonUI.Controls;
using FenteRio.Data;


using FenteRio.Data.Enumerations;
using FenteRio.Data.Models;
using TimeOffRequestModel = FenteRio.Data.Models.TimeOffRequestModel;
using PortableResources.Resources;
namespace CommonUI.Views
{
    public partial class CalendarView : ContentPage
    {
        /// <summary>
        /// Shared with the page's bindings; it receives the selected dates, the selected count and
        /// its label text, and error reports.
        /// </summary>
        private CalendarViewModel _viewModel;
        int dateCount = 0;
        /// <summary>
        /// listofDate is filled by GetRTO from requestArray, and listofNewDate is rebuilt from
        /// dateArray after every toggle; neither is read elsewhere in this class.
        /// </summary>
        public DateTime[] listofDate;
        public DateTime[] listofNewDate;
        /// <summary>
        /// The dates the user has toggled on, stored as midnight values. Only assigning a new list
        /// raises the change notification; the in-place Add and Remove in UpdateSelectionList do
        /// not.
        /// </summary>
        public List<DateTime> dateArray
        {
            set
            {
                _dateArray = value;
                OnPropertyChanged(nameof(dateArray));
            }
            get
            {
                return _dateArray;
            }
        }
        public DateTime _DateSelected;
        /// <summary>
        /// The constructor sets this to zero hours, so every place that adds or subtracts it
        /// compares or stores the date unchanged.
        /// </summary>
        TimeSpan tsBug;
        /// <summary>
        /// When false the page closes on the first tap; when true the user keeps toggling dates and
        /// confirms with DoneClicked.
        /// </summary>
        bool IsMultipleDay;
        public DateTime sDate;
        public DateTime RequestedDate;
        public Color _TextColor;
        /// <summary>
        /// Replaced by GetRTO with the fetched requests sorted by work date, then by status;
        /// ChangeLegend and CheckPTOList read it.
        /// </summary>
        public List<TimeOffRequestModel.TimeOffRequest> list = new List<TimeOffRequestModel.TimeOffRequest>();
        /// <summary>
        /// Starts at DateTime.MaxValue and is copied to the view model's SelectedDate1 when the
        /// page disappears; nothing in this class assigns it afterwards.
        /// </summary>
        public DateTime sDate1 = DateTime.MaxValue;
        private ObservableCollection<TimeOffRequestModel.TimeOffRequest> _reqList = new ObservableCollection<TimeOffRequestModel.TimeOffRequest>();
        /// <summary>
        /// Set in the constructor; they bound both the calendar's navigable range and the time-off
        /// request query in GetRTO.
        /// </summary>
        private DateTime? startDate, endDate;



        /// <summary>
        /// Default cell background for days with no status and no selection, chosen per platform.
        /// </summary>
        public Color _BGColor = Device.OnPlatform(iOS: Color.FromHex("#F8F8F8"), Android: Color.FromHex("#FFFFFF"), WinPhone: Color.FromHex("#F8F8F8"));
        public Color _SelectColor = Color.FromHex("#A1A1A1");
        public Color _FGColor = Color.Black;
        public Color _BrColor = Color.Transparent;
        public Color _FGToday = Color.Blue;
        public double _FontSize = 20;
        public double _BigFont = 30;
        public int _BorderThickness = 1;

        /// <summary>
        /// GetRTO appends the date part of each fetched request's work date and then copies the
        /// list into listofDate.
        /// </summary>
        public List<DateTime> requestArray = new List<DateTime>();

        private List<DateTime> _dateArray = new List<DateTime>();

        public CalendarView(CalendarViewModel pViewModel, bool _isMultipleDay)
        {
            // Zero hours, so the date arithmetic that uses tsBug has no effect.
            tsBug = TimeSpan.FromHours(0);
            IsMultipleDay = _isMultipleDay;
            try
            {
                InitializeComponent();

                dateArray = new List<DateTime>();
                _viewModel = pViewModel;
                // IsDone starts false and is set true only in multi-day mode once at least one
                // date is selected.
                _viewModel.IsDone = false;
                BindingContext = pViewModel;
                NavigationPage.SetBackButtonTitle(this, AppResources.Back);

                // LoadData is async void and is not awaited, so the constructor continues while
                // InitData runs; the requests and legend appear later, when GetRTO finishes.
                LoadData(_isMultipleDay);

                if (_viewModel.isIOS)
                {
                    NavigationPage.SetHasNavigationBar(this, false);
                }


                Calendar.DateClicked += Calendar_SelectionChanged;

                Calendar.TitleLeftArrow.TextColor = Color.Navy;
                Calendar.TitleRightArrow.TextColor = Color.Navy;
                Calendar.SelectedBorderColor = Color.Blue;
                Calendar.SelectedBorderWidth = 3;
                // With a scale such as 1.25, cell and calendar fonts are divided by it (20 becomes
                // 16) and the month navigation bar's height is multiplied by it. A scale of
                // exactly 1, zero or a negative value leaves the fonts and sets only the dates
                // font to 14.
                if(App.Context.TextSizeScale > 0)
                {
                    if (App.Context.TextSizeScale != 1)
                    {
                        _FontSize /= App.Context.TextSizeScale;
                        _BigFont = (_BigFont / App.Context.TextSizeScale) * App.Context.TextSizeScale;
                        Calendar.WeekdaysFontSize = Calendar.WeekdaysFontSize/App.Context.TextSizeScale;
                        Calendar.SelectedFontSize = Calendar.SelectedFontSize/ App.Context.TextSizeScale;
                        Calendar.DatesFontSize = Calendar.DatesFontSize/ App.Context.TextSizeScale;
                        Calendar.DisabledFontSize = Calendar.DisabledFontSize/ App.Context.TextSizeScale;
                        Calendar.MonthNavigationLayout.HeightRequest = Calendar.MonthNavigationLayout.HeightRequest * App.Context.TextSizeScale;
                    }

                    else
                        Calendar.DatesFontSize = 14;
                }
                else
                    Calendar.DatesFontSize = 14;
                Calendar.StartDate = DateTime.Today;
                var dt = DateTime.Today;
                // If today falls in month M of year Y, the range runs from the first day of M in
                // Y-1 to 1 January of Y+3. The same bounds feed the request query.
                startDate = new DateTime(dt.Year - 1, dt.Month, 1);
                endDate = new DateTime(dt.Year + 3, 1, 1);
                Calendar.MinDate = startDate;
                Calendar.MaxDate = endDate;
            }
            catch (Exception eNew)
            {
                // The page is not shown yet, so the alert is deferred to Appearing, while the
                // error itself is reported right away.
                _viewModel?.PostError(eNew);
                Appearing += (sender, e) =>
                {
                    this.DisplayAlert(AppResources.Error, AppResources.UnexpectedErrorMsg, AppResources.OK);
                };
            }
            // The subscriptions are added on every appearance and removed on every disappearance,
            // which keeps them paired when the page is revisited.
            Appearing += (sender, e) =>
            {
                _viewModel.MenuTitle = this.Title;
                SubscribeMessages();
            };

            Disappearing += (sender, e) =>
            {
                _viewModel.SelectedDate1 = sDate1;
                UnsubscribeMessages();
            };
        }

        /// <summary>
        /// Tap handler: toggles the tapped date, then rebuilds the colours so the new selection
        /// shows.
        /// </summary>
        private void Calendar_SelectionChanged(object sender, DateTimeEventArgs e)
        {
            try
            {
                UpdateSelectionList(e.DateTime, true);
                ChangeLegend(e.DateTime);
                if (!IsMultipleDay)
                {
                    // dateArray was empty on entry, so after this first toggle it holds just the
                    // tapped date.
                    _viewModel.DateArray = dateArray;
                    Navigation.PopAsync();

                }
                else
                {
                    // Mirrors whether anything is selected into IsDone after each toggle,
                    // including when a toggle removes the last date.
                    if (dateArray != null)
                    {
                        if (dateArray.Count > 0)
                        {
                            _viewModel.IsDone = true;
                        }
                        else
                        {
                            _viewModel.IsDone = false;
                        }

                    }

                }
            }
            catch (Exception exPop)
            {
                this.DisplayAlert("Error:", exPop.Message, AppResources.OK);
                _viewModel.PostError(exPop);
            }

        }

        private void SubscribeMessages()
        {
            // Lets any BaseViewModel publish an error text that this page shows as an alert while
            // it is visible.
            MessagingCenter.Subscribe<BaseViewModel, string>(this, "ErrorMessage", (sender, arg) =>
            {
                DisplayAlert(AppResources.Error, arg, AppResources.OK);
            });


            MessagingCenter.Subscribe<CalendarViewModel>(this, "Message", (sender) =>
            {

            });

            MessagingCenter.Subscribe<CalendarViewModel>(this, "PrepareCalendar", (sender) =>
            {

            });

            // A Hamburger message from the view model closes this page.
            MessagingCenter.Subscribe<CalendarViewModel>(this, "Hamburger", async (sender) =>
            {
                await Navigation.PopAsync();
            });
        }

        private void UnsubscribeMessages()
        {
            MessagingCenter.Unsubscribe<BaseViewModel, string>(this, "ErrorMessage");
            MessagingCenter.Unsubscribe<CalendarViewModel>(this, "Message");
            MessagingCenter.Unsubscribe<CalendarViewModel>(this, "PrepareCalendar");
            MessagingCenter.Unsubscribe<CalendarViewModel>(this, "Hamburger");
        }
        private async void LoadData(bool _isMultipleDay)
        {
            try
            {
                // The count starts at zero for a fresh page, and the label is set to match before
                // the view model loads.
                _viewModel.nTotal = 0;
                if (_viewModel.nTotal > 1)
                {
                    _viewModel.SelectDate = _viewModel.nTotal + " " + AppResources.Days + " " + AppResources.Selected;
                }
                else
                {
                    _viewModel.SelectDate = _viewModel.nTotal + " " + AppResources.Day + " " + AppResources.Selected;
                }
                // GetRTO runs only after InitData completes, so request colours are drawn on top
                // of whatever state the view model has loaded.
                await _viewModel.InitData(_isMultipleDay);

                GetRTO();
            }
            catch (Exception exPop)
            {
                this.DisplayAlert("Error:", exPop.Message, AppResources.OK);
                _viewModel.PostError(exPop);
            }
        }

        /// <summary>
        /// Builds one coloured cell. The selection shade wins over any status colour, the status
        /// code picks the background otherwise, and today always gets a black border two units
        /// thicker and the big font. On tablets the font grows by 8 on Android and by 2 elsewhere,
        /// so 20 becomes 28 or 22.
        /// </summary>
        SpecialDate GetCalendarSpecialDate(int? _iStatus, DateTime CellDate, bool selection)
        {
            double fSize = _FontSize;
            Color cBG = _BGColor;
            Color cFG = _FGColor;
            int InitialWidth = _BorderThickness;
            Color cBr = _BrColor;

            if (selection)
            {
                cBG = Color.FromHex("#E3E3E3");
            }
            else if (_iStatus != null && _iStatus != null)
            {
                // Codes not listed here keep the default background. Codes -4, -3 and -2 recolour
                // only when the view model is calendar driven, and -999 and 0 share one colour.
                switch (_iStatus)
                {

                    case -999:
                        cBG = Color.FromHex("#EBD967");
                        break;
                    case -4:
                        if (_viewModel.IsCalendarDriven)
                        {
                            cBG = Color.FromHex("#885EAD");
                        }
                        break;
                    case -3:
                        if (_viewModel.IsCalendarDriven)
                        {
                            cBG = Color.FromHex("#0080FF");
                        }
                        break;
                    case -2:
                        if (_viewModel.IsCalendarDriven)
                        {
                            cBG = Color.FromHex("#EE7600");
                        }
                        break;
                    case -1:
                        cBG = Color.FromHex("#FC6060");
                        break;

                    case 0:
                        cBG = Color.FromHex("#EBD967");
                        break;

                    case 1:
                        cBG = Color.FromHex("#57964E");
                        break;

                    case 99:
                        cBG = Color.FromHex("#939393");
                        break;

                }
            }

            // With tsBug at zero this is a plain check for today's date.
            if (CellDate.Date == DateTime.Today.Date - tsBug)
            {
                cFG = Color.Black;
                cBr = Color.Black;
                InitialWidth += 2;
                fSize = _BigFont;
            }

            return new SpecialDate(CellDate)
            {
                BorderWidth = InitialWidth,
                BackgroundColor = cBG,
                TextColor = cFG,
                BorderColor = cBr,
                Selectable = true,
                FontSize = Device.Idiom == TargetIdiom.Tablet ? Device.OS == TargetPlatform.Android ? fSize + 8 : fSize + 2 : fSize,
            };
        }
        /// <summary>
        /// Rebuilds the whole SpecialDates list on each call, from the requests in list and the
        /// selected dates in dateArray. The list is replaced, not merged, so the result depends
        /// only on those two lists.
        /// </summary>
        private void ChangeLegend(DateTime dayCell)
        {
            try
            {
                List<SpecialDate> days = new List<SpecialDate>();
                bool selected = false;
                if (list != null)
                {
                    int nCountList = list.Count();
                    for (int i = 0; i < nCountList; i++)
                    {
                        bool isMultipleStatus;
                        DateTime dLegend = list[i].dWorkDate;
                        DateTime dWorkDate = dLegend.Date;
                        // A day carrying more than one request is drawn with code 99 instead of
                        // its own status; two requests on one day give Count 2.
                        int Count = list.Where(x => x.dWorkDate - tsBug == dWorkDate).Count();
                        isMultipleStatus = false;
                        isMultipleStatus = Count > 1 ? true : false;
                        if (dateArray != null)
                        {
                            selected = false;
                            foreach (DateTime dMulti in dateArray)
                            {
                                if (dMulti.Date == dWorkDate)
                                {
                                    selected = true;
                                    break;
                                }
                            }
                        }
                        if (isMultipleStatus)
                        {
                            if (selected)
                            {
                                // A selected day shows the selection shade whether it has one
                                // request or several.
                                days.Add(GetCalendarSpecialDate(null, dWorkDate, true));
                            }
                            else
                            {
                                days.Add(GetCalendarSpecialDate(99, dWorkDate, false));
                            }
                        }
                        else
                        {
                            if (selected)
                            {
                                days.Add(GetCalendarSpecialDate(null, dWorkDate, true));
                            }
                            else
                            {
                                // Only a day with exactly one request uses that request's own
                                // status colour.
                                int Status = list[i].iStatus;
                                days.Add(GetCalendarSpecialDate(Status, dWorkDate, false));
                            }
                        }
                    }

                }
                selected = false;
                if (dateArray != null)
                {
                    // Each selected date is added again, so selected days with no request are
                    // shaded too.
                    foreach (DateTime dMulti in dateArray)
                    {
                        if (dMulti.Date == DateTime.Today)
                        {
                            selected = true;
                        }
                        DateTime dLegend = dMulti.Date;
                        if (dLegend == dLegend + tsBug)
                        {
                            days.Add(GetCalendarSpecialDate(null, dLegend, true));
                        }
                    }
                }
                // Today is always added, even with no request or selection, so its border and big
                // font appear.
                if (!selected)
                {
                    days.Add(GetCalendarSpecialDate(null, DateTime.Today, false));
                }

                if (days != null)
                {
                    Calendar.SpecialDates = days;
                }

            }
            catch (Exception ex)
            {
                this.DisplayAlert(AppResources.Error, AppResources.UnexpectedErrorMsg, AppResources.OK);
                _viewModel.PostError(ex);
            }

        }



        /// <summary>
        /// Loads the current employee's time-off requests for the calendar's range. On success the
        /// returned list is used; on any other error code the list is emptied and the mapped
        /// message shown. It then sorts the requests, records their dates and redraws the legend.
        /// </summary>
        private async void GetRTO()
        {
            try
            {
                int nEmpSeq = App.Context.Profile.Employee.iSeq;
                var dataObj = await App.Context.GetTimeOffRequests<TimeOffRequestModel.TimeOffRequest>(startDate, endDate, nEmpSeq, true);
                if (dataObj._errorCode == ErrorCodes.Success)
                {
                    _reqList = dataObj.DataList;
                }
                else
                {
                    _reqList = new ObservableCollection<TimeOffRequestModel.TimeOffRequest>();
                    await DisplayAlert(AppResources.Error, _viewModel.GetErrorMessage(dataObj._errorCode), AppResources.OK);
                }

                list = new List<TimeOffRequestModel.TimeOffRequest>(_reqList);
                // After sorting, requests on the same day are adjacent and the lowest status comes
                // first.
                list = list.OrderBy(t => t.dWorkDate).ThenBy(t => t.iStatus).ToList();
                int nCount = list.Count();
                for (int i = 0; i < nCount; i++)
                {
                    requestArray.Add(list[i].dWorkDate.Date);

                }
                listofDate = requestArray.ToArray();
                ChangeLegend(DateTime.Now);
            }
            catch (Exception ex)
            {
                this.DisplayAlert(AppResources.Error, AppResources.UnexpectedErrorMsg, AppResources.OK);
                _viewModel.PostError(ex);
            }
        }

        /// <summary>
        /// Matches work dates against _DateSelected's date rather than the argument, with exact
        /// DateTime equality. It returns the first match in the sorted list, which is the lowest
        /// status for that day, or null when none match.
        /// </summary>
        private int? CheckPTOList(DateTime sDate)
        {
            int nCount = list.Count();
            for (int i = 0; i < nCount; i++)
            {
                if (list[i].dWorkDate == _DateSelected.Date)
                {
                    return list[i].iStatus;
                }
            }
            return null;
        }

        /// <summary>
        /// With update false it only reports whether the date is already selected. With update true
        /// it toggles it: it removes the existing entry or adds the date, moves nTotal by one and
        /// rebuilds the label. It returns whether the date was selected before the toggle, or false
        /// after an exception.
        /// </summary>
        private bool UpdateSelectionList(DateTime sDate, bool update)
        {
            bool bSelected = false;
            try
            {
                _DateSelected = sDate + tsBug;

                DateTime dSelected = DateTime.MinValue;
                int counter = dateArray.Count();
                // The scan does not stop early, so if a date were stored twice the last matching
                // entry is the one removed.
                for (int i = 0; i < counter; i++)
                {
                    if (dateArray[i].Date == _DateSelected.Date)
                    {
                        bSelected = true;
                        dSelected = dateArray[i];
                    }
                }

                if (update == false)
                {
                    return bSelected;

                }
                if (update)
                {
                    if (bSelected)
                    {
                        dateArray.Remove(dSelected);
                        _viewModel.nTotal--;
                    }
                    else
                    {
                        dateArray.Add(_DateSelected.Date);
                        _viewModel.nTotal++;
                    }
                    listofNewDate = dateArray.ToArray();

                    // The plural resource is used only above one, so 0 and 1 both take the
                    // singular day text and 2 takes the plural.
                    if (_viewModel.nTotal > 1)
                    {
                        _viewModel.SelectDate = _viewModel.nTotal + " " + AppResources.Days + " " + AppResources.Selected;
                    }
                    else
                    {
                        _viewModel.SelectDate = _viewModel.nTotal + " " + AppResources.Day + " " + AppResources.Selected;
                    }
                }



                return bSelected;
            }
            catch (Exception ex)
            {
                this.DisplayAlert(AppResources.Error, AppResources.UnexpectedErrorMsg, AppResources.OK);
                _viewModel.PostError(ex);
            }

            return false;
        }
        /// <summary>
        /// Confirms a multi-day selection by handing the current list to the view model before
        /// closing.
        /// </summary>
        private void DoneClicked(object sender, EventArgs args)
        {
            _viewModel.DateArray = dateArray;
            Navigation.PopAsync();
        }

        /// <summary>
        /// Moves the displayed month back to today; the selection is unchanged.
        /// </summary>
        private void TodayClicked(object sender, EventArgs args)
        {
            Calendar.StartDate = DateTime.Today;
        }


    }
}
