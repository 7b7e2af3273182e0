namespace FenteRio.Data.Models.PayPeriodModel
{
	using System;

	/// <summary>
	/// One pay period of an employee's pay cycle (current, previous...), with its dates.
	/// </summary>
	public partial class PayPeriod
	{
		public int iEmployeeSeq { get; set; }
		public FenteRio.Data.Enumerations.PayPeriod PayPeriodEnum { get; set; }
		public string cPayCycleDescription { get; set; }
		public DateTime? dStartDate { get; set; }
		public DateTime? dEndDate { get; set; }
	}

	/// <summary>
	/// A pay cycle of the company (weekly, bi-weekly...), by which supervisors pick periods.
	/// </summary>
	public partial class PayCycleDescription
	{
		public int iPayCycleSeq { get; set; }
		public string cDescription { get; set; }
	}
}
