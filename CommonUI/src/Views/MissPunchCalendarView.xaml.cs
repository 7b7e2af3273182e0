/*
 * Shows a six-week grid of date cells for picking a missed-punch date and keeps the selection in
 * the view model. The constructor binds the view model and starts LoadCalendarInitial, which
 * awaits the view model's InitData and then draws the month of the default date or today.
 * LoadCalendar fills each cell named CalendarButton{row}_{col}, maps it to an MM/dd/yy string in
 * CalendarDate and colors it from SelectedDateDict. The arrow handlers move CurrentStartDateCal by
 * a month and redraw. While the page is shown, messages from the view model send cell taps to
 * DateSelect, redraw requests to LoadCalendar and error text to alerts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using CommonUI.ViewModels;
using FenteRio.DataAccess;
using CommonUI.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CommonUI.Views
{
    public partial class MissPunchCalendarView : ContentPage
    {
        /// <summary>
        /// Bound to the page; its CurrentStartDateCal, CalendarDate and SelectedDateDict carry the
        /// calendar state between LoadCalendar, DateSelect and the arrow handlers.
        /// </summary>
        MissPunchCalendarViewModel _viewModel;
        MissPunchCalendarViewModel _prevViewMode;
        /// <summary>
        /// Colors used by SetDateLabel, SetPTORecordLabel and the cell backgrounds: grey text marks
        /// days outside the shown month and the red background marks the selected cell.
        /// </summary>
        public Color NormalDateTextColor = Color.Black;
        public Color NormalDateBackgroundColor = Color.White;
        public Color OutofMonthTextColor = Color.FromHex("#cccccc");
        public Color DateGridSelectedColor = Color.FromHex("#f24343");
        /// <summary>
        /// Fallback month anchor, read only when the view model's CurrentStartDateCal is
        /// DateTime.MinValue; set by LoadCalendarInitial and the RefreshCalendar message.
        /// </summary>
        DateTime? startDate;
        DateTime? endDate;

        public MissPunchCalendarView(MissPunchCalendarViewModel pViewModel, string LastPageTitle, 
            DateTime? defaultSelectedDate = null, int TimeSeq = -1, int payCodeSelected = -1, string payCodeStr = "")
        {
            try
            {
                InitializeComponent();
                this._viewModel = pViewModel;
                this._viewModel.PrevPageTitle = LastPageTitle;
                this.BindingContext = _viewModel;                
                // Not awaited, so the constructor returns while InitData is pending and the grid
                // is drawn only after it completes.
                LoadCalendarInitial(defaultSelectedDate, TimeSeq, payCodeSelected, payCodeStr);
                if (_viewModel.isIOS)
                {
                    NavigationPage.SetHasNavigationBar(this, false);
                }
                NavigationPage.SetBackButtonTitle(this, PortableResources.Resources.AppResources.Back);
                _prevViewMode = new MissPunchCalendarViewModel(Navigation);
                
                CancelButton.Clicked += CancelButton_Clicked;

                TimeInPicker.Focused += TimeInPicker_Focused;
                TimeInPicker.Unfocused += TimeInPicker_Unfocused;

                // Subscribing on each Appearing and removing on Disappearing keeps the message
                // handlers live only while the page is shown and stops them stacking up when it
                // reappears.
                Appearing += (sender, e) =>
                {
                    App.Context.ToolbarRightItemText = "";
                    _viewModel.MenuTitle = this.Title;
                    App.LoadTitle(this.Title);
                    SubscribeMessages();
                };

                Disappearing += (sender, e) =>
                {
                    UnsubscribeMessages();
                };
            }
            catch (Exception ex)
            {
                // Construction errors go to the view model, and the alert waits for Appearing so
                // it shows once the page is on screen.
                _viewModel?.PostError(ex);
                Appearing += (sender, e) =>
                {
                    DisplayAlert(
                        PortableResources.Resources.AppResources.Error,
                        PortableResources.Resources.AppResources.UnexpectedErrorMsg,
                        PortableResources.Resources.AppResources.OK);
                };
            }
        }

        
        bool isLoadingStatusList;

        /// <summary>
        /// Both focus handlers set the same light green, so the picker keeps that color whether
        /// focused or not.
        /// </summary>
        private void TimeInPicker_Unfocused(object sender, FocusEventArgs e)

        {
            TimeInPicker.BackgroundColor = Color.FromHex("#c5e1a5");
        }

        private void TimeInPicker_Focused(object sender, FocusEventArgs e)
        {
            TimeInPicker.BackgroundColor = Color.FromHex("#c5e1a5");
        }

        private void CancelButton_Clicked(object sender, EventArgs e)
        {
            CloseScreen();
        }

        private async void CloseScreen()
        {           
            await Navigation.PopAsync();
        }
        /// <summary>
        /// Moves back one month by snapping the anchor to the 1st before subtracting, so an anchor
        /// on the 31st still lands on the 1st of the previous month instead of being clamped by
        /// AddMonths; if CurrentStartDateCal is MinValue and startDate is null, the exception is
        /// reported here.
        /// </summary>
        protected void LeftArrowClickedEvent(object sender, EventArgs a)
        {
            try
            {
                startDate = new DateTime(
                    (_viewModel.CurrentStartDateCal != DateTime.MinValue) ? _viewModel.CurrentStartDateCal.Year : startDate.Value.Year,
                    (_viewModel.CurrentStartDateCal != DateTime.MinValue) ? _viewModel.CurrentStartDateCal.Month : startDate.Value.Month, 1).AddMonths(-1);
                // Storing the new anchor in the view model makes it the value LoadCalendar reads
                // and the base for the next arrow click.
                _viewModel.CurrentStartDateCal = startDate.Value;
                LoadCalendar();
            }
            catch(Exception ex)
            {
                _viewModel.PostError(ex);
                DisplayAlert(
                    PortableResources.Resources.AppResources.Error,
                    PortableResources.Resources.AppResources.UnexpectedErrorMsg,
                    PortableResources.Resources.AppResources.OK);
            }
        }
        /// <summary>
        /// Same as LeftArrowClickedEvent but one month forward; an anchor in December moves to the
        /// 1st of January, since AddMonths carries the year.
        /// </summary>
        protected void RightArrowClickedEvent(object ssender, EventArgs a)
        {
            try
            {
                startDate = new DateTime(
                    (_viewModel.CurrentStartDateCal != DateTime.MinValue) ? _viewModel.CurrentStartDateCal.Year : startDate.Value.Year,
                    (_viewModel.CurrentStartDateCal != DateTime.MinValue) ? _viewModel.CurrentStartDateCal.Month : startDate.Value.Month, 1).AddMonths(1);
                _viewModel.CurrentStartDateCal = startDate.Value;
                LoadCalendar();
            }
            catch (Exception ex)
            {
                _viewModel.PostError(ex);
                DisplayAlert(
                    PortableResources.Resources.AppResources.Error,
                    PortableResources.Resources.AppResources.UnexpectedErrorMsg,
                    PortableResources.Resources.AppResources.OK);
            }
        }
        /// <summary>
        /// Redraws the 6x7 grid starting on the Sunday on or before the 1st of the anchor's month,
        /// and optionally marks defaultSelected, an MM/dd/yy string, as selected. isLoadingCalendar
        /// is true while it runs and is reset even on failure.
        /// </summary>
        void LoadCalendar(string defaultSelected = "")
        {
            try
            {
                _viewModel.isLoadingCalendar = true;
                // A new map on each redraw, so adding the cell keys cannot collide with keys from
                // the month shown before.
                _viewModel.CalendarDate = new Dictionary<string, string>();

                DayOfWeek firstDayOfWeek = DayOfWeek.Sunday;
                DateTime currentMonth = _viewModel.CurrentStartDateCal != DateTime.MinValue ? _viewModel.CurrentStartDateCal : startDate.Value;
                NOVALabel labelObject = this.FindByName<NOVALabel>("CenterLabel");
                if (labelObject != null)
                {
                    labelObject.Text = currentMonth.ToString("MMM yyyy");
                }

                // Walks back day by day until it has passed the 1st and stands on a Sunday: from
                // the 18th of a month whose 1st is a Wednesday it goes back to the 1st, then three
                // more days to the previous month's last Sunday.
                bool firstDateOccur = (currentMonth.Day == 1);
                while (!firstDateOccur || currentMonth.DayOfWeek != firstDayOfWeek)
                {
                    currentMonth = currentMonth.AddDays(-1);
                    firstDateOccur |= (currentMonth.Day == 1);
                }

                // Reused for the fill: firstDateOccur turns true at this month's 1st and
                // secondDateOccur at the next month's 1st, so cells before the first and from the
                // second onward are out of month.
                firstDateOccur = false;
                bool secondDateOccur = false;
                for (int row = 1; row <= 6; row++)
                {
                    for (int col = 1; col <= 7; col++)
                    {
                        // Evaluated before firstDateOccur is updated, so the shown month's own 1st
                        // cannot count as the second one.
                        secondDateOccur |= (firstDateOccur && currentMonth.Day == 1);
                        firstDateOccur |= (currentMonth.Day == 1);

                        // Cells are found by their XAML names, CalendarButton1_1 through
                        // CalendarButton6_7; a missing cell is skipped and gets no CalendarDate
                        // entry.
                        NOVAGrid gridObject = this.FindByName<NOVAGrid>("CalendarButton" + row.ToString() + "_" + col.ToString());
                        if (gridObject != null)
                        {
                            int PTORecords = 0;
                            // Only a cell with exactly two children is relabeled: the first holds
                            // the day number, the second the record count, left empty when the
                            // count is 0.
                            if (gridObject.Children.Count == 2)
                            {
                                if (gridObject.Children[0].GetType() == typeof(NOVALabel))
                                {
                                    NOVALabel DateLabel = (NOVALabel)gridObject.Children[0];
                                    SetDateLabel(DateLabel, currentMonth.Day.ToString(), !firstDateOccur || secondDateOccur, (PTORecords > 0));
                                }
                                if (gridObject.Children[1].GetType() == typeof(NOVALabel))
                                {
                                    NOVALabel DateRecordLabel = (NOVALabel)gridObject.Children[1];
                                    SetPTORecordLabel(DateRecordLabel, (PTORecords == 0) ? "" : PTORecords.ToString(), (PTORecords > 0));
                                }
                            }

                            // The "/" in MM/dd/yy is the current culture's date separator;
                            // DateSelect parses these strings back with CurrentCulture and the
                            // defaultSelected lookup matches them as text, so the formats must
                            // stay in step.
                            _viewModel.CalendarDate.Add("CalendarButton" + row.ToString() + "_" + col.ToString(), currentMonth.ToString("MM/dd/yy"));
                            // SelectedDateDict is never cleared here, so a selection survives
                            // paging between months; a date seen for the first time starts
                            // unselected.
                            if (!_viewModel.SelectedDateDict.ContainsKey(currentMonth.ToString("MM/dd/yy")))
                            {
                                _viewModel.SelectedDateDict.Add(currentMonth.ToString("MM/dd/yy"), false);
                                gridObject.BackgroundColor = PTORecords > 0 ? Color.FromHex("#9bc1ff") : NormalDateBackgroundColor;
                            }
                            else
                            {
                                gridObject.BackgroundColor = _viewModel.SelectedDateDict[currentMonth.ToString("MM/dd/yy")] ? DateGridSelectedColor : PTORecords > 0 ? Color.FromHex("#9bc1ff") : NormalDateBackgroundColor;
                            }
                        }
                        currentMonth = currentMonth.AddDays(1);
                    }
                }

                // If the date is not among the shown cells, no cell matches and nothing is marked.
                if (defaultSelected != "")
                {
                    // When no cell holds that date, FirstOrDefault returns a default pair whose
                    // Key is null, hence the null check below.
                    var selectedDate = _viewModel.CalendarDate.FirstOrDefault(x => x.Value == defaultSelected).Key;
                    if (selectedDate != null)
                    {
                        if (_viewModel.CalendarDate.ContainsKey(selectedDate))
                        {                            
                            NOVAGrid gridObject = this.FindByName<NOVAGrid>(selectedDate);
                            if (gridObject != null)
                            {
                                gridObject.BackgroundColor = DateGridSelectedColor;
                            }
                        }
                        if (_viewModel.SelectedDateDict.ContainsKey(defaultSelected))
                        {
                            _viewModel.SelectedDateDict[defaultSelected] = true;
                        }
                    }
                }
                _viewModel.isLoadingCalendar = false;
            }
            catch (Exception ex)
            {
                // The error is swallowed after clearing the loading flag, so a failed redraw can
                // leave the grid partly updated without any alert.
                _viewModel.isLoadingCalendar = false;
            }
        }

        /// <summary>
        /// Handles a tap on the cell named SelectedButton: every cell is whitened and every
        /// selection flag cleared, then the cell's parsed date goes into selectedMissPunchDate and
        /// that date is marked selected, leaving at most one selected date.
        /// </summary>
        public void DateSelect(string SelectedButton)
        {
            try
            {
                for (int row = 1; row <= 6; row++)
                {
                    for (int col = 1; col <= 7; col++)
                    {
                        NOVAGrid gridObject = this.FindByName<NOVAGrid>("CalendarButton" + row.ToString() + "_" + col.ToString());
                        if (gridObject != null)
                        {
                            gridObject.BackgroundColor = Color.White;
                        }
                    }
                }

                // Loops over a copy of the keys so the dictionary can be written during the loop.
                foreach (string DateKey in new List<string>(_viewModel.SelectedDateDict.Keys))
                {
                    _viewModel.SelectedDateDict[DateKey] = false;
                }
                NOVAGrid gridSelectedObject = this.FindByName<NOVAGrid>(SelectedButton);
                if (gridSelectedObject != null && gridSelectedObject.Children.Count > 0)
                {
                    if (gridSelectedObject.Children[0].GetType() == typeof(NOVALabel))
                    {
                        NOVALabel DateLabel = (NOVALabel)gridSelectedObject.Children[0];
                        if (DateLabel != null)
                        {
                            if (_viewModel.CalendarDate.ContainsKey(SelectedButton))
                            {
                                string DateValue = _viewModel.CalendarDate[SelectedButton];

                                DateTime StartDate = DateTime.MinValue;
                                // On a failed parse TryParseExact leaves StartDate at
                                // DateTime.MinValue, and selectedMissPunchDate receives that
                                // value.
                                DateTime.TryParseExact(DateValue, "MM/dd/yy", CultureInfo.CurrentCulture, DateTimeStyles.None, out StartDate);
                                _viewModel.selectedMissPunchDate = StartDate;
                                if (_viewModel.SelectedDateDict.ContainsKey(DateValue))
                                {
                                    // Every flag was cleared above, so this toggle sets the tapped
                                    // date to true and the cell gets the selected color.
                                    _viewModel.SelectedDateDict[DateValue] = !_viewModel.SelectedDateDict[DateValue];
                                    if (_viewModel.SelectedDateDict[DateValue])
                                    {
                                        gridSelectedObject.BackgroundColor = DateGridSelectedColor;
                                    }
                                    else
                                    {
                                        gridSelectedObject.BackgroundColor = DateLabel.BackgroundColor;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _viewModel.PostError(ex);
                DisplayAlert(
                    PortableResources.Resources.AppResources.Error,
                    PortableResources.Resources.AppResources.UnexpectedErrorMsg,
                    PortableResources.Resources.AppResources.OK);
            }
        }

        /// <summary>
        /// Writes the day number into a cell's first label, with grey text for out-of-month days
        /// and the blue background when HasRecords is true.
        /// </summary>
        protected void SetDateLabel(NOVALabel label, string DateText, bool isOutofMonth, bool HasRecords)
        {
            try
            {                
                label.Text = DateText;
                label.TextColor = isOutofMonth ? OutofMonthTextColor : NormalDateTextColor;
                label.BackgroundColor = HasRecords ? Color.FromHex("#9bc1ff") : NormalDateBackgroundColor;
            }
            catch (Exception ex)
            {
                _viewModel.PostError(ex);
                DisplayAlert(
                    PortableResources.Resources.AppResources.Error,
                    PortableResources.Resources.AppResources.UnexpectedErrorMsg,
                    PortableResources.Resources.AppResources.OK);
            }
        }
        /// <summary>
        /// Fills a cell's second label with the record count in red, on the blue background when
        /// HasRecords is true.
        /// </summary>
        protected void SetPTORecordLabel(NOVALabel label, string RecordText, bool HasRecords)
        {
            try
            {
                label.Text = RecordText;
                label.TextColor = Color.Red;
                label.BackgroundColor = HasRecords ? Color.FromHex("#9bc1ff") : NormalDateBackgroundColor;
            }
            catch (Exception ex)
            {
                _viewModel.PostError(ex);
                DisplayAlert(
                    PortableResources.Resources.AppResources.Error,
                    PortableResources.Resources.AppResources.UnexpectedErrorMsg,
                    PortableResources.Resources.AppResources.OK);
            }
        }
        /// <summary>
        /// Runs as async void from the constructor, so its exceptions never reach the constructor's
        /// catch. The default date is formatted to MM/dd/yy and parsed back, which drops its time
        /// of day; with no default the string is empty, parsing fails, today becomes the anchor and
        /// no cell is preselected.
        /// </summary>
        private async void LoadCalendarInitial(DateTime? _defaultSelectedDate, int _TimeSeq, int _payCodeSelected, string _payCodeStr)
        {            
            await _viewModel.InitData(_defaultSelectedDate, _TimeSeq, _payCodeSelected, _payCodeStr);
            var myDate = _defaultSelectedDate.HasValue ? _defaultSelectedDate.Value.ToString("MM/dd/yy") : "";
            DateTime myDateTime;
            if (!DateTime.TryParseExact(myDate, "MM/dd/yy", CultureInfo.CurrentCulture, DateTimeStyles.None, out myDateTime))
            {
                myDateTime = DateTime.Today;
            }
            startDate = myDateTime;
            LoadCalendar(myDate);
        }
        private void SubscribeMessages()
        {
            // Any BaseViewModel can raise ErrorMessage, and its text is shown as is; the other
            // three messages come only from MissPunchCalendarViewModel.
            MessagingCenter.Subscribe<BaseViewModel, string>(this, "ErrorMessage", (sender, arg) =>
            {
                DisplayAlert(PortableResources.Resources.AppResources.Error,
                arg, PortableResources.Resources.AppResources.OK);
            });

            MessagingCenter.Subscribe<MissPunchCalendarViewModel>(this, "Hamburger", async (sender) =>
            {
                await Navigation.PopAsync();
            });

            // The argument is a cell name such as CalendarButton2_3, passed straight to
            // DateSelect.
            MessagingCenter.Subscribe<MissPunchCalendarViewModel, string>(this, "TestClick", (sender, arg) =>
            {
                DateSelect(arg);
            });
            // The argument is a date string; LoadCalendar still prefers CurrentStartDateCal, so
            // the new startDate picks the month only while that is MinValue.
            MessagingCenter.Subscribe<MissPunchCalendarViewModel, string>(this, "RefreshCalendar", (sender, arg) =>
            {
                try
                {
                    DateTime myDateTime;
                    // An unparsable argument falls back to today, and the raw argument is still
                    // passed on, highlighting a cell only if it equals one of the MM/dd/yy keys.
                    if (!DateTime.TryParse(arg, out myDateTime))
                    {
                        myDateTime = DateTime.Today;
                    }
                    startDate = myDateTime;
                    LoadCalendar(arg);
                }
                catch (Exception ex)
                {
                    _viewModel.PostError(ex);
                    DisplayAlert(
                        PortableResources.Resources.AppResources.Error,
                        PortableResources.Resources.AppResources.UnexpectedErrorMsg,
                        PortableResources.Resources.AppResources.OK);
                }
            });
        }
        /// <summary>
        /// Message names and generic arguments must match SubscribeMessages exactly, or a handler
        /// stays registered after the page disappears.
        /// </summary>
        private void UnsubscribeMessages()
        {
            MessagingCenter.Unsubscribe<BaseViewModel, string>(this, "ErrorMessage");
            MessagingCenter.Unsubscribe<MissPunchCalendarViewModel>(this, "Hamburger");
            MessagingCenter.Unsubscribe<MissPunchCalendarViewModel, string>(this, "TestClick");
            MessagingCenter.Unsubscribe<MissPunchCalendarViewModel, string>(this, "RefreshCalendar");
        }
    }
}
