namespace FenteRio.DataAccess
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using System.Threading.Tasks;
	using Newtonsoft.Json.Linq;
	using FenteRio.Data.Enumerations;
	using FenteRio.Data.Models.AccessModel;
	using FenteRio.Data.Models.AuthenticationModel;
	using FenteRio.Data.Models.Base.AuthenticationModel;
	using FenteRio.Data.Models.Base.ClockModel;
	using FenteRio.Data.Models.Base.ProfileModel;
	using FenteRio.Data.Models.EmployeeModel;
	using FenteRio.Data.Models.GroupModel;
	using FenteRio.Data.Models.LockoutModel;
	using FenteRio.Data.Models.PayPolicyModel;
	using FenteRio.Data.Models.PunchModel;
	using FenteRio.Data.Models.SessionModel;
	using FenteRio.Data.Models.SettingModel;
	using FenteRio.Data.Models.Base.WebApiModel;
	using FenteRio.Data.Models.WebApiModel;
	using BaseFunctionKey = FenteRio.Data.Models.Base.FunctionKeyModel.FunctionKey;
	using Employee = FenteRio.Data.Models.EmployeeModel.Employee;

	/// <summary>
	/// Encrypts the text given as sender with the device keystore.
	/// </summary>
	public delegate byte[] KeystoreEncryptionHandler(object sender, EventArgs e);

	/// <summary>
	/// Decrypts the bytes given as sender with the device keystore.
	/// </summary>
	public delegate string KeystoreDecryptionHandler(object sender, EventArgs e);

	/// <summary>
	/// The clock's state: who is signed in, the device's registration and settings, and what the
	/// pages share while the app runs. PropertyChange is raised with the property's name as sender.
	/// </summary>
	public partial class DataContext
	{
		readonly object _clockLock = new object();
		string _dataSyncStatusChange = "";
		string _scanningCapturedData = "";

		public ProfileType CurrentProfileType { get; set; }
		public Registration Registration { get; set; } = new Registration();
		public Setting Settings { get; set; } = new Setting();
		public ClockProfile ClockProfile { get; set; } = new ClockProfile();
		public Profile Profile { get; set; } = new Profile();
		public Access Access { get; set; } = new Access();
		public Authentication Auth { get; set; } = new Authentication();
		/// <summary>
		/// The clock's own sign-in; the same session as Auth once the clock has signed in.
		/// </summary>
		public Authentication ClockAuth { get; set; } = new Authentication();
		/// <summary>
		/// The session token as calls to the server name it (empty while offline).
		/// </summary>
		public string AccessToken => Auth?.uAuthToken?.ToString() ?? "";
		public Provisioning Provisioning { get; set; } = new Provisioning();
		public HRConfig HRConfig { get; set; } = new HRConfig();
		public PayrollConfig PayrollConfig { get; set; } = new PayrollConfig();
		public HRAuth HRAuth { get; set; } = new HRAuth();
		public SystemSettings SystemSettings { get; set; } = new SystemSettings();
		public Session Session { get; set; } = new Session();
		/// <summary>
		/// The clock's function keys, and the employee's and user's self-service keys.
		/// </summary>
		public FunctionKeyList FunctionKeyList { get; set; } = new FunctionKeyList();
		public ObservableCollection<Group> Groups { get; set; } = new ObservableCollection<Group>();
		public ObservableCollection<Employee> EmployeeList { get; set; } = new ObservableCollection<Employee>();
		public List<GroupAccess> GroupAccessList { get; set; } = new List<GroupAccess>();
		public List<GroupEmployee> GroupEmployeeList { get; set; } = new List<GroupEmployee>();

		/// <summary>
		/// The password of the last sign-in, while the app runs.
		/// </summary>
		public string Password { get; set; }
		public bool LocationMode { get; set; }
		public string TimeZoneOffset { get; set; }
		public string NotificationToken { get; set; } = "";
		/// <summary>
		/// Seconds a call to the server may take.
		/// </summary>
		public double HttpClientTimeout => WebApi.TimeoutSeconds;
		/// <summary>
		/// True while the employee table is being downloaded.
		/// </summary>
		public bool GetEmployeeListWait { get; set; }
		/// <summary>
		/// True while the local tables are being filled.
		/// </summary>
		public bool isCreateOrRefreshDBs { get; set; }
		public bool lClockGroupSearchInProcessing { get; set; }
		public bool Active_Punch { get; set; }
		public bool Active_MultiEmpGrpx { get; set; }
		/// <summary>
		/// Latest app version the server offers (GetMobileVersion).
		/// </summary>
		public string MobileVersion { get; set; }

		public event EventHandler PropertyChange;
		public event KeystoreEncryptionHandler KeystoreEncryptionEvent;
		public event KeystoreDecryptionHandler KeystoreDecryptionEvent;

		/// <summary>
		/// The last progress text of a download or upload.
		/// </summary>
		public string DataSyncStatusChange
		{
			get { return _dataSyncStatusChange; }
			set
			{
				_dataSyncStatusChange = value;
				OnClockPropertyChange("DataSyncStatusChange");
			}
		}

		/// <summary>
		/// The last badge or barcode the scanner read.
		/// </summary>
		public string ScanningCapturedData
		{
			get { return _scanningCapturedData; }
			set
			{
				_scanningCapturedData = value;
				OnClockPropertyChange("ScanningCapturedData");
			}
		}

		/// <summary>
		/// Punches taken on this clock and not sent yet.
		/// </summary>
		public int PendingUploadPunchCount
		{
			get
			{
				try
				{
					lock (_clockLock)
					{
						return Database.Table<MobilePunch>().Count(p => !p.lUploaded);
					}
				}
				catch (Exception ex)
				{
					Tools.PostError(ex);
					return 0;
				}
			}
		}

		/// <summary>
		/// The writer of the log keeps the context, to tag its lines with the client and device.
		/// </summary>
		public static class Logger
		{
			public static DataContext Context { get; set; }
		}

		void OnClockPropertyChange(string pName)
		{
			try
			{
				PropertyChange?.Invoke(pName, EventArgs.Empty);
			}
			catch (Exception ex)
			{
				Tools.PostError(ex);
			}
		}

		/// <summary>
		/// The scanner read a badge or barcode: the open punch page picks it up through PropertyChange.
		/// </summary>
		public void OnScannerReceivedData(string pData)
		{
			ScanningCapturedData = pData ?? "";
		}

		public byte[] OnKeystoreEncryptionEvent(string pText, EventArgs e)
		{
			return KeystoreEncryptionEvent?.Invoke(pText, e);
		}

		public string OnKeystoreDecryptionEvent(byte[] pData, EventArgs e)
		{
			return KeystoreDecryptionEvent?.Invoke(pData, e);
		}

		/// <summary>
		/// A secret as it is kept on the device: encrypted by the keystore when the device has one
		/// ("k:" + Base64), otherwise as given.
		/// </summary>
		string ClockProtect(string pText)
		{
			if (string.IsNullOrEmpty(pText) || KeystoreEncryptionEvent == null)
			{
				return pText;
			}
			byte[] data = OnKeystoreEncryptionEvent(pText, EventArgs.Empty);
			return data == null ? pText : "k:" + Convert.ToBase64String(data);
		}

		string ClockUnprotect(string pStored)
		{
			if (string.IsNullOrEmpty(pStored) || !pStored.StartsWith("k:"))
			{
				return pStored;
			}
			return KeystoreDecryptionEvent == null ? null : OnKeystoreDecryptionEvent(Convert.FromBase64String(pStored.Substring(2)), EventArgs.Empty);
		}

		/// <summary>
		/// The clock's local tables.
		/// </summary>
		partial void CreateClockTables()
		{
			isCreateOrRefreshDBs = true;
			try
			{
				lock (_clockLock)
				{
					Database.CreateTable<Registration>();
					Database.CreateTable<Setting>();
					Database.CreateTable<ClockProfile>();
					Database.CreateTable<User>();
					Database.CreateTable<FenteRio.Data.Models.Base.ProfileModel.Employee>();
					Database.CreateTable<UserAccess>();
					Database.CreateTable<EmployeeAccess>();
					Database.CreateTable<BaseFunctionKey>();
					Database.CreateTable<Employee>();
					Database.CreateTable<Group>();
					Database.CreateTable<GroupValue>();
					Database.CreateTable<GroupLinkage>();
					Database.CreateTable<EmployeeGroup>();
					Database.CreateTable<GroupAccess>();
					Database.CreateTable<GroupEmployee>();
					Database.CreateTable<GlobalLockout>();
					Database.CreateTable<EmployeeLockout>();
					Database.CreateTable<LockoutSchedule>();
					Database.CreateTable<PayPolicy>();
					Database.CreateTable<ClockMessage>();
					Database.CreateTable<MobilePunch>();
				}
			}
			catch (Exception ex)
			{
				Tools.PostError(ex);
			}
			isCreateOrRefreshDBs = false;
		}

		List<T> ClockLocal<T>() where T : new()
		{
			lock (_clockLock)
			{
				return Database.Table<T>().ToList();
			}
		}

		/// <summary>
		/// Replaces all rows of a local table in one transaction.
		/// </summary>
		void ClockReplace<T>(IEnumerable<T> pRows)
		{
			lock (_clockLock)
			{
				Database.RunInTransaction(() =>
				{
					Database.DeleteAll<T>();
					Database.InsertAll(pRows.ToList());
				});
			}
		}

		/// <summary>
		/// Copies an object into another type with the same field names.
		/// </summary>
		static T ClockConvert<T>(object pValue)
		{
			return pValue == null ? default(T) : JToken.FromObject(pValue).ToObject<T>();
		}

		static ErrorCodes ClockErrorCode(string pName, ErrorCodes pDefault)
		{
			ErrorCodes code;
			return !string.IsNullOrEmpty(pName) && Enum.TryParse(pName, out code) ? code : pDefault;
		}

		/// <summary>
		/// Calls a server operation. An answer with "error" gives its code and text; a failed
		/// connection gives ConnectionError. The answer is null on error.
		/// </summary>
		async Task<WebApiResult> ClockCall(string pAction, object pBody)
		{
			try
			{
				JObject answer = await WebApi.Call(pAction, pBody);
				string error = (string)answer["error"];
				if (!string.IsNullOrEmpty(error))
				{
					return new WebApiResult { Code = ClockErrorCode(error, ErrorCodes.GetDataError), Message = (string)answer["message"] ?? error };
				}
				return new WebApiResult { Answer = answer };
			}
			catch (Exception ex)
			{
				Tools.PostError(ex);
				return new WebApiResult { Code = ErrorCodes.ConnectionError, Message = ex.Message };
			}
		}

		/// <summary>
		/// What every clock call to the server names: the client and this device.
		/// </summary>
		JObject ClockBody(object pMore = null)
		{
			var body = new JObject
			{
				["cClientID"] = Registration?.cClientID,
				["cDeviceID"] = Registration?.cDeviceID,
				["uAuthToken"] = ClockAuth?.uAuthToken?.ToString() ?? Auth?.uAuthToken?.ToString()
			};
			if (pMore != null)
			{
				body.Merge(JObject.FromObject(pMore));
			}
			return body;
		}
	}
}
