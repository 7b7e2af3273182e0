namespace FenteRio.Data.Models.AccrualModel
{
	using System;

	/// <summary>
	/// An accrual balance of one pay code for an employee; the detail rows are its history.
	/// </summary>
	public partial class Accrual
	{
		public int iEmployeeSeq { get; set; }
		public int nPayCode { get; set; }
		public string cExpCode { get; set; }
		public string cPaycode { get; set; }
		public DateTime? dWorkDate { get; set; }
		public string cDescription { get; set; }
		public decimal nAccHours { get; set; }
		public decimal nAdjustHours { get; set; }
		public decimal nUsedHours { get; set; }
		public decimal nAvailableHours { get; set; }
		public bool isForecast { get; set; }
		public decimal ShowAccHours { get; set; }
		public decimal ShowAdjustHours { get; set; }
		public int ShowAccHoursandAdjustHours { get; set; }
		public string cRowColor { get; set; }
	}
}
