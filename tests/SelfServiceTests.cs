/*
 * Exercises CommonUI's self-service shell on the clock through the TestPhone harness, signed in
 * either as an employee or as an administrator or supervisor. Open first makes the previous test's
 * pages leave, then waits for the start-up dialog, answers it, signs in, and makes the requested
 * page the root of a new main navigation. Tests drive the pages by tapping screen items and check
 * the rendered text along with the web server's stores through Stored. One test captures console
 * output to see what the phone's call and mail links write.
 */
using System;
using System.IO;
using System.Linq;
using CommonUI.Views;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;
using static TalvaFen.Tests.TestPhone;

namespace TalvaFen.Tests
{
	/// <summary>
	/// CommonUI's self-service shell on the clock: the home feed, the home page, the side menu, More menu,
	/// header and sub-navigation, the profile, messages, the directory, feedback, courses and FMLA cases.
	/// </summary>
	[Collection("phone")]
	public class SelfServiceTests
	{
		/// <summary>
		/// Passed to Tap together with a post title, to reach that post's like, edit or delete
		/// control.
		/// </summary>
		const string Like = "\uF004", Edit = "\uF044", Delete = "\uF2ED";

		/// <summary>
		/// The phone signed in as the side menu's reconnect signs in, with the page opened behind the device
		/// check as the root of the clock's main navigation (where CommonUI's login manager pushes its pages),
		/// the clock's main menu inactive as when a page is over it (so back pops).
		/// </summary>
		static TestPhone Open(Func<Page> page, string user = "1001", string password = "1111")
		{
			if (Application.Current?.MainPage != null)
				Leave(Application.Current.MainPage);
			var phone = new TestPhone().Start();
			// Waits, with a longer limit, until the harness has recorded an exit and a dialog is
			// open; that dialog is answered before signing in.
			phone.WaitFor(() => phone.Exits.Count > 0 && phone.Phone.Screen.Dialogs.Count > 0, 60);
			phone.Do("answer OK");
			phone.SignInPerson(user, password);
			TalvaFen.App.IsMainMenuPageActive = false;
			// The page under test is the navigation root, so back from a page pushed over it
			// returns to it.
			TalvaFen.App._MainPage = new NavigationPage(page());
			Application.Current.MainPage = TalvaFen.App._MainPage;
			phone.Settle();
			return phone;
		}

		/// <summary>
		/// The pages an earlier test left on the screen leave it, as when the app closes, so that they drop
		/// their message subscriptions (MessagingCenter outlives the app) and show no alerts of this test.
		/// </summary>
		static void Leave(Page page)
		{
			// Modals go first, then the pages nested inside navigation, master-detail or tabbed
			// pages, recursively; the page itself is sent disappearing last.
			foreach (Page modal in page.Navigation.ModalStack.ToList())
				Leave(modal);
			if (page is NavigationPage n)
				n.Navigation.NavigationStack.ToList().ForEach(Leave);
			else if (page is MasterDetailPage m)
				new[] { m.Master, m.Detail }.Where(p => p != null).ToList().ForEach(Leave);
			else if (page is MultiPage<ContentPage> c)
				c.Children.ToList().ForEach(Leave);
			page.SendDisappearing();
		}

		static void WaitForPage<T>(TestPhone phone) where T : Page => phone.WaitFor(() => phone.Phone.Screen.CurrentPage is T);

		/// <summary>
		/// Returns null when no stored post has the title, which the tests use to check absence;
		/// two posts with one title would throw.
		/// </summary>
		static JObject Feed(string title) => Stored("feeds", new { Title = title }).SingleOrDefault();

		[Fact]
		public void EmployeeLikesAndUnlikesAPost()
		{
			using (var phone = Open(() => new FeedsView(false)))
			{
				phone.See("Holiday schedule");
				Assert.DoesNotContain("Create a new post", phone.Screen);
				// Pressing the like control of that post adds the employee's like on the server.
				phone.Tap(Like, "Holiday schedule");
				phone.WaitFor(() => Feed("Holiday schedule")["PostLikes"].Any(l => (string)l["EmployeeId"] == "1001"));
				// The count shows 2 after the like; unliking brings the stored count back to 1.
				phone.See("[tap] 2 | " + Like);
				phone.Tap(Like, "Holiday schedule");
				phone.WaitFor(() => Feed("Holiday schedule")["PostLikes"].All(l => (string)l["EmployeeId"] != "1001"));
				Assert.Equal(1, (int)Feed("Holiday schedule")["LikesCount"]);
			}
		}

