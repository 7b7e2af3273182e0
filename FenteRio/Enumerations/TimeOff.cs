namespace FenteRio.Data.Enumerations
{
	/// <summary>
	/// The status a manager gives a time-off request (the IDs of the status picker).
	/// </summary>
	public enum PTORequestStatus
	{
		Declined = -1,
		Pending = 0,
		Approved = 1,
	}

	/// <summary>
	/// The answer to a schedule (time-off) request in a message.
	/// </summary>
	public enum ScheduleRequestStatus
	{
		Declined = -1,
		Approved = 1,
	}

	/// <summary>
	/// The status of a time-off request as the calendar colours it (TimeOffRequest.iStatus).
	/// </summary>
	public enum eAPITimeOffRequestStatus
	{
		Rejected = -1,
		Requested = 0,
		Approved = 1,
		Taken = 99,
	}

	/// <summary>
	/// Requests the calendar colours by their pending change (TimeOffRequest.iStatus): cancel
	/// pending, canceled, modify pending.
	/// </summary>
	public enum eAPITimeOffType
	{
		NP = -2,
		OT = -3,
		RO = -4,
	}

	/// <summary>
	/// Whether the dates of a leave (FMLA) request are free or overlap an existing request.
	/// </summary>
	public enum dateRangeValidationStatusConstant
	{
		valid = 0,
		overlap = 1,
	}
}

namespace FenteRio.Data.Enums
{
	/// <summary>
	/// The status of a time-off request (TimeOffRequest.iStatus).
	/// </summary>
	public enum TimeOffRequestStatus
	{
		Pending = 0,
		Approved = 1,
		Declined = -1,
		CancelPending = -2,
		Canceled = -3,
		ModifyPending = -4,
		Removed = -100,
		/// <summary>Waiting for the approval of the signed-in manager.</summary>
		PendingMe = -999,
	}

	/// <summary>
	/// How a dependent is related to the employee.
	/// </summary>
	public enum DependentRelationship
	{
		Spouse = 1,
		Child = 2,
		DomesticPartner = 3,
		ExSpouse = 4,
		Other = 5,
	}

	/// <summary>
	/// Whether the hours of a pay code are calculated (PayCode.nCalculate).
	/// </summary>
	public enum CalculationType
	{
		DoNotCalculate = 0,
	}
}

namespace FenteRio.DataAccess.ViewModels
{
	/// <summary>
	/// Open shifts of the schedules.
	/// </summary>
	public partial class OpenShifts
	{
		/// <summary>
		/// How far an open shift has been taken up.
		/// </summary>
		public enum OpenShiftStatus
		{
			NotFilled = 0,
			Filled = 1,
			OverFilled = 2,
			OverFilledAclEnabled = 3,
		}
	}
}

namespace FenteRio.Data.Models.Base.BenefitSummaryModel
{
	/// <summary>
	/// Which costs the benefit summary shows (BenefitSummary.ShowCostsOptions).
	/// </summary>
	public enum ShowCostsOptionsTypes
	{
		None = 0,
		All = 1,
		EmpContributions = 2,
		CompContributions = 3,
		TotalPremium = 4,
	}
}
