/*
 * Tests registration, sign-in, passcode, settings and logout of the clock app on a TestPhone. Each
 * test boots a new phone through Boot, which keeps it in _phone so Dispose can clear the screen
 * afterwards. The helpers move the app to a page (MainMenu, Restart) and then call Clear, which
 * answers the device-authorization alerts on top so taps and typing reach the page behind. Pin
 * keys digits on the keypad buttons and waits until PasscodeViewModel.IsBusy drops, so two calls
 * in a row act as a passcode and its confirmation. SetPasscode writes the hashed passcode and the
 * login method straight into App.Context when a test only needs that state.
 */
using System;
using System.Linq;
using FenteRio.Data.Enumerations;
using FenteRio.DataAccess;
using TalvaFen.ViewModels;
using TalvaFen.Views;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;
using static TalvaFen.Tests.TestPhone;
using AppResources = PortableResources.Resources.AppResources;

namespace TalvaFen.Tests
{
	/// <summary>
	/// The clock's registration, sign-in, passcode, settings and logout, driven on the stand-in phone.
	/// </summary>
	[Collection("phone")]
	public class ClockSignInTests : IDisposable
	{
		/// <summary>
		/// Boot sets this and Dispose reads it. It stays null if a test never boots, which is why
		/// Dispose uses ?. on it.
		/// </summary>
		TestPhone _phone;

		TestPhone Boot() => _phone = new TestPhone().Start();

		/// <summary>
		/// Takes the pages off the screen, so their message subscriptions end with the test.
		/// </summary>
		public void Dispose()
		{
			// Application.Current is null when no app was started, and Settle lets the page swap
			// finish before the next test.
			if (Application.Current != null)
			{
				Application.Current.MainPage = new ContentPage();
				_phone?.Settle();
			}
		}

		#region Helpers

		/// <summary>
		/// The passcode as the passcode page saves it: hashed with the profile, and the passcode the
		/// login method.
		/// </summary>
		static void SetPasscode(TestPhone phone, string pin) => phone.Run(async () =>
		{
			// Only the hash is stored, the same form the passcode page saves and
			// Tools.ValidatePassword checks later.
			App.Context.Profile.User.cLocalPassPin = Tools.HashPassword(pin);
			await App.Context.UpdateProfileInLocal();
			App.Context.Settings.nLoginMethod = (int)LoginMethod.Passcode;
			await App.Context.SaveMobileSettings(App.Context.Settings);
		});

		/// <summary>
		/// Answers the device-authorization alerts the pages show, so the page behind them is used.
		/// </summary>
		static void Clear(TestPhone phone)
		{
			phone.Settle();
			// The loop stops at the first dialog that is not a device-authorization alert, so
			// other alerts stay for See to read.
			while (phone.Phone.Screen.Dialogs.FirstOrDefault() is AlertArguments a && a.Title == AppResources.DeviceAuthorization)
				Assert.True(phone.Phone.Screen.Execute("answer OK"));
		}

		/// <summary>
		/// Keys a passcode on the keypad and waits for the page to check it.
		/// </summary>
		static void Pin(TestPhone phone, string digits)
		{
			phone.Settle();
			// The view model is taken before the taps, because the last digit may replace the page
			// while IsBusy is still being watched.
			var viewModel = (PasscodeViewModel)phone.Phone.Screen.CurrentPage.BindingContext;
			// Render refreshes Items, so the button indexes found next match the keypad now on
			// screen.
			phone.Phone.Screen.Render();
			foreach (char c in digits)
				Assert.True(phone.Phone.Screen.Execute("tap " + (phone.Phone.Screen.Items.FindIndex(i => i.Text == "[button] " + c) + 1)));
			phone.WaitFor(() => !viewModel.IsBusy);
		}

		/// <summary>
		/// ShownPages includes modal pages, so this also finds a passcode page pushed over the
		/// menu.
		/// </summary>
		static void WaitForPage<T>(TestPhone phone) => phone.WaitFor(() => phone.Phone.Screen.ShownPages.Any(p => p is T));

		static void MainMenu(TestPhone phone)
		{
			phone.Phone.ShowMainPage();
			WaitForPage<MainMenuView>(phone);
			Clear(phone);
		}

