/*
 * Exercises CommonUI's pay and HR pages through the TestPhone harness. Each test opens one page,
 * drives it with tap, type, pick and toggle commands, and then checks both the rendered screen
 * text and, through Stored, what the web server recorded. Screen lines carry tag prefixes such as
 * [row], [entry], [button] and [tap], and the assertions match on that text. Statics of the App
 * classes outlive a test, so Open clears the ones pages read, and a test that changes others
 * restores them in a finally block.
 */
using System;
using System.Linq;
using CommonUI.Views;
using FenteRio.DataAccess;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;
using static TalvaFen.Tests.TestPhone;

namespace TalvaFen.Tests
{
	/// <summary>
	/// The self-service pages of CommonUI on the clock, signed in as employee 1001 (Ann Lee): pay (paychecks, pay
	/// information, W-2) and HR (personal information, family, emergency contacts, direct deposit, taxes, benefits).
	/// </summary>
	[Collection("phone")]
	public class HRPayTests
	{
		/// <summary>
		/// The phone signed in as the employee as the menu's reconnect signs in, with the page pushed on the clock's
		/// main navigation over a stand-in for the menu (the menu itself runs the device check), as the menu leaves it.
		/// </summary>
		static TestPhone Open(Func<Page> page, string user = "1001", string password = "1111")
		{
			var phone = new TestPhone().Start();
			phone.Answer("OK");
			phone.SignInPerson(user, password);
			// These statics survive from earlier tests in the same process; the direct-deposit
			// test below sets the pending flag, for one.
			CommonUI.App.LastPaycheckSeq = null;
			CommonUI.App.isDirectDepositPending = false;
			// A plain menu page at the root gives the pushed page something to go back to.
			TalvaFen.App._MainPage = new NavigationPage(new ContentPage { Title = "Menu" });
			Application.Current.MainPage = TalvaFen.App._MainPage;
			TalvaFen.App.IsMainMenuPageActive = false;
			TalvaFen.App._MainPage.PushAsync(page());
			phone.Settle();
			return phone;
		}

		/// <summary>
		/// The text shown right after a caption.
		/// </summary>
		static string After(TestPhone phone, string caption) => phone.Phone.Screen.Items[phone.Item(caption)].Text;

		/// <summary>
		/// Keeps only the [row] lines, trimmed and in screen order, so tests can index a row by its
		/// position in the list.
		/// </summary>
		static string[] Rows(TestPhone phone) => phone.Screen.Split('\n').Where(l => l.Contains("[row]")).Select(l => l.Trim()).ToArray();

		[Fact]
		public void PaycheckListShowsTheEmployeesOwnChecksNewestFirst()
		{
			using (var phone = Open(() => new PaycheckListView(false)))
			{
				// Waits for the oldest check to render before the rows are read.
				phone.See("#4901");
				string[] rows = Rows(phone);
				// Three rows, newest first: the first two are matched by number, and the last by
				// its net pay.
				Assert.Equal(3, rows.Length);
				Assert.Contains("[row] #5101 | 12/11/2026 |", rows[0]);
				Assert.Contains("[row] #5001 | 11/27/2026 |", rows[1]);
				Assert.Contains("1,560.05", rows[2]);
				// Only the signed-in employee's checks belong in the list.
				Assert.DoesNotContain("#5102", phone.Screen);
			}
		}

		[Fact]
		public void PaycheckListLoadsTheNextPageWhenItsLastRowAppears()
		{
			// A blank page is pushed first, so the extra checks exist before the paycheck list
			// makes its first load.
			using (var phone = Open(() => new ContentPage()))
			{
				for (int i = 1; i <= 30; i++)
				{
					// Thirty weekly checks numbered from 3001 to 3030, with dates that fall before
					// the three existing checks. Each save is waited for before the next one is
					// sent.
					var save = WebApi.Save("paychecks", new JObject { ["checkId"] = 100 + i, ["employeeNumber"] = 1, ["checkNumber"] = 3000 + i, ["checkDate"] = new DateTime(2024, 1, 1).AddDays(7 * i), ["totalCurrentNetPay"] = 1000 + i }, "checkId");
					phone.WaitFor(() => save.IsCompleted);
				}
				TalvaFen.App._MainPage.PushAsync(new PaycheckListView(false));
				phone.See("#3");
				// The first page holds 24 rows: the 3 existing checks plus #3030 down to #3010 (21
				// checks), which leaves #3010 as the last row shown.
				Assert.Equal(24, Rows(phone).Length);
				// The oldest check is not loaded yet.
				Assert.DoesNotContain("#3001 ", phone.Screen);

				// The user scrolls to the end of the list: its last row appears.
				phone.Do("scroll " + phone.Item("[row] #3010 |"));
				// Showing #3010 loads the next page: the remaining 9 checks bring the list to 33,
				// with #3001 at the end.
				phone.WaitFor(() => Rows(phone).Length == 33);
				Assert.Contains("[row] #3001 |", Rows(phone).Last());
			}
		}

