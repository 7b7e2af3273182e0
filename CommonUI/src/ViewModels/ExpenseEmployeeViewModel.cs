/*
 * Backs a searchable list of employees. InitData waits for a background employee load to finish,
 * reads the employees from local storage, stripes alternate rows and shows the full list. Search
 * text filters by a case-insensitive substring of each display text, and UnopenedTimesheetCount
 * follows the number of entries shown. Selecting an employee pushes the expense detail edit page
 * for that employee and then clears the selection so the same one can be picked again.
 */
using System;
using System.Windows.Input;
using System.Linq;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using FenteRio.Data.Models;
using FenteRio.Data.Models.EmployeeModel;
using FenteRio.Data.Enumerations;
using FenteRio.DataAccess;
using CommonUI.Views;
using PortableResources;
using System.Threading.Tasks;

namespace CommonUI.ViewModels
{
    using Resources = PortableResources.Resources;

    public class ExpenseEmployeeViewModel : BaseViewModel
    {
        private string _searchText;
        private ObservableCollection<Employee> _allEmployeeList;
        private ObservableCollection<Employee> _employeeList;
        private Employee _selectedEmployee;
        private int _unopenedTimesheetCount;
        private bool _isIOS;
        private string _MenuTitle;

        public ExpenseEmployeeViewModel(INavigation navigation)
        {
            try
            {
                CheckNetworkStatus();
                _navigation = navigation;

                // An empty search text matches every employee, because Contains("") is true; a
                // null text or an unloaded list leaves the list unchanged.
                SearchAction = new Command(() =>
                {
                    if (_allEmployeeList == null || _searchText == null)
                        return;
                    EmployeeList = new ObservableCollection<Employee>(_allEmployeeList.Where(g => g.cEmployeeDisplayText.ToUpper().Contains(_searchText.ToUpper())));
                    // This count holds the number of employees shown, not a number of timesheets.
                    UnopenedTimesheetCount = EmployeeList.Count;
                });

                OnTapCommand = new Command(() =>
                {
                    MessagingCenter.Send(this, "Hamburger");
                });

            }
            catch (Exception ex)
            {
                DisplayError(Resources.AppResources.UnexpectedErrorMsg);

                PostError(ex);
            }
        }

        public async Task InitData()
        {
            try
            {
                IsBusy = true;

                isIOS = Xamarin.Forms.Device.OnPlatform<bool>(true, false, true);

                // Polls once a second while the context still flags the employee list as loading,
                // at most HttpClientTimeout times. For example, a value of 30 waits up to about 30
                // seconds, and the local list is read whether or not the flag cleared.
                for (int i = 0; i < App.Context.HttpClientTimeout; i++)
                {
                    if (App.Context.GetEmployeeListWait == false)
                        break;

                    await Task.Delay(1000);
                }

                _allEmployeeList = await App.Context.GetEmployeeListFromLocal(EmployeeKeyType.EmployeeId);

                int iColour = 0;

                // iColour starts at 1, so the first, third, fifth rows get AlternateRowColor from
                // the merged resource dictionary; even rows keep their existing cRowColor.
                foreach (Employee o in _allEmployeeList)
                {
                    iColour++;

                    if (iColour % 2 == 1)
                        o.cRowColor = ((Color)((App.MergedDictionary)["AlternateRowColor"])).ToHex();
                }

                EmployeeList = new ObservableCollection<Employee>(_allEmployeeList);

                UnopenedTimesheetCount = _allEmployeeList.Count;

                IsBusy = false;
            }
            catch (Exception ex)
            {
                IsBusy = false;
                DisplayError(Resources.AppResources.UnexpectedErrorMsg);

                PostError(ex);
            }
        }

        /// <summary>
        /// No IsBusy handling here, because InitData sets and clears it itself, also on failure.
        /// </summary>
        public async void LoadData()
        {
            await InitData();
        }

        /// <summary>
        /// Empty or null text restores the full list, or an empty list before loading. Other text
        /// filters by uppercase substring, so "ann" matches "JOANNE". Before loading finishes,
        /// non-empty text leaves EmployeeList as it was.
        /// </summary>
        public string SearchText
        {
            get { return _searchText; }
            set
            {
                _searchText = value;

                if (_searchText == "" || _searchText == null)
                {
                    EmployeeList = _allEmployeeList == null ? new ObservableCollection<Employee>() : new ObservableCollection<Employee>(_allEmployeeList);
                    if (EmployeeList != null)
                    {
                        UnopenedTimesheetCount = EmployeeList.Count;
                    }
                    else 
                    {
                        UnopenedTimesheetCount = 0;
                    }
                }
                else if (_allEmployeeList != null)
                {
                    EmployeeList = new ObservableCollection<Employee>(_allEmployeeList.Where(g => g.cEmployeeDisplayText.ToUpper().Contains(_searchText.ToUpper())));
                    if (EmployeeList != null)
                        UnopenedTimesheetCount = EmployeeList.Count;
                    else
                    {
                        EmployeeList = new ObservableCollection<Employee>();
                        UnopenedTimesheetCount = 0;
                    } 

                }

                OnPropertyChanged("SearchText");
            }
        }

        public ObservableCollection<Employee> EmployeeList
        {
            get { return _employeeList; }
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
                // Null and repeated values are ignored, so clearing the selection from the view
                // does not navigate.
                if (_selectedEmployee != value && value != null)
                {
                    _selectedEmployee = value;

                    OnPropertyChanged("SelectedEmployee");
                    NavigateToTimesheet(_selectedEmployee);
                }
            }
        }

        /// <summary>
        /// Passes null for the sheet argument of the edit page. After the push completes, the
        /// selection is reset with a notification so the list view deselects the row.
        /// </summary>
        private async void NavigateToTimesheet(Employee pSelectedEmployee)
        {
            await _navigation.PushAsync(new ExpenseDetailsEditView(pSelectedEmployee.iSeq, pSelectedEmployee.cID, null)
            {
                Title = "[" + pSelectedEmployee.cID + "] " + Tools.GetEmployeeNameDisplayString(pSelectedEmployee.cFirstName, pSelectedEmployee.cLastName, App.Context.Settings.cLanguage)
            });

            _selectedEmployee = null;
            OnPropertyChanged("SelectedEmployee");
        }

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

        public ICommand SearchAction { get; protected set; }

        public bool isIOS
        {
            get { return _isIOS; }
            set
            {
                _isIOS = value;
                OnPropertyChanged("isIOS");

            }

        }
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

        public ICommand OnTapCommand { get; protected set; }

    }
}
