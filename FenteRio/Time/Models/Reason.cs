namespace FenteRio.Data.Models.Base.ReasonModel
{
	/// <summary>
	/// A reason code that a timesheet record may carry.
	/// </summary>
	public partial class Reason
	{
		public int iReasonSeq { get; set; }
		public string cReasonCode { get; set; }
		public string cDescription { get; set; }
	}
}

namespace FenteRio.Data.Models.ReasonModel
{
	/// <summary>
	/// A reason code as the timesheet screens list it.
	/// </summary>
	public partial class Reason : FenteRio.Data.Models.Base.ReasonModel.Reason
	{
	}
}
