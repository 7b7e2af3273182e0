namespace FenteRio.DataAccess
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using System.Threading.Tasks;
	using Newtonsoft.Json.Linq;
	using FenteRio.Data.Enumerations;
	using FenteRio.Data.Models.WebApiModel;
	using FenteRio.Data.Models.CompTimeModel;
	using FenteRio.Data.Models.TimesheetModel;
	using BaseGroupValue = FenteRio.Data.Models.Base.GroupModel.GroupValue;
	using PayPeriodRecord = FenteRio.Data.Models.PayPeriodModel.PayPeriod;

	/// <summary>
	/// Timesheets: pay periods, time records, summaries, and their submit / approve / reject steps.
	/// The web API keeps the records ("timesheetdetails"), one timesheet per employee and period ("timesheets")
	/// and the history of the approval steps ("timesheetapprovals").
	/// </summary>
	public partial class DataContext
	{
		/// <summary>
		/// The pay periods of an employee's pay cycle (current, previous, next...).
		/// </summary>
		public async Task<DataResponseList<T>> GetPayPeriods<T>(int iEmployeeSeq)
		{
			return await TimeCallList<T>("payperiods", new { iEmployeeSeq, cPayCycleDescription = "" });
		}

		/// <summary>
		/// The pay cycles of the company.
		/// </summary>
		public async Task<DataResponseList<T>> GetPayCycleDescriptions<T>()
		{
			return await TimeList<T>("paycycles", null);
		}

		/// <summary>
		/// The dates of a pay period of an employee (or, for iEmployeeSeq 0, of the given pay cycle); null when there is no such period.
		/// </summary>
		async Task<PayPeriodRecord> TimePeriod(int iEmployeeSeq, PayPeriod period, string cPayCycleDescription)
		{
			var periods = await TimeCallList<PayPeriodRecord>("payperiods", new { iEmployeeSeq, cPayCycleDescription = cPayCycleDescription ?? "" });
			if (periods._errorCode != ErrorCodes.OK)
			{
				throw new InvalidOperationException(periods._errorDescription);
			}
			return periods.DataList.FirstOrDefault(p => p.PayPeriodEnum == period && p.dStartDate.HasValue && p.dEndDate.HasValue);
		}

		/// <summary>
		/// Whether a record's work date (or start date) lies in a period.
		/// </summary>
		static bool TimeInPeriod(JObject record, string field, DateTime start, DateTime end)
		{
			DateTime? date = TimeDate(record, field);
			return date.HasValue && date.Value.Date >= start.Date && date.Value.Date <= end.Date;
		}

		/// <summary>
		/// Whether a record carries every group value asked for (by group number and value).
		/// </summary>
		static bool TimeHasGroups(JObject record, IEnumerable<BaseGroupValue> groups)
		{
			if (groups == null)
			{
				return true;
			}
			var values = record["GroupValueList"] as JArray ?? new JArray();
			return groups.Where(g => !string.IsNullOrEmpty(g.cGroupValue)).All(g => values.Any(v =>
				(int?)v["iGroupNumber"] == g.iGroupNumber && string.Equals(((string)v["cGroupValue"] ?? "").Trim(), g.cGroupValue.Trim(), StringComparison.OrdinalIgnoreCase)));
		}

		/// <summary>
		/// Time records of an employee in a pay period, by work date, narrowed to the given group values.
		/// </summary>
		public async Task<DataResponseList<T>> GetTimesheetDetail<T>(int iEmployeeSeq, PayPeriod period, IEnumerable<BaseGroupValue> groupValues = null)
		{
			try
			{
				PayPeriodRecord dates = await TimePeriod(iEmployeeSeq, period, "");
				if (dates == null)
				{
					return new DataResponseList<T>();
				}
				return await GetTimesheetRecords<T>(new { iEmployeeSeq }, dates.dStartDate.Value, dates.dEndDate.Value, r => TimeHasGroups(r, groupValues));
			}
			catch (Exception ex)
			{
				return new DataResponseList<T> { _errorCode = ErrorCodes.GetDataError, _errorDescription = ex.Message };
			}
		}

		/// <summary>
		/// Time records of an employee in a pay period, whatever their group values.
		/// </summary>
		public async Task<DataResponseList<T>> GetTimesheetDetailWithoutGroup<T>(int iEmployeeSeq, PayPeriod period)
		{
			return await GetTimesheetDetail<T>(iEmployeeSeq, period, null);
		}

		/// <summary>
		/// Time records of an employee between two dates. The access sequence is the employee's own (kept for the caller).
		/// </summary>
		public async Task<DataResponseList<T>> GetTimesheetDetailWithDateRange<T>(int iAccessSeq, int iEmployeeSeq, DateTime dStartDate, DateTime dEndDate)
		{
			return await GetTimesheetRecords<T>(new { iEmployeeSeq }, dStartDate, dEndDate, null);
		}

		async Task<DataResponseList<T>> GetTimesheetRecords<T>(object filter, DateTime start, DateTime end, Func<JObject, bool> where)
		{
			return await TimeList<T>("timesheetdetails", filter,
				r => TimeInPeriod(r, "dWorkDate", start, end) && (where == null || where(r)),
				r => TimeDate(r, "dIn") ?? TimeDate(r, "dWorkDate") ?? DateTime.MinValue);
		}

		/// <summary>
		/// One time record by its sequence.
		/// </summary>
		public async Task<DataResponse<T>> GetTimesheetDetailById<T>(int iTimeSeq)
		{
			return await TimeOne<T>("timesheetdetails", new { iTimeSeq });
		}

		/// <summary>
		/// One time record of an employee, or default when it can't be read.
		/// </summary>
		public async Task<T> GetTimesheet<T>(int iEmployeeSeq, int iTimeSeq)
		{
			var response = await TimeOne<T>("timesheetdetails", new { iEmployeeSeq, iTimeSeq });
			return response.Data;
		}

		/// <summary>
		/// Time records of all employees in a pay period of a pay cycle, for daily approval: narrowed by first and last name,
		/// group values and pay types (1..3, none checked means all). GroupByName names the employee each record belongs to.
		/// The user sequence and filter mode are the supervisor's (kept for the caller).
		/// </summary>
		public async Task<DataResponseList<T>> GetAllEmpTimesheetDetail<T>(int iUserSeq, int nFilterMode, IEnumerable<BaseGroupValue> groupValues, PayPeriod period,
			string cPayCycleDescription, string cFirstName, string cLastName, bool lPayType1, bool lPayType2, bool lPayType3)
		{
			try
			{
				PayPeriodRecord dates = await TimePeriod(0, period, cPayCycleDescription);
				if (dates == null)
				{
					return new DataResponseList<T>();
				}
				var payTypes = new List<int>();
				if (lPayType1) payTypes.Add(1);
				if (lPayType2) payTypes.Add(2);
				if (lPayType3) payTypes.Add(3);
				var response = await GetTimesheetRecords<JObject>(null, dates.dStartDate.Value, dates.dEndDate.Value, r =>
					TimeNameStarts(r, "cEmployeeFirstName", cFirstName) && TimeNameStarts(r, "cEmployeeLastName", cLastName)
					&& TimeHasGroups(r, groupValues) && (payTypes.Count == 0 || payTypes.Contains((int?)r["nPayType"] ?? 0)));
				foreach (JObject r in response.DataList)
				{
					r["GroupByName"] = ((string)r["cEmployeeID"] ?? "").Trim() + " - " + (string)r["cEmployeeLastName"] + ", " + (string)r["cEmployeeFirstName"];
				}
				return new DataResponseList<T>
				{
					_errorCode = response._errorCode,
					_errorDescription = response._errorDescription,
					DataList = new ObservableCollection<T>(response.DataList.Select(r => r.ToObject<T>()))
				};
			}
			catch (Exception ex)
			{
				return new DataResponseList<T> { _errorCode = ErrorCodes.GetDataError, _errorDescription = ex.Message };
			}
		}

		static bool TimeNameStarts(JObject record, string field, string start)
		{
			return string.IsNullOrWhiteSpace(start) || ((string)record[field] ?? "").StartsWith(start.Trim(), StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// The timesheets of a pay period: of one employee, or (iEmployeeSeq 0) of every employee, narrowed to the given group values.
		/// The access sequence is the caller's (kept for the caller).
		/// </summary>
		public async Task<DataResponseList<T>> GetTimesheetSummary<T>(PayPeriod period, string cPayCycleDescription, int iEmployeeSeq = 0, IEnumerable<BaseGroupValue> groupValues = null, int iAccessSeq = 0)
		{
			try
			{
				PayPeriodRecord dates = await TimePeriod(iEmployeeSeq, period, cPayCycleDescription);
				if (dates == null)
				{
					return new DataResponseList<T>();
				}
				object filter = iEmployeeSeq > 0 ? new { iEmployeeSeq } : null;
				return await TimeList<T>("timesheets", filter, r => TimeInPeriod(r, "dStartDate", dates.dStartDate.Value, dates.dStartDate.Value) && TimeHasGroups(r, groupValues));
			}
			catch (Exception ex)
			{
				return new DataResponseList<T> { _errorCode = ErrorCodes.GetDataError, _errorDescription = ex.Message };
			}
		}

		/// <summary>
		/// One page of the timesheets of a pay period, narrowed by names, groups, pay types and exceptions (a checked exception keeps
		/// the timesheets that have it), sorted by group (1), name (2) or exception (3).
		/// </summary>
		public async Task<DataResponse<PagedResponse<T>>> GetPagedTimesheetSummary<T>(int nPage, int nPageSize, int nSortBy, PayPeriod period, string cPayCycleDescription,
			int iEmployeeSeq, IEnumerable<BaseGroupValue> groupValues, int iAccessSeq, string cFirstName, string cLastName, List<int> payTypes,
			bool lTardy, bool lAbsent, bool lMissingPunch, bool lOvertime, bool lEarlyOut)
		{
			var response = new DataResponse<PagedResponse<T>> { Data = new PagedResponse<T>() };
			var all = await GetTimesheetSummary<JObject>(period, cPayCycleDescription, iEmployeeSeq, groupValues, iAccessSeq);
			if (all._errorCode != ErrorCodes.OK)
			{
				response._errorCode = all._errorCode;
				response._errorDescription = all._errorDescription;
				return response;
			}
			bool anyException = lTardy || lAbsent || lMissingPunch || lOvertime || lEarlyOut;
			IEnumerable<JObject> rows = all.DataList.Where(r =>
				TimeNameStarts(r, "cEmployeeFirstName", cFirstName) && TimeNameStarts(r, "cEmployeeLastName", cLastName)
				&& (payTypes == null || payTypes.Count == 0 || payTypes.Contains((int?)r["nPayType"] ?? 0))
				&& (!anyException || (lTardy && (bool?)r["lTardyException"] == true) || (lAbsent && (bool?)r["lAbsenceException"] == true)
					|| (lMissingPunch && (bool?)r["lMissPunchException"] == true) || (lOvertime && (bool?)r["lOvertimeException"] == true)
					|| (lEarlyOut && (bool?)r["lEarlyOutException"] == true)));
			Func<JObject, string> name = r => (string)r["cFullName"] ?? "";
			if (nSortBy == 1)
			{
				rows = rows.OrderBy(r => (string)r["cFullGroup"] ?? "").ThenBy(name);
			}
			else if (nSortBy == 3)
			{
				rows = rows.OrderBy(r => (string)r["sortByException"] ?? "").ThenBy(name);
			}
			else
			{
				rows = rows.OrderBy(name);
			}
			var list = rows.ToList();
			response.Data.ItemTotal = list.Count;
			int size = nPageSize > 0 ? nPageSize : list.Count;
			foreach (JObject r in list.Skip(Math.Max(0, nPage - 1) * size).Take(size))
			{
				response.Data.PagedList.Add(r.ToObject<T>());
			}
			return response;
		}

		/// <summary>
		/// The approval steps (submit, approvals, rejects) of an employee's timesheet of the period that starts on dStartDate.
		/// </summary>
		public async Task<DataResponseList<T>> GetTimesheetApprovals<T>(DateTime dStartDate, DateTime dEndDate, int iEmployeeSeq)
		{
			return await TimeList<T>("timesheetapprovals", new { iEmployeeSeq }, r => TimeInPeriod(r, "dStartDate", dStartDate, dStartDate));
		}

		/// <summary>
		/// An employee's schedule of a day (pay code and hours), from the schedules of the period.
		/// </summary>
		public async Task<DataResponse<T>> GetTimesheetSchedule<T>(int iEmployeeSeq, DateTime dCurrentDate, DateTime dStartDate, DateTime dEndDate)
		{
			return await TimeOne<T>("schedules", new { iEmployeeSeq }, r => TimeInPeriod(r, "dWorkDate", dCurrentDate, dCurrentDate));
		}

		/// <summary>
		/// Opens (creates when missing) an employee's timesheet for a period. Data is the timesheet's sequence.
		/// </summary>
		public async Task<DataResponse<int>> OpenTimesheet(int iEmployeeSeq, DateTime dStartDate, DateTime dEndDate, bool bOnline)
		{
			if (!bOnline)
			{
				return new DataResponse<int> { _errorCode = ErrorCodes.ConnectionError };
			}
			return await TimeCall<int>("opentimesheet", new { iEmployeeSeq, dStartDate, dEndDate });
		}

		/// <summary>
		/// Adds or changes a time record; the server files it in the employee's timesheet of its work date and works out the hours
		/// of a punch pair. Data is the record's sequence.
		/// </summary>
		public async Task<DataResponse<int>> SaveTimesheetDetail(FenteRio.Data.Models.Base.TimesheetModel.TimesheetDetail detail, bool bOnline)
		{
			if (!bOnline)
			{
				return new DataResponse<int> { _errorCode = ErrorCodes.ConnectionError };
			}
			var response = await TimeCall<int>("savetimesheetdetail", new { detail, cWho = TimeWho() });
			if (response._errorCode == ErrorCodes.OK)
			{
				TimeRecordModified = true;
			}
			return response;
		}

		/// <summary>
		/// Deletes a time record. Data is the count deleted.
		/// </summary>
		public async Task<DataResponse<int>> DeleteTimesheetDetail(string cTimeSeq, bool bOnline)
		{
			var response = new DataResponse<int>();
			if (!bOnline)
			{
				response._errorCode = ErrorCodes.ConnectionError;
				return response;
			}
			try
			{
				response.Data = await WebApi.Delete("timesheetdetails", new { iTimeSeq = int.Parse(cTimeSeq) });
				if (response.Data == 0)
				{
					response._errorCode = ErrorCodes.InvalidDataError;
				}
				TimeRecordModified = true;
			}
			catch (Exception ex)
			{
				response._errorCode = ErrorCodes.PostDataError;
				response._errorDescription = ex.Message;
			}
			return response;
		}

		/// <summary>
		/// The approval level of whoever is signed in: the employee's when working as an employee, else the supervisor's
		/// (0 when the access sets none: the server then takes the next level).
		/// </summary>
		int TimeApprovalLevel()
		{
			return (CurrentProfileType == ProfileType.Employee ? Access?.Employee?.nApprovalLevel : Access?.User?.nApprovalLevel) ?? 0;
		}

		/// <summary>
		/// Who is signed in, for the approval history.
		/// </summary>
		string TimeWho()
		{
			return Profile?.User?.cUserID ?? ((Profile?.Employee?.cFirstName ?? "") + " " + (Profile?.Employee?.cLastName ?? "")).Trim();
		}

		/// <summary>
		/// The employee submits timesheets ("1,2"): they reach the employee's approval level (1 when the access sets none).
		/// </summary>
		public async Task<DataResponse<int>> SubmitTimesheet(string cTimesheetSeqs, bool bOnline, string cComment)
		{
			if (!bOnline)
			{
				return new DataResponse<int> { _errorCode = ErrorCodes.ConnectionError };
			}
			var response = await TimeCallList<PostResponseObject>("timesheetstep", new { cAction = "Submit", seqs = TimeSeqs(cTimesheetSeqs), nLevel = Access?.Employee?.nApprovalLevel ?? 0, cWho = TimeWho(), cComment });
			return new DataResponse<int> { _errorCode = response._errorCode, _errorDescription = response._errorDescription, Data = response.DataList.Count(r => r.Success) };
		}

		/// <summary>
		/// The supervisor approves timesheets ("1,2"): each reaches the supervisor's approval level. One answer per timesheet.
		/// </summary>
		public async Task<DataResponseList<PostResponseObject>> ApproveTimesheets(string cTimesheetSeqs, bool bOnline, string cComment)
		{
			if (!bOnline)
			{
				return new DataResponseList<PostResponseObject> { _errorCode = ErrorCodes.ConnectionError };
			}
			return await TimeCallList<PostResponseObject>("timesheetstep", new { cAction = "Approve", seqs = TimeSeqs(cTimesheetSeqs), nLevel = TimeApprovalLevel(), cWho = TimeWho(), cComment });
		}

		/// <summary>
		/// The supervisor rejects timesheets: they go back to open (level 0).
		/// </summary>
		public async Task<DataResponseList<PostResponseObject>> RejectTimesheets(string cTimesheetSeqs, bool bOnline, string cComment)
		{
			if (!bOnline)
			{
				return new DataResponseList<PostResponseObject> { _errorCode = ErrorCodes.ConnectionError };
			}
			return await TimeCallList<PostResponseObject>("timesheetstep", new { cAction = "Reject", seqs = TimeSeqs(cTimesheetSeqs), nLevel = 0, cWho = TimeWho(), cComment });
		}

		/// <summary>
		/// Daily approval: the time records listed ("5,6", or as timesheet:record pairs "1:5,1:6" in cTimesheetTimeSeqs) reach
		/// the signed-in approval level; their timesheets (and those in cTimesheetSeqs) reach it too once all their records have.
		/// </summary>
		public async Task<DataResponseList<PostResponseObject>> DailyApproveSubmitTimesheets(string cTimesheetSeqs, string cTimeSeqs, bool bOnline, string cComment, string cTimesheetTimeSeqs)
		{
			if (!bOnline)
			{
				return new DataResponseList<PostResponseObject> { _errorCode = ErrorCodes.ConnectionError };
			}
			var pairs = (cTimesheetTimeSeqs ?? "").Split(',').Select(p => p.Split(':')).Where(p => p.Length == 2).ToList();
			return await TimeCallList<PostResponseObject>("dailyapprove", new
			{
				seqs = TimeSeqs(cTimesheetSeqs).Concat(TimeSeqs(string.Join(",", pairs.Select(p => p[0])))).Distinct().ToList(),
				timeSeqs = TimeSeqs(cTimeSeqs).Concat(TimeSeqs(string.Join(",", pairs.Select(p => p[1])))).ToList(),
				nLevel = TimeApprovalLevel(),
				cWho = TimeWho(),
				cComment
			});
		}

		/// <summary>
		/// Tells the supervisors that an employee agreed (or not) to a timesheet; the server files the message.
		/// </summary>
		public async Task<DataResponse<int>> SendTimesheetSubmitEmail(int iEmployeeSeq, int iTimesheetSeq, bool lAgreed, string cComment)
		{
			return await TimeCall<int>("timesheetemail", new { iEmployeeSeq, iTimesheetSeq, lAgreed, cComment });
		}

		/// <summary>
		/// Adds the punches an employee reports as missed, as unconfirmed punches. One answer per punch.
		/// </summary>
		public async Task<DataResponseList<PostResponseObject>> InsertUnconfirmedPunch(List<UnconfirmedPunchObj> punches)
		{
			var response = await TimeCallList<PostResponseObject>("missedpunches", new { punches });
			TimeRecordModified = TimeRecordModified || response._errorCode == ErrorCodes.OK;
			return response;
		}

		/// <summary>
		/// Confirms (or leaves unconfirmed) the unconfirmed punches of an employee's time records. One answer per record.
		/// </summary>
		public async Task<DataResponseList<PostResponseObject>> PostUnconfirmedPunchProcess(List<UnconfirmedPunch> punches, int iEmployeeSeq)
		{
			return await TimeCallList<PostResponseObject>("confirmpunches", new { iEmployeeSeq, punches });
		}

		/// <summary>
		/// The overtime of a time record split into comp time and paid hours.
		/// </summary>
		public async Task<DataResponse<CompTimeDto>> GetCompTime(int iEmployeeSeq, int iTimeSeq)
		{
			return await TimeCall<CompTimeDto>("comptime", new { iEmployeeSeq, iTimeSeq });
		}

		/// <summary>
		/// Moves a record's overtime to comp time (CompAll), to pay (PaidAll), or as the paid hours of the dto say (Save).
		/// </summary>
		public async Task<DataResponse<int>> AdjustCompTime(CompTimeDto compTime, int iEmployeeSeq, int iTimeSeq, CompAdjustmentType adjustment, DateTime dStartDate, DateTime dEndDate)
		{
			var response = await TimeCall<int>("adjustcomptime", new { compTime, iEmployeeSeq, iTimeSeq, cAdjustment = adjustment.ToString(), dStartDate, dEndDate });
			TimeRecordModified = TimeRecordModified || response._errorCode == ErrorCodes.OK;
			return response;
		}
	}
}
