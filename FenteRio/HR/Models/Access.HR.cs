namespace FenteRio.Data.Models.AccessModel
{
	/// <summary>
	/// What a user may do with expenses and the feed.
	/// </summary>
	public partial class UserAccess
	{
		/// <summary>
		/// May create, edit and delete feed posts.
		/// </summary>
		public bool lIsAdmin { get; set; }
		/// <summary>
		/// The expense fields (ExpenseField names) that must be filled, comma separated.
		/// </summary>
		public string cExpenseFields { get; set; }
		/// <summary>
		/// The group an expense sheet is submitted to.
		/// </summary>
		public int iExpenseSubmitGroupNumber { get; set; }
	}

	/// <summary>
	/// What an employee may do with expenses.
	/// </summary>
	public partial class EmployeeAccess
	{
		public string cExpenseFields { get; set; }
		public int iExpenseSubmitGroupNumber { get; set; }
	}
}
