// Stand-in for the company web server's time-keeping operations: pay periods of a pay cycle, filing time records in
// the employee's timesheet of the period, the timesheet steps (submit, approve, reject, daily approval) that move
// nApprovalStatus and keep who did it in "timesheetapprovals", a clock's punches, missed and unconfirmed punches, comp
// time, time-off requests and their status, leave (FMLA) eligibility from each employee's figures in "fmlaeligibility",
// leave kept by the HR system ("hrleave"), and open-shift pickup. Answers are { errorCode, message, data }.
using System.Globalization;
using System.Text.Json.Nodes;

namespace Stubs.WebApi;

public partial class Calls
{
	partial void AddTimeCalls()
	{
		_actions["payperiods"] = b => TimeOk(new JsonArray(TimePeriods(TimeInt(b["iEmployeeSeq"]), Store.Text(b["cPayCycleDescription"])).Select(p => p.DeepClone()).ToArray()));
		_actions["paycodes"] = TimePayCodes;
		_actions["opentimesheet"] = b => TimeOk(TimeOpen(TimeInt(b["iEmployeeSeq"]), TimeDate(b["dStartDate"]) ?? DateTime.Today));
		_actions["savetimesheetdetail"] = b => TimeRefusal((JsonObject)b["detail"]!) is string refusal ? TimeFail("ManualAuthorized", refusal) : TimeOk(TimeSaveDetail((JsonObject)b["detail"]!.DeepClone()));
		_actions["timesheetstep"] = TimeStep;
		_actions["dailyapprove"] = TimeDailyApprove;
		_actions["timesheetemail"] = b => { var m = (JsonObject)b.DeepClone(); m["iMailSeq"] = 0; m["dSent"] = TimeNow(); _store.Save("timesheetemails", m, "iMailSeq"); return TimeOk(1); };
		_actions["missedpunches"] = TimeMissedPunches;
		_actions["confirmpunches"] = TimeConfirmPunches;
		_actions["comptime"] = TimeCompTime;
		_actions["adjustcomptime"] = TimeAdjustCompTime;
		_actions["timeoffstatus"] = TimeOffStatus;
		_actions["addtimeoff"] = TimeOffAdd;
		_actions["fmlaeligibility"] = TimeFmlaEligibility;
		_actions["fmlaform"] = b => TimeOk(TimeFind("fmlaforms", ("iEmployeeSeq", Store.Text(b["empSeq"]))).FirstOrDefault() ?? new JsonObject());
		_actions["fmlarules"] = TimeFmlaRules;
		_actions["fmlasubmit"] = TimeFmlaSubmit;
		_actions["hrleave"] = TimeHRLeave;
		_actions["hrleaveform"] = TimeHRLeaveForm;
		_actions["hrleaveamount"] = b => TimeOk(new JsonObject { ["LeaveAmount"] = TimeLeaveAmount(TimeInt(b["iEmployeeSeq"]), b["request"]).ToString("0.##", CultureInfo.InvariantCulture) });
		_actions["hrleavesave"] = TimeHRLeaveSave;
		_actions["hrleavecancel"] = TimeHRLeaveCancel;
		_actions["pickupshift"] = TimePickupShift;
		_actions["networktime"] = b => TimeOk(TimeNow());
	}

