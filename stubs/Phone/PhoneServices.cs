// Stand-ins for the Android device's services that the app fetches from DependencyService. Each does
// the device's job on this machine: files live in the phone's data folder, sounds and vibration print
// a line. The device model is this stand-in's own, not a CipherLab one, so the device check holds.
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using FenteRio.DataAccess;
using SQLite;
using Xamarin.Forms;

namespace Stubs.Phone
{
	public class PhoneDevice : CommonUI.Interface.IDeviceScreenSize, CommonUI.Interface.IAppType, CommonUI.Interface.ISaveAndLoad,
		CommonUI.Interface.IPhoneSecurity, CommonUI.Interface.ILocalize, TalvaFen.Interface.ILocalize, CommonUI.Interface.IKeyboardInteractions,
		CommonUI.Interface.IFileAccess, ISQLite, INetworkConnection, ICryptography, TalvaFen.Interface.IPlayAudio, TalvaFen.Interface.IVibration,
		TalvaFen.Interface.IDeviceInfo, TalvaFen.Interface.ITouchID, TalvaFen.Interface.ISerialNumGen, TalvaFen.Interface.IAppUpdate,
		FenteRio.Data.Interfaces.IDeviceLocation
	{
		public const string DeviceModel = "TalvaFen Stand-in Phone";

		public static string DataFolder
		{
			get
			{
				string folder = Environment.GetEnvironmentVariable("TALVAFEN_PHONE_DATA");
				if (string.IsNullOrEmpty(folder))
					folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "talvafen-phone");
				Directory.CreateDirectory(folder);
				return folder;
			}
		}

		public TextWriter Out { get; set; } = Console.Out;

		// Screen: 360 x 640 dp, a 5-inch phone.
		public int GetScreenHeight() => 640;
		public int GetScreenWidth() => 360;
		public int GetScreenHeightwithInches() => 4;
		public int GetScreenWidthwithInches() => 2;
		public double GetScreenSize() => 5.0;

		public FenteRio.Data.Enumerations.AppType GetAppType() => FenteRio.Data.Enumerations.AppType.Droid;
		public string GetApplicationFolder() => DataFolder;

		public async Task SaveTextAsync(string filename, string text) => File.WriteAllText(Path.Combine(DataFolder, filename), text);
		public async Task<string> LoadTextAsync(string filename) => File.ReadAllText(Path.Combine(DataFolder, filename));
		public bool FileExists(string filename) => File.Exists(Path.Combine(DataFolder, filename));
		public string GetFilePath(string fileName) => Path.Combine(DataFolder, fileName);
		public bool FileExist(string Filename) => FileExists(Filename);

		public bool IsPhoneHacked() => false;

		public CultureInfo GetCurrentCultureInfo() => CultureInfo.CurrentUICulture;
		public void SetCurrentCultureInfo() => PortableResources.Resources.AppResources.Culture = CultureInfo.CurrentUICulture;
		public string GetCurrent() => CultureInfo.CurrentUICulture.Name;
		public void SetLocale() => CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.CurrentUICulture;

		public void HideKeyboard() { }

		SQLiteConnection _connection;

		/// <summary>
		/// The app's SQLite database, a file in the phone's data folder.
		/// </summary>
		public SQLiteConnection GetConnection() => _connection ?? (_connection = new SQLiteConnection(Path.Combine(DataFolder, "TalvaFen.db3")));

		public bool IsConnected { get; private set; }
		bool _wasConnected;
		bool _changed;

		/// <summary>
		/// Online unless the setting TALVAFEN_OFFLINE is 1 (the phone's airplane mode).
		/// </summary>
		public void CheckNetworkConnection()
		{
			bool now = Environment.GetEnvironmentVariable("TALVAFEN_OFFLINE") != "1";
			_changed = now != _wasConnected;
			_wasConnected = IsConnected = now;
		}

		public bool IsNetworkChanged() => _changed;

		public void SuccessSound() => Out.WriteLine("[phone] sound: success");
		public void FailSound() => Out.WriteLine("[phone] sound: fail");
		public void Vibrate(int IDurationInMilliSecond) => Out.WriteLine("[phone] vibrate " + IDurationInMilliSecond + " ms");

		public string SerialNumber() => SerialNumGen();
		public string Model() => DeviceModel;
		public string Manufacturer() => "TalvaFen";

		/// <summary>
		/// The device's serial number: made once and kept in the data folder.
		/// </summary>
		public string SerialNumGen()
		{
			string file = Path.Combine(DataFolder, "serial.txt");
			if (!File.Exists(file))
				File.WriteAllText(file, "SP" + Guid.NewGuid().ToString("N").Substring(0, 10).ToUpperInvariant());
			return File.ReadAllText(file).Trim();
		}

		/// <summary>
		/// The GPS: the position in the setting TALVAFEN_GPS ("latitude,longitude"); without it, no fix.
		/// </summary>
		public async Task<string> GetLocationAsync()
		{
			string gps = Environment.GetEnvironmentVariable("TALVAFEN_GPS");
			return string.IsNullOrWhiteSpace(gps) ? null : gps.Trim();
		}

		public bool HasTouchDevice() => false;
		public async Task<bool> AuthenticateUser() => false;

