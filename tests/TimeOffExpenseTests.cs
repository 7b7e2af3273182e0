using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models.AuthenticationModel;
using FenteRio.DataAccess;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;
using CV = CommonUI.Views;

namespace TalvaFen.Tests
{
	/// <summary>
	/// Time off (requests, own and team requests, HR leave) and expenses (sheets, lines, receipts,
	/// submit, approval), each opened behind the device check as the phone's menu opens it.
	/// </summary>
	[Collection("phone")]
	public class TimeOffExpenseTests
	{
		static readonly string Day1 = DateTime.Today.AddDays(3).ToString("yyyy-MM-dd"), Day2 = DateTime.Today.AddDays(4).ToString("yyyy-MM-dd");

		/// <summary>
		/// Signs the phone in as the person given (as CommonUI's menu reconnects), then opens the page in a
		/// navigation page as the menu does.
		/// </summary>
		static TestPhone Open(Func<Page> page, string user = "1001", string password = "1111")
		{
			var phone = new TestPhone().Start();
			phone.SignIn();
			bool done = false;
			async void Run()
			{
				await App.Context.GetMobileAuthentication<MobileAuthentication>(user, password, true, "", "", "", "", CommonUI.App.AppType, DeviceOSType.iOS);
				done = true;
			}
			Run();
			phone.WaitFor(() => done);
			while (phone.Phone.Screen.Dialogs.Count > 0)
				phone.Do("answer OK");
			Application.Current.MainPage = new NavigationPage(page());
			phone.Settle();
			return phone;
		}

		/// <summary>
		/// Waits until the screen shows the text.
		/// </summary>
		static void See(TestPhone phone, string text) => phone.WaitFor(() => phone.Phone.Screen.Render().Contains(text));

		/// <summary>
		/// The number of the first item on the screen that holds the text (the nth with skip).
		/// </summary>
		static int N(TestPhone phone, string text, int skip = 0)
		{
			string screen = phone.Phone.Screen.Render();
			var items = phone.Phone.Screen.Items;
			int n = items.IndexOf(items.Where(i => i.Text.Contains(text)).Skip(skip).FirstOrDefault()) + 1;
			Assert.True(n > 0, text + " not on\n" + screen);
			return n;
		}

		/// <summary>
		/// The number of the first button without text (a date or group not chosen yet).
		/// </summary>
		static int Blank(TestPhone phone)
		{
			phone.Phone.Screen.Render();
			return phone.Phone.Screen.Items.FindIndex(i => i.Text.Trim() == "[button]") + 1;
		}

		/// <summary>
		/// Runs a phone command on the item that holds the text: "tap", "Submit" or "type", "Purpose", "x".
		/// </summary>
		static void On(TestPhone phone, string verb, string text, string arg = null, int skip = 0) =>
			phone.Do(verb + " " + N(phone, text, skip) + (arg == null ? "" : " " + arg));

		static List<JObject> Stored(string collection, object filter = null) =>
			Task.Run(() => WebApi.List<JObject>(collection, filter)).GetAwaiter().GetResult();

		static string Alert(TestPhone phone) => phone.Phone.Screen.Render().Split('\n').FirstOrDefault(l => l.StartsWith("! alert")) ?? "";

		// ---- time off ----

		static TestPhone OpenRequest() => Open(() => new CV.RequestTimeOffView { Title = "Request Time Off" });

		/// <summary>
		/// Picks the dates on the calendar page and comes back with Done.
		/// </summary>
		static void PickDates(TestPhone phone, params string[] days)
		{
			phone.Do("tap " + Blank(phone));
			See(phone, "[calendar]");
			foreach (string day in days)
				On(phone, "tap", "[calendar]", day);
			On(phone, "tap", "[button] Done");
			See(phone, "[1001] Ann Lee");
		}

		[Fact]
		public void RequestTimeOffForSeveralDaysFilesOneRequestADay()
		{
			using (var phone = OpenRequest())
			{
				See(phone, "10 [VAC]");
				PickDates(phone, Day1, Day2);
				On(phone, "type", "[editor]", "Family visit");
				On(phone, "tap", "[button] Submit");
				Assert.Contains("Total:2 Days", Alert(phone));
				phone.Do("answer Yes");
				See(phone, "Success");
				var filed = Stored("timeoffrequests", new { iEmployeeSeq = 1, cEmployeeComment = "Family visit" });
				Assert.Equal(new[] { Day1, Day2 }, filed.Select(r => ((DateTime)r["dWorkDate"]).ToString("yyyy-MM-dd")).OrderBy(d => d));
				Assert.All(filed, r => Assert.Equal(10, (int)r["nPayCode"]));
			}
		}

