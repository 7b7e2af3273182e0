// Stand-in for the Android head (MainActivity): boots the stand-in platform and device services,
// creates the app as OnCreate does, implements TalvaFen's ILoginManager and INotification as
// MainActivity does, and feeds the scanner, NFC card, back key and lifecycle from commands.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using FenteRio.DataAccess;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Stubs.Phone
{
	public class Phone : TalvaFen.Interface.ILoginManager, INotification
	{
		public PhonePlatform Platform { get; private set; }
		public PhoneScreen Screen { get; private set; }
		public PhoneDevice Device { get; private set; }
		public TalvaFen.App App => (TalvaFen.App)Application.Current;

		/// <summary>
		/// Sets up the platform and the device services; Start then creates the app.
		/// </summary>
		public static Phone Boot()
		{
			var phone = new Phone();
			phone.Platform = new PhonePlatform();
			phone.Platform.BecomeMainThread();
			Xamarin.Forms.Device.PlatformServices = phone.Platform;
			Xamarin.Forms.Device.Info = new PhoneDeviceInfo();
			Xamarin.Forms.Device.SetIdiom(TargetIdiom.Phone);
			DependencyService.Register<ISystemResourcesProvider, PhoneSystemResources>();
			phone.Device = new PhoneDevice();
			DependencyService.RegisterSingleton<CommonUI.Interface.IDeviceScreenSize>(phone.Device);
			DependencyService.RegisterSingleton<CommonUI.Interface.IAppType>(phone.Device);
			DependencyService.RegisterSingleton<CommonUI.Interface.ISaveAndLoad>(phone.Device);
			DependencyService.RegisterSingleton<CommonUI.Interface.IPhoneSecurity>(phone.Device);
			DependencyService.RegisterSingleton<CommonUI.Interface.ILocalize>(phone.Device);
			DependencyService.RegisterSingleton<TalvaFen.Interface.ILocalize>(phone.Device);
			DependencyService.RegisterSingleton<CommonUI.Interface.IKeyboardInteractions>(phone.Device);
			DependencyService.RegisterSingleton<CommonUI.Interface.IFileAccess>(phone.Device);
			DependencyService.RegisterSingleton<ISQLite>(phone.Device);
			DependencyService.RegisterSingleton<INetworkConnection>(phone.Device);
			DependencyService.RegisterSingleton<ICryptography>(phone.Device);
			DependencyService.RegisterSingleton<TalvaFen.Interface.IPlayAudio>(phone.Device);
			DependencyService.RegisterSingleton<TalvaFen.Interface.IVibration>(phone.Device);
			DependencyService.RegisterSingleton<TalvaFen.Interface.IDeviceInfo>(phone.Device);
			DependencyService.RegisterSingleton<TalvaFen.Interface.ITouchID>(phone.Device);
			DependencyService.RegisterSingleton<TalvaFen.Interface.ISerialNumGen>(phone.Device);
			DependencyService.RegisterSingleton<TalvaFen.Interface.IAppUpdate>(phone.Device);
			DependencyService.RegisterSingleton<FenteRio.Data.Interfaces.IDeviceLocation>(phone.Device);
			DependencyService.Register<CommonUI.Interface.ITools, PhoneTools>();
			DependencyService.Register<CommonUI.Interface.IExportSchedule, PhoneCalendar>();
			DependencyService.Register<CommonUI.Interface.IImageProcess, PhoneMedia>();
			DependencyService.Register<CommonUI.Interface.IPhoneCall, PhoneMedia>();
			DependencyService.Register<CommonUI.Interface.IComposeEmail, PhoneMedia>();
			DependencyService.Register<TalvaFen.Interface.IClockApp, PhoneClockApp>();
			DependencyService.RegisterSingleton<INotification>(phone);
			phone.Screen = new PhoneScreen(phone.Platform);
			return phone;
		}

		/// <summary>
		/// What MainActivity.OnCreate does: the Tools fields, the keystore handlers, then new App(this).
		/// </summary>
		public Phone Start()
		{
			Tools.ClockOSVersion = Environment.OSVersion.VersionString;
			Tools.ClockFileStoragePath = PhoneDevice.DataFolder;
			Tools.logFolderName = "TalvaFenLogFile";
			new TalvaFen.App(this);
			Application.Current.DescendantAdded += (sender, e) => HookFocus(e.Element);
			Application.Current.PropertyChanged += (sender, e) =>
			{
				if (e.PropertyName == "MainPage" && Application.Current.MainPage != null)
					HookFocus(Application.Current.MainPage);
			};
			TalvaFen.App.Context.KeystoreEncryptionEvent += (sender, e) => Encrypt(Convert.ToString(sender));
			TalvaFen.App.Context.KeystoreDecryptionEvent += (sender, e) => Decrypt((byte[])sender);
			Screen.Commands["back"] = _ => { App.Actionbarclick(); App.OnBackPressed(); };
			Screen.Commands["scan"] = data => { if (!TalvaFen.App.IsAdminConsoleActive) TalvaFen.App.Context.OnScannerReceivedData(data); };
			Screen.Commands["card"] = data => TalvaFen.App.MifareBlockData = data.Trim();
			Application.Current.SendStart();
			return this;
		}

		VisualElement _focused;

		void HookFocus(Element element)
		{
			if (element is VisualElement v)
			{
				((IVisualElementController)v).FocusChangeRequested -= OnFocusChangeRequested;
				((IVisualElementController)v).FocusChangeRequested += OnFocusChangeRequested;
			}
			foreach (Element child in ((IElementController)element).LogicalChildren)
				HookFocus(child);
		}

		/// <summary>
		/// Focus() and Unfocus() as the platform answers them: one element has the focus (an enabled,
		/// visible one), and the one before loses it.
		/// </summary>
		void OnFocusChangeRequested(object sender, VisualElement.FocusRequestArgs e)
		{
			var element = (VisualElement)sender;
			if (e.Focus && (!element.IsEnabled || !element.IsVisible))
				return;
			if (e.Focus && _focused != null && _focused != element && _focused.IsFocused)
				((IElementController)_focused).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
			_focused = e.Focus ? element : null;
			((IElementController)element).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, e.Focus);
			e.Result = true;
		}

		/// <summary>
		/// The key of the keystore: made once and kept in the data folder.
		/// </summary>
		static byte[] Key()
		{
			string file = Path.Combine(PhoneDevice.DataFolder, "keystore.bin");
			if (!File.Exists(file))
				File.WriteAllBytes(file, RandomNumberGenerator.GetBytes(32));
			return File.ReadAllBytes(file);
		}

		/// <summary>
		/// AES-GCM: the 12-byte IV, then the cipher text, then the 16-byte tag.
		/// </summary>
		public static byte[] Encrypt(string text)
		{
			byte[] plain = Encoding.UTF8.GetBytes(text ?? "");
			byte[] iv = RandomNumberGenerator.GetBytes(12), cipher = new byte[plain.Length], tag = new byte[16];
			using (var aes = new AesGcm(Key(), 16))
				aes.Encrypt(iv, plain, cipher, tag);
			byte[] all = new byte[12 + cipher.Length + 16];
			iv.CopyTo(all, 0);
			cipher.CopyTo(all, 12);
			tag.CopyTo(all, 12 + cipher.Length);
			return all;
		}

		public static string Decrypt(byte[] data)
		{
			byte[] plain = new byte[data.Length - 28];
			using (var aes = new AesGcm(Key(), 16))
				aes.Decrypt(data.AsSpan(0, 12), data.AsSpan(12, plain.Length), data.AsSpan(12 + plain.Length, 16), plain);
			return Encoding.UTF8.GetString(plain);
		}

		/// <summary>
		/// MainActivity's page switches swallow their exceptions; the stand-in prints them.
		/// </summary>
		static void Guard(Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("[phone] " + e);
			}
		}

		public void ShowRegisterPage() => Guard(() => App.SetRegisterPage(this));
		public void ShowLoginPage(bool pShowPasswordChangedMessage) => Guard(() => App.SetNewLoginPage(this, pShowPasswordChangedMessage));
		public void ShowPasscodePage() => Guard(() => App.SetPasscodePage(this));
		public void ShowMainPage() => Guard(() =>
		{
			TalvaFen.App.NotificationSupport = true;
			App.SetMainPage();
		});
		public void Logout() => Guard(() => App.SetLogoutPage(this));

		/// <summary>
		/// The push token kept in the phone's preferences ("PushDeviceToken"), as MainActivity reads it.
		/// </summary>
		public string GetDeviceNotificationToken()
		{
			string file = Path.Combine(PhoneDevice.DataFolder, "PushDeviceToken");
			return File.Exists(file) ? File.ReadAllText(file).Trim() : "defaultValue";
		}

		public void ClearNotificationBadge() { }

		public static void Main(string[] args)
		{
			Phone phone = Boot().Start();
			phone.Screen.Out.WriteLine(PhoneScreen.Help);
			phone.Screen.Run(Console.In);
		}
	}
}
