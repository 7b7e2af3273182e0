using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using CommonUI.Interface;
using CommonUI.Models;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models.ScheduleModel;
using PortableResources.Resources;
using Xamarin.Forms;

namespace CommonUI.ViewModels
{
    /// <summary>
    /// The shifts of an employee between two dates: the signed-in employee's own, with the open shifts
    /// offered and those asked for, or (at the clock) those of the employee who signed in there. A tap
    /// opens a shift; the employee can export the shifts to the device's calendar. At the clock the
    /// page closes itself after the clock profile's key-press timeout.
    /// </summary>
    public class ViewSchedulesViewModel : BaseViewModel
    {
        private readonly int _employeeSeq;
        private DateTime _startDate = DateTime.Today;
        private DateTime _endDate = DateTime.Today.AddDays(13);
        private ObservableCollection<Schedule> _schedulesByEmployee = new ObservableCollection<Schedule>();
        private Schedule _selectedRecord;
        private string _menuTitle;
        private bool _isIOS;
        private Timer_PageDisplay _pageDisplayTimer;

        public ICommand OnTapCommand { get; protected set; }

        /// <summary>
        /// The signed-in employee's shifts.
        /// </summary>
        public ViewSchedulesViewModel(INavigation navigation)
            : this(navigation, App.Context.Profile?.Employee?.iSeq ?? 0)
        {
        }

