namespace FenteRio.Data.Models.Base.ProfileModel
{
	/// <summary>
	/// Time keeping of the signed-in user: how approvals are made and whether time off is asked by calendar.
	/// </summary>
	public partial class User
	{
		public int iApproveType { get; set; }
		public bool lCalendarDriven { get; set; }
		public bool lEnableMultiLevelScheduleApproval { get; set; }
	}

	/// <summary>
	/// Time keeping of the signed-in employee: overtime and comp-time captions (comma separated), shift, pay policy,
	/// the shift's rounding and grace minutes, how approvals are made and how time off is asked.
	/// </summary>
	public partial class Employee
	{
		public string cOvertimeCaptions { get; set; }
		public string cCompOTCaptions { get; set; }
		public int nShiftNumber { get; set; }
		public int? nPayPolicy { get; set; }
		public bool lApplyShiftRoundingPunch { get; set; }
		public decimal nShiftRoundingIn { get; set; }
		public decimal nShiftRoundingOut { get; set; }
		public decimal nShiftGraceIn { get; set; }
		public decimal nShiftGraceOut { get; set; }
		public int iApproveType { get; set; }
		public bool lCalendarDriven { get; set; }
		public bool lEnableMultiLevelScheduleApproval { get; set; }
		/// <summary>
		/// The employee's time off may be asked as leave (FMLA).
		/// </summary>
		public bool lFMLAModuleEnabled { get; set; }
	}
}
