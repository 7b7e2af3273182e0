namespace FenteRio.DataAccess
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading.Tasks;
	using Newtonsoft.Json.Linq;
	using FenteRio.Data.Enumerations;
	using FenteRio.Data.Enums;
	using FenteRio.Data.Models.WebApiModel;
	using FenteRio.Data.Models.FMLAModel;
	using FenteRio.Data.Models.TimeOffRequestModel;
	using FenteRio.Data.Models.TimeOffHRModel;

	/// <summary>
	/// Time off: requests for work dates ("timeoffrequests") with their templates and pay codes, leave (FMLA) requests,
	/// and the leave kept by the HR system.
	/// </summary>
	public partial class DataContext
	{
		/// <summary>
		/// Time-off requests between two dates, by work date: the employee's own (lOwnOnly), else everyone's.
		/// The supervisor filter is a SupervisorEmployeeFilter; All, the only one, keeps every request.
		/// </summary>
		public async Task<DataResponseList<T>> GetTimeOffRequests<T>(DateTime? dStartDate, DateTime? dEndDate, int iEmployeeSeq, bool lOwnOnly, int nSupervisorFilter = 0)
		{
			object filter = lOwnOnly && iEmployeeSeq > 0 ? new { iEmployeeSeq } : null;
			return await TimeList<T>("timeoffrequests", filter,
				r => TimeInPeriod(r, "dWorkDate", dStartDate ?? DateTime.MinValue, dEndDate ?? DateTime.MaxValue),
				r => TimeDate(r, "dWorkDate") ?? DateTime.MinValue);
		}

		/// <summary>
		/// One time-off request by its sequence (a list of one).
		/// </summary>
		public async Task<DataResponseList<T>> GetTimeOffRequestById<T>(int iScheduleSeq)
		{
			return await TimeList<T>("timeoffrequests", new { iScheduleSeq });
		}

		/// <summary>
		/// A supervisor's decision on a request: its status (1 approved, -1 declined, 0 pending...) at an approval level, with a comment.
		/// </summary>
		public async Task<DataResponseList<PostResponseObject>> SaveTimeOffRequest(string cScheduleSeq, bool bOnline, int iStatus, string cSupervisorComment, int iApprovalLevel, bool lFromCalendar)
		{
			if (!bOnline)
			{
				return new DataResponseList<PostResponseObject> { _errorCode = ErrorCodes.ConnectionError };
			}
			return await TimeCallList<PostResponseObject>("timeoffstatus", new { seqs = TimeSeqs(cScheduleSeq), iStatus, cSupervisorComment, iApprovalLevel, cWho = TimeWho() });
		}

		/// <summary>
		/// The signed-in employee asks for time off on one date. Data is the count added.
		/// </summary>
		public async Task<DataResponse<int>> AddTimeOffRequest(TimeOffRequest request, bool bOnline)
		{
			return await AddTimeOffRequestMulti(new[] { request }, bOnline);
		}

		/// <summary>
		/// The signed-in employee asks for time off on several dates; a date that already has an open request is refused
		/// (ConflictTimeOff). Data is the count added.
		/// </summary>
		public async Task<DataResponse<int>> AddTimeOffRequestMulti(TimeOffRequest[] requests, bool bOnline)
		{
			if (!bOnline)
			{
				return new DataResponse<int> { _errorCode = ErrorCodes.ConnectionError };
			}
			string name = await GetProfileEmployeeFullName();
			foreach (TimeOffRequest request in requests.Where(r => r != null))
			{
				request.iEmployeeSeq = Profile?.Employee?.iSeq ?? request.iEmployeeSeq;
				request.cEmployeeFullName = name;
				request.dRequestedDate = DateTime.Now;
				request.iStatus = (int)TimeOffRequestStatus.Pending;
			}
			return await TimeCall<int>("addtimeoff", new { requests = requests.Where(r => r != null) });
		}

		/// <summary>
		/// The signed-in employee's name as the server keeps it ("First Last").
		/// </summary>
		public async Task<string> GetProfileEmployeeFullName()
		{
			int seq = Profile?.Employee?.iSeq ?? 0;
			string name = ((Profile?.Employee?.cFirstName ?? "") + " " + (Profile?.Employee?.cLastName ?? "")).Trim();
			try
			{
				JObject employee = await WebApi.One<JObject>("employees", new { iSeq = seq });
				if (employee != null)
				{
					name = (((string)employee["cFirstName"] ?? "") + " " + ((string)employee["cLastName"] ?? "")).Trim();
				}
			}
			catch (Exception)
			{
				// Offline: the name kept with the profile.
			}
			return name;
		}

		/// <summary>
		/// The time-off templates (pay code, hours, times) that requests start from.
		/// </summary>
		public async Task<DataResponseList<T>> GetScheduleTemplates<T>()
		{
			return await TimeList<T>("scheduletemplates", null);
		}

		/// <summary>
		/// The pay codes that time off may be asked with (calendar-driven requests).
		/// </summary>
		public async Task<DataResponseList<T>> GetScheduleRequestPayCodes<T>()
		{
			return await TimeList<T>("paycodes", null, r => (bool?)r["lTimeOffRequest"] == true);
		}

		/// <summary>
		/// Checks a leave request against the employee's eligibility (service months, hours worked, balance) and the open cases.
		/// </summary>
		public async Task<DataResponse<T>> GetFMLARequestEligibility<T>(FMLARequestFields fields)
		{
			return await TimeCall<T>("fmlaeligibility", fields);
		}

		/// <summary>
		/// The starting values of the signed-in employee's leave request form (days of week, open cases).
		/// </summary>
		public async Task<DataResponse<T>> GetFMLAInitialValue<T>(bool lAllCases)
		{
			return await TimeCall<T>("fmlaform", new { empSeq = (Profile?.Employee?.iSeq ?? 0).ToString(), lAllCases });
		}

		/// <summary>
		/// The leave rules that fit a request, with their reason codes and pay codes.
		/// </summary>
		public async Task<DataResponse<T>> GetReasonCode<T>(FMLARequestFields fields)
		{
			return await TimeCall<T>("fmlarules", fields);
		}

		/// <summary>
		/// Files a leave request: a case and a time-off request for each of its dates. Data is the count of dates.
		/// </summary>
		public async Task<DataResponse<T>> SubmitFMLARequest<T>(FMLARequestFields fields, int nPayCode)
		{
			return await TimeCall<T>("fmlasubmit", new { fields, nPayCode, cEmployeeFullName = await GetProfileEmployeeFullName() });
		}

		/// <summary>
		/// The signed-in employee's leave in the HR system as of a date: balances, scheduled and pending leave.
		/// </summary>
		public async Task<DataResponse<TimeOffModelHR>> GetHRTimeOffAvailableList(DateTime dAsOfDate)
		{
			return await TimeCall<TimeOffModelHR>("hrleave", new { iEmployeeSeq = Profile?.Employee?.iSeq ?? 0, dAsOfDate });
		}

		/// <summary>
		/// The leave request form: leave types, unit and whether the amount can be worked out.
		/// </summary>
		public async Task<DataResponse<LeaveRequestHR>> GetRequestHRTimeOff()
		{
			return await TimeCall<LeaveRequestHR>("hrleaveform", new { iEmployeeSeq = Profile?.Employee?.iSeq ?? 0 });
		}

		/// <summary>
		/// The amount of leave between the request's dates.
		/// </summary>
		public async Task<DataResponse<LeaveRequestHR>> CalculateLeaveAmount(FenteRio.Data.Models.Base.TimeOffHRModel.LeaveRequestHR request)
		{
			return await TimeCall<LeaveRequestHR>("hrleaveamount", new { iEmployeeSeq = Profile?.Employee?.iSeq ?? 0, request });
		}

		/// <summary>
		/// Files a leave request. When it asks more than the balance and the employee wasn't warned yet, the answer is Error
		/// with the warning in Data.ErrorMessage.
		/// </summary>
		public async Task<DataResponse<LeaveRequestHR>> SaveLeaveRequest(FenteRio.Data.Models.Base.TimeOffHRModel.LeaveRequestHR request)
		{
			return await TimeCall<LeaveRequestHR>("hrleavesave", new { iEmployeeSeq = Profile?.Employee?.iSeq ?? 0, request });
		}

		/// <summary>
		/// Withdraws a pending leave request by its token.
		/// </summary>
		public async Task<DataResponse<int>> CancelLeaveRequest(string cToken)
		{
			return await TimeCall<int>("hrleavecancel", new { iEmployeeSeq = Profile?.Employee?.iSeq ?? 0, cToken });
		}
	}
}
