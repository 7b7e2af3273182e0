namespace FenteRio.DataAccess
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Linq;
	using System.Threading.Tasks;
	using Newtonsoft.Json.Linq;
	using FenteRio.Data.Enumerations;
	using FenteRio.Data.Models.ExpenseModel;
	using FenteRio.Data.Models.GroupModel;
	using FenteRio.Data.Models.WebApiModel;
	using ExpensePeriod = FenteRio.Data.Models.Base.ExpenseModel.ExpensePeriod;

	/// <summary>
	/// Expenses: periods, sheets of an employee per period, their lines, and the lists a line is chosen from.
	/// Saving a line, deleting one and moving a sheet's status are server operations (expenseSave, expenseDelete, expenseStatus),
	/// so the sheet's total and status stay right. They need the network: offline they give ConnectionError.
	/// </summary>
	public partial class DataContext
	{
		/// <summary>
		/// The expense period of today, or the last one before it.
		/// </summary>
		public async Task<DataResponse<T>> GetInitExpensePeriodDates<T>() where T : ExpensePeriod
		{
			return await HRGet(async () => (await WebApi.List<T>("expenseperiods"))
				.Where(p => p.dStartDate <= DateTime.Today)
				.OrderByDescending(p => p.dStartDate).FirstOrDefault());
		}

		/// <summary>
		/// The expense period that holds a date written "MM/dd/yyyy"; InvalidDataError when none does.
		/// </summary>
		public async Task<DataResponse<T>> GetExpPeriod<T>(string date) where T : ExpensePeriod
		{
			if (!DateTime.TryParseExact(date, "MM/dd/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime day))
			{
				return new DataResponse<T> { _errorCode = ErrorCodes.InvalidParameterDate, _errorDescription = "Not a date: " + date };
			}
			return await HRGet(async () => (await WebApi.List<T>("expenseperiods"))
				.FirstOrDefault(p => p.dStartDate?.Date <= day && p.dEndDate?.Date >= day));
		}

		/// <summary>
		/// The sheets whose period meets the dates given (short date of the phone's culture): the signed-in
		/// employee's own, or everyone's for a supervisor.
		/// </summary>
		public async Task<DataResponseList<T>> GetExpenseSheet<T>(string startDate, string endDate) where T : ExpenseSheet
		{
			DateTime from = DateTime.Parse(startDate, CultureInfo.CurrentCulture).Date;
			DateTime to = DateTime.Parse(endDate, CultureInfo.CurrentCulture).Date;
			object filter = CurrentProfileType == ProfileType.Employee ? new { iEmployeeSeq = HREmployeeSeq } : null;
			return await HRGetList(async () => (await WebApi.List<T>("expensesheets", filter))
				.Where(s => s.dExpensePeriodStart?.Date <= to && s.dExpensePeriodEnd?.Date >= from)
				.OrderBy(s => s.cEmployeeID).ThenByDescending(s => s.dExpensePeriodStart).AsEnumerable());
		}

		/// <summary>
		/// The lines of a sheet by date.
		/// </summary>
		public async Task<DataResponseList<T>> GetExpenseDetail<T>(int expenseSheetSeq) where T : ExpenseDetail
		{
			return await HRGetList(async () => (await WebApi.List<T>("expensedetails", new { iExpenseSheetSeq = expenseSheetSeq }))
				.OrderBy(d => d.dExpenseDate).AsEnumerable());
		}

		public async Task<DataResponseList<T>> GetExpenseTypes<T>() where T : ExpenseType
		{
			return await HRGetList(async () => (await WebApi.List<T>("expensetypes")).OrderBy(t => t.cDescription).AsEnumerable());
		}

		public async Task<DataResponseList<T>> GetExpenseCategories<T>() where T : ExpenseCategory
		{
			return await HRGetList(async () => (await WebApi.List<T>("expensecategories")).OrderBy(c => c.cDescription).AsEnumerable());
		}

		public async Task<DataResponseList<T>> GetExpenseChargeSources<T>() where T : ExpenseChargeSource
		{
			return await HRGetList(async () => (await WebApi.List<T>("expensechargesources")).OrderBy(c => c.cDescription).AsEnumerable());
		}

		/// <summary>
		/// A value of a group, by its code; an empty value of that group when it has none such.
		/// </summary>
		public async Task<GroupValue> GetGroupByGroupValue(int groupNumber, bool online, string groupValue)
		{
			var values = await GetCurrentGroupValues<GroupValue>(groupNumber, online);
			return values.DataList.FirstOrDefault(v => string.Equals(v.cGroupValue?.Trim(), groupValue?.Trim(), StringComparison.OrdinalIgnoreCase))
				?? new GroupValue { iGroupNumber = groupNumber };
		}

		/// <summary>
		/// Stores a line; a sheet with no number is made first. Gives back the sheet with its new total.
		/// </summary>
		public async Task<DataResponse<ExpenseSheet>> SaveExpenseDetail(ExpenseSheet sheet, ExpenseDetail detail, bool online)
		{
			return online ? await HRCall<ExpenseSheet>("expenseSave", new { sheet, detail }) : HROffline<ExpenseSheet>();
		}

		/// <summary>
		/// Removes a line; Data is the count removed.
		/// </summary>
		public async Task<DataResponse<int>> DeleteExpenseDetail(string expenseSeq, bool online)
		{
			return online ? await HRCall<int>("expenseDelete", new { iExpenseSeq = int.Parse(expenseSeq, CultureInfo.InvariantCulture) }) : HROffline<int>();
		}

		/// <summary>
		/// An open sheet goes to its approver, with the group value it is submitted to; Data is the server's note.
		/// </summary>
		public async Task<DataResponse<string>> SubmitExpenseSheet(int expenseSheetSeq, GroupValue groupValue, bool online)
		{
			return online ? await HRCall<string>("expenseStatus", new { iExpenseSheetSeq = expenseSheetSeq, nApprovalStatus = 1, cSubmitGroupValue = groupValue?.cGroupValue })
				: HROffline<string>();
		}

		public async Task<DataResponse<string>> ApproveExpenseSheet(int expenseSheetSeq, int employeeSeq, bool online)
		{
			return online ? await HRCall<string>("expenseStatus", new { iExpenseSheetSeq = expenseSheetSeq, iEmployeeSeq = employeeSeq, nApprovalStatus = 2 })
				: HROffline<string>();
		}

		public async Task<DataResponse<string>> RejectExpenseSheet(int expenseSheetSeq, int employeeSeq, bool online)
		{
			return online ? await HRCall<string>("expenseStatus", new { iExpenseSheetSeq = expenseSheetSeq, iEmployeeSeq = employeeSeq, nApprovalStatus = -1 })
				: HROffline<string>();
		}

		static DataResponse<T> HROffline<T>()
		{
			return new DataResponse<T> { _errorCode = ErrorCodes.ConnectionError, _errorDescription = "Expenses need the network" };
		}
	}
}
