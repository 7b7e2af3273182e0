namespace FenteRio.Data.Models.CompTimeModel
{
	using System.Collections.Generic;

	/// <summary>
	/// Overtime of one time record split into comp time and paid hours, one entry per overtime column.
	/// </summary>
	public partial class CompTimeDto
	{
		public bool lCompTimeEnabled { get; set; }
		public bool lAllowUOT { get; set; }
		public List<string> OTHeader { get; set; }
		public List<CompTimeValue> AvailableOTHours { get; set; }
		public List<CompTimeValue> CompOTHours { get; set; }
		public List<CompTimeValue> OTHoursPaid { get; set; }
	}

	/// <summary>
	/// The hours of one overtime column.
	/// </summary>
	public partial class CompTimeValue
	{
		public decimal nValue { get; set; }
	}
}
