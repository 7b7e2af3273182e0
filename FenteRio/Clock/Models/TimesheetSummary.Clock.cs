namespace FenteRio.Data.Models.TimesheetModel
{
	/// <summary>
	/// What the clock's timesheet approval list also sets on a summary: the pictures of its two
	/// approval boxes.
	/// </summary>
	public partial class TimesheetSummary
	{
		public string CheckBox1 { get; set; }
		public string CheckBox2 { get; set; }
	}
}
