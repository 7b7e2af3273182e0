/*
 * Shows one employee's offline punches within a date range and closes the screen after a period
 * with no input. Setting StartDate or EndDate reloads through LoadData, which awaits InitData.
 * InitData reads the offline punches, filters them by date, groups them under one employee key,
 * sets alternating row colours and publishes the result in EmployeesGrouped1. EnableTimer starts a
 * page timer whose tick goes through OnTick to OnPunchTimerTick, which trims the navigation stack
 * and closes the screen; BackTap and CloseCurrentScreen take a similar path. The constructor sets
 * the range fields directly without loading, so InitData or LoadData must be called once
 * afterwards.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using FenteRio.Data.Models;
using System.Windows.Input;
using Xamarin.Forms;
using CommonUI.ViewModels;
using System.Threading.Tasks;
using System.Collections;
using FenteRio.DataAccess;
using FenteRio.Data.Enumerations;
using FenteRio.DataAccess.Helpers;
using FenteRio.Data.Models.OfflinePunchModel;
using FenteRio.Data;
using FenteRio.Data.Models.EmployeeModel;
using FenteRio.Data.Models.Base.ProfileModel;

namespace TalvaFen.ViewModels
{
    public class ViewOfflinePunchViewModel : BaseViewModel
    {
        #region Properties
        /// <summary>
        /// Holds the most recent lazy grouping query built by InitData; enumerating it again
        /// re-runs the query over that call's punch list.
        /// </summary>
        public IEnumerable<Grouping<string, FenteRio.Data.Models.PunchModel.MobilePunch>> sorted;
        public IEnumerable<Grouping<string, ViewOfflinePunches>> sorted1;
        /// <summary>
        /// Set by EnableTimer and cleared by DisableTimer; EnableTimer disposes any existing
        /// instance before making a new one, so only one is held at a time.
        /// </summary>
        private Timer_PageDisplay PageDisplayTimer;
        private ObservableCollection<FenteRio.Data.Models.ExpenseModel.ExpenseSheet> _expSummary;
        private DateTime _startDate;
        private DateTime _endDate;
        private ObservableCollection<Grouping<string, ViewOfflinePunches>> _EmployeesGrouped;
        private ObservableCollection<Grouping<string, FenteRio.Data.Models.PunchModel.MobilePunch>> _EmployeesGrouped1;
        private string _MenuTitle;
        private int _EmpSeq;
        private ObservableCollection<ViewOfflinePunches> _ViewOfflinePunchesLists;
        private int _activeLoads;
        public ICommand FilterDate { get; protected set; }

        public ObservableCollection<FenteRio.Data.Models.ExpenseModel.ExpenseSheet> ExpSummary
        {
            get => _expSummary;
            set
            {
                _expSummary = value;
                OnPropertyChanged("ExpSummary");
            }
        }

        /// <summary>
        /// Setting the date runs LoadData before raising the change event; LoadData is async void,
        /// so the reload it starts may still be running after the setter returns, and each change
        /// starts its own reload.
        /// </summary>
        public DateTime StartDate
        {
            get
            {
                return _startDate;
            }
            set
            {
                _startDate = value;
                LoadData();
                OnPropertyChanged("StartDate");

            }
        }

        /// <summary>
        /// Changing the end date reloads just as StartDate does; InitData compares only the date
        /// part, so punches on the end day itself are included.
        /// </summary>
        public DateTime EndDate
        {
            get
            {
                return _endDate;
            }
            set
            {
                _endDate = value;
                LoadData();
                OnPropertyChanged("EndDate");
            }
        }

        public ObservableCollection<Grouping<string, ViewOfflinePunches>> EmployeesGrouped
        {
            get => _EmployeesGrouped;
            set
            {
                _EmployeesGrouped = value;
                OnPropertyChanged("EmployeesGrouped");
            }
        }

        /// <summary>
        /// InitData fills this and replaces it with a new instance on every load, so bindings get a
        /// property change rather than item-level updates.
        /// </summary>
        public ObservableCollection<Grouping<string, FenteRio.Data.Models.PunchModel.MobilePunch>> EmployeesGrouped1
        {
            get => _EmployeesGrouped1;
            set
            {
                _EmployeesGrouped1 = value;
                OnPropertyChanged("EmployeesGrouped1");
            }
        }
        public string MenuTitle
        {
            get => _MenuTitle;
            set
            {
                _MenuTitle = value;
                OnPropertyChanged("MenuTitle");
            }
        }
        /// <summary>
        /// Read by InitData to choose whose punches and name are loaded; changing it does not
        /// reload by itself.
        /// </summary>
        public int EmpSeq
        {
            get => _EmpSeq;
            set
            {
                _EmpSeq = value;
                OnPropertyChanged("EmpSeq");
            }
        }
        public ObservableCollection<ViewOfflinePunches> ViewOfflinePunchesLists
        {
            get => _ViewOfflinePunchesLists;
            set
            {
                _ViewOfflinePunchesLists = value;
                OnPropertyChanged("ViewOfflinePunchesLists");
            }
        }
        #endregion

        /// <summary>
        /// Both branches end in CloseScreen; when more than two pages are stacked, the page just
        /// below this one is removed first, e.g. a stack of root, A, this becomes root, this.
        /// </summary>
        public ICommand BackTap { get; set; }
        #region ViewModel Constructor
        /// <summary>
        /// Initializes the date range and the back command.
        /// </summary>
        public ViewOfflinePunchViewModel(INavigation navigation, int EmpSeq)
        {
            try
            {
                CheckNetworkStatus();
                _navigation = navigation;
                // Covers the last month up to today: on the 15th the start is the 16th of the
                // previous month. On the 31st after a shorter month, AddMonths clamps to that
                // month's last day, so the start becomes the 1st of the current month. Assigning
                // the fields directly skips the setters, so nothing loads here.
                _startDate = DateTime.Today.AddMonths(-1).AddDays(1);
                _endDate = DateTime.Today;
                _EmpSeq = EmpSeq;
               

                BackTap = new Command(
                    () =>
                    {
                        // Removal needs at least three pages, so index Count - 2 is never 0 and
                        // the root page is never removed.
                        if (_navigation.NavigationStack.Count > 2)
                        {
                            var item = _navigation.NavigationStack[_navigation.NavigationStack.Count - 2];
                            _navigation.RemovePage(item);

                            CloseScreen();
                        }
                        else
                        {
                            CloseScreen();
                        }

                }
                );
            }
            catch (Exception e)
            {
                // If setup fails before BackTap is assigned, the command stays null after the
                // error is shown and posted.
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                PostError(e);
            }
        }

        /// <summary>
        /// Function that enables timer.
        /// </summary>
        public void EnableTimer()
        {
            try
            {
                // An existing timer is stopped and disposed through DisableTimer before a new one
                // is created, so only one tick source stays active.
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
                // The first-tick delay and the repeat interval both equal the profile's key-press
                // timeout in seconds converted to milliseconds, e.g. 30 gives 30000 ms.
                PageDisplayTimer.IntervalInMilliSeconds = (1000 * App.Context.ClockProfile.iKeyPressTimeout);
                PageDisplayTimer.DelayStartInMilliSeconds = (1000 * App.Context.ClockProfile.iKeyPressTimeout);
                // OnTick is handed over as the tick callback with a null state object.
                PageDisplayTimer.Timing(OnTick, null);
            }
            catch (Exception ex)
            {
                PostError(ex);
            }
        }

        /// <summary>
        /// Function that disables timer.
        /// </summary>
        public void DisableTimer()
        {
            try
            {
                // Stops and disposes the timer, then clears the field so a later EnableTimer
                // builds a fresh one; with no timer it does nothing.
                if (PageDisplayTimer != null)
                {
                    PageDisplayTimer.TimerEnabled = false;
                    PageDisplayTimer.StopTiming();
                    PageDisplayTimer.Dispose();

                    if (PageDisplayTimer != null)
                    {
                        PageDisplayTimer = null;
                    }
                }
            }
            catch (Exception ex)
            {
                PostError(ex);
            }
        }
        
        /// <summary>
        /// Event that handles timer tick.
        /// </summary>
        private Boolean OnPunchTimerTick()
        {
            try
            {
                // Trims the page below this one when more than two pages are stacked, then sends
                // the CloseActiveControls message, with this view model as sender, before closing
                // the screen.
                if (_navigation.NavigationStack.Count > 2)
                {
                    var item = _navigation.NavigationStack[_navigation.NavigationStack.Count - 2];
                    _navigation.RemovePage(item);
                }

                MessagingCenter.Send<ViewOfflinePunchViewModel>(this, "CloseActiveControls");
                CloseScreen();

                // Only StopTiming runs here; the timer is not disposed or cleared, so the field
                // stays non-null afterwards.
                if (PageDisplayTimer != null)
                {
                    PageDisplayTimer.StopTiming();
                }
            }

            catch (Exception ex)
            {
                PostError(ex);
            }

            // Always returns false; OnTick ignores the result.
            return false;
        }

        public async Task<bool> CloseCurrentScreen()
        {
            // Stays false if any step throws, so true means the stack was trimmed,
            // CloseScreen4Clock finished and the timer was stopped.
            bool retVal = false;

            try
            {
                if (_navigation.NavigationStack.Count > 2)
                {
                    var item = _navigation.NavigationStack[_navigation.NavigationStack.Count - 2];
                    _navigation.RemovePage(item);
                }

                // Awaited, so the timer is stopped and true is returned only after the close
                // finishes.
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
        /// Runs on each timer tick and routes to OnPunchTimerTick, showing the generic error and
        /// posting any exception that escapes.
        /// </summary>
        private void OnTick(object args)
        {
            try
            {
                OnPunchTimerTick();
            }
            catch (Exception e)
            {
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                PostError(e);
            }
        }

        /// <summary>
        /// Function that returns to root page.
        /// </summary>
        public void GoToRoot()
        {
            // The returned task is not awaited, so GoToRoot returns before the pop finishes.
            _navigation.PopToRootAsync();
        }

        #endregion


        #region Data Methods and Services


        /// <summary>
        /// Function that displays timecard details
        /// </summary>
        public async Task InitData()
        {
            try
            {
                // The employee supplies the group key. A null result fails only when at least one
                // punch falls in range, because the key is computed per punch while grouping.
                var EmployeeInfo = await Tools.GetEmployeeByEmpSeq(App.Context, EmpSeq);
                ObservableCollection<FenteRio.Data.Models.PunchModel.MobilePunch> punchList = new ObservableCollection<FenteRio.Data.Models.PunchModel.MobilePunch>();

                   // Reads only punches stored as offline for this employee. On null the error is
                   // shown and processing continues with the empty list, so EmployeesGrouped1 ends
                   // up empty.
                   List<FenteRio.Data.Models.PunchModel.MobilePunch> punches = await App.Context.GetPunches(PunchDataType.Offline, EmpSeq);
                    if (punches != null)
                    {
                        punchList = new ObservableCollection<  FenteRio.Data.Models.PunchModel.MobilePunch > (punches);
                    }

                    else
                    {
                        DisplayError(ErrorCodes.NoPunchesExists);
                    }


                    // Keeps punches whose date part lies within the range, inclusive at both ends,
                    // and orders them by punch date. The group key ignores the punch, so every
                    // punch lands in one group labelled with the card number followed by the name
                    // in brackets, e.g. "1234[First Last]". The query is lazy and only runs when
                    // enumerated.
                    sorted = from PunchRecords
                            in punchList
                            where ((PunchRecords.dPunchDate.Date >= _startDate.Date)
                            && (PunchRecords.dPunchDate.Date <= _endDate.Date))
                            orderby PunchRecords.dPunchDate
                            group PunchRecords by EmployeeInfo.nCardNumber.ToString() + "[" + EmployeeInfo.cFirstName + " " + EmployeeInfo.cLastName + "]" into EmployeeGroup
                            select new Grouping<string, FenteRio.Data.Models.PunchModel.MobilePunch>(EmployeeGroup.Key, EmployeeGroup);


                    int rowcountIncrement;
                    // Colours are written onto the punch objects themselves. They survive the
                    // second run of the lazy query below because it regroups the same objects from
                    // punchList in the same stable date order.
                    foreach (Grouping<string, FenteRio.Data.Models.PunchModel.MobilePunch> g in sorted)
                    {
                        // The counter restarts per group; odd positions get white and even
                        // positions the second colour, so rows 1, 2, 3 get #FFFFFF, #E1E1FE,
                        // #FFFFFF.
                        rowcountIncrement = 0;
                        foreach (var item in g.GroupItems)
                        {
                            rowcountIncrement++;
                            if ((rowcountIncrement % 2) == 1)
                            {
                                item.cRowColor = "#FFFFFF";
                            }
                            else
                            {
                                item.cRowColor = "#E1E1FE";
                            }
                        }
                    }


                    // Enumerates the query again and replaces the bound collection in one
                    // assignment.
                    EmployeesGrouped1 = new System.Collections.ObjectModel.ObservableCollection<Grouping<string, FenteRio.Data.Models.PunchModel.MobilePunch>>(sorted);

                }


            catch (Exception ex)
            {
                // Any failure, including a null employee with punches in range, shows the generic
                // error and leaves the previous EmployeesGrouped1 in place, because the assignment
                // comes last.
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// Async void so the date setters can start it without awaiting. InitData catches its own
        /// exceptions, so IsBusy is reset to false once the last running load ends, even when
        /// loading fails.
        /// </summary>
        public async void LoadData()
        {
            _activeLoads++;
            IsBusy = true;
            await InitData();
            if (--_activeLoads == 0)
            {
                IsBusy = false;
            }
        }

        #endregion

    }  

}
