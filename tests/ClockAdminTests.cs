using System;
using System.Linq;
using System.Threading.Tasks;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models.PunchModel;
using FenteRio.DataAccess;
using Newtonsoft.Json.Linq;
using PortableResources.Resources;
using TalvaFen.ViewModels;
using Xamarin.Forms;
using Xunit;

namespace TalvaFen.Tests
{
	/// <summary>
	/// The clock's admin console and its timesheet management, driven from the menu's navigation
	/// behind the device check.
	/// </summary>
	[Collection("phone")]
	public class ClockAdminTests
	{
		/// <summary>
		/// The signed-in clock on the menu's navigation; the menu page itself is left out (it runs the
		/// device check). The clock profile's key-press timeout is long, so no page closes during a test;
		/// pProfile sets other fields of the profile before the sign-in. The pay period chosen last is
		/// forgotten, as in a new process.
		/// </summary>
		static TestPhone Open(object pProfile = null)
		{
			var phone = new TestPhone().Start();
			phone.WaitFor(() => phone.Phone.Screen.Dialogs.Count > 0);
			Server(() => WebApi.Patch("clockprofiles", new { iSeq = 1 }, new { iKeyPressTimeout = 300 }));
			if (pProfile != null)
			{
				Server(() => WebApi.Patch("clockprofiles", new { iSeq = 1 }, pProfile));
			}
			phone.SignIn();
			Application.Current.MainPage = new NavigationPage(new ContentPage { Title = "Menu" });
			App.nPeriodSession = -1;
			phone.Do("answer OK");
			return phone;
		}

		/// <summary>
		/// The clock menu's view model on the navigation, with its keys, as the menu page loads it.
		/// </summary>
		static MainMenuViewModel Menu()
		{
			var menu = new MainMenuViewModel(Application.Current.MainPage.Navigation);
			menu.LoadData();
			return menu;
		}

		/// <summary>
		/// The admin console through the side menu and the clock's admin password.
		/// </summary>
		static void AdminConsole(TestPhone phone)
		{
			Menu().AdminConsoleAction.Execute(null);
			Tap(phone, "[entry]", "2468");
			Assert.IsType<Views.AdminConsoleView>(phone.Phone.Screen.CurrentPage);
		}

		/// <summary>
		/// A clock key chosen from the side menu's list of all keys.
		/// </summary>
		static void Key(TestPhone phone, string pKey)
		{
			Menu().ViewAllAction.Execute(null);
			Tap(phone, "[row] " + pKey);
		}

		static T Server<T>(Func<Task<T>> pCall) => Task.Run(pCall).GetAwaiter().GetResult();

		static JObject Timesheet(int pSeq) => Server(() => WebApi.List<JObject>("timesheets", new { iTimesheetSeq = pSeq })).Single();

		/// <summary>
		/// Taps the screen item whose text ends with pText, else the first that holds it, or types pArg into it.
		/// </summary>
		static void Tap(TestPhone phone, string pText, string pArg = null)
		{
			var lines = phone.Screen.Split('\n').Where(l => l.Contains(". ") && l.Contains(pText)).ToList();
			string line = lines.FirstOrDefault(l => l.EndsWith(pText)) ?? lines.FirstOrDefault();
			Assert.True(line != null, pText + " not on\n" + phone.Screen);
			string n = line.Trim().Split('.')[0];
			phone.Do(pArg == null ? "tap " + n : "type " + n + " " + pArg);
		}

		static void Waits(TestPhone phone, string pText) => phone.WaitFor(() => phone.Phone.Screen.Render().Contains(pText));

		[Fact]
		public void AdminPasswordOpensTheConsoleAndAnyOtherShowsTheError()
		{
			using (var phone = Open())
			{
				Menu().AdminConsoleAction.Execute(null);
				Tap(phone, "[button] " + AppResources.OK);
				Assert.Contains("! alert: " + AppResources.Error + " | " + AppResources.msgPleaseEnterPassword, phone.Screen);
				phone.Do("answer OK");
				Tap(phone, "[entry]", "9999");
				Assert.Contains("! alert: " + AppResources.Error + " | " + AppResources.msgIncorrectPassword, phone.Screen);
				phone.Do("answer OK");
				Assert.IsType<Views.ACPasswordView>(phone.Phone.Screen.CurrentPage);

				Tap(phone, "[entry]", "2468");
				Assert.IsType<Views.AdminConsoleView>(phone.Phone.Screen.CurrentPage);
				Assert.Equal(5, phone.Screen.Split('\n').Count(l => l.Contains("[row] ")));
			}
		}