		[Fact]
		public void SingleDayPartRequestKeepsTheTimesAndHoursGiven()
		{
			using (var phone = OpenRequest())
			{
				See(phone, "10 [VAC]");
				On(phone, "toggle", "[switch] on");
				On(phone, "toggle", "[switch] on");
				On(phone, "type", "[time]", "09:00");
				On(phone, "type", "[time]", "13:00", 1);
				PickDates(phone, Day1);
				On(phone, "tap", "[button] Submit");
				phone.Do("answer Yes");
				See(phone, "Success");
				JObject filed = Stored("timeoffrequests", new { iEmployeeSeq = 1 }).Last();
				Assert.Equal(Day1 + "T09:00", ((DateTime)filed["tStartTime"]).ToString("yyyy-MM-ddTHH:mm"));
				Assert.Equal(Day1 + "T13:00", ((DateTime)filed["tEndTime"]).ToString("yyyy-MM-ddTHH:mm"));
			}
		}

		[Fact]
		public void FmlaRequestIsCheckedForEligibilityThenFiledWithItsReason()
		{
			using (var phone = OpenRequest())
			{
				See(phone, "10 [VAC]");
				On(phone, "pick", "[picker]  = 10 [VAC]", "1");
				See(phone, "Own health condition");
				PickDates(phone, Day1, Day2);
				On(phone, "tap", "[button] Validate");
				See(phone, "Employee eligibility");
				Assert.Contains("Request submission approved", phone.Screen);
				Assert.Contains("16", phone.Screen);
				On(phone, "tap", "[button] Submit");
				See(phone, "Success");
				var filed = Stored("timeoffrequests", new { iEmployeeSeq = 1, cReasonCode = "OWN" });
				Assert.Equal(2, filed.Count);
				Assert.All(filed, r => Assert.Equal(11, (int)r["nPayCode"]));
			}
		}

		[Fact]
		public void RequestWithZeroHoursOrOnATakenDayIsRefused()
		{
			// Bob asks by pay code (calendar driven), so he gives the hours himself.
			using (var phone = Open(() => new CV.RequestTimeOffView { Title = "Request Time Off" }, "1002", "2222"))
			{
				See(phone, "[1002] Bob Ray");
				PickDates(phone, Day1);
				On(phone, "tap", "[button] Submit");
				Assert.Contains("Total hour error", Alert(phone));
				phone.Do("answer OK");

				// 12/17 already has Bob's approved request in the sample data.
				On(phone, "type", "[entry]", "8");
				PickDates(phone, "2026-12-17");
				On(phone, "tap", "[button] Submit");
				phone.Do("answer Yes");
				See(phone, "! alert: Error");
				Assert.Single(Stored("timeoffrequests", new { iEmployeeSeq = 2 }).Where(r => ((DateTime)r["dWorkDate"]).ToString("yyyy-MM-dd") == "2026-12-17"));
			}
		}

		[Fact]
		public void MyRequestsShowOnTheCalendarAndFilterByStatus()
		{
			using (var phone = Open(() => new CV.ViewTimeOffRequestView { Title = "View Time Off" }))
			{
				See(phone, "[calendar]");
				On(phone, "tap", "[button] Detail view");
				See(phone, "Mon 12/28/2026");
				Assert.Contains("Sat 12/05/2026", phone.Screen);
				On(phone, "tap", "[toolbar] Filter");
				See(phone, "Paycode");
				On(phone, "pick", "[picker]  = All {0:All, 1:Pending", "Approved");
				On(phone, "tap", "[button] Filter");
				phone.WaitFor(() => !phone.Phone.Screen.Render().Contains("12/28/2026"));
				Assert.Contains("[row] Sat 12/05/2026 | VAC", phone.Screen);
			}
		}

		[Fact]
		public void SupervisorApprovesATeamRequestWithAComment()
		{
			using (var phone = Open(() => new CV.ManageTimeOffRequestsDualView(PortableResources.Resources.AppResources.MyTeam) { Title = "Manage Time Off" }, "super", "super123"))
			{
				See(phone, "Cy Doe");
				On(phone, "tap", "[row] Thu 12/24/2026 | Pending | Ann Lee");
				See(phone, "Holiday trip");
				On(phone, "type", "[editor]", "Have fun");
				On(phone, "pick", "[picker] Status", "Approved");
				On(phone, "tap", "[button] Save");
				phone.Do("answer Yes");
				See(phone, "[row] Thu 12/24/2026 | Approved | Ann Lee");
				JObject request = Stored("timeoffrequests", new { iScheduleSeq = 1 }).Single();
				Assert.Equal(1, (int)request["iStatus"]);
				Assert.Equal("Have fun", (string)request["cSupervisorComment"]);
			}
		}

