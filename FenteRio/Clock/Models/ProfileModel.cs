namespace FenteRio.Data.Models.Base.ProfileModel
{
	using System;
	using SQLite;

	/// <summary>
	/// The clock's own set-up, downloaded from the server at sign-in and kept in the local database.
	/// The clock credentials (cUserName, cPassword) are stored here after a successful sign-in, so
	/// the next start signs in by itself.
	/// </summary>
	[Table("ClockProfile")]
	public partial class ClockProfile
	{
		[PrimaryKey]
		public int iSeq { get; set; }
		public int iSiteID { get; set; }
		public int iClockID { get; set; }
		public string cClockDescription { get; set; }
		public int iDeviceSetupSeq { get; set; }
		public string cDeviceID { get; set; }
		public string cDeviceDescription { get; set; }
		public string cDeviceType { get; set; }
		public string cClientID { get; set; }
		public string cUserName { get; set; }
		public string cPassword { get; set; }
		public string cAuthenticationID { get; set; }
		public string cIPAddress { get; set; }
		public DateTime? tAuthenticationExprired { get; set; }
		public string cClockPrompt { get; set; }
		public int iLanguage { get; set; }
		public int iEmployeeKeyType { get; set; }
		public bool lValidGroups { get; set; }
		public bool lDaylightSave { get; set; }
		public bool lDaylighSavingPast { get; set; }
		public int iDateFormat { get; set; }
		public int iHourFormat { get; set; }
		public int iEmpIDSize { get; set; }
		public bool lAtestTimesheet { get; set; }
		public int iCardSize { get; set; }
		public int iPunchElapsedTimeout { get; set; }
		/// <summary>
		/// Seconds a page waits for the next key before it closes by itself.
		/// </summary>
		public int iKeyPressTimeout { get; set; }
		public int iMessageDisplayTimeout { get; set; }
		public bool lLockout { get; set; }
		public bool lEmployeeScheduleLockout { get; set; }
		public bool lEmployeePunchLockout { get; set; }
		public bool lEmployeeMultClockLockout { get; set; }
		public string cScheduleLockoutMessage { get; set; }
		public string cAdminPassword { get; set; }
		/// <summary>
		/// True: punches are pushed every iPushTimeInterval minutes or once iMaxPunchCountForPush wait.
		/// </summary>
		public bool lPushType { get; set; }
		public int iPushTimeInterval { get; set; }
		public int iMaxPunchCountForPush { get; set; }
		public bool lSyncType { get; set; }
		/// <summary>
		/// Minutes between two full downloads.
		/// </summary>
		public int iSyncTimeInterval { get; set; }
		public string cModel { get; set; }
		public bool lScheduleDataSync { get; set; }
		public int iScheduleTimeInterval { get; set; }
		public int iLastOutPunchSyncInterval { get; set; }
		public bool lPrivateMessage { get; set; }
		public bool lBreakMealPrimiumWaive { get; set; }
		public int nKeepMaxUploadedPunchCount { get; set; }
		public bool lEmployeeLockoutValidate { get; set; }
		public bool lGPSLocationTracking { get; set; }
		public bool lLocationLockout { get; set; }
		public bool lAutoGrpXOnLocation { get; set; }
		public bool lLocationDataForPunch { get; set; }
		public bool lValidateGroup { get; set; }
		public bool lValidateGroupByAccessLevel { get; set; }
		public bool lValidateGroupByEmployee { get; set; }
		public bool lSupportGroupLinkage { get; set; }
		public int nEnabledGroupLinkageType { get; set; }
		/// <summary>
		/// Group rows (1..20) the group transfer shows, comma separated, e.g. "1,2,3".
		/// </summary>
		public string cTransferGroups { get; set; }
		public bool lQuantityGood { get; set; }
		public bool lQuantityScrap { get; set; }
		public bool lReasonCode { get; set; }
		/// <summary>
		/// App Center key, Base64 of the bytes the device keystore encrypted.
		/// </summary>
		public string AppCenterKeyNT55M { get; set; }
	}

	/// <summary>
	/// Who is signed in: a user (supervisor) or an employee.
	/// </summary>
	public partial class Profile
	{
		public User User { get; set; }
		public Employee Employee { get; set; }
	}

	/// <summary>
	/// The signed-in user, kept locally so the passcode and an offline sign-in can be checked.
	/// </summary>
	[Table("ProfileUser")]
	public partial class User
	{
		[PrimaryKey]
		public int iSeq { get; set; }
		public string cUserID { get; set; }
		public string cName { get; set; }
		public int iAccessSeq { get; set; }
		public int? nEnabledGroupLinkageType { get; set; }
		/// <summary>
		/// The sign-in password as stored on the device (see DataContext.GetStoredPassword).
		/// </summary>
		public string cPassword { get; set; }
		/// <summary>
		/// Hash of the four-digit passcode (Tools.HashPassword).
		/// </summary>
		public string cLocalPassPin { get; set; }
		/// <summary>
		/// The sign-in name the screens show in brackets: the user's ID.
		/// </summary>
		[Ignore]
		public string cLogin { get { return cUserID; } }
	}

	/// <summary>
	/// The signed-in employee, kept locally like User.
	/// </summary>
	[Table("ProfileEmployee")]
	public partial class Employee
	{
		[PrimaryKey]
		public int iSeq { get; set; }
		public string EmpID { get; set; }
		public string cFirstName { get; set; }
		public string cLastName { get; set; }
		public string EmpJobTitle { get; set; }
		public byte[] EmpImgBtye { get; set; }
		public int iAccessSeq { get; set; }
		public bool lAccessProfile { get; set; }
		public int? nEnabledGroupLinkageType { get; set; }
		public string cPassword { get; set; }
		public string cLocalPassPin { get; set; }
		/// <summary>
		/// The sign-in name the screens show in brackets: the employee ID.
		/// </summary>
		[Ignore]
		public string cLogin { get { return EmpID; } }
		/// <summary>
		/// First and last name.
		/// </summary>
		[Ignore]
		public string cName { get { return ((cFirstName ?? "") + " " + (cLastName ?? "")).Trim(); } }
	}
}

namespace FenteRio.Data.Models.ProfileModel
{
	/// <summary>
	/// The clock profile as the admin console's view data lists it.
	/// </summary>
	public partial class ClockProfile : FenteRio.Data.Models.Base.ProfileModel.ClockProfile
	{
	}
}
