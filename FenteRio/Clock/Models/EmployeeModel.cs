namespace FenteRio.Data.Models.EmployeeModel
{
	using System;
	using SQLite;

	/// <summary>
	/// An employee the clock knows, downloaded from the server and kept in the local database,
	/// so a punch can be checked while offline. cGroup1..20 are the employee's home group values.
	/// </summary>
	[Table("Employee")]
	public partial class Employee
	{
		[PrimaryKey]
		public int iSeq { get; set; }
		[Indexed]
		public string cID { get; set; }
		[Indexed]
		public long nCardNumber { get; set; }
		public string cSSN { get; set; }
		public string cFirstName { get; set; }
		public string cLastName { get; set; }
		public string cImage { get; set; }
		public string NameSort { get; set; }
		public DateTime? dHireDate { get; set; }
		public DateTime? dTerminateDate { get; set; }
		public int iAccessSeq { get; set; }
		public bool lAllAccess { get; set; }
		public int iPayPolicySeq { get; set; }
		public string cGroup1 { get; set; }
		public string cGroup2 { get; set; }
		public string cGroup3 { get; set; }
		public string cGroup4 { get; set; }
		public string cGroup5 { get; set; }
		public string cGroup6 { get; set; }
		public string cGroup7 { get; set; }
		public string cGroup8 { get; set; }
		public string cGroup9 { get; set; }
		public string cGroup10 { get; set; }
		public string cGroup11 { get; set; }
		public string cGroup12 { get; set; }
		public string cGroup13 { get; set; }
		public string cGroup14 { get; set; }
		public string cGroup15 { get; set; }
		public string cGroup16 { get; set; }
		public string cGroup17 { get; set; }
		public string cGroup18 { get; set; }
		public string cGroup19 { get; set; }
		public string cGroup20 { get; set; }

		/// <summary>
		/// How lists show the employee: "1001 [Ann Lee]", unless a page set its own text.
		/// </summary>
		[Ignore, Newtonsoft.Json.JsonIgnore]
		public string cEmployeeDisplayText
		{
			get { return _employeeDisplayText ?? (cID ?? "").Trim() + " [" + cFirstName + " " + cLastName + "]"; }
			set { _employeeDisplayText = value; }
		}
		string _employeeDisplayText;
	}
}
