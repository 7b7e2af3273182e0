using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models.AuthenticationModel;
using FenteRio.DataAccess;
using Newtonsoft.Json.Linq;
using Stubs.Phone;
using Xamarin.Forms;
using Xunit;

namespace TalvaFen.Tests
{
	/// <summary>
	/// The stand-in phone against the in-process server, started as the program starts; the clock
	/// exit is recorded instead of ending the test run.
	/// </summary>
	public sealed class TestPhone : IDisposable
	{
		public WebServer Server { get; } = new WebServer();
		public Phone Phone { get; private set; }
		public List<int> Exits { get; } = new List<int>();

		public TestPhone()
		{
			// One process runs many clocks here, a device one: the pages of the clocks before stay
			// subscribed to the view models' messages, the transfer pages' flag and the main page stay set.
			typeof(MessagingCenter).GetMethod("ClearSubscribers", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).Invoke(null, null);
			TalvaFen.App.bSubscribeGTMessages = false;
			TalvaFen.App._MainPage = null;
			PhoneClockApp.OnExit = seconds => Exits.Add(seconds);
			Phone = Phone.Boot();
		}

		public TestPhone Start()
		{
			Phone.Start();
			Settle();
			return this;
		}

		public void Settle() => Phone.Screen.Settle(TimeSpan.FromMilliseconds(300));

		/// <summary>
		/// Runs the main thread until the condition holds (server calls answer on other threads).
		/// </summary>
		public void WaitFor(Func<bool> condition, int seconds = 40)
		{
			// Pages that come and go meanwhile appear and disappear, as on the device.
			Assert.True(Phone.Platform.RunUntil(() => { Phone.Screen.Settle(TimeSpan.Zero); return condition(); }, TimeSpan.FromSeconds(seconds)), "timed out on\n" + Phone.Screen.Render());
			Settle();
		}

		public string Screen
		{
			get
			{
				Settle();
				return Phone.Screen.Render();
			}
		}

		/// <summary>
		/// Runs the phone until the screen shows the text, and gives the screen.
		/// </summary>
		public string See(string text)
		{
			string screen = "";
			WaitFor(() => (screen = Phone.Screen.Render()).Contains(text));
			return screen;
		}

		/// <summary>
		/// Waits for the alert (some come after a server answer) and answers it.
		/// </summary>
		public void Answer(string answer)
		{
			WaitFor(() => Phone.Screen.Dialogs.Count > 0);
			Do("answer " + answer);
		}

		/// <summary>
		/// The number of the item shown with this text, else of the first that holds it (after the first line that
		/// holds "after", when given), once the screen shows it.
		/// </summary>
		public int Item(string text, string after = null)
		{
			WaitFor(() => Find(text, after) > 0);
			int n = Find(text, after);
			Assert.True(n > 0, text + " not on\n" + Phone.Screen.Render());
			return n;
		}

		int Find(string text, string after)
		{
			string[] lines = Phone.Screen.Render().Split('\n');
			var items = Phone.Screen.Items;
			// The items are the numbered lines; "after" may be a line of its own (a group's header).
			int start = after == null ? 0 : lines.TakeWhile(l => !l.Contains(after)).Count(l => l.StartsWith(" ") && l.Trim().Length > 0 && char.IsDigit(l.Trim()[0]));
			int k = items.FindIndex(start, i => i.Text == text);
			if (k < 0)
				k = items.FindIndex(start, i => i.Text.Contains(text));
			return k + 1;
		}

		public void Tap(string text, string after = null) => Do("tap " + Item(text, after));

		/// <summary>
		/// Types into the field shown with this text, or into the first field after this label (a picker picks).
		/// </summary>
		public void Type(string text, string value)
		{
			int at = Item(text) - 1;
			var items = Phone.Screen.Items;
			int field = items.FindIndex(at, i => new[] { "[entry]", "[editor]", "[search]", "[picker]", "[date]" }.Any(i.Text.StartsWith));
			Do((items[field].Text.StartsWith("[picker]") ? "pick " : "type ") + (field + 1) + " " + value);
		}

		/// <summary>
		/// A call from the test (a server call, or the data library's), off the phone's main thread.
		/// </summary>
		public static T Call<T>(Func<Task<T>> call) => Task.Run(call).GetAwaiter().GetResult();

		/// <summary>
		/// The records the server keeps.
		/// </summary>
		public static List<JObject> Stored(string collection, object filter = null) => Call(() => WebApi.List<JObject>(collection, filter));

		public void Do(params string[] commands)
		{
			foreach (string c in commands)
			{
				Settle();
				Phone.Screen.Render();
				Assert.True(Phone.Screen.Execute(c), c);
			}
			Settle();
		}

		/// <summary>
		/// Runs an async step of the program on the phone's main thread and waits for it.
		/// </summary>
		public void Run(Func<Task> step)
		{
			bool done = false;
			async void Go()
			{
				await step();
				done = true;
			}
			Go();
			WaitFor(() => done);
		}

		/// <summary>
		/// Registers the device as the registration page does, without signing in.
		/// </summary>
		public void Register() => Run(async () =>
		{
			DataContext context = TalvaFen.App.Context;
			await context.InitRegistrationContext();
			await context.SendRegistrationCode("DEMO", "super", 0, "admin");
			var code = (await WebApi.List<JObject>("registrationcodes", new { cUserID = "super" })).Last();
			await context.RegisterDevice("DEMO", "super", (string)code["cCode"]);
			await context.InitSettingsContext();
		});

		/// <summary>
		/// Registers the device and signs in with the clock credentials, as the registration and
		/// login pages do, then downloads the clock's data.
		/// </summary>
		public void SignIn(string user = "super", string password = "super123")
		{
			Register();
			Run(async () =>
			{
				await TalvaFen.App.Context.GetClockAuthentication<ClockAuthentication>(user, password, true, "");
				await TalvaFen.App.Context.DownloadFromServer(DownloadData.All);
			});
		}

		/// <summary>
		/// Signs the clock in, then the person given as CommonUI's side menu reconnects.
		/// </summary>
		public void SignInPerson(string user, string password)
		{
			SignIn();
			Run(() => TalvaFen.App.Context.GetMobileAuthentication<MobileAuthentication>(user, password, true, "", "", "", "", CommonUI.App.AppType, DeviceOSType.iOS));
		}

		public void Dispose()
		{
			PhoneClockApp.OnExit = null;
			Server.Dispose();
		}
	}
}
