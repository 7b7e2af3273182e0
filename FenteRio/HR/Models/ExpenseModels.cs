namespace FenteRio.Data.Models.Base.ExpenseModel
{
	using System;

	/// <summary>
	/// A period expenses are kept by.
	/// </summary>
	public partial class ExpensePeriod
	{
		public int iExpensePeriodSeq { get; set; }
		public DateTime? dStartDate { get; set; }
		public DateTime? dEndDate { get; set; }
	}
}

namespace FenteRio.Data.Models.ExpenseModel
{
	using System;
	using System.Collections.ObjectModel;
	using Newtonsoft.Json;
	using BaseGroupValue = FenteRio.Data.Models.Base.GroupModel.GroupValue;

	public partial class ExpensePeriod : FenteRio.Data.Models.Base.ExpenseModel.ExpensePeriod
	{
	}

	/// <summary>
	/// The expenses of an employee for one period. nApprovalStatus: 0 open, 1 submitted, 2 approved, -1 rejected.
	/// </summary>
	public partial class ExpenseSheet
	{
		public int iExpenseSheetSeq { get; set; }
		public int iEmployeeSeq { get; set; }
		public string cEmployeeID { get; set; }
		public string cEmployeeFirstName { get; set; }
		public string cEmployeeLastName { get; set; }
		public int iExpensePeriodSeq { get; set; }
		public DateTime? dExpensePeriodStart { get; set; }
		public DateTime? dExpensePeriodEnd { get; set; }
		public string cExpenseSheetDescription { get; set; }
		public decimal nExpenseSheetAmount { get; set; }
		public int nApprovalStatus { get; set; }
		/// <summary>
		/// The group value the sheet was submitted to.
		/// </summary>
		public string cSubmitGroupValue { get; set; }
		[JsonIgnore]
		public string rowColor { get; set; }

		/// <summary>
		/// The status as the server words it ("Open", "Submitted"...).
		/// </summary>
		public string cApprovalStatus { get; set; }
		/// <summary>
		/// The sheet's amount with its decimals, as the timesheet's expense link shows it.
		/// </summary>
		public decimal nExpShtAmtDecimal { get; set; }
		/// <summary>
		/// The group value the sheet was submitted to, as a value object.
		/// </summary>
		[JsonIgnore]
		public BaseGroupValue SubmitGroupValue { get; set; }

		string _periodDate;

		/// <summary>
		/// The period as shown: "MM/dd/yy - MM/dd/yy", unless a copy set its own text.
		/// </summary>
		[JsonIgnore]
		public string PeriodDate
		{
			get { return _periodDate ?? dExpensePeriodStart?.ToString("MM/dd/yy") + " - " + dExpensePeriodEnd?.ToString("MM/dd/yy"); }
			set { _periodDate = value; }
		}

		/// <summary>
		/// The sheets of the payload's employee (iItemSeq) whose period holds the time record's work date.
		/// </summary>
		public static async System.Threading.Tasks.Task<ObservableCollection<ExpenseSheet>> GetExpenseSheetsFromEmployee(SpreadsheetPayload payload, FenteRio.Data.Models.Base.TimesheetModel.TimesheetDetail timeRecord)
		{
			DateTime day = timeRecord.dWorkDate.Date;
			var sheets = await FenteRio.DataAccess.WebApi.List<ExpenseSheet>("expensesheets", new { iEmployeeSeq = payload.iItemSeq });
			return new ObservableCollection<ExpenseSheet>(System.Linq.Enumerable.Where(sheets, s => s.dExpensePeriodStart?.Date <= day && s.dExpensePeriodEnd?.Date >= day));
		}

		/// <summary>
		/// The sheet of the record's employee whose period holds its work date; null when there is none.
		/// </summary>
		public static async System.Threading.Tasks.Task<ExpenseSheet> GetExpenseSheetFromTimeRecord(FenteRio.Data.Models.Base.TimesheetModel.TimesheetDetail timeRecord)
		{
			var sheets = await GetExpenseSheetsFromEmployee(new SpreadsheetPayload { iItemSeq = timeRecord.iEmployeeSeq }, timeRecord);
			return sheets.Count > 0 ? sheets[0] : null;
		}
	}

	/// <summary>
	/// What a list request sends: the session's token and the item (employee) whose rows it wants.
	/// </summary>
	public partial class SpreadsheetPayload
	{
		public string cAccessToken { get; set; }
		public int iDataSetNumber { get; set; }
		public int iItemSeq { get; set; }
		public int iSeqParam { get; set; }
	}

	/// <summary>
	/// One expense of a sheet. nExpenseValue is what was spent (or miles); nExpenseAmount that times the
	/// type's factor. The receipt picture travels in AttachmentData (Base64 in JSON).
	/// </summary>
	public partial class ExpenseDetail
	{
		public int iExpenseSeq { get; set; }
		public int iExpenseSheetSeq { get; set; }
		public DateTime? dExpenseDate { get; set; }
		public decimal nExpenseValue { get; set; }
		public decimal nExpenseAmount { get; set; }
		public int iExpenseCategorySeq { get; set; }
		public string cExpenseCategory { get; set; }
		public int iExpenseTypeSeq { get; set; }
		public string cExpenseType { get; set; }
		public int iExpenseChargeSourceSeq { get; set; }
		public string cExpenseChargeSource { get; set; }
		public string cExpenseDescription { get; set; }
		public string cNotes { get; set; }
		public byte[] AttachmentData { get; set; }
		public string cAttachmentFileName { get; set; }
		public DateTime? dAttachmentDate { get; set; }
		public ObservableCollection<BaseGroupValue> GroupValueList { get; set; } = new ObservableCollection<BaseGroupValue>();
		[JsonIgnore]
		public string rowColor { get; set; }
	}

	/// <summary>
	/// A type of expense; nFactor turns the value into the amount (rate per mile...).
	/// </summary>
	public partial class ExpenseType
	{
		public int iSeq { get; set; }
		public string cCode { get; set; }
		public string cDescription { get; set; }
		public decimal nFactor { get; set; }
	}

	public partial class ExpenseCategory
	{
		public int iSeq { get; set; }
		public string cDescription { get; set; }
	}

	public partial class ExpenseChargeSource
	{
		public int iSeq { get; set; }
		public string cDescription { get; set; }
	}
}
