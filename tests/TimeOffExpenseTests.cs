using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;
using static TalvaFen.Tests.TestPhone;
using CV = CommonUI.Views;

namespace TalvaFen.Tests
{
	/// <summary>
	/// Time off (requests, own and team requests, HR leave) and expenses (sheets, lines, receipts,
	/// submit, approval), each opened behind the device check as the phone's menu opens it.
	/// </summary>
	[Collection("phone")]
	public class TimeOffExpenseTests : IDisposable
	{
		TestPhone _phone;

		/// <summary>
		/// Takes the last page off the screen, so that it leaves (and unsubscribes its messages) as it
		/// would on the device before the next test's pages come.
		/// </summary>
		public void Dispose()
		{
			Application.Current.MainPage = new ContentPage();
			_phone?.Settle();
		}

		/// <summary>
		/// A Monday and Tuesday at least 40 days ahead: working days past the sample requests (12/05/2026 to 01/04/2027)
		/// on whatever day the tests run.
		/// </summary>
		static readonly DateTime Monday = DateTime.Today.AddDays(40 + (8 - (int)DateTime.Today.AddDays(40).DayOfWeek) % 7);
		static readonly string Day1 = Monday.ToString("yyyy-MM-dd"), Day2 = Monday.AddDays(1).ToString("yyyy-MM-dd");

		/// <summary>
		/// Signs the phone in as the person given (as CommonUI's menu reconnects), then opens the page in a
		/// navigation page as the menu does.
		/// </summary>
		TestPhone Open(Func<Page> page, string user = "1001", string password = "1111")
		{
			var phone = _phone = new TestPhone().Start();
			phone.SignInPerson(user, password);
			while (phone.Phone.Screen.Dialogs.Count > 0)
				phone.Do("answer OK");
			Application.Current.MainPage = new NavigationPage(page());
			phone.Settle();
			return phone;
		}

		/// <summary>
		/// Waits until the page on top has loaded (its view model is no longer busy).
		/// </summary>
		static void Loaded(TestPhone phone) =>
			phone.WaitFor(() => phone.Phone.Screen.CurrentPage.BindingContext is CommonUI.ViewModels.BaseViewModel model && !model.IsBusy);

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
		static void On(TestPhone phone, string verb, string text, string arg = null, int skip = 0)
		{
			phone.Settle();
			Run(phone, verb + " " + N(phone, text, skip) + (arg == null ? "" : " " + arg));
		}

		/// <summary>
		/// Runs a command on the items as last numbered, with nothing run between (phone.Do settles first, and a
		/// page that reloads meanwhile may number them anew).
		/// </summary>
		static void Run(TestPhone phone, string command)
		{
			Assert.True(phone.Phone.Screen.Execute(command), command);
			phone.Settle();
		}

		static string Alert(TestPhone phone) => phone.Phone.Screen.Render().Split('\n').FirstOrDefault(l => l.StartsWith("! alert")) ?? "";

		// ---- time off ----

		TestPhone OpenRequest() => Open(() => new CV.RequestTimeOffView { Title = "Request Time Off" });

		/// <summary>
		/// Opens the calendar from the date button (blank, or showing Day1), taps the dates and comes back (Done when several).
		/// </summary>
		static void PickDates(TestPhone phone, params string[] days)
		{
			phone.Settle();
			int button = Blank(phone);
			Run(phone, "tap " + (button > 0 ? button : N(phone, "[button] " + DateTime.Parse(Day1).ToString("MM/dd"))));
			phone.See("[calendar]");
			foreach (string day in days)
				On(phone, "tap", "[calendar]", day);
			if (phone.Phone.Screen.CurrentPage is CV.CalendarView)
				On(phone, "tap", "[button] Done");
			phone.See("[button] Submit");
		}

		[Fact]
		public void RequestTimeOffForSeveralDaysFilesOneRequestADay()
		{
			using (var phone = OpenRequest())
			{
				phone.See("10 [VAC]");
				PickDates(phone, Day1, Day2);
				On(phone, "type", "[editor]", "Family visit");
				On(phone, "tap", "[button] Submit");
				Assert.Contains("Total:2 Days", phone.Screen);
				phone.Answer("Yes");
				phone.See("Success");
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
				phone.See("10 [VAC]");
				On(phone, "toggle", "[switch] on");
				On(phone, "toggle", "[switch] on");
				On(phone, "type", "[time]", "09:00");
				On(phone, "type", "[time]", "13:00", 1);
				PickDates(phone, Day1);
				On(phone, "tap", "[button] Submit");
				phone.Answer("Yes");
				phone.See("Success");
				JObject filed = Stored("timeoffrequests", new { iEmployeeSeq = 1 }).OrderBy(r => (int)r["iScheduleSeq"]).Last();
				Assert.Equal(Day1 + "T09:00", ((DateTime)filed["tStartTime"]).ToString("yyyy-MM-ddTHH:mm"));
				Assert.Equal(Day1 + "T13:00", ((DateTime)filed["tEndTime"]).ToString("yyyy-MM-ddTHH:mm"));
			}
		}

