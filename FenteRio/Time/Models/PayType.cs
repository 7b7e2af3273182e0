namespace FenteRio.Data.Models.PayTypeModel
{
	/// <summary>
	/// A pay type (hourly, salaried...) by which the timesheet filter narrows employees.
	/// </summary>
	public partial class PayType
	{
		public int nPayType { get; set; }
		public string cDescription { get; set; }
		public bool IsSelected { get; set; }
		public bool IsVisible { get; set; }
	}
}

namespace FenteRio.Data.Models.ExceptionTypeModel
{
	/// <summary>
	/// An exception (tardy, absent, missing punch...) by which the timesheet filter narrows employees.
	/// </summary>
	public partial class ExceptionType
	{
		public string cDescription { get; set; }
		public bool IsSelected { get; set; }
		public bool IsVisible { get; set; }
	}
}
