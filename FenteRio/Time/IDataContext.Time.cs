/*
 * Declares the time-keeping members of the data context: pay periods, time records and timesheet
 * summaries, comp time, schedules and shifts, network time, time-off requests and leave. The
 * DataContext partials implement what they declare; most return a DataResponse or DataResponseList
 * whose error code tells the caller whether Data can be used.
 */
namespace FenteRio.DataAccess
{
	using System;
	using System.Collections.Generic;
	using System.Threading.Tasks;
	using FenteRio.Data.Enumerations;
	using FenteRio.Data.Models.WebApiModel;
	using FenteRio.Data.Models.CompTimeModel;
	using FenteRio.Data.Models.FMLAModel;
	using FenteRio.Data.Models.TimeOffHRModel;
	using FenteRio.Data.Models.TimeOffRequestModel;
	using BaseGroupValue = FenteRio.Data.Models.Base.GroupModel.GroupValue;

	/// <summary>
	/// The time-keeping members that view models reach through BaseViewModel.DataContext (see DataContext for what each does).
	/// </summary>
	public partial interface IDataContext
	{
		void SetTimesheetFieldsInContext();
		Task<DataResponseList<T>> GetPayPeriods<T>(int iEmployeeSeq);
		/// <summary>
		/// A null groupValues keeps every record. When the employee has no pay period of that kind,
		/// the answer is an empty list rather than an error.
		/// </summary>
		Task<DataResponseList<T>> GetTimesheetDetail<T>(int iEmployeeSeq, PayPeriod period, IEnumerable<BaseGroupValue> groupValues = null);
		Task<DataResponseList<T>> GetTimesheetDetailWithDateRange<T>(int iAccessSeq, int iEmployeeSeq, DateTime dStartDate, DateTime dEndDate);
		/// <summary>
		/// An iEmployeeSeq of 0 reads the timesheets of every employee. A timesheet is matched to
		/// the period by its start date only.
		/// </summary>
		Task<DataResponseList<T>> GetTimesheetSummary<T>(PayPeriod period, string cPayCycleDescription, int iEmployeeSeq = 0, IEnumerable<BaseGroupValue> groupValues = null, int iAccessSeq = 0);
		Task<DataResponse<T>> GetTimesheetSchedule<T>(int iEmployeeSeq, DateTime dCurrentDate, DateTime dStartDate, DateTime dEndDate);
		Task<DataResponse<CompTimeDto>> GetCompTime(int iEmployeeSeq, int iTimeSeq);
		/// <summary>
		/// The adjustment goes to the server by its enum name, so renaming a CompAdjustmentType
		/// member changes what is sent.
		/// </summary>
		Task<DataResponse<int>> AdjustCompTime(CompTimeDto compTime, int iEmployeeSeq, int iTimeSeq, CompAdjustmentType adjustment, DateTime dStartDate, DateTime dEndDate);
		Task<DataResponseList<T>> GetAccrualSummary<T>(int iEmployeeSeq, int iAccessSeq = 0, bool lIncludeForecast = false);
		Task<DataResponseList<T>> GetSchedulesByEmployee<T>(DateTime dStartDate, DateTime dEndDate, int iEmployeeSeq, bool lAssigned = true, bool lOpen = false, bool lRequested = false);
		Task<DataResponseList<T>> GetShiftByShiftNum<T>(int nShiftNumber);
		Task<DataResponseList<T>> GetPolicyOvertimeList<T>(int nPayPolicy);
		Task<DateTime?> GetNetworkTime();
		Task<DataResponseList<T>> GetScheduleTemplates<T>();
		Task<DataResponseList<T>> GetScheduleRequestPayCodes<T>();
		Task<string> GetProfileEmployeeFullName();
		/// <summary>
		/// Sends the request as a list of one through AddTimeOffRequestMulti. When offline, it
		/// returns ConnectionError without sending.
		/// </summary>
		Task<DataResponse<int>> AddTimeOffRequest(TimeOffRequest request, bool bOnline);
		Task<DataResponse<int>> AddTimeOffRequestMulti(TimeOffRequest[] requests, bool bOnline);
		Task<DataResponse<T>> GetFMLARequestEligibility<T>(FMLARequestFields fields);
		Task<DataResponse<T>> GetFMLAInitialValue<T>(bool lAllCases);
		Task<DataResponse<T>> GetReasonCode<T>(FMLARequestFields fields);
		/// <summary>
		/// The employee sequence sent is 0 when no profile employee is signed in.
		/// </summary>
		Task<DataResponse<TimeOffModelHR>> GetHRTimeOffAvailableList(DateTime dAsOfDate);
	}
}