	static JsonObject TimeOk(JsonNode? data) => new() { ["errorCode"] = "OK", ["message"] = "", ["data"] = data };
	static JsonObject TimeFail(string code, string message, JsonNode? data = null) => new() { ["errorCode"] = code, ["message"] = message, ["data"] = data };
	static string TimeNow() => DateTime.Now.ToString("s");
	static int TimeInt(JsonNode? n) => int.TryParse(Store.Text(n), NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : 0;
	static decimal TimeNum(JsonNode? n) => decimal.TryParse(Store.Text(n), NumberStyles.Number, CultureInfo.InvariantCulture, out decimal d) ? d : 0;
	static bool TimeBool(JsonNode? n) => Store.Text(n) == "true";
	static DateTime? TimeDate(JsonNode? n) => DateTime.TryParse(Store.Text(n).Replace('/', '-'), CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d : null;
	static JsonObject TimeResult(JsonNode? seq, bool ok, string message = "") => new() { ["iSeq"] = seq?.DeepClone(), ["Success"] = ok, ["cMessage"] = message };

	List<JsonObject> TimeFind(string collection, params (string Field, string Value)[] filter) =>
		_store.Find(collection, filter.Select(f => new KeyValuePair<string, string>(f.Field, f.Value))).OfType<JsonObject>().ToList();

	void TimePatch(string collection, string field, JsonNode? value, JsonObject fields) =>
		_store.Patch(collection, new[] { new KeyValuePair<string, string>(field, Store.Text(value)) }, fields);

	JsonObject? TimeEmployee(int seq) => TimeFind("employees", ("iSeq", seq.ToString())).FirstOrDefault();

	/// <summary>
	/// The pay periods of a cycle: the one named, else the employee's, else the company's first.
	/// </summary>
	List<JsonObject> TimePeriods(int employeeSeq, string cycle)
	{
		if (cycle == "")
			cycle = Store.Text(TimeEmployee(employeeSeq)?["cPayCycleDescription"]);
		if (cycle == "")
			cycle = Store.Text(_store.Load("paycycles").FirstOrDefault()?["cDescription"]);
		return TimeFind("payperiods", ("cPayCycleDescription", cycle));
	}

	JsonObject? TimePeriodOf(int employeeSeq, DateTime date) => TimePeriods(employeeSeq, "")
		.Where(p => Store.Text(p["PayPeriodEnum"]) != "ThisWeek" && TimeDate(p["dStartDate"]) <= date.Date && TimeDate(p["dEndDate"]) >= date.Date).OrderBy(p => TimeDate(p["dEndDate"]) - TimeDate(p["dStartDate"])).FirstOrDefault();

	/// <summary>
	/// The pay codes of the employee's pay policy (codes that list no policies are everyone's).
	/// </summary>
	JsonNode TimePayCodes(JsonObject b)
	{
		string policy = Store.Text(TimeEmployee(TimeInt(b["iEmployeeSeq"]))?["iPayPolicySeq"]);
		var codes = _store.Load("paycodes").OfType<JsonObject>().Where(c => policy == "" || Store.Text(c["cPayPolicies"]) == ""
			|| Store.Text(c["cPayPolicies"]).Split(',').Contains(policy));
		return TimeOk(new JsonArray(codes.Select(c => c.DeepClone()).ToArray()));
	}

	/// <summary>
	/// The employee's timesheet of the period that starts on the date, made when missing. Gives its sequence.
	/// </summary>
	int TimeOpen(int employeeSeq, DateTime start)
	{
		var sheet = TimeFind("timesheets", ("iEmployeeSeq", employeeSeq.ToString())).FirstOrDefault(t => TimeDate(t["dStartDate"]) == start.Date);
		if (sheet != null)
			return TimeInt(sheet["iTimesheetSeq"]);
		var period = TimePeriodOf(employeeSeq, start);
		var e = TimeEmployee(employeeSeq) ?? new JsonObject();
		var groups = new JsonArray(TimeFind("employeegroups", ("iEmployeeSeq", employeeSeq.ToString())).Select(g => (JsonNode)new JsonObject
			{ ["iGroupNumber"] = g["iGroupNumber"]?.DeepClone(), ["iGroupValueSeq"] = g["iGroupValueSeq"]?.DeepClone(), ["cGroupValue"] = g["cGroupValue"]?.DeepClone() }).ToArray());
		string name = Store.Text(e["cLastName"]) + ", " + Store.Text(e["cFirstName"]);
		var saved = _store.Save("timesheets", new JsonObject
		{
			["iTimesheetSeq"] = 0, ["iEmployeeSeq"] = employeeSeq, ["cEmployeeID"] = e["cID"]?.DeepClone(), ["cEmployeeFirstName"] = e["cFirstName"]?.DeepClone(),
			["cEmployeeLastName"] = e["cLastName"]?.DeepClone(), ["cFullName"] = name, ["cPayCycleDescription"] = period?["cPayCycleDescription"]?.DeepClone(), ["cFullGroup"] = Store.Text(e["cGroup1"]), ["cGroupByDescription"] = Store.Text(e["cGroup1"]),
			["GroupValueList"] = groups, ["dStartDate"] = start.Date.ToString("s"), ["dEndDate"] = (TimeDate(period?["dEndDate"]) ?? start.Date).ToString("s"),
			["nPayType"] = e["nPayType"]?.DeepClone() ?? 1, ["nApprovalStatus"] = 0, ["nEmpApprovalLevel"] = 1, ["lApprovalStatus"] = false, ["lApprovable"] = true, ["sortByException"] = "No Exception"
		}, "iTimesheetSeq");
		return TimeInt(saved["iTimesheetSeq"]);
	}

	/// <summary>
	/// Why a time record from the screens can't be filed: an out punch not after the in punch, a pay code outside the
	/// employee's pay policy, a group value the employee's access doesn't allow, or a record already approved. Null when it can.
	/// </summary>
	string? TimeRefusal(JsonObject d)
	{
		int employeeSeq = TimeInt(d["iEmployeeSeq"]);
		DateTime? dIn = TimeDate(d["dIn"]), dOut = TimeDate(d["dOut"]);
		if (dIn.HasValue && dOut.HasValue && dOut <= dIn)
			return "The out punch must be after the in punch.";
		var codes = TimePayCodes(new JsonObject { ["iEmployeeSeq"] = employeeSeq })["data"] as JsonArray ?? new JsonArray();
		if (!codes.Any(c => Store.Text(c?["nPayCode"]) == Store.Text(d["nPayCode"])))
			return "Pay code " + Store.Text(d["nPayCode"]) + " is not allowed for this employee.";
		string access = Store.Text(TimeEmployee(employeeSeq)?["iAccessSeq"]);
		foreach (var g in (d["GroupValueList"] as JsonArray ?? new JsonArray()).OfType<JsonObject>().Where(g => TimeInt(g["iGroupValueSeq"]) > 0))
		{
			string number = Store.Text(g["iGroupNumber"]), value = Store.Text(g["iGroupValueSeq"]);
			var allowed = TimeFind("groupaccess", ("iAccessSeq", access), ("nGroupNumber", number));
			if (TimeFind("groupvalues", ("iGroupNumber", number), ("iGroupValueSeq", value)).Count == 0 || (allowed.Count > 0 && !allowed.Any(a => Store.Text(a["iGroupValueSeq"]) == value)))
				return "Group value " + Store.Text(g["cGroupValue"]) + " is not allowed for this employee.";
		}
		var stored = TimeInt(d["iTimeSeq"]) > 0 ? TimeFind("timesheetdetails", ("iTimeSeq", Store.Text(d["iTimeSeq"]))).FirstOrDefault() : null;
		if (stored != null && TimeInt(stored["nApprovalStatus"]) >= 2)
			return "This time record is approved and can't be changed.";
		return null;
	}

	/// <summary>
	/// Files a time record in the employee's timesheet of its work date, with its pay code's code, type and calculation; a punch
	/// pair not overridden gets its hours.
	/// </summary>
	int TimeSaveDetail(JsonObject d)
	{
		int employeeSeq = TimeInt(d["iEmployeeSeq"]);
		DateTime work = TimeDate(d["dWorkDate"]) ?? TimeDate(d["dIn"]) ?? DateTime.Today;
		if (TimeInt(d["iTimeSeq"]) < 0)
			d["iTimeSeq"] = 0;
		var period = TimePeriodOf(employeeSeq, work);
		if (period != null)
		{
			d["iTimesheetSeq"] = TimeOpen(employeeSeq, TimeDate(period["dStartDate"])!.Value);
			d["dPayPeriodStart"] = period["dStartDate"]!.DeepClone();
			d["dPayPeriodEnd"] = period["dEndDate"]!.DeepClone();
		}
		var e = TimeEmployee(employeeSeq);
		if (e != null && Store.Text(d["cEmployeeID"]) == "")
		{
			d["cEmployeeID"] = e["cID"]?.DeepClone();
			d["cEmployeeFirstName"] = e["cFirstName"]?.DeepClone();
			d["cEmployeeLastName"] = e["cLastName"]?.DeepClone();
		}
		var code = TimeFind("paycodes", ("nPayCode", Store.Text(d["nPayCode"]))).FirstOrDefault();
		if (code != null)
		{
			d["cPaycode"] = code["cExpCode"]?.DeepClone();
			d["nCodeType"] = code["nCodeType"]?.DeepClone();
			d["nCalculate"] = code["nCalculate"]?.DeepClone();
		}
		DateTime? dIn = TimeDate(d["dIn"]), dOut = TimeDate(d["dOut"]);
		if (dIn.HasValue && dOut.HasValue && !TimeBool(d["lCalcOverride"]))
			d["nWorkHours"] = Math.Round((decimal)(dOut.Value - dIn.Value).TotalHours, 2);
		d["dWorkDate"] = work.Date.ToString("s");
		d["lMissingInPunch"] = !dIn.HasValue && dOut.HasValue;
		d["lMissingOutPunch"] = dIn.HasValue && !dOut.HasValue && work.Date < DateTime.Today;
		d["lPendingCalc"] = false;
		d["cInExpression"] ??= "";
		d["nTotalHours"] = TimeNum(d["nWorkHours"]) + Enumerable.Range(1, 5).Sum(i => TimeNum(d["nOT" + i + "Hours"]));
		int seq = TimeInt(_store.Save("timesheetdetails", d, "iTimeSeq")["iTimeSeq"]);
		DateTime monday = work.Date.AddDays(-(((int)work.DayOfWeek + 6) % 7));
		var week = TimeFind("timesheetdetails", ("iEmployeeSeq", employeeSeq.ToString())).Where(r => TimeDate(r["dWorkDate"]) >= monday && TimeDate(r["dWorkDate"]) < monday.AddDays(7)).ToList();
		foreach (var r in week)
			TimePatch("timesheetdetails", "iTimeSeq", r["iTimeSeq"], new JsonObject { ["nWeeklyHours"] = week.Where(o => TimeDate(o["dWorkDate"]) <= TimeDate(r["dWorkDate"])).Sum(o => TimeNum(o["nTotalHours"])) });
		return seq;
	}

	/// <summary>
	/// Submit (to the employee's level, 1 when none), approve (to the approver's level, else one level up) or
	/// reject (back to 0) timesheets; each step is kept with who made it.
	/// </summary>
	JsonNode TimeStep(JsonObject b)
	{
		string action = Store.Text(b["cAction"]);
		var results = new JsonArray();
		foreach (var seq in (b["seqs"] as JsonArray ?? new JsonArray()))
		{
			var sheet = TimeFind("timesheets", ("iTimesheetSeq", Store.Text(seq))).FirstOrDefault();
			if (sheet == null)
			{
				results.Add(TimeResult(seq, false, "Timesheet not found"));
				continue;
			}
			int level = TimeInt(b["nLevel"]);
			level = action == "Reject" ? 0 : level > 0 ? level : action == "Submit" ? 1 : TimeInt(sheet["nApprovalStatus"]) + 1;
			TimeSetLevel(sheet, level, action, Store.Text(b["cWho"]), Store.Text(b["cComment"]));
			results.Add(TimeResult(seq, true));
		}
		return TimeOk(results);
	}

	void TimeSetLevel(JsonObject sheet, int level, string action, string who, string comment)
	{
		var seq = sheet["iTimesheetSeq"];
		TimePatch("timesheets", "iTimesheetSeq", seq, new JsonObject { ["nApprovalStatus"] = level, ["lApprovalStatus"] = action == "Approve" });
		var details = new JsonObject { ["nApprovalStatus"] = level };
		if (action == "Reject")
			details["nDailyTSApprovalStatus"] = 0;
		TimePatch("timesheetdetails", "iTimesheetSeq", seq, details);
		_store.Save("timesheetapprovals", new JsonObject
		{
			["iTimesheetApprovalSeq"] = 0, ["iTimesheetSeq"] = seq?.DeepClone(), ["iEmployeeSeq"] = sheet["iEmployeeSeq"]?.DeepClone(), ["dStartDate"] = sheet["dStartDate"]?.DeepClone(),
			["nApprovalStatus"] = level, ["cAction"] = action, ["cApprovedBy"] = who, ["dApprovalDate"] = TimeNow(), ["cComment"] = comment
		}, "iTimesheetApprovalSeq");
	}

	/// <summary>
	/// Daily approval: the records listed, and all records of the whole timesheets listed, reach the level; a listed
	/// timesheet whose records all have it is approved. One answer per record, or per timesheet when no record is listed.
	/// </summary>
	JsonNode TimeDailyApprove(JsonObject b)
	{
		int level = Math.Max(1, TimeInt(b["nLevel"]));
		var results = new JsonArray();
		var marked = new JsonObject { ["nDailyTSApprovalStatus"] = level };
		foreach (var seq in (b["timeSeqs"] as JsonArray ?? new JsonArray()))
		{
			bool found = TimeFind("timesheetdetails", ("iTimeSeq", Store.Text(seq))).Count > 0;
			TimePatch("timesheetdetails", "iTimeSeq", seq, marked);
			results.Add(TimeResult(seq, found, found ? "" : "Time record not found"));
		}
		foreach (var seq in (b["wholeSeqs"] as JsonArray ?? new JsonArray()))
			TimePatch("timesheetdetails", "iTimesheetSeq", seq, (JsonObject)marked.DeepClone());
		bool records = results.Count > 0;
		foreach (var seq in (b["seqs"] as JsonArray ?? new JsonArray()).Concat(b["wholeSeqs"] as JsonArray ?? new JsonArray()))
		{
			var sheet = TimeFind("timesheets", ("iTimesheetSeq", Store.Text(seq))).FirstOrDefault();
			bool all = sheet != null && TimeFind("timesheetdetails", ("iTimesheetSeq", Store.Text(seq))).All(d => TimeInt(d["nDailyTSApprovalStatus"]) >= level);
			if (all)
				TimeSetLevel(sheet!, level, "Approve", Store.Text(b["cWho"]), Store.Text(b["cComment"]));
			if (!records || sheet == null)
				results.Add(TimeResult(seq, sheet != null, sheet == null ? "Timesheet not found" : ""));
		}
		return TimeOk(results);
	}

	/// <summary>
	/// The employee's record of the day that is open at the time (in before it, no out), or null.
	/// </summary>
	JsonObject? TimeOpenRecord(string emp, DateTime at) => TimeFind("timesheetdetails", ("iEmployeeSeq", emp))
		.FirstOrDefault(d => TimeDate(d["dWorkDate"]) == at.Date && TimeDate(d["dIn"]) < at && TimeDate(d["dOut"]) == null);

	/// <summary>
	/// A new record of the employee's day under the pay code (TimeSaveDetail fills in the code's details).
	/// </summary>
	JsonObject TimeNewRecord(string emp, DateTime at, JsonNode? payCode) => new()
	{
		["iTimeSeq"] = 0, ["iEmployeeSeq"] = TimeInt(emp), ["dWorkDate"] = at.Date.ToString("s"), ["dPunchDate"] = at.Date.ToString("s"), ["nPayCode"] = payCode?.DeepClone()
	};

	/// <summary>
	/// A clock's punch filed as time records of each employee it names: IN starts a record of its day, OUT closes the
	/// open one (with none, files the out alone), TRANSFER closes it and starts one in the punch's groups, HOURS and
	/// DOLLARS file the amount as hours or as pay under the punch's pay code.
	/// </summary>
	void TimeClockPunch(JsonObject p)
	{
		DateTime at = TimeDate(p["dPunchDate"]) ?? DateTime.Now;
		string type = Store.Text(p["cPunchType"]);
		foreach (string emp in Store.Text(p["cEmployeeSeqs"]).Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
		{
			var open = TimeOpenRecord(emp, at);
			if (type == "OUT" || (type == "TRANSFER" && open != null))
			{
				var closed = open ?? TimeNewRecord(emp, at, p["nPayCode"]);
				closed["dOut"] = at.ToString("s");
				TimeSaveDetail(closed);
			}
			if (type == "OUT")
				continue;
			var record = TimeNewRecord(emp, at, p["nPayCode"]);
			if (type is "IN" or "TRANSFER")
				record["dIn"] = at.ToString("s");
			if (type == "TRANSFER")
				record["GroupValueList"] = new JsonArray(Store.Text(p["cGroups"]).Split(',', StringSplitOptions.RemoveEmptyEntries).Select(g => g.Split(':')).Select(g => (JsonNode)new JsonObject
					{ ["iGroupNumber"] = TimeInt(g[0]), ["iGroupValueSeq"] = TimeFind("groupvalues", ("iGroupNumber", g[0]), ("cGroupValue", g[1])).FirstOrDefault()?["iGroupValueSeq"]?.DeepClone(), ["cGroupValue"] = g[1] }).ToArray());
			if (type is "HOURS" or "DOLLARS")
				record[type == "HOURS" ? "nWorkHours" : "nPayAmount"] = p["nAmount"]?.DeepClone();
			TimeSaveDetail(record);
		}
	}

	/// <summary>
	/// A missed punch closes the open record of its day (an unconfirmed out), or starts a record (an unconfirmed in).
	/// </summary>
	JsonNode TimeMissedPunches(JsonObject b)
	{
		var results = new JsonArray();
		foreach (var p in (b["punches"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
		{
			DateTime? at = TimeDate(p["UnconfirmedPunchDate"]);
			if (at == null)
			{
				results.Add(TimeResult(null, false, "No punch time"));
				continue;
			}
			string emp = Store.Text(p["EmpSeq"]);
			var open = TimeOpenRecord(emp, at.Value);
			var record = open ?? TimeNewRecord(emp, at.Value, p["PayCode"]);
			if (open == null)
			{
				record["dIn"] = at.Value.ToString("s");
				record["lUnconfirmedInPunch"] = true;
				record["lUnconfirmedInException"] = true;
			}
			else
			{
				record["dOut"] = at.Value.ToString("s");
				record["lUnconfirmedOutPunch"] = true;
				record["lUnconfirmedOutException"] = true;
			}
			results.Add(TimeResult(TimeSaveDetail(record), true));
		}
		return TimeOk(results);
	}

	/// <summary>
	/// An unconfirmed punch the employee confirms loses its exception; one left unconfirmed keeps it.
	/// </summary>
	JsonNode TimeConfirmPunches(JsonObject b)
	{
		var results = new JsonArray();
		foreach (var p in (b["punches"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
		{
			var fields = new JsonObject();
			if (TimeBool(p["inUnconfirmPunch"]))
				fields["lUnconfirmedInException"] = !TimeBool(p["inConfirmed"]);
			if (TimeBool(p["outUnconfirmPunch"]))
				fields["lUnconfirmedOutException"] = !TimeBool(p["outConfirmed"]);
			bool found = TimeFind("timesheetdetails", ("iTimeSeq", Store.Text(p["timeSeq"])), ("iEmployeeSeq", Store.Text(b["iEmployeeSeq"]))).Count > 0;
			if (found)
				TimePatch("timesheetdetails", "iTimeSeq", p["timeSeq"], fields);
			results.Add(TimeResult(p["timeSeq"], found, found ? "" : "Time record not found"));
		}
		return TimeOk(results);
	}

	JsonObject? TimeRecord(JsonObject b) => TimeFind("timesheetdetails", ("iTimeSeq", Store.Text(b["iTimeSeq"]))).FirstOrDefault();

	/// <summary>
	/// A record's overtime per level: all of it available, the comp part as kept, the rest paid.
	/// </summary>
	JsonNode TimeCompTime(JsonObject b)
	{
		var d = TimeRecord(b);
		if (d == null)
			return TimeFail("InvalidDataNoTimesheetFoundForEmployee", "Time record not found");
		var settings = _store.Load("clients").FirstOrDefault()?["SystemSettings"] as JsonObject ?? new JsonObject();
		int levels = Math.Clamp(TimeInt(settings["nOTLevelCount"]), 1, 5);
		var captions = Store.Text(TimeEmployee(TimeInt(d["iEmployeeSeq"]))?["cOvertimeCaptions"]).Split(',', StringSplitOptions.RemoveEmptyEntries);
		JsonArray Values(Func<int, decimal> f) => new(Enumerable.Range(1, levels).Select(i => (JsonNode)new JsonObject { ["nValue"] = f(i) }).ToArray());
		return TimeOk(new JsonObject
		{
			["lCompTimeEnabled"] = settings["lCompTimeEnabled"]?.DeepClone() ?? true, ["lAllowUOT"] = settings["lAllowUOT"]?.DeepClone() ?? false,
			["OTHeader"] = new JsonArray(Enumerable.Range(1, levels).Select(i => (JsonNode)(i <= captions.Length ? captions[i - 1].Trim() : "OT" + i)).ToArray()),
			["AvailableOTHours"] = Values(i => TimeNum(d["nOT" + i + "Hours"])),
			["CompOTHours"] = Values(i => TimeNum(d["nRawCompOT" + i + "Hours"])),
			["OTHoursPaid"] = Values(i => TimeNum(d["nOT" + i + "Hours"]) - TimeNum(d["nRawCompOT" + i + "Hours"]))
		});
	}

	/// <summary>
	/// CompAll banks all overtime, PaidAll pays it all, Save banks what isn't paid.
	/// </summary>
	JsonNode TimeAdjustCompTime(JsonObject b)
	{
		var d = TimeRecord(b);
		if (d == null)
			return TimeFail("InvalidDataNoTimesheetFoundForEmployee", "Time record not found");
		var paid = b["compTime"]?["OTHoursPaid"] as JsonArray ?? new JsonArray();
		string how = Store.Text(b["cAdjustment"]);
		var fields = new JsonObject();
		decimal total = 0;
		for (int i = 1; i <= 5; i++)
		{
			decimal available = TimeNum(d["nOT" + i + "Hours"]);
			decimal comp = how == "CompAll" ? available : how == "PaidAll" ? 0 : i <= paid.Count ? Math.Clamp(available - TimeNum(paid[i - 1]?["nValue"]), 0, available) : TimeNum(d["nRawCompOT" + i + "Hours"]);
			fields["nRawCompOT" + i + "Hours"] = comp;
			total += comp;
		}
		fields["nCompOTTotalHours"] = total;
		TimePatch("timesheetdetails", "iTimeSeq", d["iTimeSeq"], fields);
		return TimeOk(1);
	}

	/// <summary>
	/// A supervisor's decision on time-off requests; a canceled request stays closed. The messages that name a request
	/// take its new status in the same place of their list.
	/// </summary>
	JsonNode TimeOffStatus(JsonObject b)
	{
		var results = new JsonArray();
		foreach (var seq in (b["seqs"] as JsonArray ?? new JsonArray()))
		{
			var request = TimeFind("timeoffrequests", ("iScheduleSeq", Store.Text(seq))).FirstOrDefault();
			bool open = request != null && TimeInt(request["iStatus"]) != -2;
			if (open)
			{
				TimePatch("timeoffrequests", "iScheduleSeq", seq, new JsonObject
				{
					["iStatus"] = TimeInt(b["iStatus"]), ["iApprovalLevel"] = TimeInt(b["iApprovalLevel"]), ["cSupervisorComment"] = Store.Text(b["cSupervisorComment"]),
					["cApprovedBy"] = Store.Text(b["cWho"]), ["dStatusDate"] = TimeNow()
				});
				foreach (var m in TimeFind("messages"))
				{
					int at = Array.IndexOf(Store.Text(m["iScheduleSeq"]).Split(','), Store.Text(seq));
					if (at < 0)
						continue;
					var states = Store.Text(m["nScheduleStatus"]).Split(',');
					states[at] = TimeInt(b["iStatus"]).ToString(CultureInfo.InvariantCulture);
					TimePatch("messages", "iSeq", m["iSeq"], new JsonObject { ["nScheduleStatus"] = string.Join(",", states) });
				}
			}
			results.Add(TimeResult(seq, open, request == null ? "Request not found" : open ? "" : "Request is closed"));
		}
		return TimeOk(results);
	}

	bool TimeOffTaken(string employeeSeq, DateTime date) => TimeFind("timeoffrequests", ("iEmployeeSeq", employeeSeq))
		.Any(r => TimeDate(r["dWorkDate"]) == date.Date && TimeInt(r["iStatus"]) is 0 or 1 or -3 or -4);

	/// <summary>
	/// Files time-off requests, none when a date already has an open request.
	/// </summary>
	JsonNode TimeOffAdd(JsonObject b)
	{
		var requests = (b["requests"] as JsonArray ?? new JsonArray()).OfType<JsonObject>().ToList();
		var taken = requests.Where(r => TimeOffTaken(Store.Text(r["iEmployeeSeq"]), TimeDate(r["dWorkDate"]) ?? DateTime.MinValue)).ToList();
		if (taken.Count > 0)
			return TimeFail("ConflictTimeOff", "Time off is already requested on " + string.Join(", ", taken.Select(r => TimeDate(r["dWorkDate"])!.Value.ToString("MM/dd/yyyy"))));
		foreach (var r in requests)
		{
			var copy = (JsonObject)r.DeepClone();
			copy["iScheduleSeq"] = 0;
			copy["cPaycode"] = TimeFind("paycodes", ("nPayCode", Store.Text(r["nPayCode"]))).FirstOrDefault()?["cExpCode"]?.DeepClone();
			_store.Save("timeoffrequests", copy, "iScheduleSeq");
		}
		return TimeOk(requests.Count);
	}

	/// <summary>
	/// The dates a leave request covers: its list, or its range on the days of week it applies to.
	/// </summary>
	static List<DateTime> TimeLeaveDates(JsonNode? info)
	{
		if (TimeInt(info?["dateType"]) == 2)
			return (info?["dateList"] as JsonArray ?? new JsonArray()).Select(d => TimeDate(d)).Where(d => d.HasValue).Select(d => d!.Value.Date).ToList();
		DateTime? start = TimeDate(info?["startDate"]), end = TimeDate(info?["endDate"]) ?? start;
		var days = info?["appliedDaysOfWeek"] as JsonArray;
		var dates = new List<DateTime>();
		for (var d = start; d.HasValue && d <= end; d = d.Value.AddDays(1))
			if (days == null || days.Count < 7 || TimeBool(days[(int)d.Value.DayOfWeek]))
				dates.Add(d.Value.Date);
		return dates;
	}

	static decimal TimeLeaveHoursPerDay(JsonNode? absence)
	{
		if (TimeInt(absence?["type"]) == 2 && TimeSpan.TryParse(Store.Text(absence?["startTime"]), out var from) && TimeSpan.TryParse(Store.Text(absence?["endTime"]), out var to))
			return (decimal)(to - from).TotalHours;
		return TimeNum(absence?["hours"]);
	}

	/// <summary>
	/// Eligibility from the employee's figures (12 months of service, 1250 hours worked, enough balance), whether a leave
	/// rule covers the pay code, and whether a date already has a request.
	/// </summary>
	JsonNode TimeFmlaEligibility(JsonObject f)
	{
		var figures = TimeFind("fmlaeligibility", ("iEmployeeSeq", Store.Text(f["empSeq"]))).FirstOrDefault() ?? new JsonObject();
		var dates = TimeLeaveDates(f["requestDateInfo"]);
		decimal requested = dates.Count * TimeLeaveHoursPerDay(f["requestAbsenceTypeInfo"]);
		bool covered = _store.Load("fmlarules").Any(r => r?["payCodes"] is JsonObject codes && codes.ContainsKey(Store.Text(f["payCode"])));
		int months = TimeInt(figures["nServiceMonths"]);
		decimal worked = TimeNum(figures["nWorkHours"]), balance = TimeNum(figures["nAvailableHours"]);
		return TimeOk(new JsonObject
		{
			["hasTask"] = covered, ["errorCode"] = covered ? 0 : 1,
			["dateRangeValidationStatus"] = dates.Any(d => TimeOffTaken(Store.Text(f["empSeq"]), d)) ? 1 : 0,
			["requestedHours"] = requested.ToString("0.##", CultureInfo.InvariantCulture),
			["Period_startDate"] = dates.Count > 0 ? dates.Min().ToString("MM/dd/yyyy") : "", ["Period_endDate"] = dates.Count > 0 ? dates.Max().ToString("MM/dd/yyyy") : "",
			["EmployeeEligibility"] = new JsonObject
			{
				["isEligible"] = months >= 12 && worked >= 1250 && balance >= requested,
				["serviceMonths"] = new JsonObject { ["months"] = months, ["isEligible"] = months >= 12 },
				["workHours"] = new JsonObject { ["hours"] = worked.ToString(CultureInfo.InvariantCulture), ["isEligible"] = worked >= 1250 },
				["availableBalance"] = new JsonObject { ["hours"] = balance.ToString(CultureInfo.InvariantCulture), ["isEligible"] = balance >= requested }
			}
		});
	}

	/// <summary>
	/// The leave rules that cover the request's pay code, with their reason codes and pay codes.
	/// </summary>
	JsonNode TimeFmlaRules(JsonObject f)
	{
		var rules = _store.Load("fmlarules").OfType<JsonObject>().Where(r => r["payCodes"] is JsonObject c && c.ContainsKey(Store.Text(f["payCode"]))).ToList();
		JsonObject Merge(string field) => new(rules.SelectMany(r => (r[field] as JsonObject ?? new JsonObject()).Select(p => KeyValuePair.Create(p.Key, p.Value?.DeepClone()))).DistinctBy(p => p.Key));
		return TimeOk(new JsonObject
		{
			["fmlaRuleId"] = new JsonArray(rules.Select(r => r["fmlaRuleId"]?.DeepClone()).ToArray()), ["reasonCodes"] = Merge("reasonCodes"), ["payCodes"] = Merge("payCodes")
		});
	}

	/// <summary>
	/// Files a leave request as one time-off request per date, under its rule and reason.
	/// </summary>
	JsonNode TimeFmlaSubmit(JsonObject b)
	{
		var f = b["fields"] as JsonObject ?? new JsonObject();
		var dates = TimeLeaveDates(f["requestDateInfo"]);
		decimal hours = TimeLeaveHoursPerDay(f["requestAbsenceTypeInfo"]);
		var requests = new JsonArray(dates.Select(d => (JsonNode)new JsonObject
		{
			["iEmployeeSeq"] = TimeInt(f["empSeq"]), ["cEmployeeFullName"] = Store.Text(b["cEmployeeFullName"]), ["dWorkDate"] = d.ToString("s"), ["dRequestedDate"] = TimeNow(),
			["tStartTime"] = d.AddHours(8).ToString("s"), ["tEndTime"] = d.AddHours(8).AddHours((double)hours).ToString("s"),
			["nPayCode"] = TimeInt(b["nPayCode"]), ["nHoursRequested"] = hours, ["iStatus"] = 0, ["cEmployeeComment"] = Store.Text(f["notes"]),
			["cReasonCode"] = Store.Text(f["reasonCode"]), ["iFMLARuleId"] = TimeInt(f["fmlaRuleId"]), ["cFMLACase"] = Store.Text(f["requestTypeInfo"]?["code"])
		}).ToArray());
		if (dates.Count == 0)
			return TimeFail("InvalidParameterDateRange", "The request has no dates.");
		return TimeOffAdd(new JsonObject { ["requests"] = requests });
	}

	JsonObject? TimeLeave(int employeeSeq) => TimeFind("hrleave", ("iEmployeeSeq", employeeSeq.ToString())).FirstOrDefault();

	/// <summary>
	/// The employee's leave as of a date: balances, scheduled leave from that date on, pending requests.
	/// </summary>
	JsonNode TimeHRLeave(JsonObject b)
	{
		var leave = TimeLeave(TimeInt(b["iEmployeeSeq"]));
		if (leave == null)
			return TimeOk(new JsonObject { ["LeaveUnit"] = "Hours", ["ShowLeaveRequestButton"] = false, ["AvailableLeave"] = new JsonArray() });
		DateTime asOf = TimeDate(b["dAsOfDate"]) ?? DateTime.Today;
		var scheduled = leave["ScheduledLeave"] as JsonArray ?? new JsonArray();
		leave["ScheduledLeave"] = new JsonArray(scheduled.Where(s => TimeDate(s?["EndDate"]) >= asOf.Date).Select(s => s!.DeepClone()).ToArray());
		return TimeOk(leave);
	}

	JsonNode TimeHRLeaveForm(JsonObject b)
	{
		var leave = TimeLeave(TimeInt(b["iEmployeeSeq"])) ?? new JsonObject();
		var types = (leave["AvailableLeave"] as JsonArray ?? new JsonArray()).Select(a => (JsonNode)new JsonObject { ["TypeToken"] = Store.Text(a?["LeaveType"]), ["LeaveTypeName"] = Store.Text(a?["LeaveType"]) });
		return TimeOk(new JsonObject { ["LeaveUnits"] = leave["LeaveUnit"]?.DeepClone(), ["CalculateLeave"] = leave["lCalculateLeave"]?.DeepClone() ?? false, ["LeaveTypes"] = new JsonArray(types.ToArray()) });
	}

	/// <summary>
	/// Working days (Monday to Friday) between the dates, in days or in hours of the employee's working day.
	/// </summary>
	decimal TimeLeaveAmount(int employeeSeq, JsonNode? request)
	{
		var leave = TimeLeave(employeeSeq) ?? new JsonObject();
		DateTime? start = TimeDate(request?["StartDate"]), end = TimeDate(request?["EndDate"]);
		int days = 0;
		for (var d = start; d.HasValue && d <= end; d = d.Value.AddDays(1))
			if (d.Value.DayOfWeek is not DayOfWeek.Saturday and not DayOfWeek.Sunday)
				days++;
		return Store.Text(leave["LeaveUnit"]) == "Days" ? days : days * TimeNum(leave["nHoursPerDay"]);
	}

	/// <summary>
	/// Files a leave request as pending; asking more than the balance needs the employee to confirm the warning first.
	/// </summary>
	JsonNode TimeHRLeaveSave(JsonObject b)
	{
		int employeeSeq = TimeInt(b["iEmployeeSeq"]);
		var leave = TimeLeave(employeeSeq);
		var request = b["request"] as JsonObject ?? new JsonObject();
		if (leave == null)
			return TimeFail("InvalidDataError", "No leave is kept for this employee.");
		decimal amount = TimeNum(request["LeaveAmount"]);
		var balance = (leave["AvailableLeave"] as JsonArray ?? new JsonArray()).FirstOrDefault(a => Store.Text(a?["LeaveType"]) == Store.Text(request["LeaveType"]));
		if (amount > TimeNum(balance?["AvailableAmount"]) && !TimeBool(request["WasWarned"]))
			return TimeFail("Error", "Warning", new JsonObject { ["ErrorMessage"] = $"{Store.Text(request["LeaveType"])}: {amount} asked, {TimeNum(balance?["AvailableAmount"])} available. Request anyway?" });
		var pending = leave["PendingLeave"] as JsonArray ?? new JsonArray();
		pending.Add(new JsonObject
		{
			["Token"] = Guid.NewGuid().ToString("N"), ["LeaveType"] = request["LeaveType"]?.DeepClone(), ["LeaveQuantity"] = amount,
			["StartDate"] = request["StartDate"]?.DeepClone(), ["EndDate"] = request["EndDate"]?.DeepClone(), ["EmployeeComment"] = request["Comment"]?.DeepClone()
		});
		TimePatch("hrleave", "iEmployeeSeq", employeeSeq, new JsonObject { ["PendingLeave"] = pending.DeepClone() });
		return TimeOk(request.DeepClone());
	}

	JsonNode TimeHRLeaveCancel(JsonObject b)
	{
		int employeeSeq = TimeInt(b["iEmployeeSeq"]);
		var pending = TimeLeave(employeeSeq)?["PendingLeave"] as JsonArray ?? new JsonArray();
		var left = pending.Where(p => Store.Text(p?["Token"]) != Store.Text(b["cToken"])).Select(p => p!.DeepClone()).ToArray();
		if (left.Length == pending.Count)
			return TimeFail("InvalidDataError", "Leave request not found.");
		TimePatch("hrleave", "iEmployeeSeq", employeeSeq, new JsonObject { ["PendingLeave"] = new JsonArray(left) });
		return TimeOk(1);
	}

	/// <summary>
	/// An employee asks for an open shift nobody asked for yet: it waits for approval (status 1).
	/// </summary>
	JsonNode TimePickupShift(JsonObject b)
	{
		var shift = TimeFind("schedules", ("iScheduleSeq", Store.Text(b["iScheduleSeq"]))).FirstOrDefault();
		if (shift == null || !TimeBool(shift["lOpenSchedule"]))
			return TimeFail("ScheduleDataRecordNotFound", "Open shift not found.");
		if (TimeInt(shift["iOpenScheduleRequestStatus"]) != 0)
			return TimeFail("ScheduleDuplicateError", "This shift was already asked for.");
		TimePatch("schedules", "iScheduleSeq", shift["iScheduleSeq"], new JsonObject
			{ ["iOpenScheduleRequestStatus"] = 1, ["iRequestEmployeeSeq"] = TimeInt(b["iEmployeeSeq"]), ["dRequestDate"] = TimeNow() });
		return TimeOk(1);
	}
}