		[Fact]
		public void PaycheckFilterByDatesKeepsTheChecksInTheRange()
		{
			using (var phone = Open(() => new PaycheckListView(false)))
			{
				phone.See("#4901");
				// The Filter button of the page header (the clock shows its own title bar instead).
				var list = (CommonUI.ViewModels.PaycheckListViewModel)phone.Phone.Screen.CurrentPage.BindingContext;
				list.FilterAction.Execute(null);
				phone.WaitFor(() => phone.Phone.Screen.CurrentPage is PaycheckFilterView);
				// Only the first date field, the from date, is set, so the oldest check drops out
				// and the two later ones stay.
				phone.Do("type " + phone.Item("[date]") + " 11/20/2026");
				phone.Tap("[button] OK");
				phone.WaitFor(() => phone.Phone.Screen.CurrentPage is PaycheckListView && !phone.Screen.Contains("#4901"));
				// Each row is cut down to its check-number token, from the '#' up to the next
				// space.
				Assert.Equal(new[] { "#5101", "#5001" }, Rows(phone).Select(r => r.Substring(r.IndexOf('#')).Split(' ')[0]));
				Assert.Contains("From: 11/20/2026", phone.Screen);

				phone.Tap("[tap] Clear");
				// Clearing the filter brings the oldest check back, and the From label goes away.
				phone.See("#4901");
				Assert.DoesNotContain("From:", phone.Screen);
			}
		}

		[Fact]
		public void PaycheckDetailsOpenFromTheListAndTheLatestForSeqZero()
		{
			using (var phone = Open(() => new PaycheckListView(false)))
			{
				phone.See("#5001");
				// Tapping a row opens that check's details. The wait also needs the Taxes section,
				// so the details must have loaded, not just the page.
				phone.Do("tap " + phone.Item("[row] #5001"));
				phone.WaitFor(() => phone.Phone.Screen.CurrentPage is PaycheckDetailsView && phone.Screen.Contains("[tap] Taxes"));
				phone.Tap("[tap] Pay details");
				Assert.Contains("#5001", phone.Screen);
				Assert.Contains("1,580.12", phone.Screen);
			}
			// Seq 0 opens the newest paycheck, so #5101 shows without a row being chosen.
			using (var phone = Open(() => new PaycheckDetailsView(0)))
			{
				phone.See("[tap] Taxes");
				// Every section is tapped before the screen is read, since the asserts below look
				// for text inside them.
				foreach (string section in new[] { "Pay details", "Paystub summary", "Net pay", "Available balances", "Earnings", "Deductions", "Memo", "Taxes" })
					phone.Tap("[tap] " + section);
				string screen = phone.Screen;
				Assert.Contains("#5101", screen);
				Assert.Contains("1,700.51 (69%)", screen);                       // the chart's net-pay share
				Assert.Contains("****8765", screen);                              // net pay account
				Assert.Contains("43.08", screen);                                 // vacation hours at the end
				Assert.Contains("Regular", screen);
				Assert.Contains("Union dues", screen);
				// Searched only after the Memo heading, so the match has to come from the memo
				// section.
				Assert.Contains("Employer HSA", screen.Substring(screen.IndexOf("[tap] Memo")));
				// Searched only after the State taxes heading, so the tax has to be listed there.
				Assert.Contains("Illinois income tax", screen.Substring(screen.IndexOf("State taxes")));
			}
		}

		[Fact]
		public void PayInformationShowsRateSalaryFrequencyAndHours()
		{
			using (var phone = Open(() => new PayInformationView()))
			{
				phone.See("Bi-weekly");
				string screen = phone.Screen;
				Assert.Contains("28.50", screen);
				Assert.Contains("59,280.00", screen);
				// After reads the item that follows the caption, so the value is tied to its own
				// label.
				Assert.Equal("40.00", After(phone, "Standard hours:"));
			}
		}

