namespace FenteRio.Data.Enumerations
{
	/// <summary>
	/// A column of a timesheet line, as the timesheet field lists name it (TimesheetField.FieldEnum,
	/// parsed from the names in SystemSettings). The screens name some columns several ways
	/// (RegularHrs, RegHours, HOUR...); those names share the column's value.
	/// </summary>
	public enum TimesheetField
	{
		WORKDATE = 1,
		StartTime = 2,
		EndTime = 3,
		PayCode = 4,
		PAYCODE = PayCode,
		RegularHrs = 5,
		RegHours = RegularHrs,
		HOUR = RegularHrs,
		OT1 = 6,
		OVERTIME1 = OT1,
		OT2 = 7,
		OVERTIME2 = OT2,
		OT3 = 8,
		OVERTIME3 = OT3,
		OT4 = 9,
		OVERTIME4 = OT4,
		OT5 = 10,
		OVERTIME5 = OT5,
		TotalHours = 11,
		PayAmount = 12,
		AmountEarnings = PayAmount,
		HourComp = 13,
		compot_hours1 = HourComp,
		HourCompOT1 = 14,
		compot_hours2 = HourCompOT1,
		HourCompOT2 = 15,
		compot_hours3 = HourCompOT2,
		HourCompOT3 = 16,
		compot_hours4 = HourCompOT3,
		HourCompOT4 = 17,
		compot_hours5 = HourCompOT4,
		HourCompOT5 = 18,
		compot_hours6 = HourCompOT5,
		HourCompAdj = 19,
		UnauthorizedOT = 20,
		HourUnauthOT = UnauthorizedOT,
		QuantityGood = 21,
		quantity_good = QuantityGood,
		QuantityScrap = 22,
		quantity_bad = QuantityScrap,
		Notes = 23,
		NOTE = Notes,
		ReasonCode = 24,
		ApprovalStatus = 25,
		Status = ApprovalStatus,
		Combostamp = 26,
		ForceCalc = 27,

		Group1 = 101,
		GroupNumber1 = Group1,
		Group2 = 102,
		GroupNumber2 = Group2,
		Group3 = 103,
		GroupNumber3 = Group3,
		Group4 = 104,
		GroupNumber4 = Group4,
		Group5 = 105,
		GroupNumber5 = Group5,
		Group6 = 106,
		GroupNumber6 = Group6,
		Group7 = 107,
		GroupNumber7 = Group7,
		Group8 = 108,
		GroupNumber8 = Group8,
		Group9 = 109,
		GroupNumber9 = Group9,
		Group10 = 110,
		GroupNumber10 = Group10,
		Group11 = 111,
		GroupNumber11 = Group11,
		Group12 = 112,
		GroupNumber12 = Group12,
		Group13 = 113,
		GroupNumber13 = Group13,
		Group14 = 114,
		GroupNumber14 = Group14,
		Group15 = 115,
		GroupNumber15 = Group15,
		Group16 = 116,
		GroupNumber16 = Group16,
		Group17 = 117,
		GroupNumber17 = Group17,
		Group18 = 118,
		GroupNumber18 = Group18,
		Group19 = 119,
		GroupNumber19 = Group19,
		Group20 = 120,
		GroupNumber20 = Group20,
	}

	/// <summary>
	/// How a pay code is calculated (PayCode.nCalculate).
	/// </summary>
	public enum PayCodeCalcType
	{
		/// <summary>Hours entered as a number.</summary>
		Hours = 1,
		/// <summary>Hours worked out from the in and out times.</summary>
		Timesheet = 2,
	}

	/// <summary>
	/// The group linkage a profile has switched on (nEnabledGroupLinkageType): 1 cascades the
	/// group values, 2 filters and sorts them by the employee.
	/// </summary>
	public enum GroupLinkageType
	{
		Cascade = 1,
		GroupFilterSort = 2,
	}

	/// <summary>
	/// What the group filter screen filters.
	/// </summary>
	public enum FilterType
	{
		TIMESHEET = 0,
		Timesheet = TIMESHEET,
		SCHEDULE = 1,
		AllEmployeesFilter = 2,
	}

	/// <summary>
	/// What a comp-time adjustment does with the comp hours.
	/// </summary>
	public enum CompAdjustmentType
	{
		Save = 0,
		CompAll = 1,
		PaidAll = 2,
	}

	/// <summary>
	/// How an employee is shown (Settings.nEmployeeDisplayEnum): 0 puts the login (number) before
	/// the name.
	/// </summary>
	public enum EmployeeDisplay
	{
		NumberName = 0,
	}

	/// <summary>
	/// How an employee is shown (Settings.nEmployeeDisplayEnum): 0 puts the login before the name.
	/// </summary>
	public enum EmployeeDisplayEnum
	{
		Login_Description = 0,
	}

	/// <summary>
	/// How an employee is shown (Settings.nEmployeeDisplayEnum): 0 puts the login before the name.
	/// </summary>
	public enum FilterDisplayEnum
	{
		cLogin = 0,
	}

	/// <summary>
	/// Which employees of a supervisor a time-off request list covers.
	/// </summary>
	public enum SupervisorEmployeeFilter
	{
		All = 0,
	}
}
