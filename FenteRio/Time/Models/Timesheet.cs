/*
 * Data shapes for timesheets as they move between the web API and the time screens, with no logic
 * of their own. The base TimesheetDetail holds the stored record, and the derived TimesheetDetail
 * adds what a screen needs beside it. The other classes carry a pay period summary per employee,
 * approval steps, shown fields, a day's schedule, punch confirmations and hour totals. The
 * ICommand properties are marked JsonIgnore, so Newtonsoft.Json skips them both ways; they never
 * reach the API and must be set again in code after every load.
 */
namespace FenteRio.Data.Models.Base.TimesheetModel
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using FenteRio.Data.Models.Base.GroupModel;

	/// <summary>
	/// One time record of a timesheet as the web API stores it: a punch pair or an amount for one work date.
	/// </summary>
	public partial class TimesheetDetail
	{
		public int iTimeSeq { get; set; }
		public int iTimesheetSeq { get; set; }
		public int iEmployeeSeq { get; set; }
		public int iNoteSeq { get; set; }
		public string cEmployeeID { get; set; }
		public string cEmployeeFirstName { get; set; }
		public string cEmployeeLastName { get; set; }
		public DateTime dWorkDate { get; set; }
		public DateTime dPunchDate { get; set; }
		/// <summary>
		/// Nullable, so a record may lack an in or out time, and readers must check HasValue before
		/// doing time arithmetic.
		/// </summary>
		public DateTime? dIn { get; set; }
		public DateTime? dOut { get; set; }
		/// <summary>
		/// Not nullable, so when the JSON leaves these out they stay DateTime.MinValue rather than
		/// null.
		/// </summary>
		public DateTime dPayPeriodStart { get; set; }
		public DateTime dPayPeriodEnd { get; set; }
		public int nPayCode { get; set; }
		public string cPaycode { get; set; }
		/// <summary>
		/// Plain ints with no enum type, so any number deserializes without a check.
		/// </summary>
		public int nCodeType { get; set; }
		public string cReasonCode { get; set; }
		public string cExpCode { get; set; }
		public string cNotes { get; set; }
		public string cMoreInfo { get; set; }
		public string cInExpression { get; set; }
		public string cInGPS { get; set; }
		public string cOutGPS { get; set; }
		public bool lHasGPS { get; set; }
		public string cUnauthorizedOT { get; set; }
		/// <summary>
		/// Regular hours plus five overtime levels, one for each of the five nRawCompOT fields
		/// below; decimal keeps fractions such as 7.75 exact.
		/// </summary>
		public decimal nWorkHours { get; set; }
		public decimal nOT1Hours { get; set; }
		public decimal nOT2Hours { get; set; }
		public decimal nOT3Hours { get; set; }
		public decimal nOT4Hours { get; set; }
		public decimal nOT5Hours { get; set; }
		public decimal nRawCompOT1Hours { get; set; }
		public decimal nRawCompOT2Hours { get; set; }
		public decimal nRawCompOT3Hours { get; set; }
		public decimal nRawCompOT4Hours { get; set; }
		public decimal nRawCompOT5Hours { get; set; }
		public decimal nCompOTTotalHours { get; set; }
		public decimal nScheduleHours { get; set; }
		public decimal nDailyHours { get; set; }
		public decimal nDailyTotalHours { get; set; }
		public decimal nPayRate { get; set; }
		public decimal nPayAmount { get; set; }
		public decimal nQuantityGood { get; set; }
		public decimal nQuantityBad { get; set; }
		/// <summary>
		/// Held as double, while nQuantityGood and nQuantityBad above are decimal; converting
		/// between the two types is not exact for every value.
		/// </summary>
		public double nQuantityGoodDL { get; set; }
		public double nQuantityBadDL { get; set; }
		/// <summary>
		/// The int status and the bool flag are separate auto-properties; setting one does not
		/// change the other.
		/// </summary>
		public int nApprovalStatus { get; set; }
		public bool lApprovalStatus { get; set; }
		public int nDailyTSApprovalStatus { get; set; }
		public bool lCalcOverride { get; set; }
		public bool lCalculate { get; set; }
		public int nCalculate { get; set; }
		public bool lPCType { get; set; }
		public bool lPendingCalc { get; set; }
		public int nWorkDateType { get; set; }
		public int nHoursException { get; set; }
		public int nInPunchException { get; set; }
		public int nOutPunchException { get; set; }
		public bool lMissingInPunch { get; set; }
		public bool lMissingOutPunch { get; set; }
		public bool lTardyException { get; set; }
		public bool lEarlyOutException { get; set; }
		public bool lOvertimeException { get; set; }
		public bool lUnconfirmedInPunch { get; set; }
		public bool lUnconfirmedOutPunch { get; set; }
		public bool lUnconfirmedInException { get; set; }
		public bool lUnconfirmedOutException { get; set; }
		public int TimeRecordStatus { get; set; }
		public decimal nTotalHours { get; set; }
		public decimal nWeeklyHours { get; set; }
		/// <summary>
		/// An ObservableCollection, so bound views hear of added or removed groups; it is null when
		/// the JSON has no list.
		/// </summary>
		public ObservableCollection<GroupValue> GroupValueList { get; set; }
		public List<int> AccessibleGroupList { get; set; }
	}
}

