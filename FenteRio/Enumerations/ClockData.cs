namespace FenteRio.Data.Enumerations
{
	/// <summary>
	/// How an employee is keyed: at a function key or clock (nEmployeeKeyType, iEmployeeKeyType: by
	/// employee ID typed on the keypad, or by card), and how GetEmployeeListFromLocal keys and orders
	/// its list. The ID and card names the screens use share a value.
	/// </summary>
	public enum EmployeeKeyType
	{
		Numeric = 0,
		EmployeeID = Numeric,
		EmployeeId = Numeric,
		EmployeeNo = Numeric,

		MagneticStripe = 1,
		CARDNUMBER = MagneticStripe,

		Seq = 2,
		cEmployeeName = 3,
		/// <summary>As the employees were stored.</summary>
		AsOrigin = 4,
	}

	/// <summary>
	/// Which punches kept on the clock GetPunches gives: all, those not yet sent, or those sent.
	/// </summary>
	public enum PunchDataType
	{
		All = 0,
		Offline = 1,
		Sent = 2,
	}

	/// <summary>
	/// What the admin console downloads from the server into the clock's tables (DownloadFromServer).
	/// </summary>
	public enum DownloadData
	{
		All = 0,
		Profile = 1,
		FunctionKey = 2,
		Group = 3,
		GroupValue = 4,
		GLockout = 5,
		Lockout = 6,
		Employee = 7,
		PayPolicy = 8,
		Schedule = 9,
		EmployeeImage = 10,
	}

	/// <summary>
	/// What the admin console sends to the server (UploadToServer).
	/// </summary>
	public enum UploadData
	{
		Upload_Punches = 0,
	}

	/// <summary>
	/// The clock table the admin console shows. The numbers are the IDs of its picker items
	/// (AdminConsoleViewModel tests them as literals); each table's other spellings share them.
	/// </summary>
	public enum ViewTableName
	{
		PUNCH = 0,
		Punch = PUNCH,
		CLOCKPROFILE = 1,
		PROFILE = CLOCKPROFILE,
		Profile = CLOCKPROFILE,
		FUNCTIONKEY = 2,
		FunctionKey = FUNCTIONKEY,
		GROUP = 3,
		Groups = GROUP,
		GROUPVALUE = 4,
		GroupValue = GROUPVALUE,
		EMPLOYEES = 5,
		EMPLOYEE = EMPLOYEES,
		Employee = EMPLOYEES,
		GLOBALLOCKOUT = 6,
		GlobalLockout = GLOBALLOCKOUT,
		LOCKOUTSCHEDULE = 7,
		LockoutSchedule = LOCKOUTSCHEDULE,
		EMPLOYEELOCKOUT = 8,
		EmployeeLockout = EMPLOYEELOCKOUT,
		PAYPOLICY = 9,
		PayPolicy = PAYPOLICY,
	}

	/// <summary>
	/// How the user signs in again (Settings.nLoginMethod): 2 asks for the passcode at launch and
	/// on resume, anything else for the password.
	/// </summary>
	public enum LoginMethod
	{
		Password = 1,
		Passcode = 2,
		BiometricID = 3,
	}

	/// <summary>
	/// The sign-in method as the main menu tests it (Settings.nLoginMethod); PIN is the passcode.
	/// </summary>
	public enum LoginMethodType
	{
		PIN = (int)LoginMethod.Passcode,
	}
}