		[Fact]
		public void AdminPostsAPinnedPostWithATitleOfAtMostFifty()
		{
			using (var phone = Open(() => new FeedsView(false), "super", "super123"))
			{
				phone.Tap("Create a new post");
				WaitForPage<FeedEditView>(phone);
				Assert.Contains("[button] Post (disabled)", phone.Screen);
				// Sixty characters are typed, but the title keeps fifty.
				phone.Type("[entry]", new string('x', 60));
				Assert.Contains("[entry] \"" + new string('x', 50) + "\"", phone.Screen);
				phone.Type("[entry]", "Canteen open");
				phone.Type("[editor]", "Hot meals from Monday.");
				phone.Do("toggle " + phone.Item("[switch]", "Pin"));
				phone.Tap("[button] Post");
				// Pinning while another post is pinned asks to replace it, and nothing is stored
				// until the answer.
				phone.See("! alert: Success | Replace pinned post");
				Assert.Null(Feed("Canteen open"));
				phone.Do("answer Yes");
				WaitForPage<FeedsView>(phone);
				phone.WaitFor(() => Feed("Canteen open") != null);
				Assert.True((bool)Feed("Canteen open")["Pinned"]);
				// The post pinned before is unpinned.
				Assert.False((bool)Feed("Holiday schedule")["Pinned"]);
				phone.See("Canteen open");
			}
		}

		[Fact]
		public void AdminEditsAndDeletesPosts()
		{
			using (var phone = Open(() => new FeedsView(false), "super", "super123"))
			{
				phone.See("Safety award");
				phone.Tap(Edit, "Safety award");
				WaitForPage<FeedEditView>(phone);
				phone.See("[entry] \"Safety award\"");
				phone.Type("[entry]", "Safety award 2026");
				phone.Tap("[button] Save");
				phone.See("! alert: Success");
				Assert.NotNull(Feed("Safety award 2026"));
				phone.Do("answer OK");
				WaitForPage<FeedsView>(phone);

				phone.See("Open enrollment closed");
				phone.Tap(Delete, "Open enrollment closed");
				phone.See("! alert: Confirm");
				// No keeps the post; only Yes deletes it.
				phone.Do("answer No");
				Assert.NotNull(Feed("Open enrollment closed"));
				phone.Tap(Delete, "Open enrollment closed");
				phone.See("! alert: Confirm");
				phone.Do("answer Yes");
				phone.See("! alert: Success");
				Assert.Null(Feed("Open enrollment closed"));
				phone.WaitFor(() => !phone.Screen.Contains("Open enrollment closed") && phone.Screen.Contains("Holiday schedule"));
			}
		}

		[Fact]
		public void HomeShowsHoursBalancesAndTheLastPaycheck()
		{
			using (var phone = Open(() => new HomeView()))
			{
				phone.See("5101");
				string screen = phone.Screen;
				Assert.Contains("Year-end hours", screen);
				// Formatted with N2 in the current culture, the same way the screen shows the
				// hours.
				Assert.Contains(33.92m.ToString("N2") + " Hours", screen);
				Assert.Contains("VAC", screen);
				Assert.Contains(40m.ToString("N2") + " Hours", screen);
				phone.Tap("View dashboard");
				WaitForPage<TimeDashboardView>(phone);
				phone.Do("back");
				WaitForPage<HomeView>(phone);
				phone.See("Last paycheck detail");
				phone.Tap("Last paycheck detail");
				WaitForPage<PaycheckDetailsView>(phone);
			}
		}

		[Fact]
		public void SideMenuOpensMessagesAndBackReturns()
		{
			using (var phone = Open(() => new CourseListView()))
			{
				// The swipe opens the side menu; back from Messages returns to the course list.
				phone.Do("swipe");
				phone.See("[button] Messages");
				phone.Tap("[button] Messages");
				WaitForPage<MessagesView>(phone);
				phone.See("Time off approved");
				phone.Do("back");
				phone.See("Listening Skills");
				phone.Do("swipe");
				phone.See("[button] Settings");
				phone.Tap("[button] Settings");
				WaitForPage<TalvaFen.Views.SettingsView>(phone);
			}
		}