		[Fact]
		public void W2YearShowsItsBoxesAndTheOnlineOnlyConsentIsSaved()
		{
			using (var phone = Open(() => new W2ListView()))
			{
				phone.See("[row] 2024");
				// Each row is cut from its first '[' on, and the two years come newest first.
				Assert.Equal(new[] { "[row] 2025 | >", "[row] 2024 | >" }, Rows(phone).Select(r => r.Substring(r.IndexOf('['))));
				phone.Tap("[row] 2025");
				phone.See("[tap] Wage and tax statement");
				phone.Tap("[tap] Employee details");
				phone.Tap("[tap] Wage and tax statement");
				Assert.Contains("Ann Lee", phone.Screen);
				Assert.Contains("6,858.00", phone.Screen);

				phone.Tap("[tap] W2 - 2025");
				phone.Tap("[button] Go paperless");
				phone.See("[switch] off");
				phone.Do("toggle " + phone.Item("[switch]"));
				phone.Tap("[button] Save");
				phone.WaitFor(() => phone.Phone.Screen.CurrentPage is W2ListView);
				Assert.Contains("! alert: Success", phone.Screen);
				// The consent reaches the server's payroll account options for the signed-in
				// employee's seq 1.
				Assert.True((bool)Stored("payrollaccountoptions", new { iEmployeeSeq = 1 }).Single()["onlineOnlyW2"]);
			}
		}

		[Fact]
		public void PersonalInformationChangesAreSavedAndShown()
		{
			using (var phone = Open(() => new PersonalInfoView()))
			{
				phone.See("[button] Change");
				phone.Tap("[button] Change");
				// Entries are found by the value they show, typed over, and then found again by
				// the new value.
				phone.Type("[entry] \"ann.lee@demo.example\"", "ann@home.example");
				phone.Type("[entry] \"555-020-1001\"", "(555) 020-2002");
				// The marital-status picker has a blank caption and is found by its current value.
				phone.Do("pick " + phone.Item("[picker]  = Married") + " Divorced");
				phone.Tap("[button] Save");
				phone.See("! alert: Success");
				Assert.Contains("ann@home.example", phone.Screen);
				Assert.Contains("[button] Change", phone.Screen);
				var stored = Stored("personalinformation", new { iEmployeeSeq = 1 }).Single();
				Assert.Equal("(555) 020-2002", (string)stored["HomePhone"]);
				Assert.Equal("Divorced", (string)stored["MaritalStatus"]);
				// The new email is also written to the work email of the HR profile, so a save
				// updates two stores.
				Assert.Equal("ann@home.example", (string)Stored("employeehrprofiles", new { iSeq = 1 }).Single()["cWorkEmail"]);
			}
		}

		[Theory]
		[InlineData("[entry] \"ann.lee@demo.example\"", "ann.lee-at-home")]
		[InlineData("[entry] \"555-020-1001\"", "555-0201")]
		public void PersonalInformationRefusesAnInvalidEmailOrPhone(string field, string mistake)
		{
			using (var phone = Open(() => new PersonalInfoView()))
			{
				phone.See("[button] Change");
				phone.Tap("[button] Change");
				phone.Type(field, mistake);
				phone.Tap("[button] Save");
				phone.See("! alert: Error");
				// The refused value stays in its entry for correction, while both stored fields
				// keep their old values.
				Assert.Contains("[entry] \"" + mistake + "\"", phone.Screen);
				var stored = Stored("personalinformation", new { iEmployeeSeq = 1 }).Single();
				Assert.Equal("ann.lee@demo.example", (string)stored["Email1"]);
				Assert.Equal("555-020-1001", (string)stored["HomePhone"]);
			}
		}

		[Fact]
		public void FamilyMemberIsAddedViewedChangedAndInactivated()
		{
			using (var phone = Open(() => new DependentListView()))
			{
				phone.See("[row] Mia");
				phone.Tap("[button] Add");
				// Save stays disabled until the required fields are filled.
				phone.See("[button] Save (disabled)");
				phone.Type("[entry] ()", "Zoe");
				phone.Do("type 9 Lee");
				// Do runs each command string in turn.
				phone.Do("type " + phone.Item("[date]") + " 05/06/2019", "pick " + phone.Item("[picker]  = Male") + " Female");
				phone.Tap("[button] Save");
				phone.See("! alert: Success");
				phone.Do("answer OK");
				phone.See("[row] Zoe | Relationship | Child | Birth date | 05/06/2019");
				// The picked sex reaches the stored dependent.
				Assert.Equal("Female", (string)Stored("dependents", new { FirstName = "Zoe" }).Single()["Sex"]);

				phone.Do("tap " + phone.Item("[row] Max") + " View");
				phone.See("SSN");
				// View opens the member read-only, with no Save button.
				Assert.DoesNotContain("[button] Save", phone.Screen);
				phone.Do("back");

				phone.Do("tap " + phone.Item("[row] Max") + " Change");
				phone.See("[entry] \"Max\"");
				phone.Type("[entry] \"Max\"", "Maxwell");
				phone.Tap("[button] Save");
				phone.See("! alert: Success");
				phone.Do("answer OK");
				phone.See("[row] Maxwell");

				phone.Do("tap " + phone.Item("[row] Mia") + " Inactivate");
				phone.See("! alert: Confirm");
				phone.Do("answer Yes");
				phone.See("! alert: Success");
				// An inactivated member stays listed, but its row offers only View.
				Assert.EndsWith("| View", Rows(phone).Single(r => r.Contains("Mia")));
				Assert.False((bool)Stored("dependents", new { FirstName = "Mia" }).Single()["IsActive"]);
			}
		}