		/// <summary>
		/// Restarts the app as the phone does, on the same device and server.
		/// </summary>
		static void Restart<T>(TestPhone phone)
		{
			// Start runs again on the same TestPhone, so the stored registration, profile and
			// settings stay in place.
			phone.Phone.Start();
			WaitForPage<T>(phone);
			Clear(phone);
		}
		#endregion

		#region Registration

		[Fact]
		public void RegisteringTheDeviceStoresItAndGoesOnToTheLoginPage()
		{
			using (var phone = Boot())
			{
				WaitForPage<RegisterProcessView>(phone);
				Clear(phone);
				phone.Type(AppResources.EnterClientID, "DEMO");
				phone.Type(AppResources.EnterLoginID, "super");
				phone.Tap("[button] " + AppResources.Submit);
				phone.See("E-mail: ad***@demo.example");
				// Choosing the e-mail channel asks for its hidden part, and only the full part
				// lets Next send a code.
				phone.Tap("[tap] E-mail: ad***@demo.example");
				phone.Type("[entry] \"ad***\"", "admin");
				phone.Tap("[button] " + AppResources.Next);
				phone.See("A code was sent to ad***@demo.example");
				// The last stored registration code for the user is the one the clock just asked
				// for.
				string code = (string)Stored("registrationcodes", new { cUserID = "super" }).Last()["cCode"];
				phone.Type(AppResources.EnterSecurityCode, code);
				phone.Tap("[button] " + AppResources.Register);

				WaitForPage<LoginRegView>(phone);
				Assert.Contains("[entry] \"super\"", phone.Screen);
				var device = Stored("devices", new { cUserID = "super" }).Single();
				// The registration is reloaded from storage, so the comparison checks what was
				// saved and not what the page still holds.
				phone.Run(() => App.Context.InitRegistrationContext());
				Assert.Equal((string)device["cDeviceID"], App.Context.Registration.cDeviceID);
			}
		}

		[Fact]
		public void WrongHiddenPartOrCodeShowsTheErrorAndRegistersNothing()
		{
			using (var phone = Boot())
			{
				WaitForPage<RegisterProcessView>(phone);
				Clear(phone);
				phone.Type(AppResources.EnterClientID, "DEMO");
				phone.Type(AppResources.EnterLoginID, "super");
				phone.Tap("[button] " + AppResources.Submit);
				phone.See("Text message");
				phone.Tap("[tap] E-mail: ad***@demo.example");
				// Next stays disabled until the hidden part is typed.
				Assert.Contains("[button] " + AppResources.Next + " (disabled)", phone.Screen);
				phone.Type("[entry] \"ad***\"", "adm");
				phone.Tap("[button] " + AppResources.Next);
				phone.See("! alert: Error | The e-mail address does not match.");
				phone.Do("answer OK");

				phone.Tap("[tap] Text message: (***) ***-**21");
				phone.Type("[entry] \"**21\"", "4321");
				phone.Tap("[button] " + AppResources.Next);
				phone.See("A code was sent to (***) ***-**21");
				phone.Type(AppResources.EnterSecurityCode, "12345");
				phone.Tap("[button] " + AppResources.Register);
				// The wrong code leaves the registration page showing and stores no device.
				phone.See("! alert: Error | The code is not right.");
				Assert.IsType<RegisterProcessView>(phone.Phone.Screen.CurrentPage);
				Assert.Empty(Stored("devices", new { cUserID = "super" }));
			}
		}
		#endregion

		#region Sign-in

		[Fact]
		public void PasswordSignInStoresTheClockCredentialsAndShowsTheMainMenu()
		{
			using (var phone = Boot())
			{
				phone.Register();
				// The flag passed to ShowLoginPage chooses the page text: false here, and true
				// later makes it show PasswordChangedMsg.
				phone.Phone.ShowLoginPage(false);
				WaitForPage<LoginRegView>(phone);
				Clear(phone);
				phone.Type(AppResources.Password, "super123");
				phone.Tap("[button] " + AppResources.Login);

				WaitForPage<MainMenuView>(phone);
				Assert.Contains("[row] Punch In", phone.Screen);
				Assert.Single(Stored("clocksessions", new { cUserID = "super", cMode = "clock" }));
				// The clock profile is reloaded from local storage to check the name and password
				// it saved.
				phone.Run(() => App.Context.InitializingDataContext());
				Assert.Equal("super", App.Context.ClockProfile.cUserName);
				Assert.Equal("super123", App.Context.ClockProfile.cPassword);
			}
		}

