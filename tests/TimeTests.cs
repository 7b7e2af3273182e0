/*
 * Runs the app's time screens on a simulated phone against a stored set of server records, and
 * checks both what the screen shows and what the server keeps. Each test opens a Session: it
 * starts the phone, runs an optional setUp that patches server records, signs in, sets the
 * app-type and timesheet context, and only then builds the page from a factory inside a
 * NavigationPage. The test then drives the screen by text (See, Tap, Do, Answer) and reads results
 * back through Record or Stored. Disposing the session swaps the main page out before the phone is
 * disposed.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using FenteRio.Data.Enumerations;
using FenteRio.DataAccess;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;
using static TalvaFen.Tests.TestPhone;
using FunctionKey = FenteRio.Data.Models.FunctionKeyModel.FunctionKey;
using Detail = FenteRio.Data.Models.TimesheetModel.TimesheetDetail;

namespace TalvaFen.Tests
{
	/// <summary>
	/// CommonUI's time screens as the phone app runs them: timesheets, punch records, comp time, daily approval,
	/// managing timesheets, missed punches, the time dashboard, accruals, points and schedules.
	/// </summary>
	[Collection("phone")]
	public class TimeTests
	{
		/// <summary>
		/// The stand-in phone signed in as CommonUI's main menu signs in (the person's own profile type), as the
		/// phone app (its registration and app type), with the page opened in a navigation page as the menus open it.
		/// The server's records can be set up first (a supervisor who approves daily, an agreement to accept...).
		/// </summary>
		sealed class Session : IDisposable
		{
			public TestPhone Phone { get; }

			public Session(string user, string password, Func<Page> page, Action setUp = null)
			{
				// setUp runs after the phone starts but before sign-in, so patched flags such as
				// access settings or approve type are already stored when sign-in and the page's
				// first load read them.
				Phone = new TestPhone().Start();
				Phone.Answer("OK");
				setUp?.Invoke();
				Phone.SignInPerson(user, password);
				// Both app-type values are set after sign-in, and SetTimesheetFieldsInContext runs
				// after them, on the signed-in context.
				App.Context.Registration.nAppType = (int)AppType.Mobile;
				CommonUI.App.AppType = AppType.WorkForceMobile;
				App.Context.SetTimesheetFieldsInContext();
				// As at the start of the program: no pay period chosen yet, no time record open.
				CommonUI.App.nPeriodSession = -1;
				CommonUI.App.PageActive_TimesheetDetail = false;
				// The page comes from a factory so it is built only now; factories such as
				// Timesheet call Key, which reads function keys from App.Context and so needs the
				// signed-in profile.
				Application.Current.MainPage = new NavigationPage(page());
				Phone.Settle();
			}

			public string Screen => Phone.Screen;

			/// <summary>
			/// Types into (or picks, or sets the time of) the field just below the label.
			/// </summary>
			public void Set(string label, string value, string verb = "type") => Phone.Do(verb + " " + (Phone.Item(label) + 1) + " " + value);

			/// <summary>
			/// Leaves the page, as closing the app does, so that it stops listening to its view model.
			/// </summary>
			public void Dispose()
			{
				// The main page is replaced and the phone settled before the phone is disposed, so
				// the page has left the screen first.
				Application.Current.MainPage = new ContentPage();
				Phone.Settle();
				Phone.Dispose();
			}
		}

		/// <summary>
		/// Finds the one stored row of a collection whose field, read as a nullable int, equals
		/// value; it returns null when none matches, which the delete test relies on, and
		/// SingleOrDefault throws if two rows match.
		/// </summary>
		static JObject Record(string collection, string field, int value) => Stored(collection).SingleOrDefault(r => (int?)r[field] == value);

		/// <summary>
		/// filter and fields are anonymous objects, e.g. new { iAccessSeq = 2 } selects the rows
		/// and new { lTimesheetMessage = true } is written to them.
		/// </summary>
		static void Patch(string collection, object filter, object fields) => Call(() => WebApi.Patch(collection, filter, fields));

		/// <summary>
		/// The signed-in profile's function key of a code, as the menus hand it to NavigateToWFMPage.
		/// </summary>
		static FunctionKey Key(FunctionKeyCode code, ProfileType profile) =>
			new CommonUI.ViewModels.BaseViewModel { DataContext = App.Context }.GetFunctionKeyListByCode(code, profile).First();

		/// <summary>
		/// The timesheet is opened with the Employee profile's key and Manage with the User
		/// profile's key, as in the two menus.
		/// </summary>
		static Page Timesheet() => new CommonUI.Views.TimesheetView(Key(FunctionKeyCode.TimeSheet, ProfileType.Employee));

		static Page Manage() => new CommonUI.Views.ManageTimeSheetView(Key(FunctionKeyCode.ManageTimesheets, ProfileType.User)) { Title = "Manage Timesheets" };

		const string Current = "12/14 - 12/27 (Current)";

		// ---- Timesheets ----

		[Fact]
		public void EmployeeSubmitsTheTimesheetThroughTheAgreement()
		{
			// The setUp turns on lTimesheetMessage for access 2, which is what brings up the
			// agreement text before the submit goes through.
			using (var s = new Session("1003", "3333", Timesheet, () => Patch("employeeaccess", new { iAccessSeq = 2 }, new { lTimesheetMessage = true })))
			{
				s.Phone.See("[row] Wed 12/02 | REG | 09:00 AM | 05:00 PM | 8.00");
				Assert.Contains("16.00/0.00/16.00 Hrs", s.Screen);
				s.Phone.Tap("[button] Submit");
				s.Phone.See("I agree that this timesheet is correct.");
				s.Phone.Tap("[button] Accept");
				s.Phone.See("Submittal updated | 1 Success");
				// As these tests use nApprovalStatus, 0 is an open or returned timesheet, 1 is
				// submitted and 2 is approved; submitting also adds a "Submit" row to
				// timesheetapprovals.
				Assert.Equal(1, (int)Record("timesheets", "iTimesheetSeq", 5)["nApprovalStatus"]);
				Assert.Contains(Stored("timesheetapprovals"), a => (int)a["iTimesheetSeq"] == 5 && (string)a["cAction"] == "Submit");
			}
			// A user without an employee record gets the page's error alert.
			using (var s = new Session("super", "super123", () => new CommonUI.Views.TimesheetView()))
			{
				s.Phone.See("! alert: Error | Unexpected error msg");
			}
		}

		[Fact]
		public void TimesheetWithAMissingPunchCannotBeSubmitted()
		{
			using (var s = new Session("1002", "2222", Timesheet))
			{
				s.Phone.Do("pick " + s.Phone.Item("[picker]") + " 1");
				s.Phone.See("[row] Wed 12/16 | REG | 07:00 AM | 0.00");
				s.Phone.Tap("[button] Submit");
				s.Phone.See("! alert: Error | Timesheet submit missing punch msg");
				// The refused submit must leave timesheet 2 at status 0 on the server, not just
				// show the alert.
				Assert.Equal(0, (int)Record("timesheets", "iTimesheetSeq", 2)["nApprovalStatus"]);
			}
		}

		[Fact]
		public void SupervisorApprovesOneTimesheetAndRejectsAnother()
		{
			// lTimesheetRejectMsg on the user's access is what adds the Accept step at the reject
			// below.
			using (var s = new Session("super", "super123", Manage, () => Patch("useraccess", new { iAccessSeq = 1 }, new { lTimesheetRejectMsg = true })))
			{
				s.Phone.Tap("[row] Doe, Cy");
				s.Phone.See("[button] Approve");
				s.Phone.Tap("[button] Approve");
				s.Phone.Answer("Yes");
				s.Phone.See("Timesheet approved msg");
				// Approving moves timesheet 5 from submitted (1) to approved (2).
				Assert.Equal(2, (int)Record("timesheets", "iTimesheetSeq", 5)["nApprovalStatus"]);

				s.Phone.Answer("OK");
				s.Phone.Do("pick " + s.Phone.Item("[picker]") + " 1");
				s.Phone.Tap("[row] Lee, Ann");
				s.Phone.See("[button] Reject");
				s.Phone.Tap("[button] Reject");
				s.Phone.Answer("Yes");
				s.Phone.Tap("[button] Accept");
				// A rejected timesheet goes back to 0, and the rejection is logged as a "Reject"
				// approval row.
				s.Phone.WaitFor(() => (int)Record("timesheets", "iTimesheetSeq", 1)["nApprovalStatus"] == 0);
				Assert.Contains(Stored("timesheetapprovals"), a => (int)a["iTimesheetSeq"] == 1 && (string)a["cAction"] == "Reject");
			}
		}

		[Fact]
		public void HoursSummaryGroupsByPayCodeDayAndWeek()
		{
			using (var s = new Session("1001", "1111", Timesheet))
			{
				s.Phone.Do("pick " + s.Phone.Item("[picker]") + " 1");
				// Tapping the totals line opens the hours summary; the picker then regroups the
				// same hours by pay code, by day and by week.
				s.Phone.Tap("33.92/1.00/34.92 Hrs");
				s.Phone.See("[row] REG | Regular | 33.92 | OT 1 | 1.00");
				s.Phone.Do("pick " + s.Phone.Item("[picker]") + " 1");
				s.Phone.See("[row] 12/16/2026 | Regular | 8.50 | OT 1 | 1.00");
				s.Phone.Do("pick " + s.Phone.Item("[picker]") + " 2");
				s.Phone.See("[row] Week of 12/13/2026 | Regular | 33.92");
			}
		}

		// ---- Punch records ----

		[Fact]
		public void EmployeeAddsAPunchThenDeletesIt()
		{
			using (var s = new Session("1002", "2222", Timesheet))
			{
				s.Phone.Do("pick " + s.Phone.Item("[picker]") + " 1");
				// A new record is of today when today is in the period, else of its first day.
				var day = DateTime.Today >= new DateTime(2026, 12, 14) && DateTime.Today <= new DateTime(2026, 12, 27) ? DateTime.Today : new DateTime(2026, 12, 14);
				s.Phone.Tap("[button] Add punch");
				s.Phone.See("A new time record");
				s.Set("In", "09:00");
				s.Set("Out", "12:00");
				s.Phone.Tap("[button] Save");
				s.Phone.See("[row] " + day.ToString("ddd MM/dd", CultureInfo.InvariantCulture) + " | REG | 09:00 AM | 12:00 PM | 3.00");
				// Single fails the test unless exactly one of this employee's records starts at
				// that moment; a 09:00 to 12:00 record gives the 3 work hours checked next.
				var added = Stored("timesheetdetails").Single(r => (int)r["iEmployeeSeq"] == 2 && (DateTime?)r["dIn"] == day.AddHours(9));
				Assert.Equal(3m, (decimal)added["nWorkHours"]);
				Assert.Equal("REG", (string)added["cPaycode"]);
				Assert.Equal("", (string)added["cInExpression"]);

				s.Phone.Tap("[row] " + day.ToString("ddd MM/dd", CultureInfo.InvariantCulture));
				s.Phone.Tap("[button] Delete");
				s.Phone.Answer("Yes");
				// The delete is confirmed on the server: Record returns null once no row keeps the
				// added record's sequence.
				s.Phone.WaitFor(() => Record("timesheetdetails", "iTimeSeq", (int)added["iTimeSeq"]) == null);
			}
		}

		[Fact]
		public void OutPunchBeforeTheInPunchIsRefused()
		{
			using (var s = new Session("1002", "2222", Timesheet))
			{
				s.Phone.Do("pick " + s.Phone.Item("[picker]") + " 1");
				s.Phone.Tap("[row] Tue 12/15");
				s.Phone.See("[button] Edit");
				s.Phone.Tap("[button] Edit");
				// The out time 06:00 is earlier than the record's in punch, so the save must be
				// refused.
				s.Set("Out", "06:00");
				s.Phone.Tap("[button] Save");
				s.Phone.See("! alert: Error | The out punch must be after the in punch.");
				// The stored out punch of record 1018 is unchanged after the refusal.
				Assert.Equal(new DateTime(2026, 12, 15, 15, 30, 0), (DateTime)Record("timesheetdetails", "iTimeSeq", 1018)["dOut"]);
			}
		}

		[Fact]
		public void ApprovedRecordsPayCodesAndGroupsOutsideTheAccessAreRefused()
		{
			// The setUp changes pay code 2's pay policies, which is what makes the pay code change
			// below refused for this employee.
			using (var s = new Session("1002", "2222", Timesheet, () => Patch("paycodes", new { nPayCode = 2 }, new { cPayPolicies = "1" })))
			{
				// The screen offers no edit of an approved record.
				s.Phone.Tap("[row] Tue 12/01");
				// An approved record shows only its disabled group button, with no Edit.
				s.Phone.See("[button] [D200]  (disabled)");
				Assert.DoesNotContain("[button] Edit", s.Screen);

				// The server refuses what the screen doesn't offer, with its message.
				string Save(Action<Detail> change)
				{
					// Each call reloads record 1018 from the server, so one change never carries
					// into the next; the async calls run on the thread pool and the test blocks
					// for their results.
					var detail = Task.Run(() => App.Context.GetTimesheetDetailById<Detail>(1018)).Result.Data;
					change(detail);
					return Task.Run(() => App.Context.SaveTimesheetDetail(detail, true)).Result._errorDescription;
				}
				// The loaded record with its sequence changed to 1002 is saved as that approved
				// record and refused.
				Assert.Equal("This time record is approved and can't be changed.", Save(d => d.iTimeSeq = 1002));
				Assert.Equal("Pay code 2 is not allowed for this employee.", Save(d => d.nPayCode = 2));
				// Replaces the second group value with group 2's J90, a value outside this
				// employee's access.
				Assert.Equal("Group value J90 is not allowed for this employee.", Save(d => d.GroupValueList[1] = new FenteRio.Data.Models.Base.GroupModel.GroupValue { iGroupNumber = 2, iGroupValueSeq = 14, cGroupValue = "J90" }));
				// An empty error description means the save succeeded; a notes change on an
				// allowed record passes all three checks.
				Assert.Equal("", Save(d => d.cNotes = "checked"));
			}
		}

		// ---- Comp time ----

		[Fact]
		public void SupervisorBanksPartOfTheOvertimeAsCompTime()
		{
			using (var s = new Session("super", "super123", Manage))
			{
				s.Phone.Do("pick " + s.Phone.Item("[picker]") + " 1");
				s.Phone.Tap("[row] Lee, Ann");
				s.Phone.Tap("[row] Wed 12/16");
				s.Phone.Tap("[button] Comp adjustment");
				s.Phone.See("OT 1.5");
				// Types the hours to bank into the only entry; the server's comp fields are then
				// checked on record 1014.
				s.Phone.Do("type " + s.Phone.Item("[entry]") + " 0.25");
				s.Phone.Tap("[button] Save");
				s.Phone.See("Success | Save msg");
				var record = Record("timesheetdetails", "iTimeSeq", 1014);
				Assert.Equal(0.75m, (decimal)record["nRawCompOT1Hours"]);
				Assert.Equal(0.75m, (decimal)record["nCompOTTotalHours"]);
			}
		}

		// ---- Daily approval ----

		[Fact]
		public void SupervisorApprovesOneDayOfAnEmployee()
		{
			// Opens daily approval with the User profile's daily punch approval key.
			Page Daily() => new CommonUI.Views.TimesheetDailyApprovalView(Key(FunctionKeyCode.TimesheetDailyPunchApproval, ProfileType.User)) { Title = "Daily Approval" };
			// iApproveType 2 on the supervisor's user record is the setting this daily approval
			// run is done under.
			using (var s = new Session("super", "super123", Daily, () => Patch("users", new { cUserID = "super" }, new { iApproveType = 2 })))
			{
				s.Phone.See("-- 1003 - Doe, Cy");
				// The row is looked up under the employee's name, then tapped on its Approve
				// action.
				s.Phone.Do("tap " + s.Phone.Item("[row] Tue 12/01", "Doe, Cy") + " Approve");
				s.Phone.Answer("Yes");
				s.Phone.See("Approval updated | 1 Success");
				// Approving one day sets that day's record 1009 to 2, leaves the other day's
				// record 1010 at 1, and leaves the whole timesheet at 0.
				Assert.Equal(2, (int)Record("timesheetdetails", "iTimeSeq", 1009)["nDailyTSApprovalStatus"]);
				Assert.Equal(1, (int)Record("timesheetdetails", "iTimeSeq", 1010)["nDailyTSApprovalStatus"]);
				Assert.Equal(0, (int)Record("timesheets", "iTimesheetSeq", 5)["nApprovalStatus"]);
				s.Phone.Answer("OK");
				s.Phone.Do("tap " + s.Phone.Item("[row] Wed 12/02", "Doe, Cy") + " Approve");
				s.Phone.Answer("Yes");
				s.Phone.See("Approval updated | 1 Success");
				// Once the second day is approved too, timesheet 5 itself becomes approved (2).
				Assert.Equal(2, (int)Record("timesheets", "iTimesheetSeq", 5)["nApprovalStatus"]);
			}
			// On the employee's timesheet, approve all takes the days the employee submitted.
			using (var s = new Session("super", "super123", Manage, () => Patch("users", new { cUserID = "super" }, new { iApproveType = 2 })))
			{
				s.Phone.Tap("[row] Doe, Cy");
				s.Phone.Tap("[button] Select");
				s.Phone.Tap("[button] Approve all");
				// The count comes from the days this employee submitted: two records here.
				s.Phone.See("Approving 2 Records ?");
				s.Phone.Answer("Yes");
				s.Phone.WaitFor(() => (int)Record("timesheetdetails", "iTimeSeq", 1010)["nDailyTSApprovalStatus"] == 2);
			}
		}

		// ---- Manage timesheets ----

		[Fact]
		public void SupervisorApprovesAllTimesheetsOfThePeriod()
		{
			// Approve all takes the timesheets without exceptions: Cy Doe's absence is excused first.
			using (var s = new Session("super", "super123", Manage, () => Patch("timesheets", new { iTimesheetSeq = 5 }, new { lAbsenceException = false })))
			{
				s.Phone.See("[row] Doe, Cy | 1003");
				// Approve all, then Select all, then Submit selects every listed timesheet before
				// the confirmation is answered.
				s.Phone.Tap("[button] Approve all");
				s.Phone.Tap("[button] Select all");
				s.Phone.Tap("[button] Submit");
				s.Phone.Answer("Yes");
				s.Phone.WaitFor(() => (int)Record("timesheets", "iTimesheetSeq", 5)["nApprovalStatus"] == 2);
			}
		}

		[Fact]
		public void FilterByDepartmentAndUnopenedTimesheets()
		{
			using (var s = new Session("super", "super123", Manage))
			{
				s.Phone.Tap("[toolbar] Filter");
				// The empty button next to the Department label opens the department list.
				s.Phone.Tap("[button] ", "Department");
				s.Phone.Tap("[row] D200 - Shipping");
				s.Phone.See("[button] Shipping");
				s.Phone.Tap("[button] ", "Job");
				// See returns the screen text; with the department chosen, the Job list no longer
				// offers J10.
				Assert.DoesNotContain("J10", s.Phone.See("[row] J20"));
				s.Phone.Tap("[row] J20");
				s.Phone.Tap("[button] Filter");
				// The filtered list is grouped under the department, and only the matching
				// employees remain.
				s.Phone.See("-- D200");
				Assert.DoesNotContain("Lee, Ann", s.Screen);
				Assert.Contains("[row] Ray, Bob | 1002", s.Screen);

				s.Phone.Do("pick " + s.Phone.Item("[picker]") + " 1");
				// Unopened lists the employees whose timesheet of the chosen period is not opened;
				// Bob Ray's is not among them.
				s.Phone.Tap("[button] Unopened");
				s.Phone.See("[row] 1003 [Cy Doe]");
				Assert.DoesNotContain("Ray", s.Screen);
			}
		}

		// ---- Missed punches ----

		[Fact]
		public void EmployeeReportsAMissedOutPunch()
		{
			// The sick day of 12/17 also lacks its in punch.
			using (var s = new Session("1002", "2222", Timesheet, () => Patch("timesheetdetails", new { iTimeSeq = 1020 }, new { lMissingInPunch = true })))
			{
				s.Phone.Do("pick " + s.Phone.Item("[picker]") + " 1");
				s.Phone.Tap("[button] Missed punch");
				// The row is found first, then tapped on its day text to open the calendar.
				s.Phone.Do("tap " + s.Phone.Item("[row] Wed 12/16") + " Wed 12/16");
				s.Phone.See("Dec 2026");
				s.Phone.Tap("[tap] 16");
				s.Set("Time", "15:30");
				s.Phone.Tap("[button] Done");
				s.Phone.See("12/16/2026, Paycode: REG, 03:30 PM");
				// A punch of another day keeps that day's pay code, after the list is rebuilt by an added and a removed punch.
				for (int i = 0; i < 2; i++)
				{
					s.Phone.Do("tap " + s.Phone.Item("[row] Thu 12/17") + " Thu 12/17");
					s.Phone.See("Dec 2026");
					s.Phone.Tap("[tap] 17");
					s.Set("Time", "08:00");
					s.Phone.Tap("[button] Done");
					s.Phone.See("12/17/2026, Paycode: SICK, 08:00 AM");
					if (i == 0)
						s.Phone.Do("tap " + s.Phone.Item("12/17/2026, Paycode") + " Remove");
				}
				s.Phone.Tap("[button] Submit");
				s.Phone.See("Missed punch success");
				Assert.Equal(11, (int)Stored("timesheetdetails").Single(r => (DateTime?)r["dIn"] == new DateTime(2026, 12, 17, 8, 0, 0))["nPayCode"]);
				var record = Record("timesheetdetails", "iTimeSeq", 1019);
				Assert.Equal(new DateTime(2026, 12, 16, 15, 30, 0), (DateTime)record["dOut"]);
				// A reported missed out punch is stored on record 1019 with its out time and
				// marked unconfirmed.
				Assert.True((bool)record["lUnconfirmedOutPunch"]);
				// The week's running total from Monday 12/14 (8.50, 8.50, now 8.50), carried to the later Thursday.
				Assert.Equal(25.5m, (decimal)record["nWeeklyHours"]);
				Assert.Equal(25.5m, (decimal)Record("timesheetdetails", "iTimeSeq", 1020)["nWeeklyHours"]);
			}
		}

		[Fact]
		public void SupervisorConfirmsAnUnconfirmedPunch()
		{
			using (var s = new Session("super", "super123", Manage))
			{
				s.Phone.Do("pick " + s.Phone.Item("[picker]") + " 1");
				s.Phone.Tap("[row] Lee, Ann");
				s.Phone.Tap("[button] Confirm punch");
				s.Phone.See("[row] Thu 12/17 | 08:05 AM");
				s.Phone.Tap("[button] Select all");
				s.Phone.Tap("[button] Confirm");
				s.Phone.See("Confirm punch success");
				// Confirming clears the unconfirmed-in exception on record 1015 on the server.
				Assert.False((bool)Record("timesheetdetails", "iTimeSeq", 1015)["lUnconfirmedInException"]);
			}
		}

		// ---- Time dashboard ----

		[Fact]
		public void DashboardShowsTodayBalancesAndOvertimeAndPunchesThroughTheClockPage()
		{
			// The seed's today (12/18) is moved to the day the test runs: its schedule, its open record, and the current period.
			void Today()
			{
				// Today's schedule runs from 08:00 to 16:30 and the open record starts at 08:00,
				// matching the times the dashboard shows.
				var today = DateTime.Today;
				Patch("schedules", new { iScheduleSeq = 3 }, new { dWorkDate = today, tStartTime = today.AddHours(8), tEndTime = today.AddHours(16.5) });
				Patch("timesheetdetails", new { iTimeSeq = 1016 }, new { dWorkDate = today, dPunchDate = today, dIn = today.AddHours(8) });
				// The current pay period is only extended when the test day falls after its end,
				// so today stays in the current period.
				if (today > new DateTime(2026, 12, 27))
					Patch("payperiods", new { PayPeriodEnum = "Current" }, new { dEndDate = today });
			}
			using (var s = new Session("1001", "1111", () => new CommonUI.Views.TimeDashboardView(), Today))
			{
				s.Phone.See("34.92 / 40.00 Hrs");
				Assert.Contains("08:00 AM", s.Screen);
				Assert.Contains("VAC", s.Screen);
				Assert.Contains("40.00 Hrs", s.Screen);
				Assert.Contains("0.00 / 8.00 Hrs", s.Screen);
				s.Phone.Tap("More");
				s.Phone.See("[tap] Punch");
				s.Phone.Tap("[button] Out");
				// Tapping Out on the dashboard must bring the punch panel view on top of the
				// navigation stack.
				s.Phone.WaitFor(() => s.Phone.Phone.Screen.CurrentPage is TalvaFen.Views.PunchPanelView);
			}
			// A day without a schedule shows the balances all the same.
			using (var s = new Session("1003", "3333", () => new CommonUI.Views.TimeDashboardView()))
			{
				s.Phone.See("0.00 / 40.00 Hrs");
				Assert.Contains("80.00 Hrs", s.Screen);
			}
		}

		// ---- Accruals and points ----

		[Fact]
		public void EmployeeSeesAccrualBalancesAndTheirHistory()
		{
			using (var s = new Session("1001", "1111", () => new CommonUI.Views.ViewAccrualView { Title = "Accruals" }))
			{
				s.Phone.See("[row] VAC | 40.00");
				Assert.Contains("[row] SICK | 16.00", s.Screen);
				// Tapping a balance row opens that accrual's history.
				s.Phone.Tap("[row] VAC");
				s.Phone.See("[row] 12/05/2026 | Used | 0.00 | 0.00 | 8.00");
			}
		}

		[Fact]
		public void EmployeeSeesPointsAndTheirExpiry()
		{
			using (var s = new Session("1001", "1111", () => new CommonUI.Views.ViewPointView { Title = "Points" }))
			{
				// Tapping the point type opens its occurrences, each with its points and expiry
				// date.
				s.Phone.Tap("[row] TARDY[Tardy] | 0.5");
				s.Phone.See("[row] 12/17/2026 | Tardy 08:05 | 0.5 | Expire date | 06/17/2027");
			}
		}

		[Fact]
		public void SupervisorPicksAnEmployeeForAccrualsAndPoints()
		{
			using (var s = new Session("super", "super123", () => new CommonUI.Views.ViewAccrualEmployeeSearchView { Title = "Accruals" }))
			{
				// Typing into the search field filters the employee list; Ann Lee drops out for
				// "Ray".
				s.Phone.Do("type " + s.Phone.Item("[search]") + " Ray");
				s.Phone.See("[row] 1002 [Bob Ray]");
				Assert.DoesNotContain("Ann Lee", s.Screen);
				s.Phone.Tap("[row] 1002 [Bob Ray]");
				s.Phone.See("[row] VAC | 24.00");

				// The main page is swapped in mid-session to reach the points search; Dispose
				// still replaces it at the end.
				Application.Current.MainPage = new NavigationPage(new CommonUI.Views.ViewPointEmployeeSearchView { Title = "Points" });
				s.Phone.Tap("[row] 1002 [Bob Ray]");
				s.Phone.See("[row] MISSPUNCH[Missed punch] | 1");
			}
		}

		// ---- Schedules ----

		[Fact]
		public void EmployeePicksUpAnOpenShiftAndExportsTheShifts()
		{
			using (var s = new Session("1001", "1111", () => new CommonUI.Views.ViewSchedulesView { Title = "Schedules" }))
			{
				s.Set("From", "2026-12-14");
				s.Phone.See("[row] Fri 12/18/2026 | REG | 08:00 AM | 04:30 PM");
				s.Phone.Tap("[row] Sat 12/19/2026 | REG | Open schedule");
				s.Phone.Tap("[button] Pickup");
				s.Phone.Answer("Yes");
				// A pickup request stores status 1 and the requesting employee's sequence on
				// schedule 11.
				s.Phone.WaitFor(() => (int)Record("schedules", "iScheduleSeq", 11)["iOpenScheduleRequestStatus"] == 1);
				Assert.Equal(1, (int)Record("schedules", "iScheduleSeq", 11)["iRequestEmployeeSeq"]);

				// The toolbar item exports the shifts; the file is read from the server's work
				// folder under "phone".
				s.Phone.Tap("[toolbar]");
				s.Phone.Answer("Yes");
				s.Phone.See("Schedule export finish");
				string ics = File.ReadAllText(Path.Combine(s.Phone.Server.WorkFolder, "phone", "schedules.ics"));
				// The employee's own scheduled shift is exported; the other start time must not
				// appear in the file.
				Assert.Contains("DTSTART:20261218T080000", ics);
				Assert.DoesNotContain("DTSTART:20261219T090000", ics);
			}
		}

		[Fact]
		public void ShiftAlreadyAskedForOffersNoPickupAndAnEmptyRangeShowsNoSchedule()
		{
			using (var s = new Session("1001", "1111", () => new CommonUI.Views.ViewSchedulesView { Title = "Schedules" },
				() => Patch("schedules", new { iScheduleSeq = 12 }, new { iOpenScheduleRequestStatus = 1, iRequestEmployeeSeq = 2 })))
			{
				s.Set("From", "2026-12-14");
				s.Phone.Tap("[row] Sun 12/20/2026 | REG | Open schedule");
				s.Phone.See("[button] Cancel");
				Assert.DoesNotContain("[button] Pickup", s.Screen);

				// PopAsync is not awaited; the Set calls that follow act on the schedules page
				// again.
				s.Phone.Phone.Screen.CurrentPage.Navigation.PopAsync();
				// A From date later than To leaves an empty range, which shows the no-schedule
				// text.
				s.Set("From", "2026-12-30", "type");
				s.Set("To", "2026-12-20", "type");
				s.Phone.See("No schedule found");
			}
		}

		/// <summary>
		/// The clock opens an employee's schedules (TalvaFen's punch panel) with the employee's sequence.
		/// </summary>
		[Fact]
		public void SchedulesOfAnEmployeeChosenAtTheClock()
		{
			// ViewSchedulesView(2) shows employee 2's shifts to the signed-in supervisor: the
			// 07:00 start, not the 08:00 shift of employee 1001.
			using (var s = new Session("super", "super123", () => new CommonUI.Views.ViewSchedulesView(2) { Title = "Schedules" }))
			{
				s.Set("From", "2026-12-14");
				s.Phone.See("[row] Fri 12/18/2026 | REG | 07:00 AM | 03:30 PM");
				Assert.DoesNotContain("08:00 AM", s.Screen);
			}
		}
	}
}
