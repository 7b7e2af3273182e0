namespace FenteRio.Data.Models.WebApiModel
{
	/// <summary>
	/// The outcome of one item of a posted batch (approvals, time-off requests...).
	/// </summary>
	public partial class PostResponseObject
	{
		public int iSeq { get; set; }
		public bool Success { get; set; }
		public string cMessage { get; set; }
	}
}
