namespace CommonUI.ViewModels
{
	#region "Using Statements"

	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Threading.Tasks;
	using System.Windows.Input;
	using CommonUI.Views;
	using Xamarin.Forms;
	using Xamarin.Forms.Maps;
	using FenteRio.Data.Enumerations;
	using FenteRio.Data.Interfaces;
	using FenteRio.Data.Models.Base;
	using FenteRio.Data.Models.WebApiModel;
	using FenteRio.DataAccess;
	using FenteRio.Data.Models.TimeOffHRModel;
	using Plugin.Media;
	using Plugin.Media.Abstractions;
	using PortableResources.Resources;
	using FenteRio.Data.Models;

	#endregion

	/// <summary>
	/// Class TimeOffHRViewModel.
	/// Implements the <see cref="CommonUI.ViewModels.BaseViewModel" />
	/// </summary>
	/// <seealso cref="CommonUI.ViewModels.BaseViewModel" />
	public class TimeOffHRViewModel : BaseViewModel
	{

        /// <summary>
        /// Available amount list
        /// </summary>
        private ObservableCollection<AvailableLeaveAmountHR> _availableLeaveList = new ObservableCollection<AvailableLeaveAmountHR>();

        /// <summary>
        /// Scheduled amount list
        /// </summary>
        private ObservableCollection<ScheduledLeaveAmountHR> _scheduledLeaveList = new ObservableCollection<ScheduledLeaveAmountHR>();

        /// <summary>
        /// Pending amount list
        /// </summary>
        private ObservableCollection<PendingLeaveItemHR> _pendingLeaveList = new ObservableCollection<PendingLeaveItemHR>();

        /// <summary>
        /// True if to show available and scheduled tabs only
        /// <summary>
        private bool _showTwoTabs;

        /// <summary>
        /// True if to show available, scheduled and pending tabs
        /// <summary>
        private bool _showAllTabs;

        /// <summary>
        /// The unit type
        /// </summary>
        private string _unitType;

        /// <summary>
        /// The color used for underline of selected tab
        /// Enable only if it contains a valid value
        /// <summary>
		private Color _selectedColor = Color.FromHex("#FAAC02");

        /// <summary>
        /// The color used for underline of unselected tabs
        /// Enable only if it contains a valid value
        /// <summary>
        private Color _unSelectedColor = Color.FromHex("#C3C3C3");

        /// <summary>
        /// The color used for text of selected tab
        /// Enable only if it contains a valid value
        /// <summary>
        private Color _selectedTabTextColor;

        /// <summary>
        /// The color used for text of unselected tabs
        /// Enable only if it contains a valid value
        /// <summary>
        private Color _unSelectedTabTextColor;

        /// <summary>
        /// The color used for background of selected tab
        /// Enable only if it contains a valid value
        /// <summary>
        private Color _selectedTabBackgroundColor;

        /// <summary>
        /// The color used for background of unselected tabs
        /// Enable only if it contains a valid value
        /// <summary>
        private Color _unSelectedTabBackgroundColor;

        /// <summary>
        /// True if associated tab is selected.
        /// <summary>
        private bool _isAvailableTabSelected = true;

        /// <summary>
        /// True if associated tab is selected.
        /// <summary>
        private bool _isScheduledTabSelected;

        /// <summary>
        /// True if associated tab is selected.
        /// <summary>
        private bool _isPendingTabSelected;

        /// <summary>
        /// The color used for underline of available tab
        /// Enable only if it contains a valid value
        /// <summary>
        private Color _availableLineColor;

        /// <summary>
        /// The color used for text of available tab
        /// Enable only if it contains a valid value
        /// <summary>
        private Color _availableTextColor;

        /// <summary>
        /// The color used for background of available tab
        /// Enable only if it contains a valid value
        /// <summary>
        private Color _availableBackgroundColor;

        /// <summary>
        /// The color used for underline of scheduled tab
        /// Enable only if it contains a valid value
        /// <summary>
        private Color _scheduledLineColor;

        /// <summary>
        /// The color used for text of scheduled tab
        /// Enable only if it contains a valid value
        /// <summary>
        private Color _scheduledTextColor;