		[Fact]
		public void SupervisorDeclinesThenSetsARequestBackToPending()
		{
			using (var phone = Open(() => new CV.ManageTimeOffRequestsDualView(PortableResources.Resources.AppResources.MyTeam) { Title = "Manage Time Off" }, "super", "super123"))
			{
				foreach (string status in new[] { "Declined", "Pending" })
				{
					See(phone, "[row] Mon 01/04/2027");
					On(phone, "tap", "[row] Mon 01/04/2027");
					See(phone, "[picker] Status");
					On(phone, "pick", "[picker] Status", status);
					On(phone, "tap", "[button] Save");
					phone.Do("answer Yes");
					See(phone, "[row] Mon 01/04/2027 | " + status);
					Assert.Equal(status == "Declined" ? -1 : 0, (int)Stored("timeoffrequests", new { iScheduleSeq = 6 }).Single()["iStatus"]);
					while (phone.Phone.Screen.Dialogs.Count > 0)
						phone.Do("answer OK");
				}
			}
		}

		[Fact]
		public void HRLeaveShowsBalancesAndAPendingRequestCanBeCancelled()
		{
			using (var phone = Open(() => new CV.TimeOffHRView { Title = "Time Off" }))
			{
				See(phone, "Vacation: 40.00 Hours");
				On(phone, "tap", "[button] Scheduled");
				See(phone, "Vacation: 16 Hours scheduled");
				On(phone, "tap", "[button] Pending");
				See(phone, "Dentist");
				On(phone, "tap", "[row] Vacation: 8 Hours", "Cancel request");
				phone.Do("answer Yes");
				phone.WaitFor(() => !phone.Phone.Screen.Render().Contains("[button] Pending"));
				Assert.Empty((JArray)Stored("hrleave", new { iEmployeeSeq = 1 }).Single()["PendingLeave"]);
			}
		}

		[Fact]
		public void HRLeaveRequestTakesTheAmountTheServerWorksOut()
		{
			using (var phone = Open(() => new CV.TimeOffHRView { Title = "Time Off" }))
			{
				See(phone, "[button] Request leave");
				On(phone, "tap", "[button] Request leave");
				See(phone, "[button] Calculate");
				On(phone, "type", "[date]", "2027-03-01");
				On(phone, "type", "[date]", "2027-03-03", 1);
				On(phone, "tap", "[button] Calculate");
				See(phone, "[entry] \"24\"");
				On(phone, "type", "[editor]", "Family trip");
				On(phone, "tap", "[button] Submit");
				See(phone, "Success");
				JToken saved = Stored("hrleave", new { iEmployeeSeq = 1 }).Single()["PendingLeave"].Last;
				Assert.Equal("Family trip", (string)saved["EmployeeComment"]);
				Assert.Equal(24m, (decimal)saved["LeaveQuantity"]);
			}
		}

		[Fact]
		public void HRLeaveRequestWithoutAnAmountOrEndingBeforeItStartsIsRefused()
		{
			using (var phone = Open(() => new CV.RequestHRTimeOffView()))
			{
				See(phone, "[button] Calculate");
				On(phone, "type", "[date]", "2027-03-01");
				On(phone, "type", "[date]", "2027-02-20", 1);
				Assert.Contains("[date] 03/01/2027", phone.Phone.Screen.Items[N(phone, "[date]", 1) - 1].Text);
				On(phone, "tap", "[button] Submit");
				Assert.Contains("Required time off msg", Alert(phone));
				Assert.Single((JArray)Stored("hrleave", new { iEmployeeSeq = 1 }).Single()["PendingLeave"]);
			}
		}

		// ---- expenses ----

		static TestPhone OpenExpenses(string user = "1001", string password = "1111") => Open(() => new CV.ExpenseView { Title = "Expense" }, user, password);

		/// <summary>
		/// Taps the button that opens a search page and picks the row.
		/// </summary>
		static void Choose(TestPhone phone, string button, string row)
		{
			On(phone, "tap", button);
			See(phone, "[row] " + row);
			On(phone, "tap", "[row] " + row);
			See(phone, "[button] Save");
		}

