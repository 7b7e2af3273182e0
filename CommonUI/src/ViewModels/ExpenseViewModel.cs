/*
 * Backs an expense-sheet list page: it works out a date range, loads the expense sheets for that
 * range through App.Context, groups them by employee and colours alternating rows for display.
 * LoadData first resolves the range (from a timesheet's work date, the server's default period, or
 * a one-month fallback) and then fetches; LoadDataFromDataChange only refetches with the range
 * already held in StartDate and EndDate. Picking a row through SelectedRecord pushes a details
 * page, and the add command pushes either an employee list or an edit page, depending on the
 * signed-in profile type. The optional TimesheetDetail passed in decides both how the range is
 * found and which details page a row opens.
 */
using FenteRio.Data.Models.ExpenseModel;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Threading.Tasks;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models.TimesheetModel;
using FenteRio.Data.Models.WebApiModel;
using System.Collections.ObjectModel;
using FenteRio.DataAccess.Helpers;
using System.Linq;
using FenteRio.DataAccess;
using CommonUI.Views;
using Xamarin.Forms;
using FenteRio.Data.Models.ExpenseModel;
using ExpensePeriod = FenteRio.Data.Models.Base.ExpenseModel.ExpensePeriod;
using PortableResources.Resources;

namespace CommonUI.ViewModels
{
    public class ExpenseViewModel : BaseViewModel
    {
        private int _IEMPSEQ;
        private string _CEMPID;

        /// <summary>
        /// The constructor replaces this with its argument, so it is null when no timesheet is
        /// passed; null means the range comes from the default period and rows open
        /// ExpenseDetailsView.
        /// </summary>
        private TimesheetDetail _objTimesheetDetail = new TimesheetDetail();
        /// <summary>
        /// Deferred LINQ query set in InitData; it is enumerated once to colour rows and again when
        /// EmployeesGrouped is built, so each pass re-runs it over _expSummary.
        /// </summary>
        public IEnumerable<Grouping<string, ExpenseSheet>> sorted;

        // This flag is used to prevent users mashing the 'Add' button and end up navigating
        // to multiple employee details page, at least not until this page is back
        public bool bProcessingAddExpense;
        
        private ExpenseSheet _selectedRecord;

        private ObservableCollection<ExpenseSheet> _expSummary = new ObservableCollection<ExpenseSheet>();
        private ObservableCollection<ExpensePeriod> _expPeriod = new ObservableCollection<ExpensePeriod>();

        private DateTime _startDate;
        private DateTime _endDate;
        private ObservableCollection<Grouping<string, ExpenseSheet>> _EmployeesGrouped;
        private bool _isIOS = false;

