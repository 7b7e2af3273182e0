/*
 * Lets the user filter the locally held employee list by text and open the point summary for the
 * employee they pick. The constructor creates one ViewPointViewModel, and every selection reuses
 * it. InitData waits for any employee-list fetch still running, then keeps the full list in
 * _allEmployeeList and shows a copy in EmployeeList. The SearchText setter and SearchAction both
 * rebuild EmployeeList from that master list with a case-insensitive substring match. Choosing an
 * employee pushes a ViewPointView bound to the shared view model and then hands it the employee.
 */
using FenteRio.Data;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models.Base;
using FenteRio.Data.Models.EmployeeModel;
using FenteRio.Data.Models.WebApiModel;
using PortableResources.Resources;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using CommonUI.Views;
using Xamarin.Forms;

namespace CommonUI.ViewModels
{
    public class ViewPointEmployeeSearchViewModel : BaseViewModel
    {
        #region Variables

        private String _searchText;

        /// <summary>
        /// The master list is never changed by filtering. EmployeeList is always a new collection
        /// built from it.
        /// </summary>
        private ObservableCollection<Employee> _allEmployeeList;
        private ObservableCollection<Employee> _employeeList;
        private Employee _selectedEmployee;

        /// <summary>
        /// One instance serves every selection, so it keeps its state, such as its last employee
        /// and rows, between pushes.
        /// </summary>
        private ViewPointViewModel _viewPointViewModel;

        public ICommand OnTapCommand { get; protected set; }

        #endregion

        #region Constructor
        public ViewPointEmployeeSearchViewModel(INavigation navigation)
            : base()
        {
            try
            {
                _navigation = navigation;
                _viewPointViewModel = new ViewPointViewModel(_navigation);

                this.isIOS = Device.OnPlatform<bool>(true, false, true);

                OnTapCommand = new Command(() =>
                {
                    MessagingCenter.Send<ViewPointEmployeeSearchViewModel>(this, "Hamburger");
                });

                // This does nothing until both the list and the search text exist.
                SearchAction = new Command(() =>
                {
                    if (_allEmployeeList == null || _searchText == null)
                        return;
                    // Both sides are upper-cased before matching. For example, the text "smi"
                    // becomes "SMI" and matches a display text that upper-cases to "... SMITH".
                    EmployeeList = new ObservableCollection<Employee>(_allEmployeeList.Where(g => g.cEmployeeDisplayText.ToUpper().Contains(_searchText.ToUpper())));
                });
            }
            catch (Exception ex)
            {
                this.DisplayError(AppResources.UnexpectedErrorMsg);
                this.PostError(ex);
            }
        }
        #endregion

        #region InitData

        public async Task InitData()
        {
            try
            {
                if (_terminatePage)
                    return;

                IsBusy = true;

                // Polls once a second while another fetch has GetEmployeeListWait set. It stops
                // after HttpClientTimeout tries, so a value of 30 waits at most about 30 seconds.
                // The local list is then read either way.
                for (int i = 0; i < App.Context.HttpClientTimeout; i++)
                {
                    if (App.Context.GetEmployeeListWait)
                        await Task.Delay(1000);
                    else
                        break;
                }

                _allEmployeeList = await App.Context.GetEmployeeListFromLocal(EmployeeKeyType.cEmployeeName);
                // A copy is shown so that later filtering never alters _allEmployeeList. This also
                // shows the full list, whatever SearchText holds at this point.
                EmployeeList = new ObservableCollection<Employee>(_allEmployeeList);

                IsBusy = false;
            }
            catch (Exception ex)
            {
                // Clears the busy state on failure too, so the page does not stay blocked.
                IsBusy = false;
                this.DisplayError(AppResources.UnexpectedErrorMsg);
                this.PostError(ex);
            }

        }

        #endregion

        #region LoadData

        /// <summary>
        /// This method is async void and cannot be awaited. InitData handles its own errors.
        /// </summary>
        public async void LoadData()
        {
            await InitData();
        }

        #endregion

        #region Properties

        public String SearchText
        {
            set
            {
                try
                {
                    _searchText = value;

                    // Null or empty text restores the full list. If the list has not been loaded
                    // yet, an empty collection is shown instead.
                    if ((_searchText == "" || _searchText == null) && _allEmployeeList != null)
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

                    OnPropertyChanged("SearchText");
                }
                catch (Exception ex)
                {
                    this.DisplayError(AppResources.UnexpectedErrorMsg);
                    this.PostError(ex);
                }
            }
            get { return _searchText; }
        }

        public ICommand SearchAction { protected set; get; }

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
            get { return _selectedEmployee; }

            set
            {
                try
                {
                    // Only a new, non-null employee causes navigation. Choosing the current
                    // employee again does nothing, and null only clears the field, so the view can
                    // reset its selection.
                    if (_selectedEmployee != value && value != null)
                    {
                        _selectedEmployee = value;
                        OnPropertyChanged("SelectedEmployee");

                        // The push is not awaited. The employee is assigned right after it, and
                        // that setter on the shared view model starts its load when the employee
                        // differs from its current one.
                        _navigation.PushAsync(new ViewPointView(_viewPointViewModel));

                        _viewPointViewModel.SelectedEmployeeItem = _selectedEmployee;
                    }
                    else
                    {
                        _selectedEmployee = value;
                    }
                }
                catch (Exception ex)
                {
                    this.DisplayError(AppResources.UnexpectedErrorMsg);
                    this.PostError(ex);
                }
            }
        }

        public event EventHandler SelectedEmployeeClicked;

        #endregion

        #region IOS Property
        private bool _isIOS;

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
        private String _MenuTitle;

        public String MenuTitle
        {
            get { return _MenuTitle; }
            set
            {
                _MenuTitle = value;
                OnPropertyChanged("MenuTitle");
            }
        }
        #endregion

    }
}