		[Fact]
		public void FmlaRequestIsCheckedForEligibilityThenFiledWithItsReason()
		{
			using (var phone = OpenRequest())
			{
				phone.See("10 [VAC]");
				On(phone, "pick", "[picker]  = 10 [VAC]", "1");
				phone.See("Own health condition");
				PickDates(phone, Day1, Day2);
				On(phone, "pick", "[picker]  = Own health condition", "Care for family member");
				On(phone, "tap", "[button] Validate");
				phone.See("Employee eligibility");
				Assert.Contains("Request submission approved", phone.Screen);
				Assert.Contains("16", phone.Screen);
				On(phone, "tap", "[button] Submit");
				phone.See("Success");
				var filed = Stored("timeoffrequests", new { iEmployeeSeq = 1, cReasonCode = "FAM" });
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
				phone.See("[1002] Bob Ray");
				PickDates(phone, Day1);
				On(phone, "tap", "[button] Submit");
				Assert.Contains("Total hour error", Alert(phone));
				phone.Do("answer OK");

				// 12/17 already has Bob's approved request in the sample data.
				On(phone, "type", "[entry]", "8");
				PickDates(phone, "2026-12-17");
				On(phone, "tap", "[button] Submit");
				phone.Answer("Yes");
				phone.See("! alert: Error");
				Assert.Single(Stored("timeoffrequests", new { iEmployeeSeq = 2 }).Where(r => ((DateTime)r["dWorkDate"]).ToString("yyyy-MM-dd") == "2026-12-17"));

				// Half an hour typed as ".5" is not zero hours.
				phone.Do("answer OK");
				On(phone, "type", "[entry]", ".5");
				PickDates(phone, Day1);
				On(phone, "tap", "[button] Submit");
				phone.Answer("Yes");
				phone.See("Success");
				Assert.Equal(0.5, (double)Stored("timeoffrequests", new { iEmployeeSeq = 2 }).Single(r => ((DateTime)r["dWorkDate"]).ToString("yyyy-MM-dd") == Day1)["nHoursRequested"]);
			}
		}

		[Fact]
		public void MyRequestsShowOnTheCalendarAndFilterByStatus()
		{
			using (var phone = Open(() => new CV.ViewTimeOffRequestView { Title = "View Time Off" }))
			{
				phone.See("[calendar]");
				On(phone, "tap", "[button] Detail view");
				phone.See("Mon 12/28/2026");
				Assert.Contains("Sat 12/05/2026", phone.Screen);
				On(phone, "tap", "[toolbar] Filter");
				phone.See("Paycode");
				On(phone, "pick", "[picker]  = All {0:All, 1:Pending", "Approved");
				On(phone, "tap", "[button] Filter");
				phone.WaitFor(() => !phone.Phone.Screen.Render().Contains("12/28/2026"));
				Assert.Contains("[row] Sat 12/05/2026 | VAC", phone.Screen);
			}
		}

		[Fact]
		public void SupervisorApprovesDeclinesAndSetsBackToPendingATeamRequest()
		{
			using (var phone = Open(() => new CV.ManageTimeOffRequestsDualView(PortableResources.Resources.AppResources.MyTeam) { Title = "Manage Time Off" }, "super", "super123"))
			{
				phone.See("Cy Doe");
				On(phone, "tap", "[row] Thu 12/24/2026 | Pending | Ann Lee");
				phone.See("Holiday trip");
				Loaded(phone);
				On(phone, "type", "[editor]", "Have fun");
				On(phone, "pick", "[picker] Status", "Approved");
				On(phone, "tap", "[button] Save");
				phone.Answer("Yes");
				phone.See("[row] Thu 12/24/2026 | Approved | Ann Lee");
				JObject request = Stored("timeoffrequests", new { iScheduleSeq = 1 }).Single();
				Assert.Equal(1, (int)request["iStatus"]);
				Assert.Equal("Have fun", (string)request["cSupervisorComment"]);

				foreach (string status in new[] { "Declined", "Pending" })
				{
					while (phone.Phone.Screen.Dialogs.Count > 0)
						phone.Do("answer OK");
					phone.See("[row] Mon 01/04/2027");
					On(phone, "tap", "[row] Mon 01/04/2027");
					phone.See("[picker] Status");
					Loaded(phone);
					On(phone, "pick", "[picker] Status", status);
					On(phone, "tap", "[button] Save");
					phone.Answer("Yes");
					phone.See("[row] Mon 01/04/2027 | " + status);
					Assert.Equal(status == "Declined" ? -1 : 0, (int)Stored("timeoffrequests", new { iScheduleSeq = 6 }).Single()["iStatus"]);
				}
			}
		}

