namespace FenteRio.Data.Models.LockoutModel
{
	using System;
	using SQLite;

	/// <summary>
	/// The clock-wide lockout. Each day has a window in minutes from midnight (start = end = 0: no
	/// window that day). With lLockIn an IN punch earlier than start - nGraceIn is refused; with
	/// lLockOut an OUT punch later than end + nGraceOut is refused. nLockoutType 0 turns it off.
	/// </summary>
	[Table("GlobalLockout")]
	public partial class GlobalLockout
	{
		[PrimaryKey]
		public int iSeq { get; set; } = 1;
		public int nLockoutType { get; set; }
		public string cLockMessage { get; set; }
		public bool lLockIn { get; set; }
		public bool lLockOut { get; set; }
		public int nGraceIn { get; set; }
		public int nGraceOut { get; set; }
		public int nSunStartMinutes { get; set; }
		public int nSunEndMinutes { get; set; }
		public int nMonStartMinutes { get; set; }
		public int nMonEndMinutes { get; set; }
		public int nTueStartMinutes { get; set; }
		public int nTueEndMinutes { get; set; }
		public int nWedStartMinutes { get; set; }
		public int nWedEndMinutes { get; set; }
		public int nThuStartMinutes { get; set; }
		public int nThuEndMinutes { get; set; }
		public int nFriStartMinutes { get; set; }
		public int nFriEndMinutes { get; set; }
		public int nSatStartMinutes { get; set; }
		public int nSatEndMinutes { get; set; }
	}

	/// <summary>
	/// An employee's own lockout: nLockoutType 1 against the employee's schedule of the day
	/// (LockoutSchedule) with the in/out rules of GlobalLockout, 2 whatever the time (see PunchRules).
	/// </summary>
	[Table("EmployeeLockout")]
	public partial class EmployeeLockout
	{
		[PrimaryKey]
		public int iEmployeeSeq { get; set; }
		public bool lLockIn { get; set; }
		public bool lLockOut { get; set; }
		public int nGraceIn { get; set; }
		public int nGraceOut { get; set; }
		public int nLockoutType { get; set; }
	}

	/// <summary>
	/// A scheduled shift of an employee, as the lockouts read it.
	/// </summary>
	[Table("LockoutSchedule")]
	public partial class LockoutSchedule
	{
		[PrimaryKey]
		public int iScheduleSeq { get; set; }
		[Indexed]
		public int iEmployeeSeq { get; set; }
		public DateTime dWorkDate { get; set; }
		public DateTime tStartTime { get; set; }
		public DateTime tEndTime { get; set; }
		public DateTime? tMealStartTime { get; set; }
		public DateTime? tMealEndTime { get; set; }
	}
}

namespace FenteRio.Data.Models.PayPolicyModel
{
	using SQLite;

	/// <summary>
	/// A pay policy's meal lockout: with lMealLock, an IN punch less than nMealLockDuration minutes
	/// after an OUT punch is refused with cMealMessage.
	/// </summary>
	[Table("PayPolicy")]
	public partial class PayPolicy
	{
		[PrimaryKey]
		public int iPayPolicySeq { get; set; }
		public int nPayPolicy { get; set; }
		public bool lMealLock { get; set; }
		public bool lMultiMealLockout { get; set; }
		public bool lOffClockLockout { get; set; }
		public int nMealLockDuration { get; set; }
		public int nMealStartGrace { get; set; }
		public string cDescription { get; set; }
		public string cMealMessage { get; set; }
	}
}