		[Fact]
		public void WithoutAnAdminPasswordTheCodesOwnOpensTheConsole()
		{
			using (var phone = Open(new { cAdminPassword = "" }))
			{
				Menu().AdminConsoleAction.Execute(null);
				Tap(phone, "[entry]", "9999");
				Assert.IsType<Views.AdminConsoleView>(phone.Phone.Screen.CurrentPage);
			}
		}

		[Fact]
		public void ConsoleItemsOpenTheirPagesAndBackLeavesTheConsole()
		{
			using (var phone = Open())
			{
				AdminConsole(phone);
				foreach (var (item, page) in new[] { (AppResources.AC_Authentication, typeof(Views.AuthenticateView)), (AppResources.AC_DatabaseManagement, typeof(Views.UpDnDataView)),
					(AppResources.AC_RegistrationInfo, typeof(Views.RegistrationInfoView)), (AppResources.AC_ViewData, typeof(Views.DataContentView)) })
				{
					Tap(phone, "[row] " + item);
					Assert.IsType(page, phone.Phone.Screen.CurrentPage);
					Tap(phone, "[button] " + AppResources.Back);
					Assert.IsType<Views.AdminConsoleView>(phone.Phone.Screen.CurrentPage);
				}
				var console = (AdminConsoleViewModel)phone.Phone.Screen.CurrentPage.BindingContext;
				phone.WaitFor(() => !console.isBackTapClicked);
				Tap(phone, "[button] " + AppResources.Back);
				Assert.Equal("Menu", phone.Phone.Screen.CurrentPage.Title);
				Assert.Single(phone.Phone.Screen.CurrentPage.Navigation.NavigationStack);
			}
		}

		[Fact]
		public void AuthenticationSignsInAgainAndShowsTheStatus()
		{
			using (var phone = Open())
			{
				AdminConsole(phone);
				Tap(phone, "[row] " + AppResources.AC_Authentication);
				int sessions = Server(() => WebApi.List<JObject>("clocksessions", new { cUserID = "super" })).Count;
				Tap(phone, "[button] " + AppResources.Authenticate);
				Waits(phone, "Authentication succeeded");
				Assert.Equal(sessions + 1, Server(() => WebApi.List<JObject>("clocksessions", new { cUserID = "super" })).Count);

				Tap(phone, "[entry] *", "wrong");
				Tap(phone, "[button] " + AppResources.Authenticate);
				Waits(phone, "Authentication failed");
			}
		}

		[Fact]
		public void DatabaseManagementDownloadsATableAndUploadsThePunches()
		{
			using (var phone = Open())
			{
				Server(() => WebApi.Patch("employees", new { cID = "1001" }, new { cFirstName = "Annie" }));
				Server(() => App.Context.SavePunch(new MobilePunch { cEmployeeSeqs = "2", cEmployeeID = "1002", cPunchType = "IN" }, false));
				AdminConsole(phone);
				Tap(phone, "[row] " + AppResources.AC_DatabaseManagement);
				Tap(phone, "[row] " + AppResources.Employee);
				Waits(phone, "Download completed: Employee");
				Assert.Contains(Server(() => App.Context.GetEmployeeListFromLocal(EmployeeKeyType.EmployeeID)), e => e.cFirstName == "Annie");

				Tap(phone, "[row] " + AppResources.Upload_Punches);
				Waits(phone, "Upload completed: 1 punch(es) sent");
				Assert.Single(Server(() => WebApi.List<JObject>("clockpunches", new { cEmployeeID = "1002" })));
			}
		}

		[Fact]
		public void ViewDataShowsTheTablePickedWithSSNsMasked()
		{
			using (var phone = Open())
			{
				AdminConsole(phone);
				Tap(phone, "[row] " + AppResources.AC_ViewData);
				Tap(phone, "[button] " + AppResources.View);
				Waits(phone, "[row] 1001 | 1 | 100101 | **** | Ann | Lee");
				Assert.DoesNotContain("000-00-0001", phone.Screen);

				Tap(phone, "[button] " + AppResources.Back);
				phone.Do("pick " + Item(phone, "[picker]") + " " + AppResources.GroupValue);
				Tap(phone, "[button] " + AppResources.View);
				Waits(phone, "[row] 2 | 0 | 12 | J20 | J20 - Packer");
			}
		}

