/*
 * Sets up the Xamarin.Forms application. The constructor gets platform services from
 * DependencyService, opens the SQLite-backed DataContext that every file reaches through the
 * static Context field, merges the NovaStyles dictionary and shows a login carousel. Login code
 * then calls SetMainPage, SetRegisterPage, SetNewLoginPage, SetPasscodePage or SetLogoutPage to
 * swap the root page, and SetMainPage also starts the upload and download loops, once per process.
 * OnSleep and OnResume together ask for the passcode again after more than 30 seconds away. A
 * half-second timer flushes pending log text, and the back and action-bar handlers step the main
 * menu's view flags back.
 */
namespace FenteRio
{
	using Xamarin.Forms;

	[Xamarin.Forms.Xaml.XamlFilePath("Styles\\NovaStyles.xaml")]
	public partial class NovaStyles : ResourceDictionary
	{
		public NovaStyles()
		{
			InitializeComponent();
		}
		
		/// <summary>
		/// Loads the XAML bound to this type into the dictionary, so the styles exist as soon as
		/// the constructor returns.
		/// </summary>
		void InitializeComponent()
		{
			global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(NovaStyles));
		}
	}
}

namespace TalvaFen
{
	using System;
	using System.Linq;
	using System.Threading.Tasks;
	using System.Reflection;
	using System.Xml;
	using Plugin.DeviceInfo;
	using Microsoft.AppCenter;
	using Microsoft.AppCenter.Analytics;
	using Microsoft.AppCenter.Crashes;
    using Xamarin.Forms;
	using CommonUI.Interface;
	using FenteRio.Data.Models.EmployeeModel;
	using FenteRio.DataAccess;
	using FenteRio.Data.Models.AuthenticationModel;
	using TalvaFen.Interface;
	using FenteRio.Data.Enumerations;
	using TalvaFen.Views;
	using FenteRio.Data.Models.SettingModel;
	using FenteRio.Data.Models.Base.ProfileModel;
	using FenteRio.Data.Models.SessionModel;
	using TalvaFen.ViewModels;
	using ILoginManager = TalvaFen.Interface.ILoginManager;

	public class App : Xamarin.Forms.Application
	{
		public static string DeviceTemplate = "E";
		public static string AppCode = "NMD002";
        public static string AppVersion = Tools.ClockAppVersion;
        public static string RegToken = "";
        public static bool NotificationSupport = true;
        public static String Language = "en";
        public static int nPeriodSession = -1;
        public static bool IsSendLogFinished { get; set; }
        /// <summary>
        /// Copied from ClockProfile by Tool.StartAppCenter, so it stays null until App Center has
        /// been started.
        /// </summary>
        public static string AppCenterKeyNT55M { get; set; } = null;

        // Properties //
        public static bool bypassResumeEvent = false;
		/// <summary>
		/// Set by OnSleep. Before the first sleep it holds DateTime.MinValue, so a resume with no
		/// recorded sleep counts as past the 30-second limit.
		/// </summary>
		public static DateTime lastSleepTime;
        public static NavigationPage _MainPage;
        public static int ScreenHeight;
		public static int ScreenWidth;
        public static String BackTitleText = "";
        public static String FunctionNameTitleText = "";
        /// <summary>
        /// Guards SetMainPage, so the sync loops start only once however often the main page is
        /// rebuilt.
        /// </summary>
        public static bool DataSyncProcessStarted = false;
		public static bool IsAdminConsoleActive = false;
		public static bool IsAdminConsole_Child_Active = false;
		public static bool IsScanningInput = false;
		public static string DeviceModel = "";
		public static string DeviceSerialNumber = "";
		public static string DeviceManufacturer = "";
		public static ILoginManager loginManager;
		public static DataContext Context;
		public static IPlayAudio PlayAudio;
		public static ICryptography Cryptography;
        public static IVibration Vibration;
        public static IDeviceInfo DeviceInfo;
		public static IClockApp ClockApp;
		public static short AppExitingTimeout = 10;
		public static bool IsMainMenuPageActive = true;
        public static Boolean IsGTProcessing = false;
        public static Boolean IsMEGTProcessing = false;
        public static bool bSubscribeGTMessages = false;
        public static String MifareBlockData = "";
        public static bool IsTap = false;
        public static bool IsDoubleTap = false;
        public static bool IsLongTap = false;
        public static bool IsSwipeRD = false;
        public static bool IsSwipeLU = false;
        public static int GestureSender = 0;

