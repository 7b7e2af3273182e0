namespace FenteRio.Data.Models.TimeOffRequestModel
{
	using System;
	using System.Collections.ObjectModel;
	using FenteRio.Data.Models.Base.GroupModel;

	/// <summary>
	/// A time-off request for one work date: pay code, hours or times, comments and its approval status
	/// (0 pending, 1 approved, -1 declined, -2 canceled, -3 cancel pending, -4 modify pending).
	/// </summary>
	public partial class TimeOffRequest
	{
		public int iScheduleSeq { get; set; }
		public int iEmployeeSeq { get; set; }
		public string cEmployeeFullName { get; set; }
		public DateTime dWorkDate { get; set; }
		public DateTime? dRequestedDate { get; set; }
		public DateTime? tStartTime { get; set; }
		public DateTime? tEndTime { get; set; }
		public DateTime? tMealStartTime { get; set; }
		public DateTime? tMealEndTime { get; set; }
		public int nMealMinutes { get; set; }
		public int nPayCode { get; set; }
		public string cPaycode { get; set; }
		public double nHoursRequested { get; set; }
		public int iStatus { get; set; }
		public int iApprovalLevel { get; set; }
		public string cLevelCaption { get; set; }
		public string cEmployeeComment { get; set; }
		public string cSupervisorComment { get; set; }
		public ObservableCollection<GroupValue> GroupValueList { get; set; }
		public bool IsToday { get; set; }
		public bool IsTodayLastRecord { get; set; }
		public string cRowColor { get; set; }
	}
}