		[Fact]
		public void RegistrationInfoShowsTheClockAndUnregistersWithThePassword()
		{
			using (var phone = Open())
			{
				string device = App.Context.Registration.cDeviceID;
				AdminConsole(phone);
				Tap(phone, "[row] " + AppResources.AC_RegistrationInfo);
				Assert.Contains(" DEMO\n", phone.Screen);
				Assert.Contains(" super\n", phone.Screen);
				Assert.Contains(" Front Door Clock\n", phone.Screen);

				Tap(phone, "[button] " + AppResources.UnregisterDevice);
				Tap(phone, "[entry]", "wrong");
				Tap(phone, "[button] " + AppResources.Unregister);
				Waits(phone, "! alert: " + AppResources.Error + " | " + AppResources.msgIncorrectPassword);
				Assert.Single(Server(() => WebApi.List<JObject>("devices", new { cDeviceID = device })));

				phone.Do("answer OK");
				Tap(phone, "[entry]", "super123");
				Tap(phone, "[button] " + AppResources.Unregister);
				phone.WaitFor(() => phone.Phone.Screen.CurrentPage is Views.RegisterProcessView);
				Assert.Empty(Server(() => WebApi.List<JObject>("devices", new { cDeviceID = device })));
				Assert.Null(App.Context.Registration?.cDeviceID);
			}
		}

		[Fact]
		public void SendLogUploadsTheLogFile()
		{
			using (var phone = Open())
			{
				AdminConsole(phone);
				Tap(phone, "[row] " + AppResources.AC_SendLog);
				Waits(phone, AppResources.LogSentSuccessfully);
				JObject log = Server(() => WebApi.List<JObject>("clocklogs", new { cDeviceID = App.Context.Registration.cDeviceID })).Single();
				Assert.Contains("Admin console event - Send Log clicked", (string)log["cText"]);
				Assert.True((int)log["nSize"] > 0);
			}
		}

		[Fact]
		public void ClockUpdateShowsTheVersionAndAsksTheDeviceToUpdate()
		{
			using (var phone = Open())
			{
				AdminConsole(phone);
				Application.Current.MainPage.Navigation.PushAsync(new Views.ClockUpdateView(AppResources.Update));
				Assert.Contains(" " + App.AppVersion + "\n", phone.Screen);
				var said = new System.IO.StringWriter();
				phone.Phone.Device.Out = said;
				Tap(phone, "[button] " + AppResources.Update);
				Assert.Contains("app update: would install", said.ToString());
			}
		}

		[Fact]
		public void ManageTimesheetsListsThePeriodSortsAndApprovesTheCleanOnes()
		{
			using (var phone = Open())
			{
				Key(phone, "Manage Timesheets");
				Waits(phone, "-- D300");
				phone.Do("pick " + Item(phone, "[picker]") + " 1");
				phone.WaitFor(() => !phone.Phone.Screen.Render().Contains("Doe, Cy"));
				Assert.Contains("-- D100\n", phone.Screen);
				Tap(phone, "[button] " + AppResources.ID);
				Assert.Matches(@"Lee, Ann\n.*Ray, Bob", phone.Screen);
				Tap(phone, "[button] " + AppResources.Exceptions);
				Assert.Matches(@"-- Missing Punch\n.*Ray, Bob\n.*-- No Exception\n.*Lee, Ann", phone.Screen);

				Tap(phone, "[button] " + AppResources.CleanPunch);
				Assert.Contains("Lee, Ann", phone.Screen);
				Assert.DoesNotContain("Ray, Bob", phone.Screen);
				Tap(phone, "[button] " + AppResources.Submit);
				Waits(phone, "! alert: " + AppResources.Success + " | " + AppResources.ApprovalUpdated);
				Assert.True((bool)Timesheet(1)["lApprovalStatus"]);
				Assert.False((bool)Timesheet(2)["lApprovalStatus"]);
			}
		}

		[Fact]
		public void ApproveSelectedTakesTimesheetsWithExceptionsAndCancelStoresNothing()
		{
			using (var phone = Open())
			{
				Key(phone, "Manage Timesheets");
				Waits(phone, "-- D300");
				Tap(phone, "[button] " + AppResources.ApproveSelected);
				Assert.Contains("Doe, Cy", phone.Screen);
				Tap(phone, "[button] " + AppResources.Cancel);
				Assert.Contains("[button] " + AppResources.ApproveSelected, phone.Screen);
				Assert.Equal(0, (int)Timesheet(5)["nApprovalStatus"]);

				Tap(phone, "[button] " + AppResources.ApproveSelected);
				Tap(phone, "[button] " + AppResources.Submit);
				Waits(phone, AppResources.ApprovalUpdated);
				Assert.True((bool)Timesheet(5)["lApprovalStatus"]);
				Assert.Single(Server(() => WebApi.List<JObject>("timesheetapprovals", new { iTimesheetSeq = 5, cAction = "Approve" })));
			}
		}