		[Fact]
		public void MoreMenuOpensTheDirectory()
		{
			using (var phone = Open(() => new MoreMenuView()))
			{
				Assert.Contains("Ann Lee", phone.Screen);
				phone.Tap("My company");
				WaitForPage<EmployeeDirectoryView>(phone);
				phone.See("Cy Doe");
				phone.Do("back");
				WaitForPage<MoreMenuView>(phone);
				phone.Tap("| Pay");
				phone.See("[tap] Taxes");
				phone.Tap("[button] Paychecks");
				phone.Tap("[row] #5001");
				phone.WaitFor(() => phone.Phone.Screen.CurrentPage is PaycheckDetailsView && phone.Screen.Contains("[tap] Taxes"));
				phone.Do("back");
				WaitForPage<PaycheckListView>(phone);
			}
		}

		[Fact]
		public void HeaderAvatarOpensTheProfileAndItsLinks()
		{
			using (var phone = Open(() => new FeedsView(false)))
			{
				phone.See("Holiday schedule");
				// Item 1 is the header avatar.
				phone.Do("tap 1");
				WaitForPage<ProfileView>(phone);
				Assert.Contains("1001", phone.Screen);
				phone.Tap("Personal information");
				WaitForPage<PersonalInfoView>(phone);
				phone.See("12 Elm St");
				phone.Do("back");
				WaitForPage<ProfileView>(phone);
				phone.Do("back");
				WaitForPage<FeedsView>(phone);
			}
		}

		[Fact]
		public void SupervisorApprovesTheTimeOffRequestOfAMessage()
		{
			using (var phone = Open(() => new MessagesView(-1), "super", "super123"))
			{
				phone.Tap("Time off request");
				WaitForPage<MessageDetailsView>(phone);
				// Opening the message marks it read on the server.
				phone.WaitFor(() => (bool)Stored("messages", new { iSeq = 3 }).Single()["lRead"]);
				phone.Tap("[button] Approve");
				phone.See("! alert: Confirm approve");
				phone.Do("answer Yes");
				phone.See("! alert: Success");
				// Approval sets the request's status to 1, and the message mirrors that as "1".
				Assert.Equal(1, (int)Stored("timeoffrequests", new { iScheduleSeq = 2 }).Single()["iStatus"]);
				Assert.Equal("1", (string)Stored("messages", new { iSeq = 3 }).Single()["nScheduleStatus"]);
				WaitForPage<MessagesView>(phone);
			}
		}

		[Fact]
		public void MessagesTabsSplitMyselfFromMyTeamAndAPlainMessageHasNoButtons()
		{
			using (var phone = Open(() => new MessagesView(-1), "alee", "alee123"))
			{
				phone.See("Time off approved");
				phone.Tap("[tap] My team");
				// The personal message belongs under Myself, not under My team.
				phone.WaitFor(() => !phone.Screen.Contains("Time off approved"));
				phone.Tap("[tap] Myself");
				phone.See("Time off approved");
				phone.Tap("Time off approved");
				WaitForPage<MessageDetailsView>(phone);
				phone.WaitFor(() => (bool)Stored("messages", new { iSeq = 1 }).Single()["lRead"]);
				// A plain message offers no approval buttons.
				Assert.DoesNotContain("[button] Approve", phone.Screen);
			}
		}

		[Fact]
		public void DirectorySearchOpensAColleaguesProfileWithCallAndMailLinks()
		{
			var console = new StringWriter();
			TextWriter before = Console.Out;
			try
			{
				using (var phone = Open(() => new EmployeeDirectoryView()))
				{
					phone.See("Cy Doe");
					phone.Type("[search]", "bob");
					phone.WaitFor(() => !phone.Screen.Contains("Cy Doe"));
					phone.Tap("Bob Ray");
					WaitForPage<EmployeeHRProfileView>(phone);
					phone.See("Packer");
					Assert.DoesNotContain("! alert", phone.Screen);
					phone.Tap("[button] Employment information");
					phone.See("Active full time");
					// The console is redirected only now, so the capture holds just the call and
					// mail actions.
					Console.SetOut(console);
					phone.Tap("555-010-1002");
					phone.Tap("bob.ray@demo.example");
				}
			}
			finally
			{
				// Restored even when a step fails; the asserts run only after the phone is
				// disposed.
				Console.SetOut(before);
			}
			Assert.Contains("[phone] call 555-010-1002", console.ToString());
			Assert.Contains("[phone] mail to bob.ray@demo.example", console.ToString());
		}