		[Fact]
		public void HRLeaveShowsBalancesAndAPendingRequestCanBeCancelled()
		{
			using (var phone = Open(() => new CV.TimeOffHRView { Title = "Time Off" }))
			{
				phone.See("Vacation: 40.00 Hours");
				// Scheduled leave shows from the as-of date on: the sample's is in 01/2027.
				On(phone, "type", "[date]", "2027-01-01");
				On(phone, "tap", "[button] Scheduled");
				phone.See("Vacation: 16 Hours scheduled");
				On(phone, "tap", "[button] Pending");
				phone.See("Dentist");
				On(phone, "tap", "[row] Vacation: 8 Hours", "Cancel request");
				phone.Answer("Yes");
				phone.WaitFor(() => !phone.Phone.Screen.Render().Contains("[button] Pending"));
				Assert.Empty((JArray)Stored("hrleave", new { iEmployeeSeq = 1 }).Single()["PendingLeave"]);
			}
		}

		[Fact]
		public void HRLeaveRequestTakesTheAmountTheServerWorksOut()
		{
			using (var phone = Open(() => new CV.TimeOffHRView { Title = "Time Off" }))
			{
				phone.See("[button] Request leave");
				On(phone, "tap", "[button] Request leave");
				phone.See("[button] Calculate");
				On(phone, "type", "[date]", "2027-03-01");
				On(phone, "type", "[date]", "2027-03-03", 1);
				On(phone, "tap", "[button] Calculate");
				phone.See("[entry] \"24\"");
				On(phone, "type", "[editor]", "Family trip");
				On(phone, "tap", "[button] Submit");
				phone.See("Success");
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
				phone.See("[button] Calculate");
				// A start after the end moves the end along; an end before the start is not taken.
				On(phone, "type", "[date]", Day2);
				On(phone, "type", "[date]", Day1, 1);
				Assert.Equal(DateTime.Parse(Day2), DateTime.Parse(phone.Phone.Screen.Items[N(phone, "[date]", 1) - 1].Text.Substring("[date] ".Length)));
				On(phone, "tap", "[button] Submit");
				Assert.Contains("Required time off msg", Alert(phone));
				Assert.Single((JArray)Stored("hrleave", new { iEmployeeSeq = 1 }).Single()["PendingLeave"]);
			}
		}

		// ---- expenses ----

		/// <summary>
		/// Sheet lists the expense page is loading: it loads on Appearing and again on a date change, the last
		/// answer to come in being the one shown, so a test waits for all of them.
		/// </summary>
		int _loads;

		TestPhone OpenExpenses(string user = "1001", string password = "1111")
		{
			var phone = Open(() =>
			{
				var page = new CV.ExpenseView { Title = "Expense" };
				// Each load sets IsBusy and ends by setting EmployeesGrouped.
				((System.ComponentModel.INotifyPropertyChanged)page.BindingContext).PropertyChanged += (sender, e) =>
					_loads += e.PropertyName == "IsBusy" && ((CommonUI.ViewModels.ExpenseViewModel)sender).IsBusy ? 1 : e.PropertyName == "EmployeesGrouped" ? -1 : 0;
				return page;
			}, user, password);
			From(phone, new DateTime(2026, 12, 1));
			return phone;
		}

