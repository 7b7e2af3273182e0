namespace FenteRio.Data.Enumerations
{
	/// <summary>
	/// What a function key does (FunctionKey.nCode), by the numbers the menus also use as literals:
	/// 51-54 punches, 58 request time off, 63 accruals, 64 points, 65 schedules, 68 time-off
	/// requests, 70 timesheet, 71 in/out punch, 73 manage timesheets, 74 clock-out exception,
	/// 76 manage time off, 77 expense, 78 the employee's time profile, 79 daily approval, 80 FMLA.
	/// Names the screens use for the same key share its number. BeaconPunch and Dashboard are keys
	/// the app adds itself (negative, never stored).
	/// </summary>
	public enum FunctionKeyCode
	{
		TimeClock = 51,
		TimeEntry = 52,
		TimeClockWithPhotoCapture = 53,

		RequestTimeOff = 58,
		TimeOff = RequestTimeOff,

		ViewAccrual = 63,
		AccrualSummary = ViewAccrual,

		ViewPoint = 64,
		ViewPoints = ViewPoint,

		ViewSchedules = 65,
		Schedule = ViewSchedules,

		ViewTimeOffRequest = 68,
		TimeOffMobile = ViewTimeOffRequest,

		TimeSheet = 70,
		Timesheet = TimeSheet,
		Employee_Timesheet = TimeSheet,

		/// <summary>The in/out punch; its timesheet view (Attendance) shows the employee's own timesheet.</summary>
		MobilePunch = 71,
		ClockInOut = MobilePunch,
		My_Timesheet = MobilePunch,

		ManageTimesheets = 73,
		Approve_Timesheet = ManageTimesheets,

		ManageTimeOffRequest = 76,

		Expense = 77,
		ExpenseMenuLinkMobileCode = Expense,

		MyInfo = 78,

		TimesheetDailyPunchApproval = 79,

		Fmla = 80,

		WorkOrderTracking = 81,
		CompanyInfo = 82,
		WorkSummary = 83,
		MyLobby = 84,
		TeamPoint = 85,

		Dashboard = -888,
		BeaconPunch = -889,
	}

	/// <summary>
	/// The punch keys of the employee's home page: 52 in, 53 out, 54 break in, and 51, the in/out
	/// key that stands in for either.
	/// </summary>
	public enum EmployeeFuncKeyCode
	{
		BreakOut = 51,
		ClockIn = 52,
		ClockOut = 53,
		BreakIn = 54,
		RequestTimeOff = 58,
	}

	/// <summary>
	/// Template types of a function key (FunctionKey.nTemplateType) that limit editing.
	/// </summary>
	public enum TemplateType
	{
		Timekeeper = 4,
		/// <summary>Read-only key: timesheets opened with it can't be edited.</summary>
		ONLINEREADONLY = 5,
	}

	/// <summary>
	/// Template types of a function key of the employee profile.
	/// </summary>
	public enum FunctionKeyProfileTemplateType
	{
		/// <summary>The key also works offline.</summary>
		OfflineEnabled = 0,
	}

	/// <summary>
	/// Template types of a punch function key, as the int FunctionKey.nTemplateType holds
	/// (PunchPanelViewModel compares the int with them directly).
	/// </summary>
	public static class FunctionKeyTemplateType
	{
		/// <summary>A plain punch, which also works offline.</summary>
		public const int Punch = 0;
	}
}

namespace FenteRio.Data.Enumerations.FunctionKey
{
	/// <summary>
	/// The HR pages the main menu opens besides its function keys (MenuItem.HCMPageEnum; 0 means
	/// the item is a function key).
	/// </summary>
	public enum HCMPageEnum
	{
		PersonalInformation = 1,
		EmergencyContactsList = 2,
		FamilyMembers = 3,
		TimeOffList = 4,
		BenefitsSummary = 5,
		PayChecks = 6,
		PayInformation = 7,
		W2List = 8,
		DirectDeposit = 9,
		TaxSettings = 10,
		EmployeeDirectory = 11,
		Survey = 12,
		Courses = 13,
		TMS = 14,
	}
}
