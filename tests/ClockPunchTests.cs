using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using FenteRio.DataAccess;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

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
			Server(() => WebApi.Patch("clockprofiles", new { iSeq = 1 }, new { iKeyPressTimeout = 60, iMessageDisplayTimeout = 30 }));
			if (pProfile != null)
				Server(() => WebApi.Patch("clockprofiles", new { iSeq = 1 }, pProfile));
			pBeforeSignIn?.Invoke();
			phone.SignIn();
			pBeforeStart?.Invoke();
			phone.Phone.Start();
			phone.WaitFor(() => phone.Phone.Screen.CurrentPage?.Parent is Views.MainMenuView);
			while (phone.Phone.Screen.Dialogs.Count > 0)
				phone.Do("answer OK");
			return phone;
		}

		/// <summary>
		/// A server call from the test (off the phone's main thread).
		/// </summary>
		static T Server<T>(Func<Task<T>> pCall) => Task.Run(pCall).GetAwaiter().GetResult();

		static List<JObject> Punches(object pFilter = null) => Server(() => WebApi.List<JObject>("clockpunches", pFilter));

		/// <summary>
		/// Runs the phone until the screen shows the text, and gives the screen.
		/// </summary>
		static string See(TestPhone phone, string pText)
		{
			string screen = "";
			phone.WaitFor(() => (screen = phone.Phone.Screen.Render()).Contains(pText));
			return screen;
		}

		/// <summary>
		/// The number of the item shown with this text.
		/// </summary>
		static int Item(TestPhone phone, string pText)
		{
			phone.Phone.Screen.Render();
			int at = phone.Phone.Screen.Items.FindIndex(i => i.Text == pText);
			Assert.True(at >= 0, pText + " is not shown:\n" + phone.Phone.Screen.Render());
			return at + 1;
		}

		static void Tap(TestPhone phone, string pText) => phone.Do("tap " + Item(phone, pText));

		/// <summary>
		/// Types into the first entry (or picks in the first picker) after the label.
		/// </summary>
		static void Type(TestPhone phone, string pLabel, string pText)
		{
			int at = Item(phone, pLabel);
			var items = phone.Phone.Screen.Items;
			int field = items.FindIndex(at, i => i.Text.StartsWith("[entry]") || i.Text.StartsWith("[picker]") || i.Text.StartsWith("[date]"));
			phone.Do((items[field].Text.StartsWith("[picker]") ? "pick " : "type ") + (field + 1) + " " + pText);
		}

		static void StopServer(TestPhone phone) => Task.Run(() => phone.Server.App.StopAsync()).GetAwaiter().GetResult();

		/// <summary>
		/// The server again, on its address with the records it held when it stopped.
		/// </summary>
		static WebApplication RestartServer(TestPhone phone)
		{
			string work = Path.Combine(phone.Server.WorkFolder, "server"), kept = work + "-kept";
			Directory.CreateDirectory(kept);
			foreach (string file in Directory.GetFiles(work))
				File.Copy(file, Path.Combine(kept, Path.GetFileName(file)), true);
			WebApplication app = Program.Build(new[] { "--urls", phone.Server.Url.TrimEnd('/'), "--work", work, "--data", kept });
			Task.Run(() => app.StartAsync()).GetAwaiter().GetResult();
			return app;
		}

		/// <summary>
		/// The group transfer page of the employee, from the menu's group transfer key.
		/// </summary>
		static void OpenGroupTransfer(TestPhone phone, string pEmployeeID)
		{
			Tap(phone, "[row] Group Transfer");
			Type(phone, "Enter emp id", pEmployeeID);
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
				Assert.Contains(DateTime.Now.ToString("D"), menu);
				var keys = new[] { "[row] Punch", "[row] Punch In", "[row] Punch Out", "[row] Group Transfer", "[row] Hours Input", "[row] Dollar Input" };
				Assert.Equal(keys.Select(k => Item(phone, k)).OrderBy(n => n), keys.Select(k => Item(phone, k)));

				Tap(phone, "[row] Punch");
				Type(phone, "Enter emp id", "1001");
				string shown = See(phone, "Punch accepted");
				Assert.Contains("1001 [Ann Lee]", shown);
				Assert.Contains("Ann, please see your supervisor about your timesheet.", shown);
				Assert.Equal("IN", (string)Assert.Single(Punches(new { cEmployeeSeqs = "1" }))["cPunchType"]);
			}
		}

		[Fact]
		public void BadgeScanAndCardPunchAtTheIdleMenu()
		{
			using (var phone = Menu())
			{
				phone.Do("scan 100102");
				Assert.Contains("1002 [Bob Ray]", See(phone, "Punch accepted"));
				phone.Do("card 100101");
				See(phone, "1001 [Ann Lee]");
				Assert.Single(Punches(new { cEmployeeSeqs = "2", cPunchType = "IN" }));
				Assert.Single(Punches(new { cEmployeeSeqs = "1", cPunchType = "IN" }));
			}
		}

		[Fact]
		public void HoursKeyAsksTheAmountRefusesANonNumberAndStoresIt()
		{
			using (var phone = Menu())
			{
				Tap(phone, "[row] Hours Input");
				Type(phone, "Enter emp id", "1001");
				Type(phone, "Hours", "abc");
				See(phone, "Require numeric input");
				Assert.Empty(Punches());
				Type(phone, "Hours", "7.5");
				Assert.Contains("Hours 7.5", See(phone, "Punch accepted"));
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
				Tap(phone, "[button] ≡");
				Tap(phone, "[button] Function key list");
				Tap(phone, "[row] Dollar Input");
				phone.WaitFor(() => phone.Phone.Screen.CurrentPage is Views.PunchPanelView);
				Type(phone, "Enter emp id", "1002");
				Type(phone, "Amount", "12.25");
				Assert.Contains("Amount 12.25", See(phone, "Punch accepted"));
				Assert.Equal(12.25m, (decimal)Assert.Single(Punches(new { cEmployeeSeqs = "2", cPunchType = "DOLLARS" }))["nAmount"]);

				phone.Do("back");
				Tap(phone, "[row] Punch In");
				Type(phone, "Enter emp id", "1003");
				Assert.Contains("! alert: Error | You are locked out from punching in.", See(phone, "Punch locked out msg"));
				Assert.Empty(Punches(new { cEmployeeSeqs = "3" }));
			}
		}

		[Fact]
		public void MenuRefusesAnUnknownOrEmptyID()
		{
			using (var phone = Menu())
			{
				Tap(phone, "[row] Punch");
				Type(phone, "Enter emp id", "9999");
				Assert.Contains("! alert: Error | Msg invalidemployee id", See(phone, "Msg invalidemployee id"));
				Type(phone, "Enter emp id", "");
				See(phone, "Please enter field");
				Assert.Empty(Punches());
			}
		}

		[Fact]
		public void GlobalEmployeeAndScheduleLockoutsRefuseThePunch()
		{
			using (var phone = Menu(new { lLockout = true }, () =>
			{
				// Out punches are locked after the end of every day (-1 minutes); Bob is locked by his
				// schedule and has none.
				Server(() => WebApi.Patch("globallockouts", new { iSeq = 1 }, new { nGraceOut = 0, nSunEndMinutes = -1, nMonEndMinutes = -1, nTueEndMinutes = -1, nWedEndMinutes = -1, nThuEndMinutes = -1, nFriEndMinutes = -1, nSatEndMinutes = -1 }));
				Server(() => WebApi.Save("employeelockouts", JObject.FromObject(new { iEmployeeSeq = 2, cClientID = "DEMO", lLockIn = true, lLockOut = false, nLockoutType = 1 }), "iEmployeeSeq"));
				Server(() => WebApi.Delete("lockoutschedules", new { iEmployeeSeq = 2 }));
			}))
			{
				Tap(phone, "[row] Punch Out");
				Type(phone, "Enter emp id", "1001");
				See(phone, "The clock is closed now.");
				phone.Do("back");
				Tap(phone, "[row] Punch");
				Type(phone, "Enter emp id", "1003");
				See(phone, "You are locked out from punching in.");
				Type(phone, "Enter emp id", "1002");
				See(phone, "You are not scheduled to work today.");
				Assert.Empty(Punches());
			}
		}

		[Fact]
		public void UnknownBadgeAfterComingBackToTheMenuAlertsOnce()
		{
			using (var phone = Menu())
			{
				Tap(phone, "[row] Group Transfer");
				phone.Do("back");
				phone.WaitFor(() => phone.Phone.Screen.CurrentPage?.Parent is Views.MainMenuView);
				phone.Do("scan 999999");
				See(phone, "INVALID BADGE");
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
				StopServer(phone);
				Tap(phone, "[row] Punch");
				Type(phone, "Enter emp id", "1001");
				See(phone, "Punch accepted (Offline)");
				Type(phone, "Enter emp id", "1002");
				See(phone, "Offline punch status: 2");

				phone.Do("back");
				Tap(phone, "[row] View Offline Punches");
				Type(phone, "Enter emp id", "1001");
				phone.WaitFor(() => phone.Phone.Screen.CurrentPage is Views.ViewOfflinePunchView);
				string list = See(phone, "-- 100101[Ann Lee]");
				Assert.Single(list.Split('\n'), l => l.Contains("[row] " + DateTime.Today.ToString("d")));
				Type(phone, "Start date", DateTime.Today.AddDays(1).ToString("d"));
				phone.WaitFor(() => !phone.Phone.Screen.Render().Contains("[row]"));

				using (RestartServer(phone))
				{
					Tap(phone, "[button] Back");
					Tap(phone, "[button] ≡");
					Tap(phone, "[button] Upload punches");
					See(phone, "! alert: Success | 2 Punches uploaded msg");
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
				Server(() => WebApi.Save("functionkeys", JObject.FromObject(new { iFunctionKeySeq = 0, cClientID = "DEMO", cProfile = "C", nCode = 51, cDescription = "Quick Punch", cOrder = "00", FunckeyLanguage = "en-US" }), "iFunctionKeySeq"));
			}))
			{
				See(phone, "[row] Quick Punch");
				StopServer(phone);
				Tap(phone, "[row] Quick Punch");
				Type(phone, "Enter emp id", "1002");
				See(phone, "Punch accepted (Offline)");
				using (RestartServer(phone))
				{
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
				phone.Do("scan D100", "scan J10", "scan L1", "scan 5", "scan 1");
				Type(phone, "Reason code", "Forgot to punch");
				string confirm = See(phone, "! alert: Confirm punch");
				Assert.Contains("Job: J10 - Welder", confirm);
				phone.Do("answer Yes");
				See(phone, "! alert: Punch successful | 1001 [Ann Lee]");
				JObject punch = Assert.Single(Punches(new { cEmployeeSeqs = "1", cPunchType = "TRANSFER" }));
				Assert.Equal("1:D100,2:J10,3:L1", (string)punch["cGroups"]);
				Assert.Equal(5m, (decimal)punch["nQuantityGood"]);
				Assert.Equal(1m, (decimal)punch["nQuantityBad"]);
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
				See(phone, "! alert: Error | The entered value 'ZZZ' Is invalid.");
				// The focus stays on the row: the next scan is its value.
				phone.Do("answer OK", "scan D100");
				See(phone, "Assembly");
				phone.Do("scan J20");
				See(phone, "'J20' Is invalid");
				phone.Do("answer OK");

				Type(phone, "Location", "L1");
				Type(phone, "Quantity good", "2");
				Type(phone, "Quantity scrap", "0");
				Type(phone, "Reason code", "Training");
				string shown = See(phone, "! alert: Error | Please enter group: Job");
				Assert.DoesNotContain("Confirm punch", shown);
				Assert.Empty(Punches());
			}
		}

		[Fact]
		public void MultiEmployeeTransferStoresOnePunchPerEmployee()
		{
			using (var phone = Menu())
			{
				Tap(phone, "[row] Multi Employee Transfer");
				phone.WaitFor(() => phone.Phone.Screen.CurrentPage is Views.MultiEmpGroupTransferView);
				Type(phone, "Enter emp id", "1001");
				phone.Do("scan 100102");
				See(phone, "[row] 1002 | Ray");
				Type(phone, "Department", "D200");
				Type(phone, "Job", "J20");
				Type(phone, "Quantity good", "4");
				Type(phone, "Quantity scrap", "0");
				Type(phone, "Reason code", "Late arrival");
				See(phone, "! alert: Confirm punch | 1001 [Ann Lee]\n1002 [Bob Ray]");
				phone.Do("answer Yes");
				See(phone, "! alert: Punch successful");
				Assert.Equal(new[] { "1:D200,2:J20", "1:D200,2:J20" }, Punches(new { cPunchType = "TRANSFER" }).Select(p => (string)p["cGroups"]));
				Assert.Equal(new[] { "1", "2" }, Punches(new { cPunchType = "TRANSFER" }).Select(p => (string)p["cEmployeeSeqs"]).OrderBy(s => s));
			}
		}

		[Fact]
		public void MultiEmployeeTransferRefusesDuplicateUnknownEmptyAndLockedOutIDs()
		{
			using (var phone = Menu())
			{
				Tap(phone, "[row] Multi Employee Transfer");
				phone.WaitFor(() => phone.Phone.Screen.CurrentPage is Views.MultiEmpGroupTransferView);
				Type(phone, "Enter emp id", "1001");
				Type(phone, "Enter emp id", "1001");
				See(phone, "! alert: Error | Employee exist");
				Type(phone, "Enter emp id", "9999");
				See(phone, "! alert: Error | Msg invalidemployee id");
				Type(phone, "Enter emp id", "");
				See(phone, "! alert: Error | Please enter valid emp id");
				Type(phone, "Enter emp id", "1003");
				string shown = See(phone, "! alert: Error | You are locked out from punching in.");
				Assert.Single(shown.Split('\n'), l => l.Contains("[row] "));
			}
		}

		[Fact]
		public void TheLocationFillsItsGroupOrRefusesTheTransferOutsideEveryPlace()
		{
			try
			{
				// Near the Main Plant (L1): the Location row is filled from the phone's GPS.
				Environment.SetEnvironmentVariable("TALVAFEN_GPS", "40.7130,-74.0065");
				using (var phone = Menu(new { lGPSLocationTracking = true, lAutoGrpXOnLocation = true }))
				{
					OpenGroupTransfer(phone, "1002");
					See(phone, "Main Plant");
					Assert.Equal(40.713, ((Views.GroupTransferView)phone.Phone.Screen.CurrentPage)._MyPosition.Latitude, 3);
					Type(phone, "Department", "D200");
					Type(phone, "Job", "J20");
					Type(phone, "Quantity good", "1");
					Type(phone, "Quantity scrap", "0");
					Type(phone, "Reason code", "Training");
					phone.Do("answer Yes");
					See(phone, "! alert: Punch successful");
					Assert.Equal("1:D200,2:J20,3:L1", (string)Assert.Single(Punches(new { cEmployeeSeqs = "2" }))["cGroups"]);
				}
				// Far from every place, under location lockout.
				Environment.SetEnvironmentVariable("TALVAFEN_GPS", "41.5,-75.5");
				using (var phone = Menu(new { lGPSLocationTracking = true, lLocationLockout = true }))
				{
					OpenGroupTransfer(phone, "1002");
					string message = PortableResources.Resources.AppResources.GPSTrackingErrorMessage_LocationOutArea;
					See(phone, "! alert: Error | " + message);
					phone.Do("answer OK", "scan D200", "scan J20", "scan L2", "scan 1", "scan 0");
					Type(phone, "Reason code", "Training");
					Assert.DoesNotContain("Confirm punch", See(phone, "! alert: Error | " + message));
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
