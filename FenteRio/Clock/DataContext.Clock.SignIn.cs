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
	using FenteRio.Data.Models.Base.ProfileModel;
	using FenteRio.Data.Models.SettingModel;
	using FenteRio.Data.Models.WebApiModel;
	using FenteRio.Data.Models.Base.WebApiModel;
	using BaseFunctionKey = FenteRio.Data.Models.Base.FunctionKeyModel.FunctionKey;
	using ProfileEmployee = FenteRio.Data.Models.Base.ProfileModel.Employee;

	/// <summary>
	/// Registration of the device, its settings, and signing in and out of the server.
	/// </summary>
	public partial class DataContext
	{
		/// <summary>
		/// Loads the device's registration from the local database (empty when not registered).
		/// It always answers after its caller has gone on: the app's first page calls it while the
		/// app is still being made, and a page it opens at once would be replaced by the app's own.
		/// </summary>
		public async Task InitRegistrationContext()
		{
			try
			{
				await Task.Yield();
				Registration = await Task.Run(() => ClockLocal<Registration>().FirstOrDefault()) ?? new Registration();
			}
			catch (Exception ex)
			{
				Tools.PostError(ex);
				Registration = new Registration();
			}
		}

		/// <summary>
		/// Loads the device's settings from the local database.
		/// </summary>
		public async Task InitSettingsContext()
		{
			try
			{
				Settings = await Task.Run(() => ClockLocal<Setting>().FirstOrDefault()) ?? new Setting();
			}
			catch (Exception ex)
			{
				Tools.PostError(ex);
				Settings = new Setting();
			}
		}

		/// <summary>
		/// Loads what the last sign-in and download left in the local database: the clock profile,
		/// the signed-in profile and access, function keys, groups and employees.
		/// </summary>
		public async Task InitializingDataContext()
		{
			isCreateOrRefreshDBs = true;
			try
			{
				ClockProfile = ClockLocal<ClockProfile>().FirstOrDefault() ?? new ClockProfile();
				User user = ClockLocal<User>().FirstOrDefault();
				ProfileEmployee employee = ClockLocal<ProfileEmployee>().FirstOrDefault();
				// The device hooks its keystore up just after start; encrypted secrets wait for it (5 s at most).
				bool encrypted = new[] { ClockProfile.cPassword, user?.cPassword, employee?.cPassword }.Any(p => p != null && p.StartsWith("k:"));
				for (int i = 0; encrypted && KeystoreDecryptionEvent == null && i < 50; i++)
				{
					await Task.Delay(100);
				}
				ClockProfile.cPassword = ClockUnprotect(ClockProfile.cPassword);
				if (user != null)
				{
					user.cPassword = ClockUnprotect(user.cPassword);
				}
				if (employee != null)
				{
					employee.cPassword = ClockUnprotect(employee.cPassword);
				}
				Profile = new Profile { User = user, Employee = employee };
				Access = new Access { User = ClockLocal<UserAccess>().FirstOrDefault(), Employee = ClockLocal<EmployeeAccess>().FirstOrDefault() };
				ClockLoadLocalLists();
			}
			catch (Exception ex)
			{
				Tools.PostError(ex);
			}
			isCreateOrRefreshDBs = false;
		}

		/// <summary>
		/// Reads the function keys, groups and employees the pages keep in memory.
		/// </summary>
		void ClockLoadLocalLists()
		{
			List<BaseFunctionKey> keys = ClockLocal<BaseFunctionKey>();
			FunctionKeyList.Clock = new ObservableCollection<BaseFunctionKey>(keys.Where(k => k.cProfile == "C").OrderBy(k => k.cOrder));
			FunctionKeyList.Employee = new ObservableCollection<BaseFunctionKey>(keys.Where(k => k.cProfile == "E").OrderBy(k => k.cOrder));
			FunctionKeyList.User = new ObservableCollection<BaseFunctionKey>(keys.Where(k => k.cProfile == "U").OrderBy(k => k.cOrder));
			Auth.MobileFunctionKey = FunctionKeyList;
			Groups = new ObservableCollection<FenteRio.Data.Models.GroupModel.Group>(ClockLocal<FenteRio.Data.Models.GroupModel.Group>().OrderBy(g => g.iGroupNumber));
			EmployeeList = new ObservableCollection<FenteRio.Data.Models.EmployeeModel.Employee>(ClockLocal<FenteRio.Data.Models.EmployeeModel.Employee>());
			GroupAccessList = ClockLocal<FenteRio.Data.Models.GroupModel.GroupAccess>();
			GroupEmployeeList = ClockLocal<FenteRio.Data.Models.GroupModel.GroupEmployee>();
		}

		/// <summary>
		/// The ways the server can reach the person registering this device (masked e-mail, phone).
		/// </summary>
		public async Task<DataResponseList<RegistrationTemplate>> GetRegistrationTemplates(string pClientID, string pUserID)
		{
			var response = new DataResponseList<RegistrationTemplate>();
			var (answer, code, message) = await ClockCall("registrationTemplates", new { cClientID = pClientID, cUserID = pUserID });
			response._errorCode = code;
			response._errorDescription = message;
			if (answer != null)
			{
				response.DataList = answer["templates"].ToObject<ObservableCollection<RegistrationTemplate>>();
			}
			return response;
		}

		/// <summary>
		/// Asks the server to send the registration code to the template picked (its index), once the
		/// hidden part of the address or the last 4 digits of the phone entered match. Data is where it went.
		/// </summary>
		public async Task<DataResponse<string>> SendRegistrationCode(string pClientID, string pUserID, int pTemplateIndex, string pEntered)
		{
			var response = new DataResponse<string>();
			var (answer, code, message) = await ClockCall("registrationSendCode", new { cClientID = pClientID, cUserID = pUserID, nTemplate = pTemplateIndex, cEntered = pEntered });
			response._errorCode = code;
			response._errorDescription = message;
			response.Data = (string)answer?["cSentTo"];
			return response;
		}

		/// <summary>
		/// Registers this device with the code the server sent, and keeps the registration locally.
		/// </summary>
		public async Task<DataResponse<Registration>> RegisterDevice(string pClientID, string pUserID, string pCode)
		{
			var response = new DataResponse<Registration>();
			var (answer, code, message) = await ClockCall("registrationVerify", new { cClientID = pClientID, cUserID = pUserID, cCode = pCode, cAppVersion = AppVersion, cDeviceType = DeviceType.ToString() });
			response._errorCode = code;
			response._errorDescription = message;
			if (answer == null)
			{
				return response;
			}
			try
			{
				Registration registration = answer["registration"].ToObject<Registration>();
				registration.iSeq = 1;
				registration.cAppVersion = string.IsNullOrEmpty(AppVersion) ? "1" : AppVersion;
				registration.dRegistered = DateTime.Now;
				lock (_clockLock)
				{
					Database.InsertOrReplace(registration);
				}
				Registration = registration;
				response.Data = registration;
			}
			catch (Exception ex)
			{
				Tools.PostError(ex);
				response._errorCode = ErrorCodes.PostLocalDataError;
				response._errorDescription = ex.Message;
			}
			return response;
		}

		/// <summary>
		/// Stores the device's settings.
		/// </summary>
		public async Task<DataResponse<Setting>> SaveMobileSettings(Setting pSetting)
		{
			var response = new DataResponse<Setting>();
			try
			{
				pSetting.iSeq = 1;
				lock (_clockLock)
				{
					Database.InsertOrReplace(pSetting);
				}
				Settings = pSetting;
				response.Data = pSetting;
			}
			catch (Exception ex)
			{
				Tools.PostError(ex);
				response._errorCode = ErrorCodes.PostLocalDataError;
				response._errorDescription = ex.Message;
			}
			return response;
		}

		/// <summary>
		/// Stores the signed-in user or employee (its password and passcode) locally.
		/// </summary>
		public async Task UpdateProfileInLocal()
		{
			try
			{
				ClockStoreProfile();
			}
			catch (Exception ex)
			{
				Tools.PostError(ex);
			}
		}

		void ClockStoreProfile()
		{
			lock (_clockLock)
			{
				Database.RunInTransaction(() =>
				{
					Database.DeleteAll<User>();
					Database.DeleteAll<ProfileEmployee>();
					if (Profile?.User != null)
					{
						User user = ClockConvert<User>(Profile.User);
						user.cPassword = ClockProtect(user.cPassword);
						Database.Insert(user);
					}
					if (Profile?.Employee != null)
					{
						ProfileEmployee employee = ClockConvert<ProfileEmployee>(Profile.Employee);
						employee.cPassword = ClockProtect(employee.cPassword);
						Database.Insert(employee);
					}
					});
				}
		}

		/// <summary>
		/// The password of the registered user as the device keeps it. At a start with the passcode
		/// (no sign-in yet) the stored profile is loaded first, as the passcode check reads it next.
		/// </summary>
		public async Task<string> GetStoredPassword()
		{
			try
			{
				if (Profile?.User == null && Profile?.Employee == null)
				{
					await InitializingDataContext();
				}
				string password = Registration?.lIsUser == true ? Profile?.User?.cPassword : Profile?.Employee?.cPassword;
				if (string.IsNullOrEmpty(password))
				{
					password = ClockLocal<ClockProfile>().Select(c => ClockUnprotect(c.cPassword)).FirstOrDefault();
				}
				return password ?? "";
			}
			catch (Exception ex)
			{
				Tools.PostError(ex);
				return "";
			}
		}

		/// <summary>
		/// Signs the clock in. Online the server checks the user and password and answers with the
		/// session, profile, access, clock profile and function keys, which are kept locally with the
		/// clock credentials; offline the password is checked against the one stored at the last
		/// sign-in. A wrong password gives WebApiInvalidPin, a device the server no longer knows
		/// WebApiInvlaidAPIKey.
		/// </summary>
		public async Task<DataResponse<T>> GetClockAuthentication<T>(string pUserID, string pPassword, bool pOnline, string pNotificationToken)
		{
			return await ClockSignIn<T>(pUserID, pPassword, pOnline, pNotificationToken, "clock", new { cMode = "clock" });
		}

		/// <summary>
		/// Signs in from the phone app; an SSO token, when given, replaces the password. The server
		/// keeps the tenant, app and device kind with the session.
		/// </summary>
		public async Task<DataResponse<T>> GetMobileAuthentication<T>(string pUserID, string pPassword, bool pOnline, string pNotificationToken, string pSsoToken, string pSsoProvider, string pTenant, AppType pAppType, DeviceOSType pDeviceOSType)
		{
			var about = new { cMode = "mobile", cSsoProvider = pSsoProvider, cTenant = pTenant, cAppType = pAppType.ToString(), cDeviceOS = pDeviceOSType.ToString() };
			return await ClockSignIn<T>(pUserID, string.IsNullOrEmpty(pSsoToken) ? pPassword : pSsoToken, pOnline, pNotificationToken, "mobile", about);
		}

		async Task<DataResponse<T>> ClockSignIn<T>(string pUserID, string pPassword, bool pOnline, string pNotificationToken, string pMode, object pAbout)
		{
			var response = new DataResponse<T>();
			if (!pOnline)
			{
				return await ClockSignInOffline<T>(pUserID, pPassword);
			}
			DataSyncStatusChange = "Authenticating...";
			JObject body = ClockBody(new { cUserID = pUserID, cPassword = pPassword, cToken = pNotificationToken });
			body.Merge(JObject.FromObject(pAbout));
			var (answer, code, message) = await ClockCall("clockSignIn", body);
			response._errorCode = code == ErrorCodes.OK ? ErrorCodes.WebApiSuccess : code;
			response._errorDescription = message;
			if (answer == null)
			{
				DataSyncStatusChange = "Authentication failed: " + message;
				// Without the server, the clock still signs in with what it keeps.
				return code == ErrorCodes.ConnectionError ? await ClockSignInOffline<T>(pUserID, pPassword) : response;
			}
			try
			{
				ClockAuthentication auth = answer["auth"].ToObject<ClockAuthentication>();
				ClockApplySignIn(auth, pUserID, pPassword, pMode);
				NotificationToken = pNotificationToken ?? "";
				response.Data = ClockConvert<T>(auth);
				DataSyncStatusChange = "Authentication succeeded";
			}
			catch (Exception ex)
			{
				Tools.PostError(ex);
				response._errorCode = ErrorCodes.GetLocalDataError;
				response._errorDescription = ex.Message;
			}
			return response;
		}

		/// <summary>
		/// Takes the server's answer into the context and the local database.
		/// </summary>
		void ClockApplySignIn(ClockAuthentication pAuth, string pUserID, string pPassword, string pMode)
		{
			// The passcode set on this device stays with the person it was set for.
			User lastUser = Profile?.User ?? ClockLocal<User>().FirstOrDefault();
			ProfileEmployee lastEmployee = Profile?.Employee ?? ClockLocal<ProfileEmployee>().FirstOrDefault();
			string userPin = lastUser != null && lastUser.iSeq == pAuth.Profile?.User?.iSeq ? lastUser.cLocalPassPin : null;
			string employeePin = lastEmployee != null && lastEmployee.iSeq == pAuth.Profile?.Employee?.iSeq ? lastEmployee.cLocalPassPin : null;
			Profile = pAuth.Profile ?? new Profile();
			if (Profile.User != null)
			{
				Profile.User.cPassword = pPassword;
				Profile.User.cLocalPassPin = userPin;
			}
			if (Profile.Employee != null)
			{
				Profile.Employee.cPassword = pPassword;
				Profile.Employee.cLocalPassPin = employeePin;
			}
			Access = pAuth.Access ?? new Access();
			Provisioning = pAuth.Provisioning ?? new Provisioning();
			HRConfig = pAuth.HRConfig ?? new HRConfig();
			PayrollConfig = pAuth.PayrollConfig ?? new PayrollConfig();
			HRAuth = pAuth.HRAuth ?? new HRAuth();
			SystemSettings = pAuth.SystemSettings ?? new SystemSettings();
			Password = pPassword;
			if (pMode == "mobile")
			{
				// The phone works as the person signed in; the clock keeps the profile type the app set.
				CurrentProfileType = pAuth.lIsUser ? ProfileType.User : ProfileType.Employee;
			}
			if (Registration != null && Registration.cAppVersion != null)
			{
				Registration.lIsUser = pAuth.lIsUser;
				lock (_clockLock)
				{
					Database.InsertOrReplace(Registration);
				}
			}
			if (pAuth.ClockProfile != null)
			{
				ClockProfile = pAuth.ClockProfile;
			}
			ClockProfile.cUserName = pUserID;
			ClockProfile.cPassword = pPassword;
			ClockSaveClockProfile();
			FunctionKeyList keys = pAuth.MobileFunctionKey ?? new FunctionKeyList();
			foreach (BaseFunctionKey key in keys.Clock) key.cProfile = "C";
			foreach (BaseFunctionKey key in keys.Employee) key.cProfile = "E";
			foreach (BaseFunctionKey key in keys.User) key.cProfile = "U";
			ClockReplace(keys.Clock.Concat(keys.Employee).Concat(keys.User).Select(k => { k.iRowID = 0; return k; }));
			ClockReplace(Access.User == null ? new UserAccess[0] : new[] { Access.User });
			ClockReplace(Access.Employee == null ? new EmployeeAccess[0] : new[] { Access.Employee });
			ClockStoreProfile();
			ClockLoadLocalLists();
			Auth = new Authentication { uAuthToken = pAuth.uAuthToken, dExpires = pAuth.dExpires, MobileFunctionKey = FunctionKeyList };
			ClockAuth = Auth;
		}

		void ClockSaveClockProfile()
		{
			ClockProfile stored = ClockConvert<ClockProfile>(ClockProfile);
			stored.cPassword = ClockProtect(stored.cPassword);
			lock (_clockLock)
			{
				Database.RunInTransaction(() =>
				{
					Database.DeleteAll<ClockProfile>();
					Database.Insert(stored);
				});
			}
		}

		/// <summary>
		/// Offline sign-in: the user must be the one who signed in last, with the same password.
		/// The session has no token, so the pages work offline.
		/// </summary>
		async Task<DataResponse<T>> ClockSignInOffline<T>(string pUserID, string pPassword)
		{
			var response = new DataResponse<T>();
			try
			{
				await InitializingDataContext();
				string stored = await GetStoredPassword();
				bool sameUser = string.Equals(ClockProfile.cUserName ?? Registration?.cRegisterUserID, pUserID, StringComparison.OrdinalIgnoreCase);
				if (string.IsNullOrEmpty(stored) || !sameUser)
				{
					response._errorCode = ErrorCodes.ConnectionError;
					response._errorDescription = "No connection to the server.";
					return response;
				}
				if (stored != pPassword)
				{
					response._errorCode = ErrorCodes.WebApiInvalidPin;
					response._errorDescription = "Incorrect password.";
					return response;
				}
				Password = pPassword;
				Auth = new Authentication { MobileFunctionKey = FunctionKeyList };
				ClockAuth = Auth;
				response._errorCode = ErrorCodes.WebApiSuccess;
				response.Data = ClockConvert<T>(new ClockAuthentication { lIsUser = Registration?.lIsUser == true, Profile = Profile, Access = Access, ClockProfile = ClockProfile, MobileFunctionKey = FunctionKeyList });
			}
			catch (Exception ex)
			{
				Tools.PostError(ex);
				response._errorCode = ErrorCodes.GetLocalDataError;
				response._errorDescription = ex.Message;
			}
			return response;
		}

		/// <summary>
		/// Unregisters this device: the server checks the registered user's password, then the
		/// device forgets its registration, settings, sign-in and downloaded tables. Pending punches
		/// are sent first. Wrong password: INVALID_PASSWORD; device unknown: INVALID_AUTHORIZATION.
		/// </summary>
		public async Task<DataResponse<string>> UnRegisterDevice(string pPassword)
		{
			var response = new DataResponse<string>();
			if (PendingUploadPunchCount > 0)
			{
				await PostOfflinePunches();
			}
			var (answer, code, message) = await ClockCall("unregister", ClockBody(new { cUserID = Registration?.cRegisterUserID, cPassword = pPassword }));
			response._errorCode = code;
			response._errorDescription = message;
			if (answer == null)
			{
				return response;
			}
			try
			{
				lock (_clockLock)
				{
					Database.RunInTransaction(() =>
					{
						Database.DeleteAll<Registration>();
						Database.DeleteAll<Setting>();
						Database.DeleteAll<ClockProfile>();
						Database.DeleteAll<User>();
						Database.DeleteAll<ProfileEmployee>();
						Database.DeleteAll<UserAccess>();
						Database.DeleteAll<EmployeeAccess>();
						Database.DeleteAll<BaseFunctionKey>();
					});
				}
				ClockClearDownloads();
				Registration = new Registration();
				Settings = new Setting();
				ClockProfile = new ClockProfile();
				Profile = new Profile();
				Access = new Access();
				Auth = new Authentication();
				ClockAuth = Auth;
				Password = null;
				response.Data = (string)answer["cDeviceID"];
			}
			catch (Exception ex)
			{
				Tools.PostError(ex);
				response._errorCode = ErrorCodes.PostLocalDataError;
				response._errorDescription = ex.Message;
			}
			return response;
		}
	}
}