		[Fact]
		public void LoginPageSaysThePasswordChangedAndRefusesAWrongOne()
		{
			using (var phone = Boot())
			{
				phone.Register();
				phone.Phone.ShowLoginPage(true);
				WaitForPage<LoginRegView>(phone);
				Clear(phone);
				Assert.Contains(AppResources.PasswordChangedMsg, phone.Screen);
				phone.Type(AppResources.Password, "wrong");
				phone.Tap("[button] " + AppResources.Login);
				phone.See("! alert: " + AppResources.Error + " | " + AppResources.IncorrectPassword);
				Assert.IsType<LoginRegView>(phone.Phone.Screen.CurrentPage);
				// A refused password opens no session.
				Assert.Empty(Stored("clocksessions", new { cUserID = "super" }));
			}
		}

		/// <summary>
		/// The silent sign-in with stored credentials is StartTests' second test; without them the
		/// start goes to the password page.
		/// </summary>
		[Fact]
		public void StartWithoutStoredCredentialsGoesToThePasswordPage()
		{
			using (var phone = Boot())
			{
				phone.Register();
				// A registered phone with no sign-in restarts on the password page, with the user
				// ID already filled in.
				Restart<LoginRegView>(phone);
				Assert.Contains("[entry] \"super\"", phone.Screen);
			}
		}
		#endregion

		#region Passcode

		[Fact]
		public void PasscodeSignsInAtStart()
		{
			using (var phone = Boot())
			{
				phone.SignIn();
				SetPasscode(phone, "2468");
				Restart<PasscodeView>(phone);
				Pin(phone, "2468");

				WaitForPage<MainMenuView>(phone);
				Assert.Contains("[row] Punch In", phone.Screen);
				// Two sessions: one from SignIn, one from the passcode sign-in after the restart.
				Assert.Equal(2, Stored("clocksessions", new { cUserID = "super" }).Count);
			}
		}

		[Fact]
		public void WrongPasscodeOffersThePasswordAndFiveSwitchTheLoginMethod()
		{
			using (var phone = Boot())
			{
				phone.SignIn();
				SetPasscode(phone, "2468");
				Restart<PasscodeView>(phone);
				Pin(phone, "1111");
				phone.See("! alert: " + AppResources.Error + " | " + AppResources.ForgotPasscodeMsg);
				Assert.Contains(AppResources.InvalidPasscodeMsg, phone.Screen);
				// Answering Yes to the forgot-passcode question leaves for the password page.
				phone.Do("answer " + AppResources.Yes);
				WaitForPage<LoginRegView>(phone);

				Restart<PasscodeView>(phone);
				// Five wrong passcodes in a row switch the login method to biometric ID, yet the
				// stored passcode hash stays unchanged.
				for (int i = 0; i < 5; i++)
					Pin(phone, "1111");
				WaitForPage<LoginRegView>(phone);
				Assert.Equal((int)LoginMethod.BiometricID, App.Context.Settings.nLoginMethod);
				Assert.True(Tools.ValidatePassword("2468", App.Context.Profile.User.cLocalPassPin));
			}
		}

