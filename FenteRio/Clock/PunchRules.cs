namespace FenteRio.Data.Operation
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using FenteRio.Data.Models.Base.ProfileModel;
	using FenteRio.Data.Models.LockoutModel;
	using FenteRio.Data.Models.PayPolicyModel;
	using FenteRio.Data.Models.PunchModel;

	/// <summary>
	/// The clock's rules for a punch: the kinds of punch and the lockouts that refuse one.
	/// </summary>
	public class PunchRules
	{
		public const string Punch = "PUNCH";
		public const string In = "IN";
		public const string Out = "OUT";
		public const string Transfer = "TRANSFER";
		public const string Hours = "HOURS";
		public const string Dollars = "DOLLARS";

		/// <summary>
		/// EmployeeLockout.nLockoutType: 1 against the employee's schedule of the day (an IN without a
		/// schedule is refused when the clock has lEmployeeScheduleLockout), 2 locked out whatever the time.
		/// </summary>
		public const int BySchedule = 1;
		public const int LockedOut = 2;

		public ClockProfile ClockProfile { get; set; }
		public GlobalLockout GlobalLockout { get; set; }
		public EmployeeLockout EmployeeLockout { get; set; }
		public List<LockoutSchedule> Schedules { get; set; } = new List<LockoutSchedule>();
		public PayPolicy PayPolicy { get; set; }
		/// <summary>
		/// The employee's punch before this one.
		/// </summary>
		public MobilePunch LastPunch { get; set; }

		/// <summary>
		/// Why the punch is refused, or null. Only IN (and TRANSFER, which starts work in a new
		/// place) and OUT punches are locked. Example: global window Monday 480-1020 with lLockIn and
		/// nGraceIn 15 refuses an IN at 07:30 and allows one at 07:50.
		/// </summary>
		public string LockoutMessage(string pPunchType, DateTime pWhen)
		{
			bool isIn = pPunchType == In || pPunchType == Transfer;
			bool isOut = pPunchType == Out;
			if (!isIn && !isOut)
			{
				return null;
			}
			double minutes = pWhen.TimeOfDay.TotalMinutes;
			if ((ClockProfile?.lLockout ?? false) && GlobalLockout != null && GlobalLockout.nLockoutType != 0)
			{
				var (start, end) = Window(GlobalLockout, pWhen.DayOfWeek);
				if (start != 0 || end != 0)
				{
					if ((isIn && GlobalLockout.lLockIn && minutes < start - GlobalLockout.nGraceIn) || (isOut && GlobalLockout.lLockOut && minutes > end + GlobalLockout.nGraceOut))
					{
						return string.IsNullOrEmpty(GlobalLockout.cLockMessage) ? "Punching is locked at this time." : GlobalLockout.cLockMessage;
					}
				}
			}
			LockoutSchedule schedule = Schedules?.FirstOrDefault(s => s.dWorkDate.Date == pWhen.Date);
			if ((ClockProfile?.lEmployeePunchLockout ?? false) && EmployeeLockout != null && EmployeeLockout.nLockoutType == LockedOut)
			{
				if ((isIn && EmployeeLockout.lLockIn) || (isOut && EmployeeLockout.lLockOut))
				{
					return isIn ? "You are locked out from punching in." : "You are locked out from punching out.";
				}
			}
			if ((ClockProfile?.lEmployeePunchLockout ?? false) && EmployeeLockout != null && EmployeeLockout.nLockoutType == BySchedule)
			{
				if (schedule == null)
				{
					if (isIn && (ClockProfile?.lEmployeeScheduleLockout ?? false))
					{
						return string.IsNullOrEmpty(ClockProfile.cScheduleLockoutMessage) ? "You are not scheduled today." : ClockProfile.cScheduleLockoutMessage;
					}
				}
				else
				{
					DateTime start = pWhen.Date + schedule.tStartTime.TimeOfDay;
					DateTime end = pWhen.Date + schedule.tEndTime.TimeOfDay;
					if (isIn && EmployeeLockout.lLockIn && pWhen < start.AddMinutes(-EmployeeLockout.nGraceIn))
					{
						return "You can not punch in before " + start.AddMinutes(-EmployeeLockout.nGraceIn).ToString("HH:mm") + ".";
					}
					if (isOut && EmployeeLockout.lLockOut && pWhen > end.AddMinutes(EmployeeLockout.nGraceOut))
					{
						return "You can not punch out after " + end.AddMinutes(EmployeeLockout.nGraceOut).ToString("HH:mm") + ".";
					}
				}
			}
			if (isIn && PayPolicy != null && PayPolicy.lMealLock && LastPunch != null && LastPunch.cPunchType == Out && LastPunch.dPunchDate.Date == pWhen.Date)
			{
				DateTime back = LastPunch.dPunchDate.AddMinutes(PayPolicy.nMealLockDuration);
				if (pWhen < back)
				{
					return string.IsNullOrEmpty(PayPolicy.cMealMessage) ? "Your meal break ends at " + back.ToString("HH:mm") + "." : PayPolicy.cMealMessage;
				}
			}
			return null;
		}

		static (int start, int end) Window(GlobalLockout pLockout, DayOfWeek pDay)
		{
			switch (pDay)
			{
				case DayOfWeek.Sunday: return (pLockout.nSunStartMinutes, pLockout.nSunEndMinutes);
				case DayOfWeek.Monday: return (pLockout.nMonStartMinutes, pLockout.nMonEndMinutes);
				case DayOfWeek.Tuesday: return (pLockout.nTueStartMinutes, pLockout.nTueEndMinutes);
				case DayOfWeek.Wednesday: return (pLockout.nWedStartMinutes, pLockout.nWedEndMinutes);
				case DayOfWeek.Thursday: return (pLockout.nThuStartMinutes, pLockout.nThuEndMinutes);
				case DayOfWeek.Friday: return (pLockout.nFriStartMinutes, pLockout.nFriEndMinutes);
				default: return (pLockout.nSatStartMinutes, pLockout.nSatEndMinutes);
			}
		}
	}
}