		[Fact]
		public void ExpenseSheetsOfTheDatesShowGroupedByEmployee()
		{
			using (var phone = OpenExpenses("super", "super123"))
			{
				See(phone, "Supplier visits");
				Assert.DoesNotContain("Office supplies", phone.Screen);
				phone.Do("type 1 2026-11-01");
				See(phone, "Office supplies");
				string screen = phone.Screen;
				Assert.Contains("-- [1001] Ann Lee", screen);
				Assert.Contains("-- [1003] Cy Doe", screen);
				Assert.Contains("Welding course", screen);
			}
		}

		[Fact]
		public void NewExpenseMakesASheetAndItsFirstLineWithTheMileageFactor()
		{
			using (var phone = OpenExpenses())
			{
				See(phone, "Supplier visits");
				On(phone, "tap", "[button] Add expense");
				See(phone, "[button] Save");
				On(phone, "type", "Purpose", "Customer trip", 0);
				On(phone, "type", "[entry] ()", "Customer trip");
				Choose(phone, "Department", "D200 - Shipping");
				Choose(phone, "Category", "Travel");
				Choose(phone, "Type", "Mileage");
				Choose(phone, "Charge source", "Company card");
				See(phone, "Mileage:");
				On(phone, "type", "Mileage:", "100");
				On(phone, "type", "[entry] ()", "100");
				On(phone, "type", "[entry] ()", "Drive to customer");
				On(phone, "type", "[entry] ()", "Round trip");
				On(phone, "tap", "[button] Save");
				See(phone, "| Customer trip");
				JObject sheet = Stored("expensesheets", new { cExpenseSheetDescription = "Customer trip" }).Single();
				JObject line = Stored("expensedetails", new { iExpenseSheetSeq = (int)sheet["iExpenseSheetSeq"] }).Single();
				Assert.Equal(65.5m, (decimal)line["nExpenseAmount"]);
				Assert.Equal("Company card", (string)line["cExpenseChargeSource"]);
				Assert.Equal("Round trip", (string)line["cNotes"]);
				Assert.Equal("D200", (string)line["GroupValueList"][0]["cGroupValue"]);
			}
		}

		[Fact]
		public void LineIsAddedToASheetViewedEditedAndDeleted()
		{
			using (var phone = OpenExpenses())
			{
				See(phone, "Supplier visits");
				On(phone, "tap", "[row] 12/01/26 - 12/31/26 | Supplier visits");
				See(phone, "Lunch on the road");
				On(phone, "tap", "[button] Add expense");
				See(phone, "[button] Save");
				Choose(phone, "Type", "Supplies");
				On(phone, "type", "[entry] ()", "12.5");
				On(phone, "type", "[entry] ()", "Gloves");
				On(phone, "tap", "[button] Save");
				See(phone, "[row] Gloves");

				On(phone, "tap", "[row] Gloves");
				See(phone, "[button] Edit");
				On(phone, "tap", "[button] Edit");
				See(phone, "[button] Save");
				On(phone, "type", "\"12.5", "15");
				On(phone, "tap", "[button] Save");
				See(phone, "[button] Delete");
				Assert.Contains("15.00", phone.Screen);
				Assert.Equal(15m, (decimal)Stored("expensedetails", new { cExpenseDescription = "Gloves" }).Single()["nExpenseValue"]);

				On(phone, "tap", "[button] Delete");
				See(phone, "[button] Submit");
				Assert.DoesNotContain("Gloves", phone.Screen);
				Assert.Empty(Stored("expensedetails", new { cExpenseDescription = "Gloves" }));
			}
		}

		[Fact]
		public void LineWithoutPurposeOutsideThePeriodOrWithATextAmountIsRefused()
		{
			using (var phone = OpenExpenses())
			{
				See(phone, "Supplier visits");
				On(phone, "tap", "[row] 12/01/26 - 12/31/26 | Supplier visits");
				See(phone, "Lunch on the road");
				On(phone, "tap", "[row] Lunch on the road");
				On(phone, "tap", "[button] Edit");
				See(phone, "[button] Save");
				var mistakes = new[]
				{
					("\"18.40", "abc", "Please enter amt"),
					("\"abc", "18.40", null),
					("\"Supplier visits", "", "Please enter purpose"),
					("Purpose", "Supplier visits", null),
					("[date]", "2026-11-05", "Expense date out of pay period"),
				};
				foreach (var (field, value, message) in mistakes)
				{
					On(phone, "type", field, value);
					if (message == null)
						continue;
					On(phone, "tap", "[button] Save");
					See(phone, "! alert: Error | " + message);
					phone.Do("answer OK");
				}
				Assert.Equal(18.4m, (decimal)Stored("expensedetails", new { iExpenseSeq = 2 }).Single()["nExpenseValue"]);
			}
		}

