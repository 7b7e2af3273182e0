/*
 * Tests the clock app's admin console and timesheet pages on a TestPhone against the web API,
 * reading both the phone's rendered screen text and the records the server stores. Each test opens
 * a fresh phone through Open, which changes clock profile 1 on the server, signs in and replaces
 * the main page with a navigation holding one page titled "Menu". Menu, AdminConsole and Key then
 * build the menu's view model on that navigation and run its commands, so Open must come first.
 * Stored reads server records by a filter, and the assertions compare them with what the screen
 * shows.
 */
using System;
using System.Linq;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models.PunchModel;
using FenteRio.DataAccess;
using Newtonsoft.Json.Linq;
using PortableResources.Resources;
using TalvaFen.ViewModels;
using Xamarin.Forms;
using Xunit;
using static TalvaFen.Tests.TestPhone;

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
			// Waits until a dialog is up before changing the profile, and that dialog is answered
			// with OK only after the sign-in and the page swap below.
			var phone = new TestPhone().Start();
			phone.WaitFor(() => phone.Phone.Screen.Dialogs.Count > 0);
			Call(() => WebApi.Patch("clockprofiles", new { iSeq = 1 }, new { iKeyPressTimeout = 300 }));
			if (pProfile != null)
			{
				// Runs after the timeout patch, so a pProfile that also sets iKeyPressTimeout
				// overrides the 300.
				Call(() => WebApi.Patch("clockprofiles", new { iSeq = 1 }, pProfile));
			}
			phone.SignIn();
			// Menu() and Key() build their view model on this navigation, and
			// ConsoleItemsOpenTheirPagesAndBackLeavesTheConsole expects this page to be the only
			// one left on its stack at the end.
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
			// A new view model on each call, bound to whatever navigation MainPage holds then;
			// LoadData must run first or the side-menu commands have no keys to act on.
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
			// The password the first test shows being accepted, where 9999 is refused.
			phone.Type("[entry]", "2468");
			Assert.IsType<Views.AdminConsoleView>(phone.Phone.Screen.CurrentPage);
		}

		/// <summary>
		/// A clock key chosen from the side menu's list of all keys.
		/// </summary>
		static void Key(TestPhone phone, string pKey)
		{
			// Opens the list of all keys and taps the row whose text is the key name; callers wait
			// for the key's own page themselves.
			Menu().ViewAllAction.Execute(null);
			phone.Tap("[row] " + pKey);
		}

		/// <summary>
		/// Single throws unless exactly one timesheet has this sequence, so an assertion never
		/// reads the wrong record.
		/// </summary>
		static JObject Timesheet(int pSeq) => Stored("timesheets", new { iTimesheetSeq = pSeq }).Single();

		[Fact]
		public void AdminPasswordOpensTheConsoleAndAnyOtherShowsTheError()
		{
			using (var phone = Open())
			{
				Menu().AdminConsoleAction.Execute(null);
				// OK with the entry still empty gives the please-enter-password alert.
				phone.Tap("[button] " + AppResources.OK);
				Assert.Contains("! alert: " + AppResources.Error + " | " + AppResources.msgPleaseEnterPassword, phone.Screen);
				phone.Do("answer OK");
				phone.Type("[entry]", "9999");
				Assert.Contains("! alert: " + AppResources.Error + " | " + AppResources.msgIncorrectPassword, phone.Screen);
				phone.Do("answer OK");
				// A wrong password keeps the password page open.
				Assert.IsType<Views.ACPasswordView>(phone.Phone.Screen.CurrentPage);

				phone.Type("[entry]", "2468");
				Assert.IsType<Views.AdminConsoleView>(phone.Phone.Screen.CurrentPage);
				// Counts the rendered lines that hold a row, so the console shows five items.
				Assert.Equal(5, phone.Screen.Split('\n').Count(l => l.Contains("[row] ")));
			}
		}

		[Fact]
		public void WithoutAnAdminPasswordTheCodesOwnOpensTheConsole()
		{
			using (var phone = Open(new { cAdminPassword = "" }))
			{
				Menu().AdminConsoleAction.Execute(null);
				// The same 9999 that the first test refuses opens the console once the profile's
				// admin password is empty.
				phone.Type("[entry]", "9999");
				Assert.IsType<Views.AdminConsoleView>(phone.Phone.Screen.CurrentPage);
			}
		}

		[Fact]
		public void ConsoleItemsOpenTheirPagesAndBackLeavesTheConsole()
		{
			using (var phone = Open())
			{
				AdminConsole(phone);
				// Each pair is a console row and the page type it opens; after each visit Back
				// must land on the console again.
				foreach (var (item, page) in new[] { (AppResources.AC_Authentication, typeof(Views.AuthenticateView)), (AppResources.AC_DatabaseManagement, typeof(Views.UpDnDataView)),
					(AppResources.AC_RegistrationInfo, typeof(Views.RegistrationInfoView)), (AppResources.AC_ViewData, typeof(Views.DataContentView)) })
				{
					phone.Tap("[row] " + item);
					Assert.IsType(page, phone.Phone.Screen.CurrentPage);
					phone.Tap("[button] " + AppResources.Back);
					Assert.IsType<Views.AdminConsoleView>(phone.Phone.Screen.CurrentPage);
				}
				var console = (AdminConsoleViewModel)phone.Phone.Screen.CurrentPage.BindingContext;
				// The last Back is tapped only once the console's view model has cleared its
				// isBackTapClicked flag after the four Backs in the loop.
				phone.WaitFor(() => !console.isBackTapClicked);
				phone.Tap("[button] " + AppResources.Back);
				// Back from the console returns to the bare Menu page with nothing else on the
				// stack.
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
				phone.Tap("[row] " + AppResources.AC_Authentication);
				// The count before the tap, so the next assertion proves that one new session was
				// stored for super.
				int sessions = Stored("clocksessions", new { cUserID = "super" }).Count;
				phone.Tap("[button] " + AppResources.Authenticate);
				phone.See("Authentication succeeded");
				Assert.Equal(sessions + 1, Stored("clocksessions", new { cUserID = "super" }).Count);

				// A wrong password in the entry makes the same button report a failure.
				phone.Type("[entry] *", "wrong");
				phone.Tap("[button] " + AppResources.Authenticate);
				phone.See("Authentication failed");
			}
		}

		[Fact]
		public void DatabaseManagementDownloadsATableAndUploadsThePunches()
		{
			using (var phone = Open())
			{
				// Changed on the server before the download, so finding Annie in the local list
				// proves the download fetched it.
				Call(() => WebApi.Patch("employees", new { cID = "1001" }, new { cFirstName = "Annie" }));
				// One punch saved on the clock before the upload, so the upload reports one punch
				// and the server holds exactly one for employee 1002.
				Call(() => App.Context.SavePunch(new MobilePunch { cEmployeeSeqs = "2", cEmployeeID = "1002", cPunchType = "IN" }, false));
				AdminConsole(phone);
				phone.Tap("[row] " + AppResources.AC_DatabaseManagement);
				phone.Tap("[row] " + AppResources.Employee);
				phone.See("Download completed: Employee");
				Assert.Contains(Call(() => App.Context.GetEmployeeListFromLocal(EmployeeKeyType.EmployeeID)), e => e.cFirstName == "Annie");

				phone.Tap("[row] " + AppResources.Upload_Punches);
				phone.See("Upload completed: 1 punch(es) sent");
				Assert.Single(Stored("clockpunches", new { cEmployeeID = "1002" }));
			}
		}

		[Fact]
		public void ViewDataShowsTheTablePickedWithSSNsMasked()
		{
			using (var phone = Open())
			{
				AdminConsole(phone);
				phone.Tap("[row] " + AppResources.AC_ViewData);
				phone.Tap("[button] " + AppResources.View);
				// The SSN column shows four asterisks, and the stored value appears nowhere on the
				// screen.
				phone.See("[row] 1001 | 1 | 100101 | **** | Ann | Lee");
				Assert.DoesNotContain("000-00-0001", phone.Screen);

				phone.Tap("[button] " + AppResources.Back);
				// Chooses the group value table in the picker before viewing again.
				phone.Do("pick " + phone.Item("[picker]") + " " + AppResources.GroupValue);
				phone.Tap("[button] " + AppResources.View);
				phone.See("[row] 2 | 0 | 12 | J20 | J20 - Packer");
			}
		}

		[Fact]
		public void RegistrationInfoShowsTheClockAndUnregistersWithThePassword()
		{
			using (var phone = Open())
			{
				// Read before unregistering, since the registration's device ID is null
				// afterwards.
				string device = App.Context.Registration.cDeviceID;
				AdminConsole(phone);
				phone.Tap("[row] " + AppResources.AC_RegistrationInfo);
				Assert.Contains(" DEMO\n", phone.Screen);
				Assert.Contains(" super\n", phone.Screen);
				Assert.Contains(" Front Door Clock\n", phone.Screen);

				phone.Tap("[button] " + AppResources.UnregisterDevice);
				// A wrong password leaves the device's record on the server.
				phone.Type("[entry]", "wrong");
				phone.Tap("[button] " + AppResources.Unregister);
				phone.See("! alert: " + AppResources.Error + " | " + AppResources.msgIncorrectPassword);
				Assert.Single(Stored("devices", new { cDeviceID = device }));

				phone.Do("answer OK");
				phone.Type("[entry]", "super123");
				phone.Tap("[button] " + AppResources.Unregister);
				// The right password removes the device record and leads to the registration page.
				phone.WaitFor(() => phone.Phone.Screen.CurrentPage is Views.RegisterProcessView);
				Assert.Empty(Stored("devices", new { cDeviceID = device }));
				Assert.Null(App.Context.Registration?.cDeviceID);
			}
		}

		[Fact]
		public void SendLogUploadsTheLogFile()
		{
			using (var phone = Open())
			{
				AdminConsole(phone);
				phone.Tap("[row] " + AppResources.AC_SendLog);
				phone.See(AppResources.LogSentSuccessfully);
				// The log is found by this clock's device ID and must be its only one.
				JObject log = Stored("clocklogs", new { cDeviceID = App.Context.Registration.cDeviceID }).Single();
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
				// Pushed onto the navigation directly, not reached through a console row.
				Application.Current.MainPage.Navigation.PushAsync(new Views.ClockUpdateView(AppResources.Update));
				Assert.Contains(" " + App.AppVersion + "\n", phone.Screen);
				var said = new System.IO.StringWriter();
				// Captures what the device is told, so the update request can be checked as text.
				phone.Phone.Device.Out = said;
				phone.Tap("[button] " + AppResources.Update);
				Assert.Contains("app update: would install", said.ToString());
			}
		}

		[Fact]
		public void ManageTimesheetsListsThePeriodSortsAndApprovesTheCleanOnes()
		{
			using (var phone = Open())
			{
				Key(phone, "Manage Timesheets");
				// The default period lists a D300 group; picking item 1 switches the period, and
				// Doe, Cy disappears once its list loads.
				phone.See("-- D300");
				phone.Do("pick " + phone.Item("[picker]") + " 1");
				phone.WaitFor(() => !phone.Phone.Screen.Render().Contains("Doe, Cy"));
				Assert.Contains("-- D100\n", phone.Screen);
				// Sorting by ID puts Lee, Ann before Ray, Bob.
				phone.Tap("[button] " + AppResources.ID);
				Assert.Matches(@"Lee, Ann\n.*Ray, Bob", phone.Screen);
				// Sorting by exception groups Ray, Bob under Missing Punch and Lee, Ann under No
				// Exception.
				phone.Tap("[button] " + AppResources.Exceptions);
				Assert.Matches(@"-- Missing Punch\n.*Ray, Bob\n.*-- No Exception\n.*Lee, Ann", phone.Screen);

				// Clean punch lists only the timesheets without exceptions.
				phone.Tap("[button] " + AppResources.CleanPunch);
				Assert.Contains("Lee, Ann", phone.Screen);
				Assert.DoesNotContain("Ray, Bob", phone.Screen);
				// The row's check box (the stand-in phone lists the row as text): unchecked, nothing is approved.
				((ManageTimeSheetViewModel)phone.Phone.Screen.CurrentPage.BindingContext).EmployeesGrouped.Single().Single().Checked = false;
				phone.Tap("[button] " + AppResources.Submit);
				// With the row unchecked, Submit leaves timesheet 1 unapproved.
				Assert.False((bool)Timesheet(1)["lApprovalStatus"]);

				// Clean punch lists the row anew and this Submit approves timesheet 1, while
				// timesheet 2 stays unapproved.
				phone.Tap("[button] " + AppResources.CleanPunch);
				phone.Tap("[button] " + AppResources.Submit);
				phone.See("! alert: " + AppResources.Success + " | " + AppResources.ApprovalUpdated);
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
				phone.See("-- D300");
				phone.Tap("[button] " + AppResources.ApproveSelected);
				// Approve selected also lists Doe, Cy, whose timesheet has exceptions.
				Assert.Contains("Doe, Cy", phone.Screen);
				phone.Tap("[button] " + AppResources.Cancel);
				Assert.Contains("[button] " + AppResources.ApproveSelected, phone.Screen);
				// Cancel returns to the list and timesheet 5 keeps an nApprovalStatus of 0.
				Assert.Equal(0, (int)Timesheet(5)["nApprovalStatus"]);

				phone.Tap("[button] " + AppResources.ApproveSelected);
				phone.Tap("[button] " + AppResources.Submit);
				phone.See(AppResources.ApprovalUpdated);
				Assert.True((bool)Timesheet(5)["lApprovalStatus"]);
				// The approval also stores one Approve record for timesheet 5.
				Assert.Single(Stored("timesheetapprovals", new { iTimesheetSeq = 5, cAction = "Approve" }));
			}
		}

		[Fact]
		public void FilterByGroupValueOrNameShowsOnlyTheMatchingTimesheets()
		{
			using (var phone = Open())
			{
				Key(phone, "Manage Timesheets");
				phone.See("-- D300");
				phone.Tap("[toolbar] " + AppResources.Filter);
				phone.Tap("[tap] Department");
				Assert.IsType<CommonUI.Views.GroupSearchView>(phone.Phone.Screen.CurrentPage);
				// Choosing department D200 narrows the job list: J20 is offered and J10 is not.
				phone.Tap("[row] D200");
				phone.Tap("[tap] Job");
				Assert.DoesNotContain("J10", phone.See("[row] J20"));
				phone.Tap("[row] J20");
				phone.Tap("[button] " + AppResources.Filter);
				// Once a filter is applied, the toolbar item reads UnFiltered.
				phone.See("[toolbar] " + AppResources.UnFiltered);
				Assert.Contains("Ray, Bob", phone.Screen);
				Assert.DoesNotContain("Lee, Ann", phone.Screen);

				phone.Tap("[toolbar] ");
				// The X buttons clear the department and the job, so only the name typed next
				// filters.
				phone.Tap("[button] X");
				phone.Tap("[button] X", "[tap] Job");
				phone.Type("[entry]", "y");
				phone.Tap("[button] " + AppResources.Filter);
				// The name filter "y" keeps Doe, Cy and drops Ray, Bob and Lee, Ann.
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
				phone.See("-- D300");
				phone.Do("pick " + phone.Item("[picker]") + " 1");
				phone.WaitFor(() => !phone.Phone.Screen.Render().Contains("Doe, Cy"));
				// For period 1, Unopened lists Cy Doe as its only row.
				phone.Tap("[button] " + AppResources.Unopened);
				phone.See("Cy Doe");
				Assert.Single(phone.Screen.Split('\n'), l => l.Contains("[row] "));
			}
		}

		[Fact]
		public void SingleTimesheetShowsThePeriodAndApproves()
		{
			using (var phone = Open())
			{
				Key(phone, "Timesheet");
				phone.Type("[entry]", "1001");
				phone.WaitFor(() => phone.Phone.Screen.CurrentPage is Views.TimesheetSingleView);
				// The period's hours show a REG row for 1001.
				phone.See(" | REG");
				Assert.Contains("1001 [Ann Lee]", phone.Screen);
				// Approving from the single timesheet stores the approval on timesheet 1.
				phone.Tap("[button] " + AppResources.Approve);
				phone.See("! alert: " + AppResources.Success + " | " + AppResources.TimesheetApprovedMsg);
				Assert.True((bool)Timesheet(1)["lApprovalStatus"]);
			}
		}

		[Fact]
		public void MissingPunchBlocksTheApprovalButNotTheSubmit()
		{
			using (var phone = Open())
			{
				Key(phone, "Timesheet");
				phone.Type("[entry]", "1002");
				phone.WaitFor(() => phone.Phone.Screen.CurrentPage is Views.TimesheetSingleView);
				phone.See("[button] " + AppResources.Approve);
				// Employee 1002's missing punch makes Approve fail and leaves timesheet 2
				// unapproved.
				phone.Tap("[button] " + AppResources.Approve);
				phone.See("! alert: " + AppResources.Error + " | " + AppResources.TimesheetApprovalMissingPunchMsg);
				Assert.False((bool)Timesheet(2)["lApprovalStatus"]);

				phone.Do("answer OK");
				// Submit still works and stores one Submit record for timesheet 2.
				phone.Tap("[button] " + AppResources.Submit);
				phone.See("! alert: " + AppResources.Success + " | " + AppResources.TimesheetSubmittedMsg);
				Assert.Single(Stored("timesheetapprovals", new { iTimesheetSeq = 2, cAction = "Submit" }));
			}
		}

		[Fact]
		public void ViewScheduleShowsTheEmployeesShiftsAfterAnUnknownID()
		{
			using (var phone = Open())
			{
				Key(phone, "View Schedule");
				// An unknown ID shows the invalid-ID message, and the entry then takes 1001.
				phone.Type("[entry]", "9999");
				phone.See(AppResources.msgInvalidemployeeID);
				phone.Type("[entry]", "1001");
				phone.WaitFor(() => phone.Phone.Screen.CurrentPage is CommonUI.Views.ViewSchedulesView);
				phone.See("[row] ");
				Assert.Contains("REG", phone.Screen);
				// Moves the schedule's start date so that the open schedule's row is listed.
				phone.Type("From", "2026-12-14");
				phone.Tap("[row] Sun 12/20/2026 | REG | Open schedule");
				phone.Tap("[button] Pickup");
				phone.Answer("Yes");
				// Waits until the pickup is stored, then checks that employee 1 asked for schedule
				// 12.
				phone.WaitFor(() => (int)Stored("schedules", new { iScheduleSeq = 12 }).Single()["iOpenScheduleRequestStatus"] == 1);
				Assert.Equal(1, (int)Stored("schedules", new { iScheduleSeq = 12 }).Single()["iRequestEmployeeSeq"]);
			}
		}
	}
}
