/*
 * Backs an employee picker screen. InitData waits while an employee-list fetch is flagged as
 * pending, loads the locally stored list keyed by employee number into _allEmployeeList, and shows
 * a copy of it in EmployeeList. Setting SearchText or running SearchAction filters that master
 * list by a case-insensitive substring match on each employee's display text and builds a new
 * collection. Picking an employee raises SelectedEmployeeClicked and then closes the screen.
 * Exceptions on these paths are shown to the user and posted rather than rethrown.
 */
using System;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using FenteRio.Data.Models.EmployeeModel;
using FenteRio.Data.Enumerations;
using CommonUI.Controls;
using System.Windows.Input;
using PortableResources.Resources;

namespace CommonUI.ViewModels
{
    public class EmployeeSearchViewModel : BaseViewModel
    {
        private string _searchText;
        /// <summary>
        /// Master list, never changed by filtering; EmployeeList holds the filtered view bound to
        /// the screen.
        /// </summary>
        private ObservableCollection<Employee> _allEmployeeList;
        private ObservableCollection<Employee> _employeeList;
        private Employee _selectedEmployee;
        /// <summary>
        /// Set true only on Android after a load; nothing in this class reads or resets it.
        /// </summary>
        public bool IsBackFromEmployeeSearch;
        private bool _isIOS = false;
        private string _MenuTitle;

        public EmployeeSearchViewModel(INavigation navigation)
        {


            try
            {
                _navigation = navigation;
                // Null search text is treated as empty, which matches every employee; does nothing
                // until InitData has loaded the master list.
                SearchAction = new Command(() =>
                {
                    if (_allEmployeeList == null)
                    {
                        return;
                    }
                    EmployeeList = new ObservableCollection<Employee>(_allEmployeeList.Where(
         g => g.cEmployeeDisplayText.ToUpper().Contains((_searchText ?? string.Empty).ToUpper())));
                });

                OnTapCommand = new Command(() =>
                {
                    // Publishes a "Hamburger" message with this view model as sender for any
                    // subscribers to handle.
                    MessagingCenter.Send<EmployeeSearchViewModel>(this, "Hamburger");
                });
            }
            catch (Exception e)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(e);
            }
        }

        public async Task InitData()
        {
            try
            {
                if (_terminatePage)
                {
                    return;
                }
                // OnPlatform takes iOS, Android and Windows Phone values in that order, so this is
                // true on iOS and Windows Phone and false on Android.
                isIOS = Device.OnPlatform(true, false, true);
                IsBusy = true;
                // Polls once a second while the wait flag stays set, for at most HttpClientTimeout
                // rounds; with a timeout of 30 it waits about 30 seconds at most, then loads from
                // local storage either way.
                for (int i = 0; i < (int)App.Context.HttpClientTimeout; i++)
                {
                    if (!App.Context.GetEmployeeListWait)
                    {
                        break;
                    }
                    await Task.Delay(1000);
                }
                _allEmployeeList = await App.Context.GetEmployeeListFromLocal(EmployeeKeyType.EmployeeNo);
                EmployeeList = new ObservableCollection<Employee>(_allEmployeeList);
                IsBusy = false;

                if (Device.OS == TargetPlatform.Android)
                {
                    IsBackFromEmployeeSearch = true;
                }
            }
            catch (Exception e)
            {

                // Cleared here too so a failed load does not leave the busy indicator running.
                IsBusy = false;
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(e);
            }
        }
        /// <summary>
        /// Fire-and-forget wrapper that callers cannot await; InitData catches its own exceptions.
        /// </summary>
        public async void LoadData()
        {
            await InitData();
        }
        #region public property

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
                    
                    // Null or empty text restores the full list. Before any data is loaded, every
                    // text gives an empty list. Both sides are uppercased, so "ann" matches a
                    // display text of "Joanna".
                    if ((_searchText == "" || _searchText == null) && _allEmployeeList != null)
                    {
                        EmployeeList = new ObservableCollection<Employee>(_allEmployeeList);
                    }
                    else if (_allEmployeeList != null)
                    {
                        EmployeeList = new ObservableCollection<Employee>(_allEmployeeList.Where(
                  g => g.cEmployeeDisplayText.ToUpper().Contains(_searchText.ToUpper())));
                    }
                    else
                    {
                        EmployeeList = new ObservableCollection<Employee>();
                    }
                    OnPropertyChanged("SearchText");
                }
                catch (Exception e)
                {
                    DisplayError(AppResources.UnexpectedErrorMsg);
                    PostError(e);
                }
            }
        }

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
                try
                {
                    // Null and reselection of the current employee are ignored, so clearing the
                    // list's selection does not fire the event or close the screen again.
                    if (_selectedEmployee != value && value != null)
                    {
                        _selectedEmployee = value;
                        OnPropertyChanged("SelectedEmployee");

                        // The handler runs before CloseScreen, with the chosen employee as sender
                        // and null event arguments.
                        SelectedEmployeeClicked(_selectedEmployee, null);

                        CloseScreen();
                    }
                }
                catch (Exception e)
                {

                    DisplayError(AppResources.UnexpectedErrorMsg);
                    PostError(e);
                }
            }
        }

        public ICommand SearchAction { get; protected set; }
        #endregion

        #region public event

        public event System.EventHandler SelectedEmployeeClicked;

        #endregion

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
