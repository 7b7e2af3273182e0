namespace FenteRio.Data.Models.EmployeeModel
{
	/// <summary>
	/// An employee found by sequence (Tools.GetEmployeeByEmpSeq), as the timesheet titles show it: card number and name.
	/// </summary>
	public partial class ValidatedEmployee
	{
		public int iSeq { get; set; }
		public int iAccessSeq { get; set; }
		public int nCardNumber { get; set; }
		public string cFirstName { get; set; }
		public string cLastName { get; set; }

		/// <summary>
		/// The employee as the clock keeps it; null stays null.
		/// </summary>
		public static implicit operator ValidatedEmployee(Employee employee)
		{
			if (employee == null)
			{
				return null;
			}
			return new ValidatedEmployee
			{
				iSeq = employee.iSeq,
				iAccessSeq = employee.iAccessSeq,
				nCardNumber = (int)employee.nCardNumber,
				cFirstName = employee.cFirstName,
				cLastName = employee.cLastName
			};
		}
	}
}