        static int appTimerCounter = 0;
        public MainMenuView MainView;

		/// <summary>
		/// Order matters here: Context and the styles must exist before CommonUI.App and the login
		/// carousel are built, because LoginPage uses App.Context while it is being constructed. An
		/// exception skips every later step.
		/// </summary>
		public App(ILoginManager ilm = null)
		{
			try
			{
                // Screen//
                ScreenHeight = Xamarin.Forms.DependencyService.Get<IDeviceScreenSize>().GetScreenHeight();
				ScreenWidth = Xamarin.Forms.DependencyService.Get<IDeviceScreenSize>().GetScreenWidth();

                // Initial Basic Resources and Mapping Functions
                var connSQLite = DependencyService.Get<ISQLite>().GetConnection();
                Context = new DataContext(connSQLite, AppVersion, FenteRio.Data.Enumerations.DeviceType.NOVAAndroid);
				Context.CurrentProfileType = ProfileType.NOVALocal;
				PlayAudio = Xamarin.Forms.DependencyService.Get<IPlayAudio>();
				Vibration = Xamarin.Forms.DependencyService.Get<IVibration>();
				DeviceInfo = Xamarin.Forms.DependencyService.Get<IDeviceInfo>();
				Cryptography = Xamarin.Forms.DependencyService.Get<ICryptography>();
				ClockApp = Xamarin.Forms.DependencyService.Get<IClockApp>();
				Context.LocationMode = Xamarin.Forms.DependencyService.Get<ITools>().GetLocationMode();
				InitializeStyles();
				DependencyService.Register<CommonUI.Interface.ILoginManager, CommonUILoginManager>();
				new CommonUI.App(Context, false);
				loginManager = ilm;
				MainPage = new LoginModalPage(ilm);
				DeviceModel = DeviceInfo.Model();
				DeviceSerialNumber = DeviceInfo.SerialNumber();
				DeviceManufacturer = DeviceInfo.Manufacturer();
				// Device.StartTimer repeats while the callback returns true, and AppTimer always
				// returns true, so this ticks every 500 ms for the life of the app.
				Device.StartTimer(new TimeSpan(0, 0, 0, 0, 500), () => AppTimer());
				IsSendLogFinished = true;
			}
			catch (Exception exc)
			{
				Tools.PostError(exc);
			}
		}

		protected override void OnSleep()
		{
			// The flag is cleared on every sleep, so a bypass only covers a resume if it is set
			// after this point.
			bypassResumeEvent = false;
			lastSleepTime = DateTime.Now;
		}

		protected override void OnResume()
		{
			if (!bypassResumeEvent)
			{
				// Compare > 0 means strictly later: sleeping at second 0 and resuming at second 31
				// prompts, but resuming at exactly second 30 does not.
				if (DateTime.Compare(DateTime.Now, lastSleepTime.AddSeconds(30)) > 0)
				{
					// The top page is the last modal page if there is one. The top navigation page
					// replaces it unless that modal is a PasscodeView, so an open passcode prompt
					// is never pushed a second time.
					Page currPage = null;
					if (MainPage.Navigation.ModalStack.Count > 0)
					{
						currPage = MainPage.Navigation.ModalStack[MainPage.Navigation.ModalStack.Count - 1];
					}

					if (MainPage.Navigation.NavigationStack.Count > 0)
					{
						if (currPage != null && currPage.GetType() == typeof(PasscodeView)) //keep the passcode page when it is displayed as a modal page.
						{
							//do nothing
						}
						else
						{
							currPage = MainPage.Navigation.NavigationStack[MainPage.Navigation.NavigationStack.Count - 1];
						}
					}

					if (currPage != null)
					{
						if (currPage.GetType() != typeof(PasscodeView))
						{
							if (Context.Settings != null)
							{
								// Only login method 2, which also leads to PasscodeView at launch,
								// asks again on resume; with no Settings loaded, no check is made.
								if (Context.Settings.nLoginMethod == (int)LoginMethod.Passcode)
								{
									MainPage.Navigation.PushModalAsync(new PasscodeView(null, PasscodeViewModel.PageType.CheckPasscode_Resume));
								}
							}
						}
					}
				}
			}
		}

