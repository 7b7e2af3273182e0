namespace FenteRio.DataAccess
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using System.Threading.Tasks;
	using FenteRio.Data.Enumerations;
	using FenteRio.Data.Models.ExpenseModel;
	using FenteRio.Data.Models.GroupModel;
	using BaseFunctionKey = FenteRio.Data.Models.Base.FunctionKeyModel.FunctionKey;
	using PayPeriodRecord = FenteRio.Data.Models.PayPeriodModel.PayPeriod;

	/// <summary>
	/// The screens' helpers for names, groups, pay periods and expenses. (The log, password
	/// hashes and employee look-ups of the clock are in Clock/Tools.Clock.cs.)
	/// </summary>
	public static partial class Tools
	{
		/// <summary>
		/// The groups 1..20 by number, as the timesheet screens ask for their captions.
		/// </summary>
		public enum enumGroup
		{
			GroupItem1 = 1, GroupItem2, GroupItem3, GroupItem4, GroupItem5,
			GroupItem6, GroupItem7, GroupItem8, GroupItem9, GroupItem10,
			GroupItem11, GroupItem12, GroupItem13, GroupItem14, GroupItem15,
			GroupItem16, GroupItem17, GroupItem18, GroupItem19, GroupItem20,
		}

		/// <summary>
		/// How an in or out time of a timesheet line is shown: as usual, or as a time the
		/// employee may not change.
		/// </summary>
		public enum InOutTextColorStatus
		{
			Normal = 0,
			Forbidden = 1,
		}

		/// <summary>
		/// Languages that put the family name first.
		/// </summary>
		static readonly string[] _familyNameFirst = { "ja", "zh", "ko", "hu", "vi" };

		/// <summary>
		/// An employee's name for display: "First Last", or "Last First" in a language that puts the
		/// family name first. Missing parts are left out.
		/// </summary>
		public static string GetEmployeeNameDisplayString(string pFirstName, string pLastName, string pLanguage)
		{
			string lang = (pLanguage ?? "").Trim().ToLowerInvariant();
			bool familyFirst = _familyNameFirst.Any(l => lang == l || lang.StartsWith(l + "-"));
			string[] parts = familyFirst ? new[] { pLastName, pFirstName } : new[] { pFirstName, pLastName };
			return string.Join(" ", parts.Where(p => !string.IsNullOrWhiteSpace(p)).Select(p => p.Trim()));
		}

		/// <summary>
		/// The pay periods (previous, current) of an employee; empty when they can't be read.
		/// </summary>
		public static async Task<List<PayPeriodRecord>> GetEmployeePayPeriodByEmpSeq(DataContext pContext, int pEmployeeSeq)
		{
			try
			{
				var response = await pContext.GetPayPeriods<PayPeriodRecord>(pEmployeeSeq);
				if (response._errorCode == ErrorCodes.OK && response.DataList != null)
				{
					return response.DataList.Where(p => p != null).ToList();
				}
			}
			catch (Exception ex)
			{
				PostError(ex);
			}
			return new List<PayPeriodRecord>();
		}

		/// <summary>
		/// Whether the selected group values hold one of this group.
		/// </summary>
		public static bool GroupExisted(IEnumerable<GroupValue> pGroupValues, int pGroupNumber)
		{
			return pGroupValues != null && pGroupValues.Any(g => g != null && g.iGroupNumber == pGroupNumber);
		}

		/// <summary>
		/// The caption of a group (e.g. "Department"); empty when the group isn't in the list.
		/// </summary>
		public static string GetGroupCaption(IEnumerable<Group> pGroups, int pGroupNumber)
		{
			Group group = pGroups?.FirstOrDefault(g => g != null && g.iGroupNumber == pGroupNumber);
			return group?.cGroupCaption ?? "";
		}

		/// <summary>
		/// Whether the current profile has an expense function key.
		/// </summary>
		public static bool IsThereExpenseFunctionKey(DataContext pContext)
		{
			var lists = pContext?.FunctionKeyList;
			if (lists == null)
			{
				return false;
			}
			IEnumerable<BaseFunctionKey> keys;
			switch (pContext.CurrentProfileType)
			{
				case ProfileType.Employee:
					keys = lists.Employee;
					break;
				case ProfileType.User:
					keys = lists.User;
					break;
				case ProfileType.Clock:
					keys = lists.Clock;
					break;
				default:
					keys = (lists.Employee ?? Enumerable.Empty<BaseFunctionKey>()).Concat(lists.User ?? Enumerable.Empty<BaseFunctionKey>());
					break;
			}
			return keys != null && keys.Any(k => k != null && k.nCode == (int)FunctionKeyCode.Expense);
		}

		/// <summary>
		/// The expense categories the employee may use; empty when they can't be read.
		/// </summary>
		public static async Task<ObservableCollection<ExpenseCategory>> GetExpenseCategory(DataContext pContext)
		{
			try
			{
				var response = await pContext.GetExpenseCategories<ExpenseCategory>();
				if (response._errorCode == ErrorCodes.OK && response.DataList != null)
				{
					return response.DataList;
				}
			}
			catch (Exception ex)
			{
				PostError(ex);
			}
			return new ObservableCollection<ExpenseCategory>();
		}

		/// <summary>
		/// The expense types the employee may use; empty when they can't be read.
		/// </summary>
		public static async Task<ObservableCollection<ExpenseType>> GetExpenseType(DataContext pContext)
		{
			try
			{
				var response = await pContext.GetExpenseTypes<ExpenseType>();
				if (response._errorCode == ErrorCodes.OK && response.DataList != null)
				{
					return response.DataList;
				}
			}
			catch (Exception ex)
			{
				PostError(ex);
			}
			return new ObservableCollection<ExpenseType>();
		}
	}
}
