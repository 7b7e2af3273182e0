using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CommonUI.Views;
using FenteRio.DataAccess;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

namespace TalvaFen.Tests
{
	/// <summary>
	/// CommonUI's self-service shell on the clock: the home feed, the home page, the side menu, More menu,
	/// header and sub-navigation, the profile, messages, the directory, feedback, courses and FMLA cases.
	/// </summary>
	[Collection("phone")]
	public class SelfServiceTests
	{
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
			phone.WaitFor(() => phone.Exits.Count > 0 && phone.Phone.Screen.Dialogs.Count > 0, 60);
			phone.Do("answer OK");
			phone.SignInPerson(user, password);
			TalvaFen.App.IsMainMenuPageActive = false;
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

		/// <summary>
		/// The number of the first thing shown whose text holds the given text, after the one holding "after".
		/// </summary>
		static int Item(TestPhone phone, string text, string after = null)
		{
			string screen = phone.Screen;
			var items = phone.Phone.Screen.Items;
			int start = after == null ? 0 : items.FindIndex(x => x.Text.Contains(after));
			int k = start < 0 ? -1 : items.FindIndex(start, x => x.Text.Contains(text));
			Assert.True(k >= 0, text + " not on\n" + screen);
			return k + 1;
		}

		static void Tap(TestPhone phone, string text, string after = null) => phone.Do("tap " + Item(phone, text, after));

		static void Type(TestPhone phone, string field, string text) => phone.Do("type " + Item(phone, field) + " " + text);

		static void WaitForPage<T>(TestPhone phone) where T : Page => phone.WaitFor(() => phone.Phone.Screen.CurrentPage is T);

		/// <summary>
		/// The side menu of a page that hosts it, opened as the edge swipe opens it (its hamburger is hidden on a clock).
		/// </summary>
		static void OpenSideMenu(TestPhone phone) => ((MasterDetailPage)phone.Phone.Screen.ShownPages.First(p => p is MasterDetailPage)).IsPresented = true;

		/// <summary>
		/// A record the server keeps, fetched off the main thread (whose queue the phone pumps).
		/// </summary>
		static JObject Stored(string collection, object filter) => Task.Run(() => WebApi.List<JObject>(collection, filter)).Result.SingleOrDefault();

		static JObject Feed(string title) => Stored("feeds", new { Title = title });

		[Fact]
		public void EmployeeLikesAndUnlikesAPost()
		{
			using (var phone = Open(() => new FeedsView(false)))
			{
				phone.WaitFor(() => phone.Screen.Contains("Holiday schedule"));
				Assert.DoesNotContain("Create a new post", phone.Screen);
				Tap(phone, Like, "Holiday schedule");
				phone.WaitFor(() => Feed("Holiday schedule")["PostLikes"].Any(l => (string)l["EmployeeId"] == "1001"));
				phone.WaitFor(() => phone.Screen.Contains("[tap] 2 | " + Like));
				Tap(phone, Like, "Holiday schedule");
				phone.WaitFor(() => Feed("Holiday schedule")["PostLikes"].All(l => (string)l["EmployeeId"] != "1001"));
				Assert.Equal(1, (int)Feed("Holiday schedule")["LikesCount"]);
			}
		}

		[Fact]
		public void AdminPostsAPinnedPostWithATitleOfAtMostFifty()
		{
			using (var phone = Open(() => new FeedsView(false), "super", "super123"))
			{
				Tap(phone, "Create a new post");
				WaitForPage<FeedEditView>(phone);
				Assert.Contains("[button] Post (disabled)", phone.Screen);
				Type(phone, "[entry]", new string('x', 60));
				Assert.Contains("[entry] \"" + new string('x', 50) + "\"", phone.Screen);
				Type(phone, "[entry]", "Canteen open");
				Type(phone, "[editor]", "Hot meals from Monday.");
				phone.Do("toggle " + Item(phone, "[switch]", "Pin"));
				Tap(phone, "[button] Post");
				phone.WaitFor(() => phone.Screen.Contains("! alert: Success | Replace pinned post"));
				Assert.Null(Feed("Canteen open"));
				phone.Do("answer Yes");
				WaitForPage<FeedsView>(phone);
				phone.WaitFor(() => Feed("Canteen open") != null);
				Assert.True((bool)Feed("Canteen open")["Pinned"]);
				Assert.False((bool)Feed("Holiday schedule")["Pinned"]);
				phone.WaitFor(() => phone.Screen.Contains("Canteen open"));
			}
		}