		/// <summary>
		/// Once the expense page has loaded the period of today, moves its start date back to the date given when the
		/// period starts after it, as the user does (the sample sheets are of 11/2026 and 12/2026), and waits for the list.
		/// </summary>
		void From(TestPhone phone, DateTime start)
		{
			var model = (CommonUI.ViewModels.ExpenseViewModel)phone.Phone.Screen.CurrentPage.BindingContext;
			phone.WaitFor(() => model.StartDate.Year > 1 && _loads == 0);
			if (model.StartDate > start)
				On(phone, "type", "[date]", start.ToString("yyyy-MM-dd"));
			phone.WaitFor(() => _loads == 0);
		}

		/// <summary>
		/// Runs a phone command on the field under the label.
		/// </summary>
		static void Under(TestPhone phone, string verb, string label, string arg = null) =>
			phone.Do(verb + " " + (N(phone, label) + 1) + (arg == null ? "" : " " + arg));

		/// <summary>
		/// Taps the button under the label, which opens a search page, and picks the row.
		/// </summary>
		static void Choose(TestPhone phone, string label, string row)
		{
			Under(phone, "tap", label);
			phone.See("[row] " + row);
			On(phone, "tap", "[row] " + row);
			phone.See("[button] Save");
		}

		[Fact]
		public void NewExpenseMakesASheetAndItsFirstLineWithTheMileageFactor()
		{
			using (var phone = OpenExpenses())
			{
				phone.See("Supplier visits");
				On(phone, "tap", "[button] Add expense");
				phone.See("[button] Save");
				Under(phone, "type", "Purpose", "Customer trip");
				Choose(phone, "Department", "D200 - Shipping");
				Choose(phone, "Category", "Travel");
				Choose(phone, "Type", "Mileage");
				Choose(phone, "Charge source", "Company card");
				phone.See("Mileage:");
				Under(phone, "type", "Mileage:", "100");
				Under(phone, "type", "Description", "Drive to customer");
				Under(phone, "type", "Notes", "Round trip");
				On(phone, "tap", "[button] Save");
				phone.See("| Customer trip");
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
				phone.See("Supplier visits");
				On(phone, "tap", "[row] 12/01/26 - 12/31/26 | Supplier visits");
				phone.See("Lunch on the road");
				On(phone, "tap", "[button] Add expense");
				phone.See("[button] Save");
				Choose(phone, "Category", "Office");
				Choose(phone, "Type", "Supplies");
				Under(phone, "type", "Amount:", "12.5");
				Under(phone, "type", "Description", "Gloves");
				On(phone, "tap", "[button] Save");
				phone.See("[row] Gloves");

				On(phone, "tap", "[row] Gloves");
				phone.See("[button] Edit");
				On(phone, "tap", "[button] Edit");
				phone.See("\"12.5");
				On(phone, "type", "\"12.5", "15");
				On(phone, "tap", "[button] Save");
				phone.WaitFor(() => phone.Phone.Screen.Render().Contains("[button] Delete") && phone.Phone.Screen.Render().Contains("15.00"));
				Assert.Equal(15m, (decimal)Stored("expensedetails", new { cExpenseDescription = "Gloves" }).Single()["nExpenseValue"]);

				On(phone, "tap", "[button] Delete");
				phone.WaitFor(() => phone.Phone.Screen.Render().Contains("[button] Submit") && !phone.Phone.Screen.Render().Contains("Gloves"));
				Assert.Empty(Stored("expensedetails", new { cExpenseDescription = "Gloves" }));
			}
		}

		[Fact]
		public void LineWithoutPurposeOutsideThePeriodOrWithATextAmountIsRefusedThenTakesAReceipt()
		{
			using (var phone = OpenExpenses())
			{
				string pictures = Path.Combine(phone.Server.WorkFolder, "phone", "Pictures");
				Directory.CreateDirectory(pictures);
				File.WriteAllBytes(Path.Combine(pictures, "receipt.jpg"), new byte[] { 0xFF, 0xD8, 0xFF, 0xE0, 1, 2, 3, 0xFF, 0xD9 });
				phone.See("Supplier visits");
				On(phone, "tap", "[row] 12/01/26 - 12/31/26 | Supplier visits");
				phone.See("Lunch on the road");
				On(phone, "tap", "[row] Lunch on the road");
				phone.See("[button] Edit");
				On(phone, "tap", "[button] Edit");
				phone.See("[button] Save");
				var mistakes = new[]
				{
					("Amount:", "abc", "18.40", "Please enter amt"),
					("Purpose", "", "Supplier visits", "Please enter purpose"),
					("Date", "2026-11-05", "2026-12-03", "Expense date out of pay period"),
				};
				foreach (var (label, wrong, right, message) in mistakes)
				{
					Under(phone, "type", label, wrong);
					On(phone, "tap", "[button] Save");
					phone.See("! alert: Error | " + message);
					phone.Do("answer OK");
					Under(phone, "type", label, right);
				}
				Assert.Equal(18.4m, (decimal)Stored("expensedetails", new { iExpenseSeq = 2 }).Single()["nExpenseValue"]);

				On(phone, "tap", "[button] Attach");
				phone.See("[button] Select");
				On(phone, "tap", "[button] Select");
				phone.See("Attachment name");
				On(phone, "type", "[entry]", "lunch");
				On(phone, "tap", "[button] Attach");
				phone.See("[button] Remove attachment");
				On(phone, "tap", "[button] Save");
				phone.See("lunch.jpg");
				JObject line = Stored("expensedetails", new { iExpenseSeq = 2 }).Single();
				Assert.Equal("lunch.jpg", (string)line["cAttachmentFileName"]);
				Assert.Equal(18.4m, (decimal)line["nExpenseValue"]);
				Assert.Equal(File.ReadAllBytes(Path.Combine(pictures, "receipt.jpg")), Convert.FromBase64String((string)line["AttachmentData"]));
			}
		}