        /// <summary>
        /// The color used for background of scheduled tab
        /// Enable only if it contains a valid value
        /// <summary>
        private Color _scheduledBackgroundColor;

        /// <summary>
        /// The color used for underline of pending tab
        /// Enable only if it contains a valid value
        /// <summary>
        private Color _pendingLineColor;

        /// <summary>
        /// The color used for text of pending tab
        /// Enable only if it contains a valid value
        /// <summary>
        private Color _pendingTextColor;

        /// <summary>
        /// The color used for background of pending tab
        /// Enable only if it contains a valid value
        /// <summary>
        private Color _pendingBackgroundColor;

		/// <summary>
		/// The as of date.
		/// </summary>
		private DateTime _asOfDate;

        /// <summary>
        /// True if to show request time off button
        /// </summary>
        private bool _showRequestButton;


		/// <summary>
		/// The _MenuTitle
		/// </summary>
		private string _MenuTitle;

        /// <summary>
        /// Available list observable property.
        /// </summary>
        public ObservableCollection<AvailableLeaveAmountHR> AvailableLeaveList
        {
            get { return _availableLeaveList; }
            set
            {
                _availableLeaveList = value;
                OnPropertyChanged("AvailableLeaveList");
            }
        }


        /// <summary>
        /// Scheduled list observable property.
        /// </summary>
        public ObservableCollection<ScheduledLeaveAmountHR> ScheduledLeaveList
        {
            get { return _scheduledLeaveList; }
            set
            {
                _scheduledLeaveList = value;
                OnPropertyChanged("ScheduledLeaveList");
            }
        }

        /// <summary>
        /// Pending list observable property.
        /// </summary>
        public ObservableCollection<PendingLeaveItemHR> PendingLeaveList
        {
            get { return _pendingLeaveList; }
            set
            {
                _pendingLeaveList = value;
                OnPropertyChanged("PendingLeaveList");
            }
        }

        /// <summary>
        /// ShowTwoTabs observable property.
        /// </summary>
        public bool ShowTwoTabs
        {
            get
            {
                return _showTwoTabs;
            }
            set
            {
                _showTwoTabs = value;
                OnPropertyChanged("ShowTwoTabs");
            }
        }

        /// <summary>
        /// ShowAllTabs observable property.
        /// </summary>
        public bool ShowAllTabs
        {
            get
            {
                return _showAllTabs;
            }
            set
            {
                _showAllTabs = value;
                OnPropertyChanged("ShowAllTabs");
            }
        }


        /// <summary>
        /// UnitType observable property.
        /// </summary>
        public string UnitType
        {
            get
            {
                return _unitType;
            }
            set
            {
                _unitType = value;
                OnPropertyChanged("UnitType");
            }
        }


        /// <summary>
        /// IsAvailableTabSelected observable property.
        /// </summary>
        public bool IsAvailableTabSelected
        {
            get => _isAvailableTabSelected;
            set
            {
                _isAvailableTabSelected = value;
                OnPropertyChanged("IsAvailableTabSelected");
            }
        }

        /// <summary>
        /// IsScheduledTabSelected observable property.
        /// </summary>
        public bool IsScheduledTabSelected
        {
            get => _isScheduledTabSelected;
            set
            {
                _isScheduledTabSelected = value;
                OnPropertyChanged("IsScheduledTabSelected");
            }
        }

        /// <summary>
        /// IsPendingTabSelected observable property.
        /// </summary>
        public bool IsPendingTabSelected
        {
            get => _isPendingTabSelected;
            set
            {
                _isPendingTabSelected = value;
                OnPropertyChanged("IsPendingTabSelected");
            }
        }


        /// <summary>
        /// AvailableLineColor observable property.
        /// </summary>
        public Color AvailableLineColor
        {
            get
            {
                return _availableLineColor;
            }
            set
            {
                _availableLineColor = value;
                OnPropertyChanged("AvailableLineColor");
            }
        }


