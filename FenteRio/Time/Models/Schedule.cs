namespace FenteRio.Data.Models.ScheduleModel
{
	using System;
	using System.Collections.ObjectModel;
	using FenteRio.Data.Models.Base.GroupModel;

	/// <summary>
	/// A scheduled shift of an employee, or an open shift (iEmployeeSeq 0) that employees may ask to pick up
	/// (iOpenScheduleRequestStatus 0 none, 1 pending, 2/4/5/7 declined).
	/// </summary>
	public partial class Schedule
	{
		public int iScheduleSeq { get; set; }
		public int iEmployeeSeq { get; set; }
		public DateTime dWorkDate { get; set; }
		public DateTime? tStartTime { get; set; }
		public DateTime? tEndTime { get; set; }
		public int nPayCode { get; set; }
		public string cPaycode { get; set; }
		public decimal nScheduleHours { get; set; }
		public bool lOpenSchedule { get; set; }
		public int iOpenScheduleRequestStatus { get; set; }
		public string cNotes { get; set; }
		public ObservableCollection<GroupValue> GroupValueList { get; set; }
	}

	/// <summary>
	/// A time-off template: a pay code with the default hours, times and meal break of a request.
	/// </summary>
	public partial class ScheduleTemplate
	{
		public int iScheduleTemplateSeq { get; set; }
		public int nPayCode { get; set; }
		public string cExpression { get; set; }
		public double nHours { get; set; }
		public TimeSpan tStartTime { get; set; }
		public TimeSpan tEndTime { get; set; }
		public TimeSpan tMealStartTime { get; set; }
		public TimeSpan tMealEndTime { get; set; }
		public int nMealMinutes { get; set; }
		public string cPayCodeApprovalLevel { get; set; }
		public bool isFMLAPaycode { get; set; }
		public bool IsPaycodeAvailable { get; set; }
		public ObservableCollection<GroupValue> GroupValueList { get; set; }
	}

	/// <summary>
	/// The meal breaks of a shift: hours of the first to fourth lunch.
	/// </summary>
	public partial class ShiftSettingV2
	{
		public int nShiftNumber { get; set; }
		public decimal? NLUCH1HR { get; set; }
		public decimal? NLUCH2HR { get; set; }
		public decimal? NLUCH3HR { get; set; }
		public decimal? NLUCH4HR { get; set; }
	}
}

namespace FenteRio.Data.Models.PayPolicyModel
{
	/// <summary>
	/// An overtime rule of a pay policy; nAppWkOt 1 marks the weekly overtime rule and nMaxWkReg its regular hours.
	/// </summary>
	public partial class PayPolicyV2
	{
		public int nPayPolicy { get; set; }
		public int nAppWkOt { get; set; }
		public decimal? nMaxWkReg { get; set; }
	}
}