		[Fact]
		public void ResumeAfterMoreThan30SecondsAsksForThePasscode()
		{
			using (var phone = Boot())
			{
				phone.SignIn();
				SetPasscode(phone, "2468");
				MainMenu(phone);
				// A sleep and resume right away shows no modal.
				phone.Phone.Screen.Execute("sleep");
				phone.Phone.Screen.Execute("resume");
				phone.Settle();
				Assert.Empty(App.Current.MainPage.Navigation.ModalStack);

				phone.Phone.Screen.Execute("sleep");
				// lastSleepTime moved 31 seconds back puts the resume past the 30-second limit, so
				// the passcode page is pushed as the only modal.
				App.lastSleepTime = DateTime.Now.AddSeconds(-31);
				phone.Phone.Screen.Execute("resume");
				phone.Settle();
				Assert.IsType<PasscodeView>(App.Current.MainPage.Navigation.ModalStack.Single());
				Clear(phone);
				Pin(phone, "2468");
				phone.WaitFor(() => App.Current.MainPage.Navigation.ModalStack.Count == 0);
				Assert.Contains("[row] Punch In", phone.Screen);

				// The punch panel hears its messages again after the passcode covered it.
				phone.Tap("[button] ≡");
				phone.Tap("[button] Function key list");
				phone.Tap("[row] Punch In");
				WaitForPage<PunchPanelView>(phone);
				phone.Phone.Screen.Execute("sleep");
				App.lastSleepTime = DateTime.Now.AddSeconds(-31);
				phone.Phone.Screen.Execute("resume");
				phone.Settle();
				Clear(phone);
				Pin(phone, "2468");
				phone.WaitFor(() => App.Current.MainPage.Navigation.ModalStack.Count == 0);
				// An unknown ID typed on the panel after the passcode must still get its message.
				phone.Type("Enter emp id", "9999");
				phone.See("Msg invalidemployee id");
			}
		}

		[Fact]
		public void PasscodeIsSetAndChangedInTheSettingsAndLaterSignInsCheckIt()
		{
			using (var phone = Boot())
			{
				phone.SignIn();
				MainMenu(phone);
				phone.Tap("[button] ≡");
				phone.Tap("[button] " + AppResources.Settings);
				WaitForPage<SettingsView>(phone);
				phone.Tap("[button] " + AppResources.Passcode);
				WaitForPage<ManagePasscodeView>(phone);
				phone.Tap("[button] " + AppResources.ChangePasscode);
				WaitForPage<PasscodeView>(phone);
				Clear(phone);
				Pin(phone, "2468");
				// The first Pin enters the new passcode and the second confirms it.
				Pin(phone, "2468");
				phone.See(AppResources.PasscodeSavedMsg);
				// Answering OK and going back leaves the passcode page for the settings page,
				// where the Passcode button is tapped again.
				phone.Do("answer OK", "back");
				Assert.Equal((int)LoginMethod.Passcode, App.Context.Settings.nLoginMethod);

				// With a passcode set, the Passcode button asks for the current passcode before
				// ManagePasscodeView opens.
				phone.Tap("[button] " + AppResources.Passcode);
				WaitForPage<PasscodeView>(phone);
				Clear(phone);
				Pin(phone, "2468");
				WaitForPage<ManagePasscodeView>(phone);
				phone.Tap("[button] " + AppResources.ChangePasscode);
				WaitForPage<PasscodeView>(phone);
				Clear(phone);
				Pin(phone, "1357");
				Pin(phone, "1357");
				phone.See(AppResources.PasscodeSavedMsg);

				Restart<PasscodeView>(phone);
				// After the change, the old passcode is refused and the new one signs in.
				Pin(phone, "2468");
				phone.See(AppResources.InvalidPasscodeMsg);
				Pin(phone, "1357");
				WaitForPage<MainMenuView>(phone);
				string stored = App.Context.Profile.User.cLocalPassPin;
				// The stored value is not the plain digits, yet it still validates against them.
				Assert.True(stored != "1357" && Tools.ValidatePassword("1357", stored));
			}
		}

		[Fact]
		public void PasscodeSettingsRefuseAWrongPasscodeAndAMismatchedConfirmation()
		{
			using (var phone = Boot())
			{
				phone.SignIn();
				SetPasscode(phone, "2468");
				MainMenu(phone);
				// These pages are pushed directly with their page types to test checking a
				// passcode and saving one outside the settings route.
				App._MainPage.Navigation.PushAsync(new PasscodeView(App.loginManager, PasscodeViewModel.PageType.CheckPasscode_Settings, false));
				WaitForPage<PasscodeView>(phone);
				Clear(phone);
				Pin(phone, "1111");
				phone.See(AppResources.InvalidPasscodeMsg);
				Assert.IsType<PasscodeView>(phone.Phone.Screen.CurrentPage);

				App._MainPage.Navigation.PushAsync(new PasscodeView(App.loginManager, PasscodeViewModel.PageType.SavePasscode, false));
				phone.Settle();
				Clear(phone);
				Pin(phone, "1357");
				// A confirmation that differs shows the mismatch message, and the earlier passcode
				// hash is kept.
				Pin(phone, "9753");
				Assert.Contains(AppResources.PasscodeDoNotMatchMsg, phone.Screen);
				Assert.True(Tools.ValidatePassword("2468", App.Context.Profile.User.cLocalPassPin));
			}
		}
		#endregion

