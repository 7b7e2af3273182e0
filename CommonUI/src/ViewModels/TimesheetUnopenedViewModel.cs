/*
 * Backs a screen that lists employees for a pay period; under the default filter, it lists only
 * those who have no timesheet summary. InitData builds the pay-period and filter pickers on its
 * first run. It then fetches summaries, waits for a pending employee-list load and reads employees
 * from local storage. Finally it drops employees who have summaries when the filter ID is 0,
 * stripes the rows and publishes the list and its count. Changing either picker afterwards reruns
 * the load through LoadData, and search text narrows the loaded list. Picking an employee pushes a
 * TimesheetView for that employee and period.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using FenteRio.Data.Models.EmployeeModel;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models.TimesheetModel;
using System.Collections.ObjectModel;
using System.Windows.Input;
using CommonUI.Views;
using PortableResources.Resources;
using FenteRio.Data.Models.FunctionKeyModel;
using static CommonUI.Controls.RensaLio;

namespace CommonUI.ViewModels
{
    public class TimesheetUnopenedViewModel : BaseViewModel
    {
        #region Variable
        /// <summary>
        /// Period used for the summary query and passed to TimesheetView; the SelectedPayPeriod
        /// setter keeps it in step by converting the picker ID.
        /// </summary>
        PayPeriod _selectedPeriodEnum;
        string _searchText;
        /// <summary>
        /// Result of the last completed load, after the Unopened filter; both search paths filter
        /// from it, and it is null until a load finishes.
        /// </summary>
        ObservableCollection<Employee> _allEmployeeList;
        ObservableCollection<Employee> _employeeList;
        Employee _selectedEmployee;

        public ObservableCollection<PickerItem> _payPeriodList;
        PickerItem _selectedPayPeriod;
        public ObservableCollection<PickerItem> _filterList;
        PickerItem _selectedFilter;
        int _unopenedTimesheetCount;
        /// <summary>
        /// Incremented at the start of each InitData; a load whose captured number no longer
        /// matches returns after its awaits, so only the newest load writes lists or clears IsBusy.
        /// </summary>
        int _loadVersion;
        bool _isIOS;
        private string _MenuTitle;
        #endregion

        #region "Constructors"
        /// <summary>
        /// Stores navigation and the function key for later use by NavigateToTimesheet and creates
        /// both commands; any exception here is shown and posted rather than thrown to the caller.
        /// </summary>
        public TimesheetUnopenedViewModel(INavigation navigation, PayPeriod pSelectedPeriodEnum, FunctionKey pFunctionKeyObj)
        {
            try
            {
                CheckNetworkStatus();

                _navigation = navigation;
                _selectedPeriodEnum = pSelectedPeriodEnum;
                _functionKeyObj = pFunctionKeyObj;


                // Device.OnPlatform picks the value for the running platform; WinPhone is mapped
                // to true as well as iOS.
                isIOS = Device.OnPlatform<bool>(iOS: true, Android: false, WinPhone: true);

                OnTapCommand = new Command(() =>
                {
                    // Subscribers must register for this view model type and the "Hamburger"
                    // message to react to the tap.
                    MessagingCenter.Send<TimesheetUnopenedViewModel>(this, "Hamburger");
                });              

                // Does nothing before the first load sets _allEmployeeList; an empty search
                // restores every loaded employee.
                SearchAction = new Command(() =>
                {
                    if (_allEmployeeList == null)
                        return;
                    // Upper-casing both sides makes the match case-insensitive, so "ann" matches a
                    // display text containing "ANN" or "Ann".
                    EmployeeList = new ObservableCollection<Employee>(_allEmployeeList.Where(g => string.IsNullOrEmpty(_searchText) || g.cEmployeeDisplayText.ToUpper().Contains(_searchText.ToUpper())));
                    UnopenedTimesheetCount = EmployeeList.Count;
                });
            }
            catch (Exception ex)
            {
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        #endregion

        #region Implemented

        public async Task InitData()
        {
            // Example: if the period changes while load 1 awaits the summary call, load 2 makes
            // the counter 2, load 1 then sees 1 != 2 and returns, and its finally leaves IsBusy to
            // load 2.
            int loadVersion = ++_loadVersion;
            try
            {
                IsBusy = true;
                // Pickers are built only once; setting SelectedPayPeriod here does not reload,
                // because its backing field is still null so the setter's refresh flag stays
                // false.
                if (SelectedPayPeriod == null)
                {
                    List<PickerItem> periodPickItem = new List<PickerItem>();
                    periodPickItem.Add(new PickerItem{ID = 0, Description = AppResources.Previous_Pay_Period});
                    periodPickItem.Add(new PickerItem{ID = 1, Description = AppResources.Current_Pay_Period});

                    PayPeriodList = new ObservableCollection<PickerItem>(periodPickItem);
                    // Picker IDs 0 and 1 are matched against the PayPeriod numeric value; any
                    // other value leaves the selection null.
                    SelectedPayPeriod = periodPickItem.SingleOrDefault(p => p.ID == (int)_selectedPeriodEnum);
                }

                if (SelectedFilter == null)
                {
                    List<PickerItem> filterPickItem = new List<PickerItem>();
                    filterPickItem.Add(new PickerItem{ID = 0, Description = AppResources.Unopened});
                    filterPickItem.Add(new PickerItem{ID = 1, Description = AppResources.All});

                    FilterList = new ObservableCollection<PickerItem>(filterPickItem);
                    // Defaults to the Unopened filter (ID 0).
                    SelectedFilter = FilterList[0];
                }

                ObservableCollection<TimesheetSummary> tsEmployees = new ObservableCollection<TimesheetSummary>();

                var response = await App.Context.GetTimesheetSummary<TimesheetSummary>(_selectedPeriodEnum, "", 0, null, 0);                
                if (loadVersion != _loadVersion)
                    return;
                if (response._errorCode == ErrorCodes.Success)
                {
                    tsEmployees = response.DataList;
                }
                else
                {
                    // Under Unopened the load stops here, since an empty summary list would
                    // exclude nobody; under All it continues with no summaries.
                    DisplayError(response._errorCode);  
                    if (SelectedFilter.ID == 0)
                        return;
                }


                List<int> tsEmpSeqList = tsEmployees.Select(e => e.iEmployeeSeq).ToList();

                // Polls once a second while GetEmployeeListWait is set, for at most
                // HttpClientTimeout rounds; with a value of 30, it waits about 30 seconds, then
                // reads the local list anyway.
                for (int i = 0; i < App.Context.HttpClientTimeout; i++)
                {
                    if (!App.Context.GetEmployeeListWait)
                        break;

                    await Task.Delay(1000);
                }

                var employees = await App.Context.GetEmployeeListFromLocal(EmployeeKeyType.Seq);
                if (loadVersion != _loadVersion)
                    return;
                _allEmployeeList = employees;

                if (SelectedFilter.ID == 0)
                {
                    // Removes each employee whose iSeq appears among the summaries' iEmployeeSeq
                    // values; e.g. summaries for seqs 3 and 7 remove exactly those two employees.
                    _allEmployeeList = new ObservableCollection<Employee>(_allEmployeeList.Where(e => !tsEmpSeqList.Contains(e.iSeq)).ToList());
                }

                // Alternates row colours by 1-based position: rows 1, 3, 5 get the tinted colour
                // and rows 2, 4, 6 get white.
                int index= 0;
                foreach(var employee in _allEmployeeList)
                {
                    index++;
                    if (index % 2 == 1)
                        employee.cRowColor = "#E1E1FE";
                    if (index % 2 == 0)
                        employee.cRowColor = "#FFFFFF";
                }

                // Shows the full loaded list; any current SearchText is not reapplied until the
                // search text or SearchAction runs again.
                EmployeeList = new ObservableCollection<Employee>(_allEmployeeList);
                UnopenedTimesheetCount = _allEmployeeList.Count;
                IsBusy = false;
            }
            catch (Exception ex)
            {
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
            finally
            {
                // Only the newest load clears IsBusy, so a stale load cannot hide the busy
                // indicator of one still running.
                if (loadVersion == _loadVersion)
                    IsBusy = false;
            }
        }

        /// <summary>
        /// Fire-and-forget entry used by the picker setters; InitData catches its own exceptions,
        /// so none escape this async void method.
        /// </summary>
        public async void LoadData()
        {
            await InitData();
        }

        #endregion

        #region Property

        #region TextSearch
        public string SearchText
        {
            get
            {
                return _searchText;
            }

            set
            {
                try
                {
                    _searchText = value;
                    // Null or empty text restores every loaded employee; otherwise a
                    // case-insensitive match on display text is applied. With no load yet, both
                    // branches yield an empty list and a count of 0.
                    if (_searchText == "" || _searchText == null)
                    {
                        EmployeeList = _allEmployeeList != null ? new ObservableCollection<Employee>(_allEmployeeList) : new ObservableCollection<Employee>();
                        if (EmployeeList != null)
                        {
                            UnopenedTimesheetCount = EmployeeList.Count;
                        }
                        else
                        {
                            UnopenedTimesheetCount = 0;
                        }
                    }
                    else
                    {
                        if (_allEmployeeList != null)
                        {
                            EmployeeList = new ObservableCollection<Employee>(_allEmployeeList.Where(g => g.cEmployeeDisplayText.ToUpper().Contains(_searchText.ToUpper())));
                            if (EmployeeList != null)
                            {
                                UnopenedTimesheetCount = EmployeeList.Count;
                            }
                            else
                            {
                                UnopenedTimesheetCount = 0;
                            }
                        }
                        else
                        {
                            EmployeeList = new ObservableCollection<Employee>();
                            UnopenedTimesheetCount = 0;
                        }
                    }

                    // Raised after EmployeeList and the count are already updated.
                    OnPropertyChanged("SearchText");
                }
                catch (Exception ex)
                {
                    DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                    PostError(ex);
                }
            }
        }
        #endregion

        #region Employee
        public ObservableCollection<Employee> EmployeeList
        {
            get
            {
                return _employeeList;
            }

            set
            {
                _employeeList = value;
                OnPropertyChanged("EmployeeList");
            }
        }

        public Employee SelectedEmployee
        {
            get
            {
                return _selectedEmployee;
            }
            set
            {
                // Null is ignored, so clearing the selection from the view does nothing.
                // Reselecting the same employee is also ignored until NavigateToTimesheet resets
                // the field.
                if (_selectedEmployee != value)
                {
                    if (value != null)
                    {
                        _selectedEmployee = value;
                        OnPropertyChanged("SelectedEmployee");
                        NavigateToTimesheet(_selectedEmployee);
                    }
                }
            }
        }

        /// <summary>
        /// Records the period in App.nPeriodSession and opens TimesheetView for the employee's seq
        /// and ID with the current period and function key. The employee's display text is used as
        /// the page title.
        /// </summary>
        private async void NavigateToTimesheet(Employee pSelectedEmployee)
        {
            try
            {
                App.nPeriodSession = (int)_selectedPeriodEnum;
                TimesheetView timesheetView = new TimesheetView(pSelectedEmployee.iSeq, pSelectedEmployee.cID, _selectedPeriodEnum, _functionKeyObj);
                timesheetView.Title = pSelectedEmployee.cEmployeeDisplayText;
                await _navigation.PushAsync(timesheetView);
                // Cleared without a change notification, so tapping the same employee again passes
                // the inequality check in SelectedEmployee.
                _selectedEmployee = null;
            }
            catch (Exception ex)
            {
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }
        #endregion


        #region PayPeriod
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
                    // The first assignment, made by InitData, only stores the value; any later
                    // change to a different item triggers a reload.
                    bool IsRefresh = false;

                    if (_selectedPayPeriod != null)
                        IsRefresh = true;

                    if (_selectedPayPeriod != value)
                    {
                        _selectedPayPeriod = value;
                        // Converts the picker ID to PayPeriod; the next summary request and the
                        // next navigation use this value.
                        _selectedPeriodEnum = (PayPeriod)Enum.ToObject(typeof(PayPeriod), _selectedPayPeriod.ID);
                        OnPropertyChanged("SelectedPayPeriod");

                        if (IsRefresh)
                            LoadData();
                    }
                }
                catch (Exception ex)
                {
                    DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                    PostError(ex);
                }
            }
        }
        #endregion

        #region Filter
        public ObservableCollection<PickerItem> FilterList
        {
            get
            {
                return _filterList;
            }

            set
            {
                _filterList = value;
                OnPropertyChanged("FilterList");
            }
        }

        public PickerItem SelectedFilter
        {
            get
            {
                return _selectedFilter;
            }

            set
            {
                try
                {
                    // The same first-assignment rule as SelectedPayPeriod: only later changes
                    // reload. A reload under ID 0 shows only employees without summaries, and
                    // under ID 1 it shows everyone.
                    bool IsRefresh = false;

                    if (_selectedFilter != null)
                        IsRefresh = true;

                    if (_selectedFilter != value)
                    {
                        _selectedFilter = value;
                        OnPropertyChanged("SelectedFilter");

                        if (IsRefresh)
                            LoadData();
                    }
                }
                catch (Exception ex)
                {
                    DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                    PostError(ex);
                }
            }
        }
        #endregion

        #region Unopened
        /// <summary>
        /// Number of rows currently shown in EmployeeList, including under the All filter and after
        /// a search.
        /// </summary>
        public int UnopenedTimesheetCount
        {
            get
            {
                return _unopenedTimesheetCount;
            }
            set
            {
                _unopenedTimesheetCount = value;
                OnPropertyChanged("UnopenedTimesheetCount");
            }
        }
        #endregion

        #region SearchAction
        /// <summary>
        /// Set once in the constructor; bound by the view to run the search on demand.
        /// </summary>
        public ICommand SearchAction
        {
            get;
            protected set;
        }
        #endregion
     
        #region Platform
        /// <summary>
        /// Set in the constructor from the running platform and exposed for binding.
        /// </summary>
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
        #endregion

        #region MenuTitle

        /// <summary>
        /// Holds a bindable title; nothing in this class assigns it.
        /// </summary>
        public string MenuTitle
        {
            get { return _MenuTitle; }
            set
            {
                _MenuTitle = value;
                OnPropertyChanged("MenuTitle");
            }
        }
        #endregion
	
        #region Hamburger
        /// <summary>
        /// Set in the constructor to broadcast the "Hamburger" message.
        /// </summary>
        public ICommand OnTapCommand
        {
            get;
            protected set;
        }
        #endregion

        #endregion
    }
}