		[Fact]
		public void EmergencyContactIsAddedEditedAndDeleted()
		{
			using (var phone = Open(() => new EmergencyContactListView()))
			{
				phone.See("[row] Jo Park");
				phone.Tap("[button] Add");
				phone.See("[button] Save (disabled)");
				// Type finds an entry by its shown text. The empty-entry text matches only fields
				// not yet filled, so the three calls fill name, relationship and phone in screen
				// order.
				phone.Type("[entry] ()", "Ed Lee");
				phone.Type("[entry] ()", "Brother");
				phone.Type("[entry] ()", "555-070-1001");
				phone.Tap("[button] Save");
				phone.See("! alert: Success");
				phone.Do("answer OK");
				phone.See("[row] Ed Lee | Relationship | Brother | Home phone | 555-070-1001");

				phone.Do("tap " + phone.Item("[row] Jo Park") + " Edit");
				phone.See("[entry] \"Sister\"");
				phone.Type("[entry] \"Sister\"", "Cousin");
				phone.Tap("[button] Save");
				phone.See("! alert: Success");
				phone.Do("answer OK");
				phone.See("[row] Jo Park | Relationship | Cousin");

				phone.Do("tap " + phone.Item("[row] Max Lee") + " Delete");
				phone.See("! alert: Delete confirm");
				phone.Do("answer Yes");
				phone.WaitFor(() => !phone.Screen.Contains("[row] Max Lee"));
				var stored = Stored("emergencycontacts", new { iEmployeeSeq = 1 });
				// Names are sorted, so the check ignores store order; the deleted contact must be
				// gone.
				Assert.Equal(new[] { "Ed Lee", "Jo Park" }, stored.Select(c => (string)c["Name"]).OrderBy(n => n));
				Assert.Equal("Cousin", (string)stored.Single(c => (string)c["Name"] == "Jo Park")["Relationship"]);
			}
		}

		[Fact]
		public void DirectDepositChangesArePreviewedReorderedAndSubmitted()
		{
			using (var phone = Open(() => new DirectDepositListView(null)))
			{
				phone.See("[row] Account | 2");
				phone.Do("tap " + phone.Item("[row] Account | 1") + " Edit");
				phone.See("[entry] \"100.00\"");
				phone.Type("[entry] \"100.00\"", "150");
				phone.Tap("[button] Next");
				phone.See("Effective date:");
				// The edited account is previewed with its routing, type and number before any
				// submit.
				Assert.Contains("[row] Account | 1 | Routing number: | 071000013 | Account type: | Savings | Account number: | 11114321 | Amount: |", phone.Screen);
				Assert.Contains("150.00 | Edit", Rows(phone)[0]);

				phone.Tap("[button] Add");
				phone.See("Add new account");
				// Routing and account number go into screen items 2 and 5 of the add form.
				phone.Do("type 2 021000021", "type 5 5550001");
				phone.Tap("[tap] Amount");
				phone.Type("[entry] \"0.00\"", "200");
				phone.Tap("[button] Next");
				phone.See("[row] Account | 3");

				// The new account moves up to first; the remainder account stays last.
				phone.Tap("[button] Change order");
				// The new account is second, between the edited account and the remainder account;
				// ↑ moves it to first.
				phone.Do("tap " + phone.Item("[row] Account | 2") + " ↑");
				phone.Tap("[button] Next");
				Assert.Contains("[row] Account | 1 | Routing number: | 021000021", phone.Screen);
				Assert.Contains("[row] Account | 3 | Routing number: | 071000013 | Account type: | Checking", phone.Screen);

				// Deleting the first account, the one just added, leaves two, so no Account 3 row
				// remains.
				phone.Do("tap " + phone.Item("[row] Account | 1") + " Delete");
				phone.See("! alert: Confirm");
				phone.Do("answer Yes");
				phone.WaitFor(() => !phone.Screen.Contains("[row] Account | 3"));
				Assert.DoesNotContain("021000021", phone.Screen);

				// The effective date is set two weeks ahead of today.
				phone.Do("type " + phone.Item("[date]") + " " + DateTime.Today.AddDays(14).ToString("MM/dd/yyyy"));
				phone.Tap("[button] Submit");
				phone.See("Direct deposit pending change msg");
				Assert.True(CommonUI.App.isDirectDepositPending);
				// After submitting, the change is pending: the flag is set and Submit is gone.
				Assert.DoesNotContain("[button] Submit", phone.Screen);
			}
		}

