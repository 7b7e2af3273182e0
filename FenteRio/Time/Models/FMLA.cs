namespace FenteRio.Data.Models.FMLAModel
{
	using System.Collections.Generic;
	using FenteRio.Data.Enumerations;

	/// <summary>
	/// What a time-off request under a leave (FMLA) rule sends: who, which code, which dates and how much of each day.
	/// </summary>
	public partial class FMLARequestFields
	{
		public string empSeq { get; set; }
		public int fmlaRuleId { get; set; }
		public bool getReasonCode { get; set; }
		public int payCode { get; set; }
		public string reasonCode { get; set; }
		public string notes { get; set; }
		public requestTypeInfo requestTypeInfo { get; set; }
		public requestDateInfo requestDateInfo { get; set; }
		public requestAbsenceTypeInfo requestAbsenceTypeInfo { get; set; }
	}

	/// <summary>
	/// New case (1), extension of a case (2) or another case (3), with the case code.
	/// </summary>
	public partial class requestTypeInfo
	{
		public int type { get; set; }
		public string code { get; set; }
	}

	/// <summary>
	/// A date range (dateType 1) or a list of dates (2), as yyyy/MM/dd.
	/// </summary>
	public partial class requestDateInfo
	{
		public int dateType { get; set; }
		public string startDate { get; set; }
		public string endDate { get; set; }
		public bool isEstimatedRequestEndDate { get; set; }
		public List<bool> appliedDaysOfWeek { get; set; }
		public List<string> dateList { get; set; }
	}

	/// <summary>
	/// Full days for some hours (type 1) or part of the day between two times (type 2).
	/// </summary>
	public partial class requestAbsenceTypeInfo
	{
		public int type { get; set; }
		public string hours { get; set; }
		public string startTime { get; set; }
		public string endTime { get; set; }
	}

	/// <summary>
	/// The answer of the eligibility check of a leave request.
	/// </summary>
	public partial class FMLARequestEligibilityInfo
	{
		public bool hasTask { get; set; }
		public int errorCode { get; set; }
		public dateRangeValidationStatusConstant dateRangeValidationStatus { get; set; }
		public string requestedHours { get; set; }
		public string Period_startDate { get; set; }
		public string Period_endDate { get; set; }
		public FMLAEmployeeEligibility EmployeeEligibility { get; set; }
	}

	/// <summary>
	/// Whether the employee qualifies, and by which test.
	/// </summary>
	public partial class FMLAEmployeeEligibility
	{
		public bool isEligible { get; set; }
		public FMLAServiceMonths serviceMonths { get; set; }
		public FMLAHoursTest workHours { get; set; }
		public FMLAHoursTest availableBalance { get; set; }
	}

	public partial class FMLAServiceMonths
	{
		public int months { get; set; }
		public bool isEligible { get; set; }
	}

	public partial class FMLAHoursTest
	{
		public string hours { get; set; }
		public bool isEligible { get; set; }
	}

	/// <summary>
	/// The starting values of a leave request form: the employee's days of week ("0".."6") and open cases (code → "description | dates").
	/// </summary>
	public partial class FMLARequestFormData
	{
		public Dictionary<string, bool> appliedDoW { get; set; }
		public Dictionary<string, string> fmlaCases { get; set; }
	}

	/// <summary>
	/// The leave rules that fit a request, with their reason codes and pay codes.
	/// </summary>
	public partial class FMLARuleSearchResult
	{
		public List<int> fmlaRuleId { get; set; }
		public Dictionary<string, string> reasonCodes { get; set; }
		public Dictionary<string, string> payCodes { get; set; }
	}
}