		/// <summary>
		/// The device would fetch and install the app's update package; this one only says so.
		/// </summary>
		public void Update() => Out.WriteLine("[phone] app update: would install Setup_NT55M-Aligned.apk (NT55M_Update.apk); nothing is downloaded here");
		public void RemoveUpdateFile() { }
	}

	/// <summary>
	/// ITools: what the app asks the platform about location, time and the action bar. This device
	/// has no beacons or cell towers, so those members have nothing to do.
	/// </summary>
	public class PhoneTools : CommonUI.Interface.ITools
	{
		public void ChangeActionBarTitle(bool MainMenu) { }
		public bool GetLocationMode() => true;
		public string GetAutoTimeMode() => "1";
		public Tuple<string, string> GetLocalTimeZone() => Tuple.Create(TimeZoneInfo.Local.Id, TimeZoneInfo.Local.DisplayName);
		public string[] GetGifView(int Page) => new string[0];
		public void SetOrientation(int Type) { }
		public string[] GetCellTowerData() => new string[0];
		public void HideActionBarBack() { }
		public void SetGeofence(ObservableCollection<FenteRio.Data.Models.GroupModel.GroupValue> GroupList, double radius) { }
		public void BeaconNearByStatus() { }
		public void ChangeBeaconRegions(bool IsEmpty) { }
		public void RefreshBeaconNearByStatus(bool IsStop) { }
		public void SetBeaconScan(bool IsAutoPunchEnable, bool IsBeaconEmpTracking, bool IsGPSEmpTracking) { }
		public void ResetBeaconScan() { }
		public void StartRangingBeacons() { }
		public void SetAutoPostPunchInformation(string Field, string value) { }
		public int GetOfflinePunchCounter() => 0;
		public async Task<int> PostOfflinePunches() => (await TalvaFen.App.Context.PostOfflinePunches()).Data;
		public void UpdateBeaconsSetting(bool IsBeaconShuffled, string SN, string UUID, string MajorID, bool IsAutoPunchBeacon, string TransmissionPower, bool IsTransmissionPowerDifferent) { }
		public int AccessBeaconsStatus(bool IsSetDefault) => 0;
		public bool CheckMockedLocation() => false;
		public void RegionStateExit() { }
		public string GetBeaconResult(int Type) => "";
		public string GetCacheInformation(string Field) => "";
		public async Task ClearSSOCookie() { }
	}

	/// <summary>
	/// Pictures, calls and mail of CommonUI's screens: a picture is made from its bytes or its file; this
	/// device has no dialer or mail app, so a call or a mail prints a line.
	/// </summary>
	public class PhoneMedia : CommonUI.Interface.IImageProcess, CommonUI.Interface.IPhoneCall, CommonUI.Interface.IComposeEmail
	{
		public async Task<ImageSource> rotateBitmap(string ImagePath) => ImageSource.FromFile(ImagePath);
		public async Task<byte[]> BitmapTo64(string ImagePath) => File.ReadAllBytes(ImagePath);
		public ImageSource ConvertByteToImage(byte[] ByteSource) => ImageSource.FromStream(() => new MemoryStream(ByteSource));
		public void MakeCall(string PhoneNumber) => Console.WriteLine("[phone] call " + PhoneNumber);

		public void SendEmail(System.Collections.Generic.List<string> emailAddresses, System.Collections.Generic.List<string> ccs, string subject, string body, string htmlBody) =>
			Console.WriteLine("[phone] mail to " + string.Join(", ", emailAddresses) + (string.IsNullOrEmpty(subject) ? "" : ": " + subject));
	}

	/// <summary>
	/// The device's calendar: exported shifts are written as events, with their reminder, to schedules.ics
	/// in the phone's data folder.
	/// </summary>
	public class PhoneCalendar : CommonUI.Interface.IExportSchedule
	{
		public async Task ExportSchedules(System.Collections.Generic.List<CommonUI.Models.ScheduleExportItem> scheduleList, bool HasAlarm, int ReminderTime)
		{
			var ics = new System.Text.StringBuilder("BEGIN:VCALENDAR\r\nVERSION:2.0\r\nPRODID:-//TalvaFen//Stand-in Phone//EN\r\n");
			foreach (var s in scheduleList)
			{
				ics.Append("BEGIN:VEVENT\r\nUID:schedule-" + s.iScheduleSeq + "\r\nDTSTART:" + s.dStartTime.ToString("yyyyMMdd'T'HHmmss") + "\r\nDTEND:" + s.dEndTime.ToString("yyyyMMdd'T'HHmmss")
					+ "\r\nSUMMARY:" + s.cTitle + "\r\nDESCRIPTION:" + (s.cNotes ?? "") + "\r\n");
				if (HasAlarm)
					ics.Append("BEGIN:VALARM\r\nACTION:DISPLAY\r\nTRIGGER:-PT" + ReminderTime + "M\r\nEND:VALARM\r\n");
				ics.Append("END:VEVENT\r\n");
			}
			File.WriteAllText(Path.Combine(PhoneDevice.DataFolder, "schedules.ics"), ics.Append("END:VCALENDAR\r\n").ToString());
			Console.WriteLine("[phone] calendar: " + scheduleList.Count + " shifts exported");
		}
	}

	/// <summary>
	/// Ends the program after the delay, as the device's app exit does. A test sets OnExit to record it.
	/// </summary>
	public class PhoneClockApp : TalvaFen.Interface.IClockApp
	{
		public static Action<int> OnExit;

		public void Exit(int iDelayInSeconds)
		{
			Console.WriteLine("[phone] the app exits in " + iDelayInSeconds + " s");
			if (OnExit != null)
			{
				OnExit(iDelayInSeconds);
				return;
			}
			Task.Delay(TimeSpan.FromSeconds(iDelayInSeconds)).ContinueWith(_ => Environment.Exit(0));
		}
	}
}
