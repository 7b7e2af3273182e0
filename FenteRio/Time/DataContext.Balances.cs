namespace FenteRio.DataAccess
{
	using System;
	using System.Collections.ObjectModel;
	using System.Threading.Tasks;
	using Newtonsoft.Json.Linq;
	using FenteRio.Data.Enumerations;
	using FenteRio.Data.Models.WebApiModel;
	using FenteRio.Data.Models.ReasonModel;

	/// <summary>
	/// What the time screens look up: pay codes, pay types, reasons, accruals, attendance points, schedules,
	/// shifts, overtime rules and the server's clock.
	/// </summary>
	public partial class DataContext
	{
		/// <summary>
		/// The pay codes (of an employee's pay policy when the code lists policies; iEmployeeSeq 0 gives all).
		/// </summary>
		public async Task<DataResponseList<T>> GetPayCodes<T>(int iEmployeeSeq = 0)
		{
			return await TimeCallList<T>("paycodes", new { iEmployeeSeq });
		}

		/// <summary>
		/// The pay types (hourly, salaried...) that filters offer.
		/// </summary>
		public async Task<DataResponseList<T>> GetPayTypes<T>()
		{
			return await TimeList<T>("paytypes", null);
		}

		/// <summary>
		/// The reason codes; kept in ReasonCodeList.
		/// </summary>
		public async Task<DataResponseList<Reason>> GetReasonCodes()
		{
			var response = await TimeList<Reason>("reasons", null);
			if (response._errorCode == ErrorCodes.OK)
			{
				ReasonCodeList = response.DataList;
			}
			return response;
		}

		/// <summary>
		/// The reason codes kept in ReasonCodeList, read first when there are none.
		/// </summary>
		public async Task<ObservableCollection<Reason>> GetReasonCodeList()
		{
			if (ReasonCodeList == null || ReasonCodeList.Count == 0)
			{
				await GetReasonCodes();
			}
			return ReasonCodeList ?? new ObservableCollection<Reason>();
		}

		/// <summary>
		/// An employee's accrual balances, one per pay code; forecast rows only when asked. The access sequence is the caller's.
		/// </summary>
		public async Task<DataResponseList<T>> GetAccrualSummary<T>(int iEmployeeSeq, int iAccessSeq = 0, bool lIncludeForecast = false)
		{
			return await TimeList<T>("accruals", new { iEmployeeSeq }, r => lIncludeForecast || (bool?)r["isForecast"] != true);
		}

		/// <summary>
		/// The history of an employee's accrual of one pay code, by date.
		/// </summary>
		public async Task<DataResponseList<T>> GetAccrualDetails<T>(int iEmployeeSeq, int nPayCode)
		{
			return await TimeList<T>("accrualdetails", new { iEmployeeSeq, nPayCode }, null, r => TimeDate(r, "dWorkDate") ?? DateTime.MinValue);
		}

		/// <summary>
		/// An employee's attendance points, one row per point rule.
		/// </summary>
		public async Task<DataResponseList<T>> GetPointSummary<T>(int iEmployeeSeq)
		{
			return await TimeList<T>("points", new { iEmployeeSeq });
		}

		/// <summary>
		/// The events that gave an employee points under one rule, by date.
		/// </summary>
		public async Task<DataResponseList<T>> GetPointDetails<T>(int iEmployeeSeq, string cPointRule)
		{
			return await TimeList<T>("pointdetails", new { iEmployeeSeq, cPointRule }, null, r => TimeDate(r, "dWorkDate") ?? DateTime.MinValue);
		}

		/// <summary>
		/// Shifts between two dates: the employee's own (lAssigned), the open shifts (lOpen) and the open shifts
		/// the employee asked to pick up (lRequested).
		/// </summary>
		public async Task<DataResponseList<T>> GetSchedulesByEmployee<T>(DateTime dStartDate, DateTime dEndDate, int iEmployeeSeq, bool lAssigned = true, bool lOpen = false, bool lRequested = false)
		{
			_scheduleEmployeeSeq = iEmployeeSeq;
			return await TimeList<T>("schedules", null, r =>
			{
				int owner = (int?)r["iEmployeeSeq"] ?? 0;
				bool open = (bool?)r["lOpenSchedule"] == true;
				bool mine = (lAssigned && !open && owner == iEmployeeSeq)
					|| (lOpen && open && owner == 0)
					|| (lRequested && open && (int?)r["iRequestEmployeeSeq"] == iEmployeeSeq);
				return mine && TimeInPeriod(r, "dWorkDate", dStartDate, dEndDate);
			}, r => TimeDate(r, "tStartTime") ?? TimeDate(r, "dWorkDate") ?? DateTime.MinValue);
		}

		/// <summary>
		/// A scheduled shift by its sequence (a list of one).
		/// </summary>
		public async Task<DataResponseList<T>> GetSchedulesById<T>(int iScheduleSeq)
		{
			return await TimeList<T>("schedules", new { iScheduleSeq });
		}

		/// <summary>
		/// An open shift by its sequence.
		/// </summary>
		public async Task<DataResponse<T>> GetOpenSchedulesById<T>(int iScheduleSeq)
		{
			return await TimeOne<T>("schedules", new { iScheduleSeq, lOpenSchedule = true });
		}

		/// <summary>
		/// The employee whose shifts GetSchedulesByEmployee read last: the one whose schedule is shown.
		/// </summary>
		int _scheduleEmployeeSeq;

		/// <summary>
		/// The employee whose schedule is shown (at the clock, the one whose ID was entered) asks to pick up an open shift.
		/// Data is 1 when the request is filed.
		/// </summary>
		public async Task<DataResponse<int>> SubmitOpenSchedulePickupRequest(int iScheduleSeq)
		{
			return await TimeCall<int>("pickupshift", new { iScheduleSeq, iEmployeeSeq = _scheduleEmployeeSeq });
		}

		/// <summary>
		/// The meal-break settings of a shift.
		/// </summary>
		public async Task<DataResponseList<T>> GetShiftByShiftNum<T>(int nShiftNumber)
		{
			return await TimeList<T>("shifts", new { nShiftNumber });
		}

		/// <summary>
		/// The overtime rules of a pay policy.
		/// </summary>
		public async Task<DataResponseList<T>> GetPolicyOvertimeList<T>(int nPayPolicy)
		{
			return await TimeList<T>("policyovertime", new { nPayPolicy });
		}

		/// <summary>
		/// The server's date and time, or null when it can't be reached.
		/// </summary>
		public async Task<DateTime?> GetNetworkTime()
		{
			var answer = await TimeCall<DateTime?>("networktime", new { });
			return answer._errorCode == ErrorCodes.OK ? answer.Data : null;
		}
	}
}
