namespace FenteRio.Data.Models.Base.TimeOffHRModel
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// A leave request to the HR system: the form's choices (leave types, unit) and what the employee asks.
	/// </summary>
	public partial class LeaveRequestHR
	{
		public string LeaveType { get; set; }
		public DateTime StartDate { get; set; }
		public DateTime EndDate { get; set; }
		public string LeaveAmount { get; set; }
		public string Comment { get; set; }
		public bool WasWarned { get; set; }
		public string ErrorMessage { get; set; }
		public string LeaveUnits { get; set; }
		public bool CalculateLeave { get; set; }
		public List<LeaveTypeHR> LeaveTypes { get; set; }
	}

	/// <summary>
	/// A leave type the employee may ask for.
	/// </summary>
	public partial class LeaveTypeHR
	{
		public string TypeToken { get; set; }
		public string LeaveTypeName { get; set; }
	}
}

namespace FenteRio.Data.Models.TimeOffHRModel
{
	using System;
	using System.Collections.Generic;

	public partial class LeaveRequestHR : FenteRio.Data.Models.Base.TimeOffHRModel.LeaveRequestHR
	{
	}

	/// <summary>
	/// An employee's leave in the HR system as of a date: balances, scheduled and pending leave.
	/// </summary>
	public partial class TimeOffModelHR
	{
		public string LeaveUnit { get; set; }
		public bool ShowLeaveRequestButton { get; set; }
		public List<AvailableLeaveAmountHR> AvailableLeave { get; set; }
		public List<ScheduledLeaveAmountHR> ScheduledLeave { get; set; }
		public List<PendingLeaveItemHR> PendingLeave { get; set; }
	}

	/// <summary>
	/// The balance of one leave type.
	/// </summary>
	public partial class AvailableLeaveAmountHR
	{
		public string LeaveType { get; set; }
		public decimal? TakenAmount { get; set; }
		public decimal? AccruedAmount { get; set; }
		public decimal? AdjustedAmount { get; set; }
		public decimal? CarryoverAmount { get; set; }
		public decimal? AvailableAmount { get; set; }
		public DateTime? PeriodStartDate { get; set; }
		public string HeaderText { get; set; }
	}

	/// <summary>
	/// Approved leave still to come.
	/// </summary>
	public partial class ScheduledLeaveAmountHR
	{
		public string LeaveType { get; set; }
		public decimal LeaveQuantity { get; set; }
		public DateTime StartDate { get; set; }
		public DateTime EndDate { get; set; }
		public string Comments { get; set; }
		public string HeaderText { get; set; }
	}

	/// <summary>
	/// A leave request waiting for approval; its Token cancels it.
	/// </summary>
	public partial class PendingLeaveItemHR
	{
		public string Token { get; set; }
		public string LeaveType { get; set; }
		public decimal LeaveQuantity { get; set; }
		public DateTime StartDate { get; set; }
		public DateTime EndDate { get; set; }
		public string EmployeeComment { get; set; }
		public string HeaderText { get; set; }
	}
}
