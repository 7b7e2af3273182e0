/*
 * Lets a user pick an employee from the locally stored list, narrowed by search text, and opens
 * the accrual summary for the pick. The full list lives in _allEmployeeList and the shown subset
 * in EmployeeList; the SearchText setter and SearchAction both filter by case-insensitive
 * substring on cEmployeeDisplayText. One ViewAccrualViewModel is built in the constructor and
 * reused: each new selection pushes a ViewAccrualView over it and then hands it the chosen
 * employee. LoadData must run before searching has anything to filter.
 */
using CommonUI.Views;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models.EmployeeModel;
using PortableResources.Resources;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace CommonUI.ViewModels
{
    public class ViewAccrualEmployeeSearchViewModel : BaseViewModel
    {
        private string _searchText;
        private ObservableCollection<Employee> _allEmployeeList;
        private ObservableCollection<Employee> _employeeList;

        private Employee _selectedEmployee;

        public event EventHandler SelectedEmployeeClicked;

        /// <summary>
        /// Shared by every page pushed from this search, so the summary page state carries over
        /// between selections.
        /// </summary>
        private ViewAccrualViewModel _viewAccrualViewModel;

        private bool _isIOS;
        private string _MenuTitle;

        #region Initialize

        public ViewAccrualEmployeeSearchViewModel(INavigation navigation)
        {
            try
            {
                _navigation = navigation;

                _viewAccrualViewModel = new ViewAccrualViewModel(_navigation);

                isIOS = Device.OnPlatform<bool>(true, false, true);

                OnTapCommand = new Command(() =>
                {
                    MessagingCenter.Send(this, "Hamburger");
                });

                // Null search text becomes an empty string, and Contains("") is true, so a null
                // search shows every employee.
                SearchAction = new Command(() =>
                {
                    if (_allEmployeeList != null)
                        EmployeeList = new ObservableCollection<Employee>(_allEmployeeList.Where(g => g.cEmployeeDisplayText.ToUpper().Contains((_searchText ?? "").ToUpper())));
                });
            }
            catch (Exception exc)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(exc);
            }
        }

        public async Task InitData()
        {
            try
            {
                if (_terminatePage)
                    return;

                IsBusy = true;

                //Check for wait
                for (int i = 0; i < App.Context.HttpClientTimeout; i++)
                {
                    // Polls once per second while the employee list is still being fetched, for at
                    // most HttpClientTimeout rounds; with a timeout of 30 that is about 30
                    // seconds, after which the local list is read anyway.
                    if (App.Context.GetEmployeeListWait == false)
                        break;

                    await Task.Delay(1000);
                }

                // The full list is kept separately and copied into EmployeeList, so filtering
                // never removes entries from the source.
                _allEmployeeList = await App.Context.GetEmployeeListFromLocal(EmployeeKeyType.Seq);
                EmployeeList = new ObservableCollection<Employee>(_allEmployeeList);

                IsBusy = false;
            }
            catch (Exception exc)
            {
                // Cleared in the catch as well so the busy indicator does not stay on after a
                // failure.
                IsBusy = false;
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(exc);
            }
        }

        public async void LoadData()
        {
            await InitData();
        }
        #endregion

        #region Properties/Functions
        public string SearchText
        {
            get { return this._searchText; }
            set
            {
                try
                {
                    this._searchText = value;
                    // Empty or null text restores the full list; when the list has not been loaded
                    // yet the result is an empty collection.
                    if((_searchText == "" || _searchText == null) && _allEmployeeList != null)
                    {
                        EmployeeList = new ObservableCollection<Employee>(_allEmployeeList);
                    }
                    else if (_allEmployeeList != null)
                    {
                        EmployeeList = new ObservableCollection<Employee>(_allEmployeeList.Where(g => g.cEmployeeDisplayText.ToUpper().Contains(_searchText.ToUpper())));
                    }
                    else
                    {
                        EmployeeList = new ObservableCollection<Employee>();
                    }
                    // Raised only after filtering succeeds; if filtering throws, the error is
                    // shown and no notification is sent.
                    OnPropertyChanged("SearchText");
                }
                catch (Exception exc)
                {
                    DisplayError(AppResources.UnexpectedErrorMsg);
                    PostError(exc);
                }
            }
        }

        public ObservableCollection<Employee> EmployeeList
        {
            get { return this._employeeList; }
            set { this._employeeList = value; OnPropertyChanged("EmployeeList"); }
        }

        public Employee SelectedEmployee
        {
            get { return this._selectedEmployee; }
            set
            {
                try
                {
                    // Choosing the same employee again or clearing the selection stores the value
                    // without navigating.
                    if ((this._selectedEmployee != value) && value != null)
                    {
                        this._selectedEmployee = value;
                        OnPropertyChanged("SelectedEmployee");
                        // The push is not awaited, so the summary's SelectedEmployeeItem setter,
                        // which starts a load for non-employee profiles, runs while the page is
                        // still being shown.
                        _navigation.PushAsync(new ViewAccrualView(_viewAccrualViewModel));
                        _viewAccrualViewModel.SelectedEmployeeItem = this._selectedEmployee;
                    }
                    else
                        this._selectedEmployee = value;
                }
                catch (Exception exc)
                {
                    DisplayError(AppResources.UnexpectedErrorMsg);
                    PostError(exc);
                }
            }
        }

        public ICommand SearchAction { get; protected set; }

        public bool isIOS
        {
            get { return this._isIOS; }
            set { this._isIOS = value; OnPropertyChanged("isIOS"); }
        }

        public string MenuTitle
        {
            get { return this._MenuTitle; }
            set { this._MenuTitle = value; OnPropertyChanged("MenuTitle"); }
        }
        public ICommand OnTapCommand { get; protected set; }
        #endregion

    }
}
