/*
 * Builds the tab strip for the time area and turns a tab tap into a replacement of the
 * master-detail page. The constructor takes App.Context as DataContext, fills TabList through
 * LoadData when a context exists, then wires TabSelectedCommand, which switches on the tapped
 * tab's Name. LoadData always adds Dashboard, adds Attendance when online, and adds Schedule when
 * online and the employee function keys contain the schedule code. SetSelectedTab marks a tab by
 * those same Name strings.
 */
using static CommonUI.Controls.NOVATab;
using CommonUI.Views;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models.EmployeeModel;
using PortableResources.Resources;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Forms;

namespace CommonUI.ViewModels
{
	public class TimeTabsViewModel : BaseViewModel
	{

		private ObservableCollection<TabItem> _tabList;

		public TimeTabsViewModel(INavigation navigation)
		{
			_navigation = navigation;

			this.DataContext = App.Context;

			// LoadData reads DataContext.FunctionKeyList, so it is skipped without a context and
			// TabList then stays null.
			if (DataContext != null)
			{
				LoadData();
			}

			TabSelectedCommand = new Command<TabItem>(async tab =>
			{
				// Every tap resets the current profile type to employee before any page is opened.
				App.Context.CurrentProfileType = ProfileType.employee;
				// The case labels must match the Name strings set in LoadData; a tab with any
				// other name does nothing.
				switch (tab.Name)
				{
					case "Dashboard":
						App.loginManager.SetMasterDetailPage(new NavigationPage(new TimeDashboardView()));
						break;
					case "Attendance":
						var clockInList = GetFunctionKeyListByCode(FunctionKeyCode.ClockInOut, ProfileType.employee);
						var actualClockInOut = clockInList.FirstOrDefault();
						var timesheetList = GetFunctionKeyListByCode(FunctionKeyCode.Timesheet, ProfileType.employee);
						var timeSheet = timesheetList.FirstOrDefault();
						// Attendance prefers the first clock-in/out key, falls back to the first
						// timesheet key, and opens the parameterless TimesheetView when neither
						// exists.
						if (actualClockInOut != null)
						{
							App.loginManager.SetMasterDetailPage(new NavigationPage(new TimesheetView(actualClockInOut)));
						}
						else
                        {
							if (timeSheet != null)
							{
								App.loginManager.SetMasterDetailPage(new NavigationPage(new TimesheetView(timeSheet)));
							}
                            else
                            {
								App.loginManager.SetMasterDetailPage(new NavigationPage(new TimesheetView()));
							}

						}



						break;
					case "Schedule":
						var scheduleList = GetFunctionKeyListByCode(FunctionKeyCode.Schedule, ProfileType.employee);
						var actualSchedule = scheduleList.FirstOrDefault();

						// Schedule opens only when a schedule key exists; otherwise the tap leaves
						// the current page in place. The key itself is not passed to the view.
						if (actualSchedule != null)
						{
							App.loginManager.SetMasterDetailPage(new NavigationPage(new ViewSchedulesView() { Title = AppResources.Time }));
						}
						break;
				}
			});

		}

		public void LoadData()
		{
			bool isOnline = Tools.IsOnline();
			List<TabItem> list = new List<TabItem>()
			{
				new TabItem() { Name = "Dashboard", DisplayText = AppResources.DashBoard }
			};
			if (isOnline)
			{
				list.Add(new TabItem() { Name = "Attendance", DisplayText = AppResources.Attendance });
			}
			// Both conditions are needed, so an offline session shows only Dashboard even when the
			// schedule key is present.
			if (isOnline && IsFunctionEnabled(FunctionKeyCode.Schedule))
			{
				list.Add(new TabItem() { Name = "Schedule", DisplayText = AppResources.Schedule });
			}
			TabList = new ObservableCollection<TabItem>(list);
		}

		private bool IsFunctionEnabled(FunctionKeyCode functionKeyCode)
		{
			// A null employee key list counts as the function being disabled.
			if(DataContext.FunctionKeyList.Employee != null)
				return DataContext.FunctionKeyList.Employee.Any(f => f.nCode == (int)functionKeyCode);
			else 
				return false;
		}

		public void SetSelectedTab(string tabName)
		{
			// Unknown names are ignored. Only the matching tab's flag is set; other tabs'
			// IsSelected values are not cleared here.
			var tab = TabList.SingleOrDefault(x => x.Name == tabName);
			if (tab != null)
			{
				tab.IsSelected = true;
			}
		}

		public ObservableCollection<TabItem> TabList
		{
			get { return this._tabList; }
			set { this._tabList = value; OnPropertyChanged("TabList"); }
		}

		public ICommand TabSelectedCommand { get; protected set; }
	}
}