        /// <summary>
        /// The shifts of the employee with this sequence (the employee signed in at the clock).
        /// </summary>
        public ViewSchedulesViewModel(INavigation navigation, int EmpSeq)
        {
            try
            {
                CheckNetworkStatus();
                _navigation = navigation;
                _employeeSeq = EmpSeq;
                isIOS = Device.RuntimePlatform == Device.iOS;

                OnTapCommand = new Command(() =>
                {
                    MessagingCenter.Send(this, "Hamburger");
                });
            }
            catch (Exception ex)
            {
                ShowError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// The errors go to the page under this view model's name, which is what it listens to.
        /// </summary>
        private void ShowError(string pMessage)
        {
            MessagingCenter.Send(this, "ErrorMessage", pMessage);
        }

        /// <summary>
        /// Reads the shifts between StartDate and EndDate.
        /// </summary>
        public async void LoadData()
        {
            try
            {
                if (_terminatePage)
                {
                    return;
                }
                IsBusy = true;
                if (EndDate.Date < StartDate.Date)
                {
                    SchedulesByEmployee = new ObservableCollection<Schedule>();
                }
                else
                {
                    var response = await App.Context.GetSchedulesByEmployee<Schedule>(StartDate.Date, EndDate.Date, _employeeSeq, true, true, true);
                    if (response._errorCode == ErrorCodes.OK)
                    {
                        SchedulesByEmployee = response.DataList ?? new ObservableCollection<Schedule>();
                    }
                    else
                    {
                        SchedulesByEmployee = new ObservableCollection<Schedule>();
                        ShowError(GetErrorMessage(response._errorCode));
                    }
                }
                IsBusy = false;
            }
            catch (Exception ex)
            {
                IsBusy = false;
                ShowError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        public void LoadTitle(string Title)
        {
            MenuTitle = Title;
        }

        /// <summary>
        /// Minutes before a shift that the calendar reminds of it, by the setting nExportScheduleReminder
        /// (0 no reminder, 1 at the start, 2 one minute ... 14 a day).
        /// </summary>
        static readonly int[] _reminderMinutes = { 0, 0, 1, 5, 10, 15, 20, 25, 30, 45, 60, 120, 180, 720, 1440 };

        /// <summary>
        /// Puts the assigned shifts shown into the device's calendar, with the reminder of the settings.
        /// </summary>
        public async void ExportSchedule()
        {
            try
            {
                IsBusy = true;
                var items = SchedulesByEmployee
                    .Where(s => !s.lOpenSchedule && s.tStartTime.HasValue && s.tEndTime.HasValue)
                    .Select(s => new ScheduleExportItem
                    {
                        iScheduleSeq = s.iScheduleSeq,
                        cTitle = string.IsNullOrWhiteSpace(s.cPaycode) ? AppResources.Schedule : s.cPaycode.Trim(),
                        dStartTime = s.tStartTime.Value,
                        dEndTime = s.tEndTime.Value,
                        cNotes = s.cNotes
                    })
                    .ToList();

                int reminder = App.Context.Settings?.nExportScheduleReminder ?? 0;
                bool hasAlarm = reminder > 0 && reminder < _reminderMinutes.Length;
                await DependencyService.Get<IExportSchedule>().ExportSchedules(items, hasAlarm, hasAlarm ? _reminderMinutes[reminder] : 0);
                IsBusy = false;
                MessagingCenter.Send(this, "ExportScheduleDone");
            }
            catch (Exception ex)
            {
                IsBusy = false;
                ShowError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// (Re)starts the clock's timeout: the page closes when no key is pressed for iKeyPressTimeout seconds.
        /// </summary>
        public void EnableTimer()
        {
            try
            {
                DisableTimer();
                _pageDisplayTimer = new Timer_PageDisplay();
                _pageDisplayTimer.TimerEnabled = true;
                _pageDisplayTimer.IntervalInMilliSeconds = 1000 * App.Context.ClockProfile.iKeyPressTimeout;
                _pageDisplayTimer.DelayStartInMilliSeconds = 1000 * App.Context.ClockProfile.iKeyPressTimeout;
                _pageDisplayTimer.Timing(OnTick, null);
            }
            catch (Exception ex)
            {
                PostError(ex);
            }
        }

        public void DisableTimer()
        {
            try
            {
                if (_pageDisplayTimer != null)
                {
                    _pageDisplayTimer.TimerEnabled = false;
                    _pageDisplayTimer.StopTiming();
                    _pageDisplayTimer.Dispose();
                    _pageDisplayTimer = null;
                }
            }
            catch (Exception ex)
            {
                PostError(ex);
            }
        }

        private void OnTick(object args)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                MessagingCenter.Send(this, "CloseActiveControls");
                await CloseCurrentScreen();
            });
        }

        /// <summary>
        /// Closes the page at the clock, with the page below it when there is more than one.
        /// </summary>
        public async Task CloseCurrentScreen()
        {
            try
            {
                _pageDisplayTimer?.StopTiming();
                if (_navigation.NavigationStack.Count > 2)
                {
                    _navigation.RemovePage(_navigation.NavigationStack[_navigation.NavigationStack.Count - 2]);
                }
                await CloseScreen4Clock();
            }
            catch (Exception ex)
            {
                PostError(ex);
            }
        }

        private async void NavigateToDetail(Schedule pSchedule)
        {
            try
            {
                await _navigation.PushAsync(new Views.ViewScheduleDetailsView(pSchedule.iScheduleSeq, pSchedule.lOpenSchedule) { Title = MenuTitle });
                _selectedRecord = null;
            }
            catch (Exception ex)
            {
                ShowError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// The first date shown; a change reads the shifts again.
        /// </summary>
        public DateTime StartDate
        {
            get { return _startDate; }
            set
            {
                if (_startDate != value)
                {
                    _startDate = value;
                    OnPropertyChanged("StartDate");
                    LoadData();
                }
            }
        }

        /// <summary>
        /// The last date shown; a change reads the shifts again.
        /// </summary>
        public DateTime EndDate
        {
            get { return _endDate; }
            set
            {
                if (_endDate != value)
                {
                    _endDate = value;
                    OnPropertyChanged("EndDate");
                    LoadData();
                }
            }
        }

        public ObservableCollection<Schedule> SchedulesByEmployee
        {
            get { return _schedulesByEmployee; }
            set
            {
                _schedulesByEmployee = value;
                OnPropertyChanged("SchedulesByEmployee");
                OnPropertyChanged("ScheduleCount");
            }
        }

        /// <summary>
        /// The assigned shifts shown (what an export puts into the calendar).
        /// </summary>
        public int ScheduleCount
        {
            get { return _schedulesByEmployee?.Count(s => !s.lOpenSchedule) ?? 0; }
        }

        public Schedule SelectedRecord
        {
            get { return _selectedRecord; }
            set
            {
                if (_selectedRecord != value && value != null)
                {
                    _selectedRecord = value;
                    NavigateToDetail(value);
                }
            }
        }

        public string MenuTitle
        {
            get { return _menuTitle; }
            set { _menuTitle = value; OnPropertyChanged("MenuTitle"); }
        }

        public bool isIOS
        {
            get { return _isIOS; }
            set { _isIOS = value; OnPropertyChanged("isIOS"); }
        }
    }
}