		public void SetMainPage()
		{
			if (!DataSyncProcessStarted)
			{
				if (Context != null)
				{
					// Neither loop is awaited. Each runs on this thread up to its first await and
					// then carries on by itself, so this call returns quickly.
					DataSyncBetweenWebServerAndLocalDB.UploadingToWeServer(Context);
					DataSyncBetweenWebServerAndLocalDB.DowloadingFromWebServer(Context);
					DataSyncProcessStarted = true;
				}
			}

			MainView = new MainMenuView();
			// Device.OnPlatform takes the iOS, Android and Windows Phone values in that order, so
			// only Android gets a white bar with black text; the other Set*Page methods repeat
			// this styling.
			_MainPage = new NavigationPage(MainView)
            {
                BarBackgroundColor = Xamarin.Forms.Device.OnPlatform(Color.Default, Color.White, Color.Default),
                BarTextColor = Xamarin.Forms.Device.OnPlatform(Color.Default, Color.Black, Color.Default)
            };

            MainPage = _MainPage;
		}

		public void SetRegisterPage(ILoginManager ILM)
		{
			var _LoginRegPage = new NavigationPage(new RegisterProcessView(ILM))
			{
				BarBackgroundColor = Xamarin.Forms.Device.OnPlatform(Color.Default, Color.White, Color.Default),
				BarTextColor = Xamarin.Forms.Device.OnPlatform(Color.Default, Color.Black, Color.Default)
			};
			MainPage = _LoginRegPage;
		}

		public void SetNewLoginPage(ILoginManager ILM, Boolean pShowPasswordChangedMessage)
		{
			var _LoginRegPage = new NavigationPage(new LoginRegView(ILM, pShowPasswordChangedMessage))
			{
				BarBackgroundColor = Xamarin.Forms.Device.OnPlatform(Color.Default, Color.White, Color.Default),
				BarTextColor = Xamarin.Forms.Device.OnPlatform(Color.Default, Color.Black, Color.Default)
			};
			MainPage = _LoginRegPage;
		}

		public void SetPasscodePage(ILoginManager ILM)
		{
			var _PasscodePage = new NavigationPage(new PasscodeView(ILM, PasscodeViewModel.PageType.CheckPasscode_Login))
			{
				BarBackgroundColor = Xamarin.Forms.Device.OnPlatform(Color.Default, Color.White, Color.Default),
				BarTextColor = Xamarin.Forms.Device.OnPlatform(Color.Default, Color.Black, Color.Default)
			};
			MainPage = _PasscodePage;
		}

		public void SetLogoutPage(ILoginManager ILM)
		{
			NavigationPage _SetLogoutPage;
			// Unlike OnResume, this reads Settings without a null check, so settings must be
			// loaded first. Method 2 leads to the passcode page and any other value to the
			// password page.
			if (Context.Settings.nLoginMethod == (int)LoginMethod.Passcode)
			{
				_SetLogoutPage = new NavigationPage(new PasscodeView(ILM, PasscodeViewModel.PageType.CheckPasscode_Login, true))
				{
					BarBackgroundColor = Xamarin.Forms.Device.OnPlatform(Color.Default, Color.White, Color.Default),
					BarTextColor = Xamarin.Forms.Device.OnPlatform(Color.Default, Color.Black, Color.Default)
				};
			}
			else
			{
				_SetLogoutPage = new NavigationPage(new LoginRegView(ILM, false, true))
				{
					BarBackgroundColor = Xamarin.Forms.Device.OnPlatform(Color.Default, Color.White, Color.Default),
					BarTextColor = Xamarin.Forms.Device.OnPlatform(Color.Default, Color.Black, Color.Default)
				};
			}
			MainPage = _SetLogoutPage;
		}

