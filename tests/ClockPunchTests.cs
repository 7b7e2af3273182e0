/*
 * Drives the clock app end to end on a TestPhone wired to a running server. Each test gets the
 * main menu from Menu, acts through taps, typed entries and scripted scans, then checks what the
 * server stored, read through Punches. Menu patches clock profile 1 and runs the caller's hooks
 * before the sign-in, and it answers every dialog left on the menu, so later See calls start with
 * no alert showing. The offline tests stop the web host with StopServer and start a new one with
 * RestartServer, which copies the server's data files so the new host begins from the records the
 * old one held. Tests share the "phone" xUnit collection, so they do not run in parallel against
 * the same App statics.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using FenteRio.Data.Operation;
using FenteRio.DataAccess;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;
using static TalvaFen.Tests.TestPhone;

namespace TalvaFen.Tests
{
	/// <summary>
	/// The clock's main menu, punches (ID, badge, card, hours and dollars, the punch panel), offline
	/// punches and the sync loops, and the group transfers, on the stand-in phone behind the device
	/// check: the menu comes up after the stored sign-in, its authorization alert is answered (the
	/// exit is recorded) and the clock is driven from there.
	/// </summary>
	[Collection("phone")]
	public class ClockPunchTests
	{
		#region Helpers

		/// <summary>
		/// Signs in and starts the clock on its main menu. The clock profile on the server gets
		/// pProfile's fields first (long timeouts, so that slow steps don't close the pages);
		/// pBeforeSignIn changes the server's data the clock downloads, pBeforeStart runs after that.
		/// </summary>
		static TestPhone Menu(object pProfile = null, Action pBeforeSignIn = null, Action pBeforeStart = null)
		{
			var phone = new TestPhone().Start();
			// This patch runs on every call, and pProfile is applied after it, so any timeout
			// field pProfile names overrides these values.
			Call(() => WebApi.Patch("clockprofiles", new { iSeq = 1 }, new { iKeyPressTimeout = 60, iMessageDisplayTimeout = 30 }));
			if (pProfile != null)
				Call(() => WebApi.Patch("clockprofiles", new { iSeq = 1 }, pProfile));
			// The hook runs before SignIn, so server data changed here is already in place when
			// the clock downloads it during the sign-in.
			pBeforeSignIn?.Invoke();
			phone.SignIn();
			pBeforeStart?.Invoke();
			// The app is launched only after the sign-in and the pBeforeStart hook. The wait
			// checks the Parent of the current page, because the menu page itself is nested inside
			// MainMenuView.
			phone.Phone.Start();
			phone.WaitFor(() => phone.Phone.Screen.CurrentPage?.Parent is Views.MainMenuView);
			// Each "answer OK" dismisses one dialog. The loop repeats until Dialogs is empty, so
			// two queued alerts are both cleared.
			while (phone.Phone.Screen.Dialogs.Count > 0)
				phone.Do("answer OK");
			return phone;
		}

		/// <summary>
		/// The anonymous object's fields become the server-side filter, and a null filter returns
		/// every stored punch.
		/// </summary>
		static List<JObject> Punches(object pFilter = null) => Stored("clockpunches", pFilter);

		/// <summary>
		/// Blocking on the task keeps the test from going on while the host is still shutting down.
		/// </summary>
		static void StopServer(TestPhone phone) => Task.Run(() => phone.Server.App.StopAsync()).GetAwaiter().GetResult();

		/// <summary>
		/// The server again, on its address with the records it held when it stopped.
		/// </summary>
		static WebApplication RestartServer(TestPhone phone)
		{
			// The files are copied into a sibling "-kept" folder that becomes the new host's
			// --data folder, so the host loads the records as they were at the stop. Passing true
			// to File.Copy lets a second restart overwrite copies made by an earlier one.
			string work = Path.Combine(phone.Server.WorkFolder, "server"), kept = work + "-kept";
			Directory.CreateDirectory(kept);
			foreach (string file in Directory.GetFiles(work))
				File.Copy(file, Path.Combine(kept, Path.GetFileName(file)), true);
			// The trailing slash is trimmed so the --urls value is the bare address the clock
			// already uses.
			WebApplication app = Program.Build(new[] { "--urls", phone.Server.Url.TrimEnd('/'), "--work", work, "--data", kept });
			Task.Run(() => app.StartAsync()).GetAwaiter().GetResult();
			// The caller owns the returned host, and the tests' using blocks dispose it at the
			// end.
			return app;
		}

		/// <summary>
		/// The group transfer page of the employee, from the menu's group transfer key.
		/// </summary>
		static void OpenGroupTransfer(TestPhone phone, string pEmployeeID)
		{
			phone.Tap("[row] Group Transfer");
			phone.Type("Enter emp id", pEmployeeID);
			// Scans go to whichever row has focus, so this waits until the first entry of the
			// group transfer page holds it.
			phone.WaitFor(() => phone.Phone.Screen.CurrentPage is Views.GroupTransferView view && view.EntryList[0].IsFocused);
		}
		#endregion

		#region Main menu and punches

		[Fact]
		public void MenuShowsTheClockKeysInOrderAndAPunchByTypedIDIsStored()
		{
			using (var phone = Menu())
			{
				string menu = phone.Screen;
				Assert.Contains("Front Door Clock", menu);
				// The long date pattern "D" follows the current culture, so the menu must format
				// the date the same way to match.
				Assert.Contains(DateTime.Now.ToString("D"), menu);
				var keys = new[] { "[row] Punch", "[row] Punch In", "[row] Punch Out", "[row] Group Transfer", "[row] Hours Input", "[row] Dollar Input" };
				// Item returns a key's row index. Matching the sorted indexes, for example 2,3,4
				// against 2,3,4, proves the rows appear in the listed order.
				Assert.Equal(keys.Select(k => phone.Item(k)).OrderBy(n => n), keys.Select(k => phone.Item(k)));

				phone.Tap("[row] Punch");
				phone.Type("Enter emp id", "1001");
				string shown = phone.See("Punch accepted");
				Assert.Contains("1001 [Ann Lee]", shown);
				Assert.Contains("Ann, please see your supervisor about your timesheet.", shown);
				// Employee ID 1001 is stored under employee sequence 1.
				Assert.Equal("IN", (string)Assert.Single(Punches(new { cEmployeeSeqs = "1" }))["cPunchType"]);

				// The in started Ann's record of today; moved 2 hours back, the next punch (an out) closes it.
				Call(() => WebApi.Patch("timesheetdetails", new { iEmployeeSeq = 1, dWorkDate = DateTime.Today }, new { dIn = DateTime.Now.AddHours(-2) }));
				// Typing the same ID again lets the clock choose the punch type, which is OUT now.
				// Because the in moved back 2 hours, the worked hours come to 2 plus the test's
				// own seconds, and the 2.05 upper bound leaves three minutes for that.
				phone.Type("Enter emp id", "1001");
				phone.WaitFor(() => Punches(new { cEmployeeSeqs = "1", cPunchType = "OUT" }).Count == 1);
				JObject record = Stored("timesheetdetails").Single(r => (int)r["iEmployeeSeq"] == 1 && (DateTime)r["dWorkDate"] == DateTime.Today);
				Assert.InRange((decimal)record["nWorkHours"], 2m, 2.05m);
			}
		}

		[Fact]
		public void BadgeScanAndCardPunchAtTheIdleMenu()
		{
			using (var phone = Menu())
			{
				// The badge scan and the card read both punch from the idle menu without tapping a
				// key first, and each stores an IN.
				phone.Do("scan 100102");
				Assert.Contains("1002 [Bob Ray]", phone.See("Punch accepted"));
				phone.Do("card 100101");
				phone.See("1001 [Ann Lee]");
				Assert.Single(Punches(new { cEmployeeSeqs = "2", cPunchType = "IN" }));
				Assert.Single(Punches(new { cEmployeeSeqs = "1", cPunchType = "IN" }));
			}
		}

		[Fact]
		public void HoursKeyAsksTheAmountRefusesANonNumberAndStoresIt()
		{
			using (var phone = Menu())
			{
				phone.Tap("[row] Hours Input");
				phone.Type("Enter emp id", "1001");
				// The non-number is refused before anything is sent, which the empty punch list
				// checks. The valid amount then goes into the same field.
				phone.Type("Hours", "abc");
				phone.See("Require numeric input");
				Assert.Empty(Punches());
				phone.Type("Hours", "7.5");
				Assert.Contains("Hours 7.5", phone.See("Punch accepted"));
				JObject punch = Assert.Single(Punches(new { cEmployeeSeqs = "1" }));
				Assert.Equal("HOURS", (string)punch["cPunchType"]);
				Assert.Equal(7.5m, (decimal)punch["nAmount"]);
				Assert.Equal(3, (int)punch["nPayCode"]);
			}
		}

		[Fact]
		public void PunchPanelFromTheKeyListTakesADollarPunchAndRefusesALockedOutEmployee()
		{
			using (var phone = Menu())
			{
				// This route reaches the dollar punch through the key list, which opens a
				// PunchPanelView instead of the menu row.
				phone.Tap("[button] ≡");
				phone.Tap("[button] Function key list");
				phone.Tap("[row] Dollar Input");
				phone.WaitFor(() => phone.Phone.Screen.CurrentPage is Views.PunchPanelView);
				phone.Type("Enter emp id", "1002");
				phone.Type("Amount", "12.25");
				Assert.Contains("Amount 12.25", phone.See("Punch accepted"));
				Assert.Equal(12.25m, (decimal)Assert.Single(Punches(new { cEmployeeSeqs = "2", cPunchType = "DOLLARS" }))["nAmount"]);

				phone.Do("back");
				phone.Tap("[row] Punch In");
				phone.Type("Enter emp id", "1003");
				// The lockout alert has to be the only dialog, and no punch may be stored for
				// sequence 3.
				Assert.Contains("! alert: Error | You are locked out from punching in.", phone.See("Punch locked out msg"));
				Assert.Single(phone.Phone.Screen.Dialogs);
				Assert.Empty(Punches(new { cEmployeeSeqs = "3" }));
			}
		}

		[Fact]
		public void MenuRefusesAnUnknownOrEmptyID()
		{
			using (var phone = Menu())
			{
				phone.Tap("[row] Punch");
				phone.Type("Enter emp id", "9999");
				Assert.Contains("! alert: Error | Msg invalidemployee id", phone.See("Msg invalidemployee id"));
				// After an unknown ID, an empty entry also gets its own message, and neither
				// attempt stores a punch.
				phone.Type("Enter emp id", "");
				phone.See("Please enter field");
				Assert.Empty(Punches());
			}
		}

		[Fact]
		public void GlobalEmployeeAndScheduleLockoutsRefuseThePunch()
		{
			// lLockout in the profile turns lockouts on. The lockout data is set in the
			// before-sign-in hook so the clock downloads it with the sign-in.
			using (var phone = Menu(new { lLockout = true }, () =>
			{
				// Out punches are locked after the end of every day (-1 minutes); Bob is locked by his
				// schedule and has none.
				Call(() => WebApi.Patch("globallockouts", new { iSeq = 1 }, new { nGraceOut = 0, nSunEndMinutes = -1, nMonEndMinutes = -1, nTueEndMinutes = -1, nWedEndMinutes = -1, nThuEndMinutes = -1, nFriEndMinutes = -1, nSatEndMinutes = -1 }));
				Call(() => WebApi.Save("employeelockouts", JObject.FromObject(new { iEmployeeSeq = 2, cClientID = "DEMO", lLockIn = true, lLockOut = false, nLockoutType = PunchRules.BySchedule }), "iEmployeeSeq"));
				// Removing sequence 2's schedules leaves its schedule-based lockout with no day to
				// allow.
				Call(() => WebApi.Delete("lockoutschedules", new { iEmployeeSeq = 2 }));
			}))
			{
				// Three refusals, one per rule: the global lockout stops 1001's out, 1003's own
				// lockout stops the in, and the schedule lockout stops 1002.
				phone.Tap("[row] Punch Out");
				phone.Type("Enter emp id", "1001");
				phone.See("The clock is closed now.");
				phone.Do("back");
				phone.Tap("[row] Punch");
				phone.Type("Enter emp id", "1003");
				phone.See("You are locked out from punching in.");
				phone.Type("Enter emp id", "1002");
				phone.See("You are not scheduled to work today.");
				Assert.Empty(Punches());
			}
		}

		[Fact]
		public void UnknownBadgeAfterComingBackToTheMenuAlertsOnce()
		{
			using (var phone = Menu())
			{
				// Opening and leaving group transfer shows the menu a second time. Assert.Single
				// then checks that an unknown badge still raises exactly one alert.
				phone.Tap("[row] Group Transfer");
				phone.Do("back");
				phone.WaitFor(() => phone.Phone.Screen.CurrentPage?.Parent is Views.MainMenuView);
				phone.Do("scan 999999");
				phone.See("INVALID BADGE");
				Assert.Single(phone.Phone.Screen.Dialogs);
			}
		}
		#endregion

		#region Offline punches and sync

		[Fact]
		public void PunchesTakenWhileTheServerIsDownAreListedAndUploadedFromTheMenu()
		{
			using (var phone = Menu())
			{
				// With the host stopped, punches are kept on the phone, marked "(Offline)", and
				// counted. After the second punch the count reads 2.
				StopServer(phone);
				phone.Tap("[row] Punch");
				phone.Type("Enter emp id", "1001");
				phone.See("Punch accepted (Offline)");
				phone.Type("Enter emp id", "1002");
				phone.See("Offline punch status: 2");

				phone.Do("back");
				phone.Tap("[row] View Offline Punches");
				phone.Type("Enter emp id", "1001");
				phone.WaitFor(() => phone.Phone.Screen.CurrentPage is Views.ViewOfflinePunchView);
				string list = phone.See("-- 100101[Ann Lee]");
				// Only one listed row, dated today, belongs to employee 1001.
				Assert.Single(list.Split('\n'), l => l.Contains("[row] " + DateTime.Today.ToString("d")));
				// A start date of tomorrow filters out every row.
				phone.Type("Start date", DateTime.Today.AddDays(1).ToString("d"));
				phone.WaitFor(() => !phone.Phone.Screen.Render().Contains("[row]"));

				// The upload only succeeds once a host is listening again. After the upload, both
				// INs are on the server and the pending count is back to 0.
				using (RestartServer(phone))
				{
					phone.Tap("[button] Back");
					phone.Tap("[button] ≡");
					phone.Tap("[button] Upload punches");
					phone.See("! alert: Success | 2 Punches uploaded msg");
					Assert.Equal(2, Punches(new { cPunchType = "IN" }).Count);
					Assert.Equal(0, App.Context.PendingUploadPunchCount);
				}
			}
		}

		[Fact]
		public void SyncLoopsBringAServerChangeToTheMenuAndSendOfflinePunches()
		{
			// Pushing by interval off: the upload loop sends what waits every minute.
			using (var phone = Menu(new { lPushType = false }, null, () =>
			{
				// A process whose clock starts now: the loops start with this clock.
				App.DataSyncProcessStarted = false;
				// A function key with sequence 0 is saved as a new key. It exists only on the
				// server, so it can reach the menu only through the sync.
				Call(() => WebApi.Save("functionkeys", JObject.FromObject(new { iFunctionKeySeq = 0, cClientID = "DEMO", cProfile = "C", nCode = 51, cDescription = "Quick Punch", cOrder = "00", FunckeyLanguage = "en-US" }), "iFunctionKeySeq"));
			}))
			{
				// See waits until the download loop has added the new key to the menu.
				phone.See("[row] Quick Punch");
				StopServer(phone);
				phone.Tap("[row] Quick Punch");
				phone.Type("Enter emp id", "1002");
				phone.See("Punch accepted (Offline)");
				using (RestartServer(phone))
				{
					// No upload is tapped here, so the pending count can only reach 0 through the
					// upload loop sending the offline punch.
					phone.WaitFor(() => App.Context.PendingUploadPunchCount == 0, 100);
					Assert.Single(Punches(new { cEmployeeSeqs = "2" }));
				}
			}
		}
		#endregion

		#region Group transfers

		[Fact]
		public void GroupTransferWithScannedValuesStoresTheTransferPunch()
		{
			using (var phone = Menu())
			{
				OpenGroupTransfer(phone, "1001");
				// The scans fill the rows in focus order: department, job, location, good
				// quantity, scrap quantity. That order yields cGroups "1:D100,2:J10,3:L1" with 5
				// good and 1 scrap.
				phone.Do("scan D100", "scan J10", "scan L1", "scan 5", "scan 1");
				phone.Type("Reason code", "Forgot to punch");
				string confirm = phone.See("! alert: Confirm punch");
				Assert.Contains("Job: J10 - Welder", confirm);
				phone.Do("answer Yes");
				phone.See("! alert: Punch successful | 1001 [Ann Lee]");
				JObject punch = Assert.Single(Punches(new { cEmployeeSeqs = "1", cPunchType = "TRANSFER" }));
				Assert.Equal("1:D100,2:J10,3:L1", (string)punch["cGroups"]);
				Assert.Equal(5m, (decimal)punch["nQuantityGood"]);
				Assert.Equal(1m, (decimal)punch["nQuantityBad"]);
				// The reason text typed is stored as its code, not as the text.
				Assert.Equal("FORGOT", (string)punch["cReasonCode"]);
			}
		}

		[Fact]
		public void GroupTransferRefusesAnUnknownOrUnlinkedValueAndAnEmptyRow()
		{
			using (var phone = Menu())
			{
				OpenGroupTransfer(phone, "1001");
				phone.Do("scan ZZZ");
				phone.See("! alert: Error | The entered value 'ZZZ' Is invalid.");
				// The focus stays on the row: the next scan is its value.
				phone.Do("answer OK", "scan D100");
				phone.See("Assembly");
				// J20 is accepted with D200 in another test but refused after D100, so a job must
				// be linked to the chosen department.
				phone.Do("scan J20");
				phone.See("'J20' Is invalid");
				phone.Do("answer OK");

				phone.Type("Location", "L1");
				phone.Type("Quantity good", "2");
				phone.Type("Quantity scrap", "0");
				phone.Type("Reason code", "Training");
				// The job row was left empty, so the submit stops at the missing group without a
				// confirm or a stored punch.
				string shown = phone.See("! alert: Error | Please enter group: Job");
				Assert.DoesNotContain("Confirm punch", shown);
				Assert.Empty(Punches());
			}
		}

		[Fact]
		public void MultiEmployeeTransferStoresOnePunchPerEmployee()
		{
			using (var phone = Menu())
			{
				phone.Tap("[row] Multi Employee Transfer");
				phone.WaitFor(() => phone.Phone.Screen.CurrentPage is Views.MultiEmpGroupTransferView);
				phone.Type("Enter emp id", "1001");
				// The first employee is typed and the second is scanned by badge, and each one
				// adds a row.
				phone.Do("scan 100102");
				phone.See("[row] 1002 | Ray");
				phone.Type("Department", "D200");
				phone.Type("Job", "J20");
				phone.Type("Quantity good", "4");
				phone.Type("Quantity scrap", "0");
				phone.Type("Reason code", "Late arrival");
				phone.See("! alert: Confirm punch | 1001 [Ann Lee]\n1002 [Bob Ray]");
				phone.Do("answer Yes");
				phone.See("! alert: Punch successful");
				Assert.Equal(new[] { "1:D200,2:J20", "1:D200,2:J20" }, Punches(new { cPunchType = "TRANSFER" }).Select(p => (string)p["cGroups"]));
				// Sequences are sorted before comparing, because the two punches may come back in
				// either order.
				Assert.Equal(new[] { "1", "2" }, Punches(new { cPunchType = "TRANSFER" }).Select(p => (string)p["cEmployeeSeqs"]).OrderBy(s => s));
			}
		}

		[Fact]
		public void MultiEmployeeTransferRefusesDuplicateUnknownEmptyAndLockedOutIDs()
		{
			using (var phone = Menu())
			{
				phone.Tap("[row] Multi Employee Transfer");
				phone.WaitFor(() => phone.Phone.Screen.CurrentPage is Views.MultiEmpGroupTransferView);
				phone.Type("Enter emp id", "1001");
				// Each bad ID gets its own error in turn: a repeat, an unknown ID, an empty entry,
				// and a locked-out employee.
				phone.Type("Enter emp id", "1001");
				phone.See("! alert: Error | Employee exist");
				phone.Type("Enter emp id", "9999");
				phone.See("! alert: Error | Msg invalidemployee id");
				phone.Type("Enter emp id", "");
				phone.See("! alert: Error | Please enter valid emp id");
				phone.Type("Enter emp id", "1003");
				string shown = phone.See("! alert: Error | You are locked out from punching in.");
				// Of all the entries, only the first 1001 may have become a row.
				Assert.Single(shown.Split('\n'), l => l.Contains("[row] "));
			}
		}

		[Fact]
		public void TheLocationFillsItsGroupOrRefusesTheTransferOutsideEveryPlace()
		{
			// The GPS variable is process-wide, so finally clears it even when an assertion fails,
			// and later tests start without it.
			try
			{
				// Near the Main Plant (L1): the Location row is filled from the phone's GPS.
				Environment.SetEnvironmentVariable("TALVAFEN_GPS", "40.7130,-74.0065");
				using (var phone = Menu(new { lGPSLocationTracking = true, lAutoGrpXOnLocation = true }))
				{
					OpenGroupTransfer(phone, "1002");
					phone.See("Main Plant");
					// The page's position must carry the configured latitude to three decimals.
					Assert.Equal(40.713, ((Views.GroupTransferView)phone.Phone.Screen.CurrentPage)._MyPosition.Latitude, 3);
					phone.Type("Department", "D200");
					phone.Type("Job", "J20");
					phone.Type("Quantity good", "1");
					phone.Type("Quantity scrap", "0");
					phone.Type("Reason code", "Training");
					// The location was never typed. It comes from the position, and the stored
					// cGroups ends in "3:L1".
					phone.Do("answer Yes");
					phone.See("! alert: Punch successful");
					Assert.Equal("1:D200,2:J20,3:L1", (string)Assert.Single(Punches(new { cEmployeeSeqs = "2" }))["cGroups"]);
				}
				// Far from every place, under location lockout.
				Environment.SetEnvironmentVariable("TALVAFEN_GPS", "41.5,-75.5");
				// This second clock also signs in fresh, so the new variable is read at its start.
				using (var phone = Menu(new { lGPSLocationTracking = true, lLocationLockout = true }))
				{
					OpenGroupTransfer(phone, "1002");
					string message = PortableResources.Resources.AppResources.GPSTrackingErrorMessage_LocationOutArea;
					phone.See("! alert: Error | " + message);
					phone.Do("answer OK", "scan D200", "scan J20", "scan L2", "scan 1", "scan 0");
					phone.Type("Reason code", "Training");
					// The out-of-area alert appears when the page opens and again at submit, and
					// no confirm is shown.
					Assert.DoesNotContain("Confirm punch", phone.See("! alert: Error | " + message));
					Assert.Empty(Punches());
				}
			}
			finally
			{
				Environment.SetEnvironmentVariable("TALVAFEN_GPS", null);
			}
		}
		#endregion
	}
}
