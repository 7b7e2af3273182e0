namespace FenteRio.Data.Enumerations
{
	/// <summary>
	/// Who the app is working for (DataContext.CurrentProfileType).
	/// The screens name one role several ways: the employee's own view (Employee), the
	/// manager's view of the team, read from Profile.User and Access.User (User), and the time
	/// clock working on its local data (Clock; TalvaFen sets NOVALocal at start). Those names share
	/// the value of their role.
	/// </summary>
	public enum ProfileType
	{
		/// <summary>No particular profile: GetTimesheetFields gives the supervisor's fields.</summary>
		DEFAULT = 0,

		Employee = 1,
		EMPLOYEE = Employee,
		employee = Employee,

		User = 2,
		Manager = User,
		MANAGER = User,
		Supervisor = User,
		Administrator = User,
		Admin = User,
		MyTeam = User,

		Clock = 3,
		NOVALocal = Clock,
		Kiosk = Clock,
		KIOSK = Clock,
		Punch = Clock,

		/// <summary>The company pages (directory) opened without a personal profile.</summary>
		Company = 4,

		/// <summary>The web time clock; CommonUI.App.IsClock is set for it only.</summary>
		TIME_WEB = 5,

		Ac_Times = 6,
	}

	/// <summary>
	/// Whose messages and notifications are meant: the employee's or the user's (manager's).
	/// </summary>
	public enum UserType
	{
		Employee = 1,
		User = 2,
	}
}