		public static void Logout()
		{
            nPeriodSession = -1;
            Context.Session = new FenteRio.Data.Models.SessionModel.Session();
            loginManager.Logout();
		}

        public string GetBackTitleText()
        {
            return BackTitleText;
        }
        public string GetFunctionNameTitleText()
        {
            return FunctionNameTitleText;
        }
        public async Task Actionbarclick()
        {
            try
            {
                // PopAsync runs only while a page other than the main menu is active, so the root
                // menu is never popped.
                if (IsMainMenuPageActive == false)
                    await _MainPage.Navigation.PopAsync();
            }
            catch (Exception ex)
            {
                
            }
        }

        public void OnBackPressed()
        {
            try
            {
                if (MainView != null)
                {
                    if (MainView._viewModel != null)
                    {
                        // From a punch view, the menu always returns to View3 with the page
                        // unlocked. Otherwise only an open View5 is closed, which also stops the
                        // menu timer; other states are left alone.
                        if (MainView._viewModel.PunchView)
                        {
                            MainView._viewModel.View4 = false;
                            MainView._viewModel.View5 = false;
                            MainView._viewModel.View3 = true;
                            MainView._viewModel.View6 = false;
                            MainView._viewModel.IsPageLock = false;
                        }
                        else if (MainView._viewModel.View5)
                        {
                            MainView._viewModel.View4 = false;
                            MainView._viewModel.View5 = false;
                            MainView._viewModel.View3 = true;
                            MainView._viewModel.DisableMenuTimer();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                
            }
        }

        /// <summary>
        /// Loads Styles/NovaStyles.xaml from this assembly into a new dictionary and merges it into
        /// the application resources. The first merged dictionary is then given the same URI as its
        /// Source.
        /// </summary>
        private void InitializeStyles()
		{
			ThemeType ct = DependencyService.Get<IAppType>().GetAppType();

            Uri uri = new Uri("/Styles/NovaStyles.xaml", UriKind.RelativeOrAbsolute);
			ResourceDictionary x = new ResourceDictionary();
			x.SetAndLoadSource(uri, "Styles/NovaStyles.xaml", GetType().GetTypeInfo().Assembly, (IXmlLineInfo)null);
			Xamarin.Forms.Application.Current.Resources.MergedDictionaries.Add(x);
			Xamarin.Forms.Application.Current.Resources.MergedDictionaries.ElementAt(0).Source = uri;
		}



		/// <summary>
		/// Log text is saved only while Tools.LogDataCounter is positive. The counter runs 1..1000
		/// and drops to 0 when it would pass 1000, which is about every 500 seconds at this tick
		/// rate.
		/// </summary>
		public bool AppTimer()
		{
			try
			{
				if (Tools.LogDataCounter > 0)
					Tools.SaveTextToLogFile("LogFile");

				appTimerCounter = appTimerCounter + 1;
				if (appTimerCounter > 1000) //1000*0.5 = 500 seconds
					appTimerCounter = 0;
			}
			catch (Exception ex)
			{
				Tools.PostError(ex);
			}
			return true;
		}


    }

	/// <summary>
	/// A carousel that holds only the login page; a "Login" message from any ContentPage scrolls it
	/// back to that page.
	/// </summary>
	public class LoginModalPage : CarouselPage
	{
		ContentPage login, create;

		public LoginModalPage(ILoginManager ilm)
		{
			login = new LoginPage(ilm);
			Children.Add(login);
			MessagingCenter.Subscribe<ContentPage>(this, "Login", (sender) =>
			{
				this.SelectedItem = login;
			});
			MessagingCenter.Subscribe<ContentPage>(this, "Create", (sender) =>
			{
				this.SelectedItem = create;
			});
		}
    }
}
