namespace FenteRio.Data.Models.AuthenticationModel
{
	/// <summary>
	/// The company's time settings: captions of the quantity fields, overtime levels, group linkage and
	/// the timesheet fields (names of TimesheetField, comma separated) that employees and supervisors see.
	/// </summary>
	public partial class SystemSettings
	{
		public string cQuantityGoodCaption { get; set; }
		public string cQuantityScrapCaption { get; set; }
		public int nMaxGroupNumber { get; set; }
		public int nOTLevelCount { get; set; }
		public int nGroupLinkageType { get; set; }
		public string cEmployeeTimesheetFields { get; set; }
		public string cUserTimesheetFields { get; set; }
	}
}
