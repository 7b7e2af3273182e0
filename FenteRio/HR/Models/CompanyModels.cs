namespace FenteRio.Data.Models.EmployeeModel
{
	/// <summary>
	/// An employee as the company directory and the HR profile show them.
	/// iSupervisorSeq is the user who manages them (My Team).
	/// </summary>
	public partial class EmployeeHRProfile
	{
		public int iSeq { get; set; }
		public string cID { get; set; }
		public string cFullName { get; set; }
		public byte[] ImageData { get; set; }
		public string cEmployeeInfoText { get; set; }
		public string cJobTitle { get; set; }
		public string cLocation { get; set; }
		public string cDivision { get; set; }
		public string cDepartment { get; set; }
		public int iSupervisorSeq { get; set; }
		public string cSupervisorName { get; set; }
		public string cWorkPhone { get; set; }
		public string cWorkEmail { get; set; }
		public string cCellPhone { get; set; }
		public string cPhoneDesc1 { get; set; }
		public string cPhoneNbr1 { get; set; }
		public string cPhoneDesc2 { get; set; }
		public string cPhoneNbr2 { get; set; }
		public string cPhoneDesc3 { get; set; }
		public string cPhoneNbr3 { get; set; }
	}

	/// <summary>
	/// The picture of an employee.
	/// </summary>
	public partial class EmployeeImage
	{
		public int iEmployeeSeq { get; set; }
		public byte[] ImageData { get; set; }
	}
}

namespace FenteRio.Data.Models.MyCompanyModel
{
	/// <summary>
	/// What the company directory and the HR profile show, as the client set them up.
	/// </summary>
	public partial class MyCompanyConfig
	{
		public CompanyDirectoryConfig CompanyDirectory { get; set; }
		public EmployeeHRProfileConfig EmployeeHRProfile { get; set; }
	}

	public partial class CompanyDirectoryConfig
	{
		public bool ShowPicture { get; set; }
		public bool ShowJobTitle { get; set; }
		public bool ShowLocation { get; set; }
	}

	public partial class EmployeeHRProfileConfig
	{
		/// <summary>
		/// The rows of the profile in their order, comma separated (WORKPHONE, ACI_CELL, DIVISION...).
		/// </summary>
		public string Order { get; set; }
		public bool ShowPicture { get; set; }
		public bool ShowEmployeeID { get; set; }
		public bool ShowWorkPhone { get; set; }
		public bool ShowCellPhone { get; set; }
		public bool ShowWorkEmail { get; set; }
		public bool ShowJobTitle { get; set; }
		public bool ShowDivision { get; set; }
		public bool ShowDepartment { get; set; }
		public bool ShowLocation { get; set; }
		public bool ShowSupervisor { get; set; }
	}
}

namespace FenteRio.Data.Models.FieldConfigurationModel
{
	/// <summary>
	/// A field of a My Team profile section (cSection): shown when Enabled, captioned AltName when set.
	/// </summary>
	public partial class FieldConfiguration
	{
		public string cSection { get; set; }
		public string Name { get; set; }
		public string AltName { get; set; }
		public bool Enabled { get; set; }
	}
}

namespace FenteRio.Data.Models.EmploymentInformationModel
{
	using System;

	public partial class EmployeeEmploymentInformation
	{
		public int iEmployeeSeq { get; set; }
		public string EmpStatus { get; set; }
		public string EmploymentStatusDescription { get; set; }
		public DateTime? HireDate { get; set; }
		public DateTime? StartDate { get; set; }
		public DateTime? StopDate { get; set; }
		public DateTime? LastModifiedDate { get; set; }
		public string LastModifiedBy { get; set; }
		public string LastModifiedMessage { get; set; }
	}
}

namespace FenteRio.Data.Models.CompensationInformationModel
{
	using System;

	/// <summary>
	/// A pay rate of an employee. SalaryUnit H/D/W/M/Y tells which amount applies.
	/// </summary>
	public partial class CompensationInformation
	{
		public int iEmployeeSeq { get; set; }
		public DateTime? StartDate { get; set; }
		public string CompensationPlan { get; set; }
		public string PayGrade { get; set; }
		public string CompPlanPayGradeMessage { get; set; }
		public string SalaryUnit { get; set; }
		public decimal? HourlyAmount { get; set; }
		public decimal? DailyAmount { get; set; }
		public decimal? WeeklyAmount { get; set; }
		public decimal? MonthlyAmount { get; set; }
		public decimal? YearlyAmount { get; set; }
		public string AmountWithSalaryUnit { get; set; }
		public string PayPeriod { get; set; }
		public string PayPeriodDescription { get; set; }
		public string ShiftCode { get; set; }
		public string ShiftDescription { get; set; }
		public string SalaryType { get; set; }
		public string SalaryTypeDescription { get; set; }
		public DateTime? LastModifiedDate { get; set; }
		public string LastModifiedBy { get; set; }
		public string LastModifiedMessage { get; set; }
	}
}

namespace FenteRio.Data.Models.JobInformationModel
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// The jobs of an employee and who supervises them now.
	/// </summary>
	public partial class JobInformation
	{
		public int iEmployeeSeq { get; set; }
		public string Supervisor { get; set; }
		public SupervisorInformation currentSupervisor { get; set; } = new SupervisorInformation();
		public List<Job> Jobs { get; set; } = new List<Job>();
	}

	public partial class SupervisorInformation
	{
		public string name { get; set; }
	}

	public partial class Job
	{
		public DateTime? StartDate { get; set; }
		public DateTime? StopDate { get; set; }
		public string JobTitle { get; set; }
		public string JobClass { get; set; }
		public string Location { get; set; }
		public string Division { get; set; }
		public string Department { get; set; }
		public DateTime? LastModifiedDate { get; set; }
		public string LastModifiedBy { get; set; }
		public string LastModifiedMessage { get; set; }
		public List<HRProfileListItem> displayList { get; set; }
	}
}
