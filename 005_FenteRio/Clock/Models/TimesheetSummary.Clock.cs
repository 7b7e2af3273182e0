namespace FenteRio.Data.Models.TimesheetModel
{
	/// <summary>
	/// What the clock's timesheet approval list also reads of a summary: the pay cycle it belongs
	/// to, the employee's names to filter by, and the pictures of its two approval boxes.
	/// </summary>
	public partial class TimesheetSummary
	{
		public string cPayCycleDescription { get; set; }
		public string cEmployeeFirstName { get; set; }
		public string cEmployeeLastName { get; set; }
		public string CheckBox1 { get; set; }
		public string CheckBox2 { get; set; }
	}
}
