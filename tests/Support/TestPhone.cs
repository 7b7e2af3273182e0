using System;
using System.Collections.Generic;
using System.Linq;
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
		/// Registers the device and signs in with the clock credentials, as the registration and
		/// login pages do, then downloads the clock's data.
		/// </summary>
		public void SignIn(string user = "super", string password = "super123")
		{
			DataContext context = TalvaFen.App.Context;
			bool done = false;
			async void Run()
			{
				await context.InitRegistrationContext();
				await context.SendRegistrationCode("DEMO", "super", 0, "admin");
				var code = (await WebApi.List<JObject>("registrationcodes", new { cUserID = "super" })).Last();
				await context.RegisterDevice("DEMO", "super", (string)code["cCode"]);
				await context.InitSettingsContext();
				await context.GetClockAuthentication<ClockAuthentication>(user, password, true, "");
				await context.DownloadFromServer(DownloadData.All);
				done = true;
			}
			Run();
			WaitFor(() => done);
		}

		/// <summary>
		/// Signs the clock in, then the person given as CommonUI's side menu reconnects.
		/// </summary>
		public void SignInPerson(string user, string password)
		{
			SignIn();
			bool done = false;
			async void Run()
			{
				await TalvaFen.App.Context.GetMobileAuthentication<MobileAuthentication>(user, password, true, "", "", "", "", CommonUI.App.AppType, DeviceOSType.iOS);
				done = true;
			}
			Run();
			WaitFor(() => done);
		}

		public void Dispose()
		{
			PhoneClockApp.OnExit = null;
			Server.Dispose();
		}
	}
}