        /// <summary>
        /// AvailableTextColor observable property.
        /// </summary>
        public Color AvailableTextColor
        {
            get
            {
                return _availableTextColor;
            }
            set
            {
                _availableTextColor = value;
                OnPropertyChanged("AvailableTextColor");
            }
        }


        /// <summary>
        /// AvailableBackgroundColor observable property.
        /// </summary>
        public Color AvailableBackgroundColor
        {
            get
            {
                return _availableBackgroundColor;
            }
            set
            {
                _availableBackgroundColor = value;
                OnPropertyChanged("AvailableBackgroundColor");
            }
        }


        /// <summary>
        /// ScheduledLineColor observable property.
        /// </summary>
        public Color ScheduledLineColor
        {
            get
            {
                return _scheduledLineColor;
            }
            set
            {
                _scheduledLineColor = value;
                OnPropertyChanged("ScheduledLineColor");
            }
        }


        /// <summary>
        /// ScheduledTextColor observable property.
        /// </summary>
        public Color ScheduledTextColor
        {
            get
            {
                return _scheduledTextColor;
            }
            set
            {
                _scheduledTextColor = value;
                OnPropertyChanged("ScheduledTextColor");
            }
        }


        /// <summary>
        /// ScheduledBackgroundColor observable property.
        /// </summary>
        public Color ScheduledBackgroundColor
        {
            get
            {
                return _scheduledBackgroundColor;
            }
            set
            {
                _scheduledBackgroundColor = value;
                OnPropertyChanged("ScheduledBackgroundColor");
            }
        }

        /// <summary>
        /// PendingLineColor observable property.
        /// </summary>
        public Color PendingLineColor
        {
            get
            {
                return _pendingLineColor;
            }
            set
            {
                _pendingLineColor = value;
                OnPropertyChanged("PendingLineColor");
            }
        }


        /// <summary>
        /// PendingTextColor observable property.
        /// </summary>
        public Color PendingTextColor
        {
            get
            {
                return _pendingTextColor;
            }
            set
            {
                _pendingTextColor = value;
                OnPropertyChanged("PendingTextColor");
            }
        }


        /// <summary>
        /// PendingBackgroundColor observable property.
        /// </summary>
        public Color PendingBackgroundColor
        {
            get
            {
                return _pendingBackgroundColor;
            }
            set
            {
                _pendingBackgroundColor = value;
                OnPropertyChanged("PendingBackgroundColor");
            }
        }

        /// <summary>
        /// AsOfDate observable property.
        /// </summary>
        public DateTime AsOfDate
        {
            get
            {
                return _asOfDate;
            }
            set
            {
                var loaded = _asOfDate != DateTime.MinValue;
                _asOfDate = value;
                OnPropertyChanged("AsOfDate");
                if (loaded)
                {
                    LoadData();
                }
            }
        }

        /// <summary>
        /// ShowRequestButton observable property.
        /// </summary>
        public bool ShowRequestButton
        {
            get
            {
                return _showRequestButton;
            }
            set
            {
                _showRequestButton = value;
                OnPropertyChanged("ShowRequestButton");
            }
        }

		/// <summary>
		/// AvailableClickAction command.
		/// </summary>
		public ICommand AvailableClickAction { get; protected set; }

		/// <summary>
		/// ScheduledClickAction command.
		/// </summary>
		public ICommand ScheduledClickAction { get; protected set; }

		/// <summary>
		/// PendingClickAction command.
		/// </summary>
		public ICommand PendingClickAction { get; protected set; }

        /// <summary>
        /// CancelRequest command.
        /// </summary>
        public ICommand CancelRequestCommand { get; protected set; }