        #region properties
        public ExpenseViewModel(INavigation navigation, int pIEMPSEQ, string pCEMPID, PayPeriod pSelectedPeriod, TimesheetDetail objTimesheetDetail = null)
        {
            try
            {
                CheckNetworkStatus();

                _navigation = navigation;

                _IEMPSEQ = pIEMPSEQ;
                _CEMPID = pCEMPID;

                _objTimesheetDetail = objTimesheetDetail;

                // OnPlatform takes the iOS, Android and Windows Phone values in that order, so
                // isIOS is true on iOS and Windows Phone and false on Android.
                isIOS = Device.OnPlatform<bool>(true, false, true);

                AddExpenseAction = new Command(async () =>
                {
                    IsBusy = true;

                    if (bProcessingAddExpense)
                    {
                        return;
                    }

                    bProcessingAddExpense = true;

                    // might need to wait for a few miliseconds to allow the pushing animation to be shown
                    await Task.Delay(30);

                    // The try covers only navigation, so a failed push is posted and execution
                    // still reaches the flag reset below, letting the button work again.
                    try
                    {
                        // Managers first choose an employee from a list page; everyone else goes
                        // straight to a new-expense edit page for the employee passed to the
                        // constructor, with a null sheet and a title of the form "[login] name".
                        if (App.Context.CurrentProfileType == ProfileType.Manager)
                        {
                            var displayTitle = AppResources.Employee_List;
                            await _navigation.PushAsync(new ExpenseEmployeeView() { Title = displayTitle });
                            
                        }
                        else
                        {
                            var displayTitle = "[" + App.Context.Profile.Employee.cLogin + "] " + App.Context.Profile.Employee.cName;
                            await _navigation.PushAsync(new ExpenseDetailsEditView(pIEMPSEQ, pCEMPID, null) { Title = displayTitle });
                        }
                    }
                    catch (Exception ex)
                    {
                        PostError(ex);
                    }

                    // this page is back, hence reset the processing flag
                    bProcessingAddExpense = false;
                });

                // Sends a "Hamburger" message with this view model as sender; the tap is handled
                // by whatever subscribes to that message.
                OnTapCommand = new Command(() =>
                {
                    MessagingCenter.Send<ExpenseViewModel>(this, "Hamburger");
                });
            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        public ICommand AddExpenseAction { get; protected set; }
        public ICommand FilterDate { get; protected set; }

        /// <summary>
        /// Uses the server's initial expense period only when the call succeeds and both dates are
        /// present; otherwise falls back to a range ending today.
        /// </summary>
        public async Task GetDefaultPeriod()
        {
            var resultDefaultDate = await App.Context.GetInitExpensePeriodDates<ExpensePeriod>();
            if (resultDefaultDate._errorCode == ErrorCodes.NoError && resultDefaultDate.Data != null)
            {
                if (resultDefaultDate.Data.dStartDate != null)
                {
                    if (resultDefaultDate.Data.dEndDate != null)
                    {
                        StartDate = (DateTime)resultDefaultDate.Data.dStartDate;
                        EndDate = (DateTime)resultDefaultDate.Data.dEndDate;
                        return;
                    }
                }
            }

            // Fallback example: if today is the 15th, AddMonths(-1) gives the 15th of the previous
            // month and AddDays(1) moves the start to the 16th, so the range covers about one
            // month ending today.
            DateTime today = DateTime.Today;
            today = today.AddMonths(-1);
            StartDate = today.AddDays(1);
            EndDate = DateTime.Today;
        }

        /// <summary>
        /// With a timesheet, asks the server for the expense period containing its work date, sent
        /// as an invariant MM/dd/yyyy string; without one, or when that lookup fails or lacks a
        /// date, it defers to GetDefaultPeriod. Exceptions are posted, not shown to the user.
        /// </summary>
        public async Task GetExpensePeriod()
        {
            try
            {
                if (_objTimesheetDetail != null)
                {
                    DateTime dtWorkDate = _objTimesheetDetail.dWorkDate;
                    var result = await App.Context.GetExpPeriod<ExpensePeriod>(_objTimesheetDetail.dWorkDate.ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture));
                    if (result._errorCode == ErrorCodes.NoError && result.Data != null && result.Data.dStartDate != null && result.Data.dEndDate != null)
                    {
                        StartDate = (DateTime)result.Data.dStartDate;
                        EndDate = (DateTime)result.Data.dEndDate;
                        return;
                    }
                }

                await GetDefaultPeriod();
            }
            catch(Exception ex)
            {
                PostError(ex);
            }
        }
        #endregion

        /// <summary>
        /// Fetches sheets for the current _startDate and _endDate, formatted with the current
        /// culture's short date pattern, then rebuilds EmployeesGrouped. On an error code the
        /// summary becomes an empty collection and the code is shown, so the grouped list ends up
        /// empty instead of keeping old rows.
        /// </summary>
        public async Task InitData()
        {
            try
            {
                isIOS = Device.OnPlatform<bool>(true, false, true);

                var sdateclient = _startDate;
                var edateclient = _endDate;

                DataResponseList<ExpenseSheet> result = await App.Context.GetExpenseSheet<ExpenseSheet>(_startDate.ToString("d"), _endDate.ToString("d"));
                if (result._errorCode == ErrorCodes.NoError)
                {
                    ExpSummary = result.DataList;
                }
                else
                {
                    ExpSummary = new ObservableCollection<ExpenseSheet>();
                    DisplayError(result._errorCode);
                }

                // Reads _expSummary, which the ExpSummary setter has just replaced; ordering
                // before grouping makes groups appear in employee-ID order, each keyed as "[ID]
                // First Last".
                sorted = from ExpenseSummary in _expSummary
                         orderby ExpenseSummary.cEmployeeID
                         group ExpenseSummary by "[" + ExpenseSummary.cEmployeeID + "] " + ExpenseSummary.cEmployeeFirstName + " " + ExpenseSummary.cEmployeeLastName into EmployeeGroup
                         select new Grouping<string, ExpenseSheet>(EmployeeGroup.Key, EmployeeGroup);

                //Coloring row
                foreach (Grouping<string, ExpenseSheet> g in sorted)
                {
                    // The counter restarts for each employee group, so in every group rows 1, 3, 5
                    // get RegularRowColor and rows 2, 4 get AlternateRowColor.
                    int i = 0;
                    foreach (var item in g.GroupItems)
                    {
                        i++;
                        if (i % 2 == 1)
                        {
                            item.rowColor = ((Color)App.MergedDictionary["RegularRowColor"]).ToHex();
                        }
                        else
                        {
                            item.rowColor = ((Color)App.MergedDictionary["AlternateRowColor"]).ToHex();
                        }
                    }
                }

                EmployeesGrouped = new ObservableCollection<Grouping<string, ExpenseSheet>>(sorted);
            }
            catch(Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// The range must be resolved before InitData, which reads the date fields. Being async
        /// void, callers cannot await it; IsBusy is the only sign of completion.
        /// </summary>
        public async void LoadData()
        {
            IsBusy = true;
            await GetExpensePeriod();
            await InitData();
            IsBusy = false;

        }

        /// <summary>
        /// Refetches with the range already in StartDate and EndDate, without recomputing it.
        /// </summary>
        public async void LoadDataFromDataChange()
        {
            IsBusy = true;
            await InitData();
            IsBusy = false;

        }

        /// <summary>
        /// Setting a new non-null sheet opens its details; null or the current sheet is ignored,
        /// and no PropertyChanged is raised.
        /// </summary>
        public ExpenseSheet SelectedRecord
        {
            get { return _selectedRecord; }
            set
            {
                if ((_selectedRecord != value) && (value != null))
                {
                    _selectedRecord = value;
                    NavigateToExpenseViewDetail(_selectedRecord);
                }
            }
        }

        /// <summary>
        /// Only sheets with a positive iExpenseSheetSeq open a page. With a timesheet, the edit
        /// page opens for the timesheet's employee along with that timesheet; otherwise
        /// ExpenseDetailsView is shown for the sheet.
        /// </summary>
        private async void NavigateToExpenseViewDetail(ExpenseSheet pSelectedRecord)
        {
            var displayTitle = "[" + pSelectedRecord.cEmployeeID + "] " + Tools.GetEmployeeNameDisplayString(pSelectedRecord.cEmployeeFirstName, pSelectedRecord.cEmployeeLastName, App.Context.Settings.cLanguage);

            if (pSelectedRecord.iExpenseSheetSeq > 0) // if detail doesnt exist, wont show anything,
            {
                if (_objTimesheetDetail != null)
                {
                   //*** navigate to details params (iEmployeeSeq, EmployeeID, selected ExpenseSheet, timesheet)
                    await _navigation.PushAsync(new ExpenseDetailsEditView(_objTimesheetDetail.iEmployeeSeq, _objTimesheetDetail.cEmployeeID, pSelectedRecord, _objTimesheetDetail) { Title = displayTitle });
                }
                else
                {
                    await _navigation.PushAsync(new ExpenseDetailsView(pSelectedRecord) { Title = displayTitle });
                }
            }
            // Clearing the field, not the property, after navigation lets the same row be picked
            // again, since the setter ignores a value equal to the current one.
            _selectedRecord = null;
        }

        public ObservableCollection<ExpenseSheet> ExpSummary
        {
            get { return _expSummary; }
            set
            {
                _expSummary = value;
                OnPropertyChanged("ExpSummary");
            }
        }

        public ObservableCollection<ExpensePeriod> ExpPeriod
        {
            get { return _expPeriod; }
            set
            {
                _expPeriod = value;
                OnPropertyChanged("ExpPeriod");
            }
        }

        /// <summary>
        /// StartDate and EndDate raise PropertyChanged only when the value actually changes.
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
                }
            }
        }

        public DateTime EndDate
        {
            get { return _endDate; }
            set
            {
                if (_endDate != value)
                {
                    _endDate = value;
                    OnPropertyChanged("EndDate");
                }
            }
        }

        /// <summary>
        /// InitData replaces this collection wholesale rather than editing it, so bindings see a
        /// new collection on each load.
        /// </summary>
        public ObservableCollection<Grouping<string, ExpenseSheet>> EmployeesGrouped
        {
            get { return _EmployeesGrouped; }
            set
            {
                _EmployeesGrouped = value;
                OnPropertyChanged("EmployeesGrouped");
            }
        }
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
    }
}
