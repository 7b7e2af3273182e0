namespace FenteRio.Data.Enumerations
{
	/// <summary>
	/// The result code of every DataContext call (DataResponse._errorCode).
	/// The screens spell success many ways; all of those names have the one value 0, so any of
	/// them matches a successful answer. Every failure has a value of its own (BaseViewModel
	/// maps them to texts in one switch), except a few names that the screens use for the same
	/// failure, which share its value.
	/// </summary>
	public enum ErrorCodes
	{
		// SUCCESS
		OK = 0,
		Ok = OK,
		Success = OK,
		SUCCESS = OK,
		Successful = OK,
		Succesful = OK,
		Sucess = OK,
		Succeed = OK,
		AllOk = OK,
		NoError = OK,
		NoErrors = OK,
		ErrNone = OK,
		None = OK,
		Normal = OK,
		Nova_Normal = OK,
		Service_NoError = OK,
		Valid = OK,
		ValidationSuccessful = OK,
		WebApiSuccess = OK,
		UPLOAD_SUCCESS = OK,

		// GENERAL
		Default = 1,
		UnknownError = 2,
		Error = 3,
		SystemError = 4,

		// CONNECTION AND DATA TRANSFER
		ConnectionError = 10,
		/// <summary>The web API could not be reached or answered with an HTTP error.</summary>
		WebApiError = ConnectionError,
		GetDataError = 11,
		PostDataError = 12,
		GetLocalDataError = 13,
		PostLocalDataError = 14,

		// MISSING CONTEXT
		MissingProfile = 20,
		MissingAccess = 21,
		MissingUser = 22,
		MissingEmployee = 23,

		// AUTHENTICATION
		AuthenticationInvalidAuthorizationInfo = 30,
		INVALID_AUTHORIZATION = AuthenticationInvalidAuthorizationInfo,
		AuthenticationInvalidAuthorizationKey = 31,
		WebApiInvlaidAPIKey = AuthenticationInvalidAuthorizationKey,
		AuthenticationExpiredAuthorizationKey = 32,
		AuthenticationInvalidClientId = 33,
		AuthenticationInvalidAccessForIPAddress = 34,
		AuthenticationInvalidEmployee = 35,
		AuthenticationInvalidUser = 36,
		AuthenticationInvalidModuleAccess = 37,
		AuthenticationEwsAccessNotEnabled = 38,
		AuthenticationMobileAccessNotEnabled = 39,
		AuthenticationMobileAccessFailed = 40,
		AuthenticationUserLoginFailed = 41,
		AuthenticationEmployeeLoginFailed = 42,
		WebApiInvalidPin = AuthenticationEmployeeLoginFailed,
		IncorrectPassword = 43,
		INVALID_PASSWORD = IncorrectPassword,
		InvalidToken = 44,
		SsoNotEnabled = 45,

		// VALIDATION
		ValidationEmployeeAccessNotSet = 50,
		ValidationEmployeePolicyNotSet = 51,
		ValidationPunchNotAllowed = 52,
		ManualAuthorized = 53,

		// REGISTRATION
		RegistrationExpiredRegistrationToken = 60,
		RegistrationDeviceRegistrationExist = 61,
		InvalidParameterRegistration = 62,
		GetRegistrationEmpty = 63,
		RegisterUserError = 64,

		// PARAMETERS
		InvalidParameterDate = 70,
		InvalidParameterPunch = 71,
		InvalidParameterDateRange = 72,
		InvalidParameterRequest = 73,
		InvalidParameterRequestGroupNumber = 74,

		// DATA
		InvalidDataNoPunchFoundForEmployee = 80,
		InvalidDataNoTimesheetFoundForEmployee = 81,
		InvalidDataError = 82,
		InvalidDataPunchNoTimesheetLockoutPeriodConflict = 83,
		InvalidDataInvalidEmployeeForProcess = 84,

		// PUNCH
		PunchError = 90,
		PunchErrorMsg = 91,
		PunchInProgressError = 92,
		NoPunchesExists = 93,

		// NOTIFICATION AND MESSAGE
		NotificationError = 100,
		MessageError = 101,

		// SCHEDULE AND TIME OFF
		ScheduleDataRecordNotFound = 110,
		ScheduleUnableToApprove = 111,
		ScheduleContactNotFound = 112,
		ScheduleOverlapError = 113,
		ScheduleDuplicateError = 114,
		ConflictTimeOff = 115,
		C_TimeOffRequestClosed = 116,
		ChildBirthDatePassed = 117,
	}
}