		[Fact]
		public void AdminEditsAndDeletesPosts()
		{
			using (var phone = Open(() => new FeedsView(false), "super", "super123"))
			{
				phone.WaitFor(() => phone.Screen.Contains("Safety award"));
				Tap(phone, Edit, "Safety award");
				WaitForPage<FeedEditView>(phone);
				phone.WaitFor(() => phone.Screen.Contains("[entry] \"Safety award\""));
				Type(phone, "[entry]", "Safety award 2026");
				Tap(phone, "[button] Save");
				phone.WaitFor(() => phone.Screen.Contains("! alert: Success"));
				Assert.NotNull(Feed("Safety award 2026"));
				phone.Do("answer OK");
				WaitForPage<FeedsView>(phone);

				phone.WaitFor(() => phone.Screen.Contains("Open enrollment closed"));
				Tap(phone, Delete, "Open enrollment closed");
				phone.WaitFor(() => phone.Screen.Contains("! alert: Confirm"));
				phone.Do("answer No");
				Assert.NotNull(Feed("Open enrollment closed"));
				Tap(phone, Delete, "Open enrollment closed");
				phone.WaitFor(() => phone.Screen.Contains("! alert: Confirm"));
				phone.Do("answer Yes");
				phone.WaitFor(() => phone.Screen.Contains("! alert: Success"));
				Assert.Null(Feed("Open enrollment closed"));
				phone.WaitFor(() => !phone.Screen.Contains("Open enrollment closed") && phone.Screen.Contains("Holiday schedule"));
			}
		}

		[Fact]
		public void HomeShowsHoursBalancesAndTheLastPaycheck()
		{
			using (var phone = Open(() => new HomeView()))
			{
				phone.WaitFor(() => phone.Screen.Contains("5101"));
				string screen = phone.Screen;
				Assert.Contains("Year-end hours", screen);
				Assert.Contains(33.92m.ToString("N2") + " Hours", screen);
				Assert.Contains("VAC", screen);
				Assert.Contains(40m.ToString("N2") + " Hours", screen);
				Tap(phone, "View dashboard");
				WaitForPage<TimeDashboardView>(phone);
				phone.Do("back");
				WaitForPage<HomeView>(phone);
				phone.WaitFor(() => phone.Screen.Contains("Last paycheck detail"));
				Tap(phone, "Last paycheck detail");
				WaitForPage<PaycheckDetailsView>(phone);
			}
		}

		[Fact]
		public void SideMenuOpensMessagesAndBackReturns()
		{
			using (var phone = Open(() => new CourseListView()))
			{
				OpenSideMenu(phone);
				phone.WaitFor(() => phone.Screen.Contains("[button] Messages"));
				Tap(phone, "[button] Messages");
				WaitForPage<MessagesView>(phone);
				phone.WaitFor(() => phone.Screen.Contains("Time off approved"));
				phone.Do("back");
				phone.WaitFor(() => phone.Screen.Contains("Listening Skills"));
				OpenSideMenu(phone);
				phone.WaitFor(() => phone.Screen.Contains("[button] Settings"));
				Tap(phone, "[button] Settings");
				WaitForPage<TalvaFen.Views.SettingsView>(phone);
			}
		}

		[Fact]
		public void MoreMenuOpensTheDirectory()
		{
			using (var phone = Open(() => new MoreMenuView()))
			{
				Assert.Contains("Ann Lee", phone.Screen);
				Tap(phone, "My company");
				WaitForPage<EmployeeDirectoryView>(phone);
				phone.WaitFor(() => phone.Screen.Contains("Cy Doe"));
			}
		}

		[Fact]
		public void HeaderAvatarOpensTheProfileAndItsLinks()
		{
			using (var phone = Open(() => new FeedsView(false)))
			{
				phone.WaitFor(() => phone.Screen.Contains("Holiday schedule"));
				phone.Do("tap 1");
				WaitForPage<ProfileView>(phone);
				Assert.Contains("1001", phone.Screen);
				Tap(phone, "Personal information");
				WaitForPage<PersonalInfoView>(phone);
				phone.WaitFor(() => phone.Screen.Contains("12 Elm St"));
				phone.Do("back");
				WaitForPage<FeedsView>(phone);
			}
		}

		[Fact]
		public void SupervisorApprovesTheTimeOffRequestOfAMessage()
		{
			using (var phone = Open(() => new MessagesView(-1), "super", "super123"))
			{
				Tap(phone, "Time off request");
				WaitForPage<MessageDetailsView>(phone);
				phone.WaitFor(() => (bool)Stored("messages", new { iSeq = 3 })["lRead"]);
				Tap(phone, "[button] Approve");
				phone.WaitFor(() => phone.Screen.Contains("! alert: Confirm approve"));
				phone.Do("answer Yes");
				phone.WaitFor(() => phone.Screen.Contains("! alert: Success"));
				Assert.Equal(1, (int)Stored("timeoffrequests", new { iScheduleSeq = 2 })["iStatus"]);
				WaitForPage<MessagesView>(phone);
			}
		}