		[Fact]
		public void SheetIsSubmittedWithItsSubmitGroup()
		{
			using (var phone = OpenExpenses())
			{
				phone.See("Supplier visits");
				On(phone, "tap", "[row] 12/01/26 - 12/31/26 | Supplier visits");
				phone.See("[button] Submit");
				On(phone, "tap", "[button] Submit");
				phone.See("Expense submitted");
				On(phone, "tap", "[button] Submit");
				phone.See("! alert: Error");
				phone.Do("answer OK");
				Assert.Equal(0, (int)Stored("expensesheets", new { iExpenseSheetSeq = 1 }).Single()["nApprovalStatus"]);
				phone.Settle();
				Run(phone, "tap " + Blank(phone));
				phone.See("[row] D100");
				On(phone, "tap", "[row] D100");
				phone.See("[button] D100");
				On(phone, "tap", "[button] Submit");
				phone.See("Success");
				JObject sheet = Stored("expensesheets", new { iExpenseSheetSeq = 1 }).Single();
				Assert.Equal(1, (int)sheet["nApprovalStatus"]);
				Assert.Equal("D100", (string)sheet["cSubmitGroupValue"]);
			}
		}

		[Fact]
		public void ManagerSeesSheetsByEmployeeApprovesOneRejectsAnotherAndPicksWhoToAddFor()
		{
			using (var phone = OpenExpenses("super", "super123"))
			{
				phone.See("Supplier visits");
				Assert.DoesNotContain("Office supplies", phone.Screen);
				From(phone, new DateTime(2026, 11, 1));
				phone.See("Office supplies");
				string screen = phone.Screen;
				Assert.Contains("-- [1001] Ann Lee", screen);
				Assert.Contains("-- [1003] Cy Doe", screen);
				Assert.Contains("Welding course", screen);

				On(phone, "tap", "[row] 11/01/26 - 11/30/26 | Office supplies");
				phone.See("[button] Approve");
				Loaded(phone);
				On(phone, "tap", "[button] Approve");
				phone.WaitFor(() => phone.Phone.Screen.CurrentPage is CV.ExpenseView);
				Assert.Equal(2, (int)Stored("expensesheets", new { iExpenseSheetSeq = 3 }).Single()["nApprovalStatus"]);

				// Back on the list, the page shows the period of today again.
				From(phone, new DateTime(2026, 12, 1));
				phone.See("[row] 12/01/26 - 12/31/26 | Supplier visits");
				On(phone, "tap", "[row] 12/01/26 - 12/31/26 | Supplier visits");
				phone.See("[button] Reject");
				Loaded(phone);
				On(phone, "tap", "[button] Reject");
				phone.WaitFor(() => phone.Phone.Screen.CurrentPage is CV.ExpenseView && _loads == 0);
				Assert.Equal(-1, (int)Stored("expensesheets", new { iExpenseSheetSeq = 1 }).Single()["nApprovalStatus"]);

				On(phone, "tap", "[button] Add expense");
				phone.See("[row] 1003 [Cy Doe]");
				On(phone, "tap", "[row] 1003 [Cy Doe]");
				phone.See("[button] Save");
				Assert.StartsWith("== [1003] Cy Doe (ExpenseDetailsEditView)", phone.Screen);
			}
		}
	}
}