		[Fact]
		public void ReceiptPictureIsAttachedToALine()
		{
			using (var phone = OpenExpenses())
			{
				string pictures = Path.Combine(phone.Server.WorkFolder, "phone", "Pictures");
				Directory.CreateDirectory(pictures);
				File.WriteAllBytes(Path.Combine(pictures, "receipt.jpg"), new byte[] { 0xFF, 0xD8, 0xFF, 0xE0, 1, 2, 3, 0xFF, 0xD9 });
				See(phone, "Supplier visits");
				On(phone, "tap", "[row] 12/01/26 - 12/31/26 | Supplier visits");
				See(phone, "Lunch on the road");
				On(phone, "tap", "[row] Lunch on the road");
				On(phone, "tap", "[button] Edit");
				See(phone, "[button] Attach");
				On(phone, "tap", "[button] Attach");
				See(phone, "[button] Select");
				On(phone, "tap", "[button] Select");
				See(phone, "Attachment name");
				On(phone, "type", "[entry]", "lunch");
				On(phone, "tap", "[button] Attach");
				See(phone, "[button] Remove attachment");
				On(phone, "tap", "[button] Save");
				See(phone, "lunch.jpg");
				JObject line = Stored("expensedetails", new { iExpenseSeq = 2 }).Single();
				Assert.Equal("lunch.jpg", (string)line["cAttachmentFileName"]);
				Assert.Equal(File.ReadAllBytes(Path.Combine(pictures, "receipt.jpg")), Convert.FromBase64String((string)line["AttachmentData"]));
			}
		}

		[Fact]
		public void SheetIsSubmittedWithItsSubmitGroup()
		{
			using (var phone = OpenExpenses())
			{
				See(phone, "Supplier visits");
				On(phone, "tap", "[row] 12/01/26 - 12/31/26 | Supplier visits");
				See(phone, "[button] Submit");
				On(phone, "tap", "[button] Submit");
				See(phone, "Expense submitted");
				On(phone, "tap", "[button] Submit");
				See(phone, "! alert: Error");
				phone.Do("answer OK");
				Assert.Equal(0, (int)Stored("expensesheets", new { iExpenseSheetSeq = 1 }).Single()["nApprovalStatus"]);
				phone.Do("tap " + Blank(phone));
				See(phone, "[row] D100");
				On(phone, "tap", "[row] D100");
				See(phone, "[button] D100");
				On(phone, "tap", "[button] Submit");
				See(phone, "Success");
				JObject sheet = Stored("expensesheets", new { iExpenseSheetSeq = 1 }).Single();
				Assert.Equal(1, (int)sheet["nApprovalStatus"]);
				Assert.Equal("D100", (string)sheet["cSubmitGroupValue"]);
			}
		}

		[Fact]
		public void ManagerApprovesOneSheetAndRejectsAnother()
		{
			using (var phone = OpenExpenses("super", "super123"))
			{
				See(phone, "Supplier visits");
				phone.Do("type 1 2026-11-01");
				See(phone, "Office supplies");
				On(phone, "tap", "[row] 11/01/26 - 11/30/26 | Office supplies");
				See(phone, "[button] Approve");
				On(phone, "tap", "[button] Approve");
				See(phone, "[button] Add expense");
				Assert.Equal(2, (int)Stored("expensesheets", new { iExpenseSheetSeq = 3 }).Single()["nApprovalStatus"]);

				On(phone, "tap", "[row] 12/01/26 - 12/31/26 | Supplier visits");
				See(phone, "[button] Reject");
				On(phone, "tap", "[button] Reject");
				See(phone, "[button] Add expense");
				Assert.Equal(-1, (int)Stored("expensesheets", new { iExpenseSheetSeq = 1 }).Single()["nApprovalStatus"]);
			}
		}

		[Fact]
		public void ManagerPicksTheEmployeeBeforeAddingAnExpense()
		{
			using (var phone = OpenExpenses("super", "super123"))
			{
				See(phone, "Supplier visits");
				On(phone, "tap", "[button] Add expense");
				See(phone, "[row] 1003 [Cy Doe]");
				On(phone, "tap", "[row] 1003 [Cy Doe]");
				See(phone, "[button] Save");
				Assert.StartsWith("== [1003] Cy Doe (ExpenseDetailsEditView)", phone.Screen);
			}
		}
	}
}