		[Fact]
		public void MessagesTabsSplitMyselfFromMyTeamAndAPlainMessageHasNoButtons()
		{
			using (var phone = Open(() => new MessagesView(-1), "alee", "alee123"))
			{
				phone.WaitFor(() => phone.Screen.Contains("Time off approved"));
				Tap(phone, "[tap] My team");
				phone.WaitFor(() => !phone.Screen.Contains("Time off approved"));
				Tap(phone, "[tap] Myself");
				phone.WaitFor(() => phone.Screen.Contains("Time off approved"));
				Tap(phone, "Time off approved");
				WaitForPage<MessageDetailsView>(phone);
				phone.WaitFor(() => (bool)Stored("messages", new { iSeq = 1 })["lRead"]);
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
					phone.WaitFor(() => phone.Screen.Contains("Cy Doe"));
					Type(phone, "[search]", "bob");
					phone.WaitFor(() => !phone.Screen.Contains("Cy Doe"));
					Tap(phone, "Bob Ray");
					WaitForPage<EmployeeHRProfileView>(phone);
					phone.WaitFor(() => phone.Screen.Contains("Packer"));
					Assert.DoesNotContain("! alert", phone.Screen);
					Tap(phone, "[button] Employment information");
					phone.WaitFor(() => phone.Screen.Contains("Active full time"));
					Console.SetOut(console);
					Tap(phone, "555-010-1002");
					Tap(phone, "bob.ray@demo.example");
				}
			}
			finally
			{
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
				Tap(phone, "[button] Filter");
				WaitForPage<EmployeeDirectoryFilterView>(phone);
				phone.Do("pick " + Item(phone, "[picker]") + " Department");
				phone.Do("pick " + Item(phone, "[picker]", "Department:") + " Department 2");
				Tap(phone, "[button] OK");
				WaitForPage<EmployeeDirectoryView>(phone);
				Assert.Contains("Department - Department 2", phone.Screen);
				Tap(phone, "[button] Clear");
				Assert.DoesNotContain("Department - Department 2", phone.Screen);

				Tap(phone, "[button] Filter");
				WaitForPage<EmployeeDirectoryFilterView>(phone);
				phone.Do("pick " + Item(phone, "[picker]", "Department:") + " 0");
				Tap(phone, "[button] OK");
				WaitForPage<EmployeeDirectoryView>(phone);
				Assert.DoesNotContain("[button] Clear", phone.Screen);
			}
		}

		[Fact]
		public void FeedbackIsGivenToAColleagueFromTheDirectory()
		{
			using (var phone = Open(() => new FeedbackListView()))
			{
				phone.WaitFor(() => phone.Screen.Contains("Jordan Blake"));
				Tap(phone, "[button] Give");
				WaitForPage<FeedbackAddView>(phone);
				phone.WaitFor(() => phone.Screen.Contains("Cy Doe"));
				phone.Do("pick " + Item(phone, "[picker]") + " Bob Ray");
				Assert.Contains("[button] Submit (disabled)", phone.Screen);
				Type(phone, "[editor]", "Thanks for covering my shift.");
				Tap(phone, "[button] Submit");
				phone.WaitFor(() => phone.Phone.Screen.ShownPages.Last() is ContentPage p && p.Title == "Detail");
				Assert.Contains("Sam Porter", phone.Screen);
			}
		}

		[Fact]
		public void CoursesAreListed()
		{
			using (var phone = Open(() => new CourseListView()))
			{
				phone.WaitFor(() => phone.Screen.Contains("Resolving Conflict"));
				Assert.Equal(4, phone.Screen.Split('\n').Count(l => l.Contains("| Launch Course")));
			}
		}

		[Fact]
		public void FmlaKeyOfTheTeamMenuListsCasesByEmployeeAndTheLinesOfOne()
		{
			using (var phone = Open(() => new SubNavigationView(CommonUI.ViewModels.SubNavigationViewModel.MenuType.MYTEAM), "super", "super123"))
			{
				Tap(phone, "[tap] FMLA");
				WaitForPage<FmlaView>(phone);
				phone.WaitFor(() => phone.Screen.Contains("Own serious health condition"));
				string screen = phone.Screen;
				Assert.True(screen.IndexOf("-- Ann Lee") < screen.IndexOf("-- Bob Ray"));
				Tap(phone, "Own serious health condition");
				WaitForPage<FmlaDetailView>(phone);
				string day = new DateTime(2026, 12, 7).ToString("d");
				phone.WaitFor(() => phone.Screen.Contains(day + " | SICK"));
				Assert.Equal(3, phone.Screen.Split('\n').Count(l => l.Contains("| SICK")));
			}
		}
	}
}