        /// <summary>
        /// RequestLeaveAction command.
        /// </summary>
        public ICommand RequestLeaveAction { get; protected set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="TimeOffHRViewModel" /> class.
        /// </summary>
        /// <param name="navigation">The navigation.</param>
        public TimeOffHRViewModel(INavigation navigation)
		{
			_navigation = navigation;

			_selectedColor = (Color)App.MergedDictionary["TabSelected"];
            _selectedTabTextColor = (Color)App.MergedDictionary["Link"];
            _unSelectedTabTextColor = (Color)App.MergedDictionary["DefaultText"];
            _selectedTabBackgroundColor = (Color)App.MergedDictionary["TabSelectedBackground"];
            _unSelectedTabBackgroundColor = (Color)App.MergedDictionary["TabBackground"];

            SetTabSelected("Available");
            IsAvailableTabSelected = true;
            AsOfDate = DateTime.Today;
            AvailableClickAction = new Command(() =>
            {
                SetTabSelected("Available");
            });

            ScheduledClickAction = new Command(() =>
            {
                SetTabSelected("Scheduled");
            });

            PendingClickAction = new Command(() =>
            {
                SetTabSelected("Pending");
            });

            CancelRequestCommand = new Command<PendingLeaveItemHR>((param =>
            {
                //Let's confirm first from view model
                //Then notify the view to show alert message
                //User confirms yes, then process removal
                MessagingCenter.Send(this, "ConfirmRemove", param.Token);
            }));

            RequestLeaveAction = new Command(() =>
            {
                _navigation.PushAsync(new RequestHRTimeOffView());
            });

        }

        /// <summary>
        /// Set color to the selected tab
        /// </summary>
        /// <param name="selectedTab">The name of selected tab</param>
        private void SetTabSelected(string selectedTab)
        {
            if (selectedTab == "Available")
            {
                AvailableLineColor = _selectedColor;
                AvailableBackgroundColor = _selectedTabBackgroundColor;
                AvailableTextColor = _selectedTabTextColor;

                ScheduledLineColor = _unSelectedColor;
                ScheduledBackgroundColor = _unSelectedTabBackgroundColor;
                ScheduledTextColor = _unSelectedTabTextColor;

                PendingLineColor = _unSelectedColor;
                PendingBackgroundColor = _unSelectedTabBackgroundColor;
                PendingTextColor = _unSelectedTabTextColor;

                IsScheduledTabSelected = false;
                IsAvailableTabSelected = true;
                IsPendingTabSelected = false;
            }
            else if (selectedTab == "Scheduled")
            {

                ScheduledLineColor = _selectedColor;
                ScheduledBackgroundColor = _selectedTabBackgroundColor;
                ScheduledTextColor = _selectedTabTextColor;

                AvailableLineColor = _unSelectedColor;
                AvailableBackgroundColor = _unSelectedTabBackgroundColor;
                AvailableTextColor = _unSelectedTabTextColor;

                PendingLineColor = _unSelectedColor;
                PendingBackgroundColor = _unSelectedTabBackgroundColor;
                PendingTextColor = _unSelectedTabTextColor;

                IsAvailableTabSelected = false;
                IsScheduledTabSelected = true;
                IsPendingTabSelected = false;
            }
            else if (selectedTab == "Pending")
            {
                ScheduledLineColor = _unSelectedColor;
                ScheduledBackgroundColor = _unSelectedTabBackgroundColor;
                ScheduledTextColor = _unSelectedTabTextColor;

                AvailableLineColor = _unSelectedColor;
                AvailableBackgroundColor = _unSelectedTabBackgroundColor;
                AvailableTextColor = _unSelectedTabTextColor;

                PendingLineColor = _selectedColor;
                PendingBackgroundColor = _selectedTabBackgroundColor;
                PendingTextColor = _selectedTabTextColor;

                IsAvailableTabSelected = false;
                IsScheduledTabSelected = false;
                IsPendingTabSelected = true;
            }
        }

        /// <summary>
        /// Load all data from data source.
        /// </summary>
        /// <returns></returns>
        public async Task LoadData()
        {
            try
            {
                if (_terminatePage)
                {
                    return;
                }

                IsBusy = true;

                //Load all the data up front.
                DataResponse<TimeOffModelHR> vResults = await App.Context.GetHRTimeOffAvailableList(AsOfDate);

                if (vResults._errorCode == ErrorCodes.SUCCESS)
                {
                    TimeOffModelHR vTimeOffModel = new TimeOffModelHR();
                    vTimeOffModel = vResults.Data;

                    if (vTimeOffModel != null)
                    {

                        ShowRequestButton = vTimeOffModel.ShowLeaveRequestButton;

                        var availableLeaveList = vTimeOffModel.AvailableLeave;

                        UnitType = vTimeOffModel.LeaveUnit;

                        List<AvailableLeaveAmountHR> vTempAvailableLeaveList = new List<AvailableLeaveAmountHR>();

                        if (availableLeaveList != null)
                        foreach (var item in availableLeaveList)
                        {
                            vTempAvailableLeaveList.Add(new AvailableLeaveAmountHR
                            {
                                LeaveType = item.LeaveType,
                                TakenAmount = item.TakenAmount,
                                AccruedAmount = item.AccruedAmount,
                                AdjustedAmount = item.AdjustedAmount,
                                CarryoverAmount = item.CarryoverAmount,
                                AvailableAmount = item.AvailableAmount,
                                PeriodStartDate = item.PeriodStartDate,
                                HeaderText = string.Format(AppResources.LeaveAvailableHeaderMsg, item.AvailableAmount.HasValue ? item.AvailableAmount.Value.ToString("N2") : "0.00", UnitType, item.LeaveType)
                            });
                        }

                        AvailableLeaveList = new ObservableCollection<AvailableLeaveAmountHR>(vTempAvailableLeaveList);

                        List<ScheduledLeaveAmountHR> vTempScheduledLeaveList = new List<ScheduledLeaveAmountHR>();

                        if (vTimeOffModel.ScheduledLeave != null)
                        {
                            foreach (var item in vTimeOffModel.ScheduledLeave)
                            {
                                vTempScheduledLeaveList.Add(new ScheduledLeaveAmountHR
                                {
                                    LeaveType = item.LeaveType,
                                    LeaveQuantity = item.LeaveQuantity,
                                    StartDate = item.StartDate,
                                    EndDate = item.EndDate,
                                    Comments = item.Comments,
                                    HeaderText = string.Format(AppResources.LeaveScheduledHeaderMsg, item.LeaveQuantity, UnitType, item.LeaveType)

                                });
                            }

                            ScheduledLeaveList = new ObservableCollection<ScheduledLeaveAmountHR>(vTempScheduledLeaveList);
                        }

                        List<PendingLeaveItemHR> vTempPendingLeaveList = new List<PendingLeaveItemHR>();

                        if (vTimeOffModel.PendingLeave != null)
                        {
                            foreach (var item in vTimeOffModel.PendingLeave)
                            {
                                vTempPendingLeaveList.Add(new PendingLeaveItemHR
                                {
                                    Token = item.Token,
                                    LeaveType = item.LeaveType,
                                    LeaveQuantity = item.LeaveQuantity,
                                    StartDate = item.StartDate,
                                    EndDate = item.EndDate,
                                    EmployeeComment = item.EmployeeComment,
                                    HeaderText = string.Format(AppResources.LeaveAvailableHeaderMsg, item.LeaveQuantity, UnitType, item.LeaveType)
                                });
                            }

                        }

                        PendingLeaveList = new ObservableCollection<PendingLeaveItemHR>(vTempPendingLeaveList);

                        if(PendingLeaveList.Count > 0)
                        {
                            ShowAllTabs = true;
                            ShowTwoTabs = false;
                       
                        }
                        else
                        {
                            ShowTwoTabs = true;
                            ShowAllTabs = false;
                       
                        }
                    }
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

        /// <summary>
        /// Cancel Leave Request
        /// </summary>
        public async Task RemoveRequest(string leaveToken)
        {
            try
            {
                IsBusy = true;

                var response = await App.Context.CancelLeaveRequest(leaveToken);
                if (response._errorCode == ErrorCodes.SUCCESS)
                {
                    await LoadData();

                    if (AvailableClickAction.CanExecute(null))
                    {
                        AvailableClickAction.Execute(null);
                    }
                }
            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Gets or sets the _ MenuTitle.
        /// </summary>
        /// <value>The _ MenuTitle.</value>
        public string MenuTitle
		{
			get { return _MenuTitle; }
			set
			{
				_MenuTitle = value;
				OnPropertyChanged("MenuTitle");
			}
		}

	}
}
