using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models.AuthenticationModel;
using FenteRio.DataAccess;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;
using Xunit.Abstractions;
using FunctionKey = FenteRio.Data.Models.FunctionKeyModel.FunctionKey;

namespace TalvaFen.Tests
{
	[Collection("phone")]
	public class TimeTests
	{
		readonly ITestOutputHelper _out;
		public TimeTests(ITestOutputHelper output) { _out = output; }

		/// <summary>
		/// Signs the phone in as the person given, as CommonUI's main menu does (the profile type follows
		/// the person: a user works as supervisor, an employee as employee).
		/// </summary>
		static void SignInAs(TestPhone phone, string user, string password)
		{
			phone.SignIn();
			bool done = false;
			async void Run()
			{
				await App.Context.GetMobileAuthentication<MobileAuthentication>(user, password, true, "", "", "", "", CommonUI.App.AppType, DeviceOSType.iOS);
				// The phone app's registration: CommonUI's screens work as on a phone, not as on the clock.
				App.Context.Registration.nAppType = (int)AppType.Mobile;
				App.Context.SetTimesheetFieldsInContext();
				done = true;
			}
			Run();
			phone.WaitFor(() => done);
		}

		/// <summary>
		/// The signed-in profile's function key of a code, as the menus hand it to NavigateToWFMPage.
		/// </summary>
		static FunctionKey Key(FunctionKeyCode code, ProfileType profile) =>
			new CommonUI.ViewModels.BaseViewModel { DataContext = App.Context }.GetFunctionKeyListByCode(code, profile).First();

		static void Open(TestPhone phone, Func<Page> page)
		{
			Application.Current.MainPage = new NavigationPage(page());
			phone.Settle();
		}

		/// <summary>
		/// The number of the first thing shown whose text holds the given text.
		/// </summary>
		static int Find(TestPhone phone, string text)
		{
			string screen = phone.Screen;
			int k = phone.Phone.Screen.Items.FindIndex(x => x.Text.Contains(text));
			Assert.True(k >= 0, text + " not on\n" + screen);
			return k + 1;
		}

		static void Tap(TestPhone phone, string text) => phone.Do("tap " + Find(phone, text));

		static Page Page(string name)
		{
			switch (name)
			{
				case "timesheet": return new CommonUI.Views.TimesheetView(Key(FunctionKeyCode.TimeSheet, ProfileType.Employee));
				case "manage": return new CommonUI.Views.ManageTimeSheetView(Key(FunctionKeyCode.ManageTimesheets, ProfileType.User));
				case "daily": return new CommonUI.Views.TimesheetDailyApprovalView(Key(FunctionKeyCode.TimesheetDailyPunchApproval, ProfileType.User));
				case "dashboard": return new CommonUI.Views.TimeDashboardView();
				case "accrual": return new CommonUI.Views.ViewAccrualView();
				case "accrualsearch": return new CommonUI.Views.ViewAccrualEmployeeSearchView();
				case "point": return new CommonUI.Views.ViewPointView();
				case "pointsearch": return new CommonUI.Views.ViewPointEmployeeSearchView();
				case "schedules": return new CommonUI.Views.ViewSchedulesView();
			}
			return null;
		}

		[Fact]
		public void Scratch()
		{
			string file = "/tmp/job1113/scratch.txt";
			if (!System.IO.File.Exists(file))
				return;
			var log = new System.IO.StringWriter();
			var listener = new System.Diagnostics.TextWriterTraceListener(log);
			System.Diagnostics.Trace.Listeners.Add(listener);
			using (var phone = new TestPhone().Start())
			{
				foreach (string line in System.IO.File.ReadAllLines(file))
				{
					string[] w = line.Split(' ');
					_out.WriteLine("> " + line);
					try
					{
						if (w[0] == "as") SignInAs(phone, w[1], w[2]);
						else if (w[0] == "open") Open(phone, () => Page(w[1]));
						else if (w[0] == "pump") phone.Phone.Platform.RunFor(TimeSpan.FromSeconds(double.Parse(w[1])));
						else if (w[0] == "server") foreach (var r in Task.Run(() => WebApi.List<JObject>(w[1])).Result.Where(r => w.Length < 4 || (string)r[w[2]] == w[3])) _out.WriteLine(r.ToString(Newtonsoft.Json.Formatting.None));
						else if (w[0] == "pop") phone.Phone.Screen.CurrentPage.Navigation.PopAsync();
						else if (w[0] == "tapt") Tap(phone, line.Substring(5));
						else if (w[0] == "pickt") phone.Do("pick " + Find(phone, w[1]) + " " + w[2]);
						else if (w[0] == "setafter") { int k = phone.Phone.Screen.Items.FindIndex(x => x.Text == w[1]); phone.Do("type " + (k + 2) + " " + string.Join(" ", w.Skip(2))); }
						else if (w[0] == "typet") phone.Do("type " + Find(phone, w[1]) + " " + string.Join(" ", w.Skip(2)));
						else { phone.Do(line); phone.Phone.Platform.RunFor(TimeSpan.FromSeconds(1)); }
					}
					catch (Exception e) { _out.WriteLine("!! " + e); }
					_out.WriteLine(phone.Screen);
					lock (log) { _out.WriteLine(log.ToString()); log.GetStringBuilder().Clear(); }
				}
			}
			System.Diagnostics.Trace.Listeners.Remove(listener);
		}
	}
}
