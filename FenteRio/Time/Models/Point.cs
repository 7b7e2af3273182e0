namespace FenteRio.Data.Models.PointModel
{
	using System;

	/// <summary>
	/// Attendance points of an employee under one point rule; the detail rows are the single events.
	/// </summary>
	public partial class Point
	{
		public int iPointSeq { get; set; }
		public int iEmployeeSeq { get; set; }
		public string cPointRule { get; set; }
		public string cDescription { get; set; }
		public DateTime? dWorkDate { get; set; }
		public decimal nPoints { get; set; }
		public DateTime dExpireDate { get; set; }
		public string cPointRuleDesc { get; set; }
		public bool isShowExpireDate { get; set; }
		public string cRowColor { get; set; }
	}
}
