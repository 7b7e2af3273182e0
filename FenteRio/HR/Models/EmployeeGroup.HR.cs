namespace FenteRio.Data.Models.GroupModel
{
	public partial class EmployeeGroup
	{
		/// <summary>
		/// The home group value itself, so an expense can take it as its default.
		/// </summary>
		public string cGroupValue { get; set; }
	}
}