		#region Settings and logout

		[Fact]
		public void SettingsAreShownAndSaved()
		{
			using (var phone = Boot())
			{
				phone.SignIn();
				MainMenu(phone);
				phone.Tap("[button] ≡");
				phone.Tap("[button] " + AppResources.Settings);
				WaitForPage<SettingsView>(phone);
				Assert.Contains("English", phone.Screen);
				// Item's zero-based index plus one is the switch's number for "toggle".
				phone.Do("toggle " + (phone.Item(AppResources.UseGpsTracking) + 1));
				phone.Do("toggle " + (phone.Item(AppResources.EnableNotification) + 1));
				// Entering "1" in the language picker selects the second item, which is Spanish.
				phone.Type(AppResources.Language, "1");

				string screen = phone.Screen;
				// Both switches turned on must be the only ones showing on.
				Assert.Equal(2, screen.Split('\n').Count(l => l.Contains("[switch] on")));
				Assert.Contains("= español", screen);
				// The settings are reloaded from storage to check what was saved.
				phone.Run(() => App.Context.InitSettingsContext());
				Assert.True(App.Context.Settings.lUseGPS && App.Context.Settings.lEnableNotification);
				Assert.Equal("es", App.Context.Settings.cLanguage);
			}
		}

		[Fact]
		public void LogoutFromTheMainMenuGoesToThePasswordPage()
		{
			using (var phone = Boot())
			{
				phone.SignIn();
				MainMenu(phone);
				// The session is kept so that after the logout the test can check it was replaced.
				var session = App.Context.Session;
				phone.Tap("[button] ≡");
				phone.Tap("[button] " + AppResources.Logout);

				WaitForPage<LoginRegView>(phone);
				Assert.Contains("! alert: " + AppResources.Success + " | " + AppResources.LogoutSuccessfulMsg, phone.Screen);
				Assert.NotSame(session, App.Context.Session);
				// The logout sets App.nPeriodSession to -1.
				Assert.Equal(-1, App.nPeriodSession);
			}
		}

		[Fact]
		public void LogoutWithThePasscodeGoesToThePasscodePage()
		{
			using (var phone = Boot())
			{
				phone.SignIn();
				SetPasscode(phone, "2468");
				MainMenu(phone);
				// LogoutView is pushed directly. The first screen line is its title with the
				// view's type name.
				App._MainPage.Navigation.PushAsync(new LogoutView());
				phone.Settle();
				Assert.StartsWith("== " + AppResources.Logout + " (LogoutView) ==", phone.Screen);
				phone.Tap("[button] " + AppResources.Logout);

				// With a passcode set, the logout goes to the passcode page instead of the
				// password page, and the passcode then signs back in.
				WaitForPage<PasscodeView>(phone);
				Assert.Contains(AppResources.LogoutSuccessfulMsg, phone.Screen);
				Clear(phone);
				Pin(phone, "2468");
				WaitForPage<MainMenuView>(phone);
			}
		}

		[Fact]
		public void PagesBehindTheDeviceCheckRefuseTheStandInModel()
		{
			using (var phone = Boot())
			{
				phone.SignIn();
				phone.Phone.ShowLoginPage(false);
				WaitForPage<LoginRegView>(phone);
				phone.Phone.ShowPasscodePage();
				WaitForPage<PasscodeView>(phone);
				phone.Phone.ShowMainPage();
				WaitForPage<MainMenuView>(phone);

				// Clear is never called here, so every device-authorization alert stays in Dialogs
				// to be counted.
				Assert.Equal(4, phone.Phone.Screen.Dialogs.OfType<AlertArguments>().Count(a => a.Title == AppResources.DeviceAuthorization));
				// Exits lists each exit the app recorded, and all four carry the same code.
				Assert.Equal(new short[] { 10, 10, 10, 10 }.Select(x => (int)x), phone.Exits);
			}
		}
		#endregion
	}
}