		[Fact]
		public void FilterByGroupValueOrNameShowsOnlyTheMatchingTimesheets()
		{
			using (var phone = Open())
			{
				Key(phone, "Manage Timesheets");
				Waits(phone, "-- D300");
				Tap(phone, "[toolbar] " + AppResources.Filter);
				Tap(phone, "[tap] Department");
				Assert.IsType<CommonUI.Views.GroupSearchView>(phone.Phone.Screen.CurrentPage);
				Tap(phone, "[row] D200");
				Tap(phone, "[button] " + AppResources.Filter);
				Waits(phone, "[toolbar] " + AppResources.UnFiltered);
				Assert.Contains("Ray, Bob", phone.Screen);
				Assert.DoesNotContain("Lee, Ann", phone.Screen);

				Tap(phone, "[toolbar] ");
				Tap(phone, "[button] X");
				Tap(phone, "[entry]", "y");
				Tap(phone, "[button] " + AppResources.Filter);
				phone.WaitFor(() => !phone.Phone.Screen.Render().Contains("Ray, Bob"));
				Assert.Contains("Doe, Cy", phone.Screen);
				Assert.DoesNotContain("Lee, Ann", phone.Screen);
			}
		}

		[Fact]
		public void UnopenedListsTheEmployeesWithoutATimesheetForThePeriod()
		{
			using (var phone = Open())
			{
				Key(phone, "Manage Timesheets");
				Waits(phone, "-- D300");
				phone.Do("pick " + Item(phone, "[picker]") + " 1");
				phone.WaitFor(() => !phone.Phone.Screen.Render().Contains("Doe, Cy"));
				Tap(phone, "[button] " + AppResources.Unopened);
				Waits(phone, "Cy Doe");
				Assert.Single(phone.Screen.Split('\n'), l => l.Contains("[row] "));
			}
		}

		[Fact]
		public void SingleTimesheetShowsThePeriodAndApproves()
		{
			using (var phone = Open())
			{
				Key(phone, "Timesheet");
				Tap(phone, "[entry]", "1001");
				phone.WaitFor(() => phone.Phone.Screen.CurrentPage is Views.TimesheetSingleView);
				Waits(phone, " | REG");
				Assert.Contains("1001 [Ann Lee]", phone.Screen);
				Tap(phone, "[button] " + AppResources.Approve);
				Waits(phone, "! alert: " + AppResources.Success + " | " + AppResources.TimesheetApprovedMsg);
				Assert.True((bool)Timesheet(1)["lApprovalStatus"]);
			}
		}

		[Fact]
		public void MissingPunchBlocksTheApprovalButNotTheSubmit()
		{
			using (var phone = Open())
			{
				Key(phone, "Timesheet");
				Tap(phone, "[entry]", "1002");
				phone.WaitFor(() => phone.Phone.Screen.CurrentPage is Views.TimesheetSingleView);
				Waits(phone, "[button] " + AppResources.Approve);
				Tap(phone, "[button] " + AppResources.Approve);
				Waits(phone, "! alert: " + AppResources.Error + " | " + AppResources.TimesheetApprovalMissingPunchMsg);
				Assert.False((bool)Timesheet(2)["lApprovalStatus"]);

				phone.Do("answer OK");
				Tap(phone, "[button] " + AppResources.Submit);
				Waits(phone, "! alert: " + AppResources.Success + " | " + AppResources.TimesheetSubmittedMsg);
				Assert.Single(Server(() => WebApi.List<JObject>("timesheetapprovals", new { iTimesheetSeq = 2, cAction = "Submit" })));
			}
		}

		[Fact]
		public void ViewScheduleShowsTheEmployeesShiftsAfterAnUnknownID()
		{
			using (var phone = Open())
			{
				Key(phone, "View Schedule");
				Tap(phone, "[entry]", "9999");
				Waits(phone, AppResources.msgInvalidemployeeID);
				Tap(phone, "[entry]", "1001");
				phone.WaitFor(() => phone.Phone.Screen.CurrentPage is CommonUI.Views.ViewSchedulesView);
				Waits(phone, "[row] ");
				Assert.Contains("REG", phone.Screen);
			}
		}

		static int Item(TestPhone phone, string pText) => phone.Screen.Split('\n').Where(l => l.Contains(". ") && l.Contains(pText)).Select(l => int.Parse(l.Trim().Split('.')[0])).First();
	}
}