		[Fact]
		public void DirectoryFilterShowsWhatIsChosenAndABlankValueIsNoFilter()
		{
			using (var phone = Open(() => new EmployeeDirectoryView()))
			{
				phone.Tap("[button] Filter");
				WaitForPage<EmployeeDirectoryFilterView>(phone);
				// A filter field is picked first, and then a value for it.
				phone.Do("pick " + phone.Item("[picker]") + " Department");
				phone.Do("pick " + phone.Item("[picker]", "Department:") + " Department 2");
				phone.Tap("[button] OK");
				WaitForPage<EmployeeDirectoryView>(phone);
				Assert.Contains("Department - Department 2", phone.Screen);
				phone.Tap("[button] Clear");
				Assert.DoesNotContain("Department - Department 2", phone.Screen);

				phone.Tap("[button] Filter");
				WaitForPage<EmployeeDirectoryFilterView>(phone);
				// Picking item 0 chooses the blank value, which applies no filter, so no Clear
				// button appears.
				phone.Do("pick " + phone.Item("[picker]", "Department:") + " 0");
				phone.Tap("[button] OK");
				WaitForPage<EmployeeDirectoryView>(phone);
				Assert.DoesNotContain("[button] Clear", phone.Screen);
			}
		}

		[Fact]
		public void FeedbackIsGivenToAColleagueFromTheDirectory()
		{
			using (var phone = Open(() => new FeedbackListView()))
			{
				phone.See("Jordan Blake");
				// Thirteen more names before "Cy Doe" put him past the directory's first page of fifteen.
				for (int i = 1; i <= 13; i++)
					Call(() => FenteRio.DataAccess.WebApi.Save("employeehrprofiles", new JObject { ["iSeq"] = 0, ["cFullName"] = "Aa " + i }, "iSeq"));
				phone.Tap("[button] Give");
				WaitForPage<FeedbackAddView>(phone);
				phone.See("Cy Doe");
				phone.Do("pick " + phone.Item("[picker]") + " Bob Ray");
				Assert.Contains("[button] Submit (disabled)", phone.Screen);
				phone.Type("[editor]", "Thanks for covering my shift.");
				phone.Tap("[button] Submit");
				// Submitting ends on a page titled Detail, which shows the feedback.
				phone.WaitFor(() => phone.Phone.Screen.ShownPages.Last() is ContentPage p && p.Title == "Detail");
				Assert.Contains("Sam Porter", phone.Screen);
			}
		}

		[Fact]
		public void ReconnectSignsInAgainAsThisPhone()
		{
			using (var phone = Open(() => new FeedsView(false)))
			{
				// The person's own registration, as on a phone of the mobile app.
				TalvaFen.App.Context.Registration.cRegisterUserID = "1001";
				// The reconnect command is run directly from a new menu view model.
				new CommonUI.ViewModels.MainMenuViewModel(Application.Current.MainPage.Navigation).ReconnectCommand.Execute(null);
				// Reconnect has to open a mobile Android session on the server.
				phone.WaitFor(() => Stored("clocksessions", new { cMode = "mobile", cDeviceOS = "Android" }).Count > 0);
			}
		}

		[Fact]
		public void CoursesAreListed()
		{
			using (var phone = Open(() => new CourseListView()))
			{
				phone.See("Resolving Conflict");
				// Four courses, each with its own Launch Course line.
				Assert.Equal(4, phone.Screen.Split('\n').Count(l => l.Contains("| Launch Course")));
			}
		}

		[Fact]
		public void FmlaKeyOfTheTeamMenuListsCasesByEmployeeAndTheLinesOfOne()
		{
			using (var phone = Open(() => new SubNavigationView(CommonUI.ViewModels.SubNavigationViewModel.MenuType.MYTEAM), "super", "super123"))
			{
				phone.Tap("[tap] FMLA");
				WaitForPage<FmlaView>(phone);
				phone.See("Own serious health condition");
				string screen = phone.Screen;
				// Cases are grouped by employee, and the first employee's group comes before the
				// second's.
				Assert.True(screen.IndexOf("-- Ann Lee") < screen.IndexOf("-- Bob Ray"));
				phone.Tap("Own serious health condition");
				WaitForPage<FmlaDetailView>(phone);
				// Formatted with the current culture's short date, the same way the lines show it.
				string day = new DateTime(2026, 12, 7).ToString("d");
				phone.See(day + " | SICK");
				// The case has three SICK lines.
				Assert.Equal(3, phone.Screen.Split('\n').Count(l => l.Contains("| SICK")));
			}
		}
	}
}