namespace FenteRio.Data.Models.TimesheetModel
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Windows.Input;
	using Newtonsoft.Json;

	/// <summary>
	/// A time record with what the timesheet screens show beside it (row colour, totals, approval marks).
	/// </summary>
	public partial class TimesheetDetail : FenteRio.Data.Models.Base.TimesheetModel.TimesheetDetail
	{
		public string rowColor { get; set; }
		public bool showDate { get; set; }
		public string cAmount { get; set; }
		public bool cAmountShow { get; set; }
		public string GroupByName { get; set; }
		public bool isEdit { get; set; }
		public bool IsChecked { get; set; }
		public bool IsShowCheckBox { get; set; }
		public string CheckBox1 { get; set; }
		public bool DailyApproval { get; set; }
		public bool DailyApprovalWithCheck { get; set; }
		/// <summary>
		/// A string kept apart from the inherited decimal nDailyTotalHours; neither one updates the
		/// other.
		/// </summary>
		public string DailyTotalHours { get; set; }
		public bool lDailyTotalHrs { get; set; }
		public int nDailyTotalHrsCol { get; set; }
		public decimal OTTotalHoursOnePunch { get; set; }
		public bool PendingCalc { get; set; }
		public bool bUseXamarinForm { get; set; }
		/// <summary>
		/// Plain TimeSpan values, unlike the nullable dIn and dOut, so a missing punch shows up
		/// here as zero (00:00) and cannot be told apart from midnight.
		/// </summary>
		public TimeSpan InTimeSpan { get; set; }
		public TimeSpan OutTimeSpan { get; set; }
		/// <summary>
		/// Not serialized, so an API round trip leaves it null until code assigns it again.
		/// </summary>
		[JsonIgnore]
		public ICommand OnTapApprove { get; set; }
	}

	/// <summary>
	/// One employee's timesheet for a pay period, with its exceptions, as the approval lists show it.
	/// </summary>
	public partial class TimesheetSummary
	{
		/// <summary>
		/// Hours here are double, while the detail records use decimal; totals built from details
		/// need an explicit cast and may pick up rounding.
		/// </summary>
		public int iTimesheetSeq { get; set; }
		public int iEmployeeSeq { get; set; }
		public string cEmployeeID { get; set; }
		public string cEmployeeFirstName { get; set; }
		public string cEmployeeLastName { get; set; }
		public string cFullName { get; set; }
		public string cFullGroup { get; set; }
		public DateTime dStartDate { get; set; }
		public DateTime dEndDate { get; set; }
		public string cPayCycleDescription { get; set; }
		public string cGroupByDescription { get; set; }
		public int nPayType { get; set; }
		public int nApprovalStatus { get; set; }
		public int nEmpApprovalLevel { get; set; }
		public bool lApprovalStatus { get; set; }
		public bool lApprovable { get; set; }
		public double nWorkHours { get; set; }
		public double nOT1Hours { get; set; }
		public double nOT2Hours { get; set; }
		public double nOT3Hours { get; set; }
		public double nOT4Hours { get; set; }
		public double nOT5Hours { get; set; }
		/// <summary>
		/// The int counters and the bool flags below are stored separately, and nothing here keeps
		/// them consistent.
		/// </summary>
		public int nMissPunchException { get; set; }
		public int nTardyException { get; set; }
		public int nEarlyOutException { get; set; }
		public int nAbsenceException { get; set; }
		public bool lAbsenceException { get; set; }
		public bool lMissPunchException { get; set; }
		public bool lUnConfirmPunchException { get; set; }
		public bool lTardyException { get; set; }
		public bool lEarlyOutException { get; set; }
		public bool lOvertimeException { get; set; }
		public string cExceptionDesc1 { get; set; }
		public string cExceptionDesc2 { get; set; }
		public string sortByException { get; set; }
		public string rowColor { get; set; }
		public bool Checked { get; set; }
		public bool Tap1 { get; set; }
		public bool Tap2 { get; set; }
		public bool View1 { get; set; }
		public bool View2a { get; set; }
		public bool View2b { get; set; }
		public string icon1Source { get; set; }
		public string icon2Source { get; set; }
		public string icon3Source { get; set; }
		public string icon4Source { get; set; }
		public string icon5Source { get; set; }
		public string icon6Source { get; set; }
		/// <summary>
		/// Both tap commands are skipped by the JSON serializer and must be set after loading.
		/// </summary>
		[JsonIgnore]
		public ICommand _OnTapApprove1 { get; set; }
		[JsonIgnore]
		public ICommand _OnTapApprove2 { get; set; }
	}

	/// <summary>
	/// One step of a timesheet's approval (submit 1, approvals at higher levels, reject 0): who, when, with which comment.
	/// </summary>
	public partial class TimesheetApproval
	{
		public int iTimesheetApprovalSeq { get; set; }
		public int iTimesheetSeq { get; set; }
		public int iEmployeeSeq { get; set; }
		/// <summary>
		/// dStartDate and dApprovalDate are not nullable, so a missing value reads as
		/// DateTime.MinValue.
		/// </summary>
		public DateTime dStartDate { get; set; }
		public int nApprovalStatus { get; set; }
		public string cAction { get; set; }
		public string cApprovedBy { get; set; }
		public DateTime dApprovalDate { get; set; }
		public string cComment { get; set; }
	}

	/// <summary>
	/// A field that the timesheet screens show.
	/// </summary>
	public partial class TimesheetField
	{
		/// <summary>
		/// Carries only the enum value, with no caption or order.
		/// </summary>
		public FenteRio.Data.Enumerations.TimesheetField FieldEnum { get; set; }
	}

	/// <summary>
	/// The schedule of an employee's day as the time dashboard measures it: its pay code and hours.
	/// </summary>
	public partial class TimesheetDetailV2
	{
		public int iEmployeeSeq { get; set; }
		public DateTime dWorkDate { get; set; }
		public int nPayCode { get; set; }
		/// <summary>
		/// Decimal, like the schedule hours on the base TimesheetDetail, so the two compare without
		/// conversion.
		/// </summary>
		public decimal nScheduleHours { get; set; }
	}

	/// <summary>
	/// The answer of an employee about the unconfirmed in/out punches of one time record.
	/// </summary>
	public partial class UnconfirmedPunch
	{
		public int timeSeq { get; set; }
		public DateTime workdate { get; set; }
		/// <summary>
		/// Each side has two independent bools: whether the punch is unconfirmed, and the answer.
		/// Because a bool defaults to false, a "no" and a missing answer look the same.
		/// </summary>
		public bool inUnconfirmPunch { get; set; }
		public bool inConfirmed { get; set; }
		public bool outUnconfirmPunch { get; set; }
		public bool outConfirmed { get; set; }
	}

	/// <summary>
	/// A punch the employee reports as missed, to be added unconfirmed.
	/// </summary>
	public partial class UnconfirmedPunchObj
	{
		public int EmpSeq { get; set; }
		/// <summary>
		/// The date is held both as a DateTime and as the DateString and TimeString text; they are
		/// not linked, so a sender must fill them to agree.
		/// </summary>
		public DateTime UnconfirmedPunchDate { get; set; }
		public int PayCode { get; set; }
		public string DateString { get; set; }
		public string TimeString { get; set; }
	}

	/// <summary>
	/// Hours of a timesheet added up by pay code, day or week, with the columns the hours screen shows.
	/// </summary>
	public partial class TimesheetHoursSummary
	{
		/// <summary>
		/// The text that the rows were grouped by, such as a pay code, a day or a week.
		/// </summary>
		public string GroupedKey { get; set; }
		public decimal nWorkHours { get; set; }
		public decimal nOT1Hours { get; set; }
		public decimal nOT2Hours { get; set; }
		public decimal nOT3Hours { get; set; }
		public decimal nOT4Hours { get; set; }
		public decimal nOT5Hours { get; set; }
		public decimal nRawCompOT1Hours { get; set; }
		public decimal nRawCompOT2Hours { get; set; }
		public decimal nRawCompOT3Hours { get; set; }
		public decimal nRawCompOT4Hours { get; set; }
		public decimal nRawCompOT5Hours { get; set; }
		public decimal nCompOTTotalHours { get; set; }
		public decimal nPayAmount { get; set; }
		public double nQuantityGoodDL { get; set; }
		public double nQuantityBadDL { get; set; }
		public string rowColor { get; set; }
		/// <summary>
		/// Fifteen column numbers, one each for regular hours, five overtime levels, five comp
		/// levels, the comp total, earnings and deductions, and good and bad quantity. They match
		/// the fifteen show flags and the fifteen widths below in count.
		/// </summary>
		public int SummaryRegHoursColumn { get; set; }
		public int SummaryOT1Column { get; set; }
		public int SummaryOT2Column { get; set; }
		public int SummaryOT3Column { get; set; }
		public int SummaryOT4Column { get; set; }
		public int SummaryOT5Column { get; set; }
		public int SummaryCompOT1Column { get; set; }
		public int SummaryCompOT2Column { get; set; }
		public int SummaryCompOT3Column { get; set; }
		public int SummaryCompOT4Column { get; set; }
		public int SummaryCompOT5Column { get; set; }
		public int SummaryCompTotalOTColumn { get; set; }
		public int SummaryEarnDeductColumn { get; set; }
		public int SummaryQuantityGoodColumn { get; set; }
		public int SummaryQuantityBadColumn { get; set; }
		/// <summary>
		/// Independent flags; a hidden column keeps its number and width unchanged.
		/// </summary>
		public bool SummaryIsShowRegHours { get; set; }
		public bool SummaryIsShowOT1 { get; set; }
		public bool SummaryIsShowOT2 { get; set; }
		public bool SummaryIsShowOT3 { get; set; }
		public bool SummaryIsShowOT4 { get; set; }
		public bool SummaryIsShowOT5 { get; set; }
		public bool SummaryIsShowCompOT1 { get; set; }
		public bool SummaryIsShowCompOT2 { get; set; }
		public bool SummaryIsShowCompOT3 { get; set; }
		public bool SummaryIsShowCompOT4 { get; set; }
		public bool SummaryIsShowCompOT5 { get; set; }
		public bool SummaryIsShowCompTotalOT { get; set; }
		public bool SummaryIsShowEarnDeduct { get; set; }
		public bool SummaryIsShowQuantityGood { get; set; }
		public bool SummaryIsShowQuantityBad { get; set; }
		/// <summary>
		/// Widths run from Row2 to Row16, which makes fifteen fields.
		/// </summary>
		public int SummaryRow2Width { get; set; }
		public int SummaryRow3Width { get; set; }
		public int SummaryRow4Width { get; set; }
		public int SummaryRow5Width { get; set; }
		public int SummaryRow6Width { get; set; }
		public int SummaryRow7Width { get; set; }
		public int SummaryRow8Width { get; set; }
		public int SummaryRow9Width { get; set; }
		public int SummaryRow10Width { get; set; }
		public int SummaryRow11Width { get; set; }
		public int SummaryRow12Width { get; set; }
		public int SummaryRow13Width { get; set; }
		public int SummaryRow14Width { get; set; }
		public int SummaryRow15Width { get; set; }
		public int SummaryRow16Width { get; set; }
	}
}
