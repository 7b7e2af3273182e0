using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models.TimeOffRequestModel;
using PortableResources.Resources;
using Xamarin.Forms;

namespace CommonUI.ViewModels
{
    /// <summary>
    /// The time-off requests of two tabs: Myself (the employee's own) and My Team (everyone's, which the
    /// supervisor approves or declines). A tap opens the request's details; they are read again when the
    /// list shows up.
    /// </summary>
    public class ManageTimeOffRequestsDualViewModel : BaseViewModel
    {
        private ObservableCollection<TimeOffRequest> _requestList = new ObservableCollection<TimeOffRequest>();
        private TimeOffRequest _selectedRecord;
        private bool _showMyself;
        private bool _showMyTeam;
        private bool _showMenu;
        private string _menuTitle;
        private bool _isIOS;

        public ICommand MyselfClickAction { protected set; get; }
        public ICommand MyTeamClickAction { protected set; get; }
        public ICommand OnTapCommand { protected set; get; }

        /// <summary>
        /// pSelectedTab: the label of the tab to open (AppResources.Myself or AppResources.MyTeam). A login
        /// without an employee profile has My Team only, one without a user profile Myself only.
        /// </summary>
        public ManageTimeOffRequestsDualViewModel(INavigation navigation, string pSelectedTab)
        {
            try
            {
                CheckNetworkStatus();
                _navigation = navigation;
                isIOS = Device.RuntimePlatform == Device.iOS;

                bool hasEmployee = App.Context.Access.Employee != null;
                bool hasUser = App.Context.Access.User != null;
                ShowMenu = hasEmployee && hasUser;
                SetTabSelected(hasEmployee && (pSelectedTab == AppResources.Myself || !hasUser));

                MyselfClickAction = new Command(() =>
                {
                    SetTabSelected(true);
                    LoadData();
                });
                MyTeamClickAction = new Command(() =>
                {
                    SetTabSelected(false);
                    LoadData();
                });
                OnTapCommand = new Command(() =>
                {
                    MessagingCenter.Send(this, "Hamburger");
                });
            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// Selects a tab; the details opened from it act for the employee (Myself) or the supervisor (My Team).
        /// </summary>
        private void SetTabSelected(bool pMyself)
        {
            ShowMyself = pMyself;
            ShowMyTeam = !pMyself;
            App.Context.CurrentProfileType = pMyself ? ProfileType.Employee : ProfileType.User;
        }

        /// <summary>
        /// Reads the requests of the selected tab, from a year back to three years ahead, by work date.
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
                DateTime today = DateTime.Today;
                DateTime startDate = new DateTime(today.Year - 1, today.Month, 1);
                DateTime endDate = new DateTime(today.Year + 3, 1, 1);
                int employeeSeq = App.Context.Profile.Employee?.iSeq ?? 0;

                var response = await App.Context.GetTimeOffRequests<TimeOffRequest>(startDate, endDate, employeeSeq, ShowMyself, (int)SupervisorEmployeeFilter.All);
                if (response._errorCode == ErrorCodes.OK)
                {
                    RequestList = new ObservableCollection<TimeOffRequest>((response.DataList ?? new ObservableCollection<TimeOffRequest>())
                        .OrderBy(r => r.dWorkDate).ThenBy(r => r.cEmployeeFullName));
                }
                else
                {
                    RequestList = new ObservableCollection<TimeOffRequest>();
                    DisplayError(response._errorCode);
                }
                IsBusy = false;
            }
            catch (Exception ex)
            {
                IsBusy = false;
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        private async void NavigateToDetail(TimeOffRequest pSelectedRecord)
        {
            try
            {
                await _navigation.PushAsync(new Views.ManageTimeOffRequestDetailsView(pSelectedRecord.iScheduleSeq) { Title = MenuTitle });
                _selectedRecord = null;
            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        public ObservableCollection<TimeOffRequest> RequestList
        {
            get { return _requestList; }
            set
            {
                _requestList = value;
                OnPropertyChanged("RequestList");
                OnPropertyChanged("RequestCount");
            }
        }

        public int RequestCount
        {
            get { return _requestList?.Count ?? 0; }
        }

        public TimeOffRequest SelectedRecord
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

        public bool ShowMyself
        {
            get { return _showMyself; }
            set { _showMyself = value; OnPropertyChanged("ShowMyself"); }
        }

        public bool ShowMyTeam
        {
            get { return _showMyTeam; }
            set { _showMyTeam = value; OnPropertyChanged("ShowMyTeam"); }
        }

        /// <summary>
        /// Both tabs are offered (the login has an employee and a user profile).
        /// </summary>
        public bool ShowMenu
        {
            get { return _showMenu; }
            set { _showMenu = value; OnPropertyChanged("ShowMenu"); }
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