		[Fact]
		public void DirectDepositRefusesABadRoutingNumberAndAnAmountUnderTheMinimum()
		{
			using (var phone = Open(() => new DirectDepositListView(null)))
			{
				phone.See("[row] Account | 2");
				phone.Tap("[button] Add");
				phone.See("Add new account");
				phone.Do("type 2 123456789", "type 5 5550001");
				phone.Tap("[tap] Amount");
				phone.Type("[entry] \"0.00\"", "50");
				phone.Tap("[button] Next");
				Assert.Contains("The routing number must be valid.", phone.Screen);
				Assert.Contains("Amount must be at least $75", phone.Screen);
				// Both errors keep the user on the edit page instead of moving to the preview.
				Assert.IsType<DirectDepositEditView>(phone.Phone.Screen.CurrentPage);

				// The icon by the routing number shows where it is on a check.
				phone.Do("tap " + (phone.Item("[entry] \"123456789\"") + 2));
				phone.WaitFor(() => phone.Phone.Screen.CurrentPage is SampleCheckView);
				phone.Tap("[button] Close");
				phone.WaitFor(() => phone.Phone.Screen.CurrentPage is DirectDepositEditView);

				phone.Do("type 2 021000021");
				phone.Type("[entry] \"50\"", "75");
				phone.Tap("[button] Next");
				// With a valid routing number and the $75 minimum, Next goes on to the preview
				// with three accounts.
				phone.See("[row] Account | 3");
			}
		}

		[Fact]
		public void FederalW4IsEditedSavedAndACancelledEditIsDropped()
		{
			// Saving the W-4 writes these App statics, so they are put back afterwards to keep the
			// values from leaking into other tests.
			string status = CommonUI.App.filingStatus, allowances = CommonUI.App.allowances, withheld = CommonUI.App.amountWithheld;
			try
			{
				using (var phone = Open(() => new TaxSettingsView()))
				{
					phone.See("Federal");
					phone.Tap("[button] View");
					phone.See("[button] Edit");
					phone.Tap("[button] Edit");
					phone.Do("pick " + phone.Item("[picker]") + " Married", "type " + phone.Item("[entry]") + " 2");
					phone.Type("[entry] \"0.00\"", "25.00");
					phone.Tap("[button] Save");
					// Saving leaves the federal page.
					phone.WaitFor(() => phone.Phone.Screen.CurrentPage is not FederalTaxView);
					phone.Tap("[button] View");
					phone.See("[button] Edit");
					// Each value is read from the item right after its caption.
					Assert.Equal(new[] { "Married", "2", "$25.00" }, new[] { "Filing status:", "Allowances:", "Amount withheld:" }.Select(c => After(phone, c)));

					phone.Tap("[button] Edit");
					phone.Type("[entry] \"2\"", "5");
					// Cancelling with an unsaved change asks for confirmation, and Yes drops the
					// change: allowances stay 2 both on screen and in the static.
					phone.Tap("[button] Cancel");
					phone.See("! alert: Confirm");
					phone.Do("answer Yes");
					phone.See("[button] Edit");
					Assert.Equal("2", After(phone, "Allowances:"));
					Assert.Equal("2", CommonUI.App.allowances);
				}
			}
			finally
			{
				CommonUI.App.filingStatus = status;
				CommonUI.App.allowances = allowances;
				CommonUI.App.amountWithheld = withheld;
			}
		}

		[Fact]
		public void BenefitsSummaryShowsThePlansByTypeWithTheirCosts()
		{
			using (var phone = Open(() => new BenefitsSummaryView()))
			{
				phone.See("[tap] Vision");
				// Medical is opened so its plan and costs are on the screen text.
				phone.Tap("[tap] Medical");
				string screen = phone.Screen;
				Assert.Contains("PPO 500", screen);
				Assert.Contains("You pay per paycheck", screen);
				Assert.Contains("96.50", screen);
				Assert.Contains("310.00", screen);
				Assert.Contains("112.85", screen);
				Assert.Contains("2,934.10", screen);
			}
		}
	}
}
