namespace FenteRio.Data.Models.EmployeeModel
{
	using SQLite;

	/// <summary>
	/// The background colour of an employee's row in the employee lists (alternating rows).
	/// </summary>
	public partial class Employee
	{
		[Ignore]
		public string cRowColor { get; set; }
	}
}
