namespace FenteRio.Data.Models.AuthenticationModel
{
	public partial class UserIdentity
	{
		/// <summary>
		/// An HR administrator: may post to the feed.
		/// </summary>
		public bool isAdmin { get; set; }
	}

	public partial class Provisioning
	{
		/// <summary>
		/// The client has the HR product (announcements, HR time off).
		/// </summary>
		public bool hrEnabled { get; set; }
		/// <summary>
		/// The client has the payroll product (paychecks).
		/// </summary>
		public bool payrollEnabled { get; set; }
	}
}
