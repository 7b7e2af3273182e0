namespace FenteRio.DataAccess
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using System.Threading.Tasks;
	using FenteRio.Data.Enumerations;
	using FenteRio.Data.Models.GroupModel;
	using FenteRio.Data.Models.WebApiModel;

	/// <summary>
	/// Groups and their values: read from the clock's local tables once downloaded, otherwise from
	/// the server; linkages limit the values of a secondary group by the primary value chosen.
	/// </summary>
	public partial class DataContext
	{
		/// <summary>
		/// The clock's groups (local table).
		/// </summary>
		public async Task<ObservableCollection<Group>> GetGroup()
		{
			ObservableCollection<Group> groups = ClockLocalList<Group>();
			return groups == null ? null : new ObservableCollection<Group>(groups.OrderBy(g => g.iGroupNumber));
		}

		/// <summary>
		/// The clock's values of a group, or of all groups (0).
		/// </summary>
		public async Task<ObservableCollection<GroupValue>> GetGroupValues(int pGroupNumber)
		{
			ObservableCollection<GroupValue> values = ClockLocalList<GroupValue>();
			return values == null ? null : new ObservableCollection<GroupValue>(values.Where(v => pGroupNumber == 0 || v.iGroupNumber == pGroupNumber).OrderBy(v => v.iGroupNumber).ThenBy(v => v.cGroupValue));
		}

		/// <summary>
		/// The rows of a local table, or, while it is empty, the server's collection for the client.
		/// </summary>
		async Task<DataResponseList<T>> ClockLocalOrServer<TLocal, T>(string pCollection, object pFilter = null) where TLocal : new()
		{
			var response = new DataResponseList<T>();
			try
			{
				List<TLocal> local = ClockLocal<TLocal>();
				IEnumerable<object> rows = local.Count > 0 ? local.Cast<object>() : (await WebApi.List<TLocal>(pCollection, pFilter ?? new { Registration?.cClientID })).Cast<object>();
				response.DataList = new ObservableCollection<T>(rows.Select(r => ClockConvert<T>(r)));
			}
			catch (Exception ex)
			{
				Tools.PostError(ex);
				response._errorCode = ErrorCodes.GetDataError;
				response._errorDescription = ex.Message;
			}
			return response;
		}

		public async Task<DataResponseList<T>> GetGroups<T>()
		{
			DataResponseList<T> response = await ClockLocalOrServer<Group, T>("groups");
			if (response._errorCode == ErrorCodes.OK && typeof(T) == typeof(Group))
			{
				Groups = new ObservableCollection<Group>(response.DataList.Cast<Group>().OrderBy(g => g.iGroupNumber));
			}
			return response;
		}

		/// <summary>
		/// The pairs of groups (primary group → secondary group) that the linkages join, one row per pair.
		/// </summary>
		public async Task<DataResponseList<T>> GetGroupLinkages<T>()
		{
			DataResponseList<GroupLinkage> links = await ClockLocalOrServer<GroupLinkage, GroupLinkage>("grouplinkages");
			var response = new DataResponseList<T> { _errorCode = links._errorCode, _errorDescription = links._errorDescription };
			if (links._errorCode == ErrorCodes.OK)
			{
				response.DataList = new ObservableCollection<T>(GroupPairs(links.DataList).Select(p => ClockConvert<T>(p)));
			}
			return response;
		}

		/// <summary>
		/// An employee's home group values.
		/// </summary>
		public async Task<DataResponseList<T>> GetEmployeeGroups<T>(int pEmployeeSeq)
		{
			var response = new DataResponseList<T>();
			try
			{
				List<EmployeeGroup> rows = ClockLocal<EmployeeGroup>().Where(g => g.iEmployeeSeq == pEmployeeSeq).ToList();
				if (rows.Count == 0 && Auth?.uAuthToken != null)
				{
					rows = await WebApi.List<EmployeeGroup>("employeegroups", new { iEmployeeSeq = pEmployeeSeq });
				}
				response.DataList = new ObservableCollection<T>(rows.Select(r => ClockConvert<T>(r)));
			}
			catch (Exception ex)
			{
				Tools.PostError(ex);
				response._errorCode = ErrorCodes.GetDataError;
				response._errorDescription = ex.Message;
			}
			return response;
		}

		/// <summary>
		/// All group values: online from the server, else (or when the server fails and pFallBack) local.
		/// </summary>
		async Task<List<GroupValue>> ClockGroupValues(bool pOnline, bool pFallBack)
		{
			List<GroupValue> local = ClockLocal<GroupValue>();
			if (!pOnline && local.Count > 0)
			{
				return local;
			}
			try
			{
				return await WebApi.List<GroupValue>("groupvalues", new { Registration?.cClientID });
			}
			catch (Exception ex)
			{
				if (!pFallBack && pOnline)
				{
					throw;
				}
				Tools.PostError(ex);
				return local;
			}
		}

		/// <summary>
		/// The values of a group. With a primary group value, only those its linkages allow; unless
		/// pSkipHideGroupCheck, an employee (pEmpSeq) does not see supervisor-only values (iGroupUserType 2).
		/// </summary>
		public async Task<DataResponseList<T>> GetCurrentGroupValues<T>(int iGroupNum, bool bOnline, int pPrimaryGroupNum = 0, int pPrimaryGroupSeq = 0, bool pbSerialWhenConnectionFail = true, bool pSkipHideGroupCheck = false, int pEmpSeq = 0)
		{
			var response = new DataResponseList<T>();
			try
			{
				IEnumerable<GroupValue> values = (await ClockGroupValues(bOnline, pbSerialWhenConnectionFail)).Where(v => v.iGroupNumber == iGroupNum);
				if (pPrimaryGroupNum > 0 && pPrimaryGroupSeq > 0)
				{
					values = ClockLinked(values, iGroupNum, new Dictionary<int, int> { { pPrimaryGroupNum, pPrimaryGroupSeq } });
				}
				if (!pSkipHideGroupCheck && pEmpSeq > 0)
				{
					values = values.Where(v => v.iGroupUserType != 2);
				}
				response.DataList = new ObservableCollection<T>(values.OrderBy(v => v.cGroupValue).Select(v => ClockConvert<T>(v)));
			}
			catch (Exception ex)
			{
				Tools.PostError(ex);
				response._errorCode = ErrorCodes.ConnectionError;
				response._errorDescription = ex.Message;
			}
			return response;
		}

		/// <summary>
		/// The values of a group the linkages allow with the values chosen so far
		/// ("group:valueSeq" pairs, comma separated), narrowed by the employee's access level.
		/// </summary>
		public async Task<DataResponseList<T>> GetSecondaryGroupValues<T>(int iGroupNum, int nTransType, string AllGroupValueString, int nUserAccessSeq, int nEmpAccessSeq, int nDerivedSeq, int nEmployeeSeq, int nClientSeq)
		{
			var response = new DataResponseList<T>();
			try
			{
				List<GroupValue> all = (await ClockGroupValues(Auth?.uAuthToken != null, true)).Where(v => v.iGroupNumber == iGroupNum).ToList();
				IEnumerable<GroupValue> values = ClockLinked(all, iGroupNum, ClockSelected(AllGroupValueString));
				values = ClockByAccess(values, iGroupNum, nEmpAccessSeq > 0 ? nEmpAccessSeq : nUserAccessSeq);
				response.DataList = new ObservableCollection<T>(values.OrderBy(v => v.cGroupValue).Select(v => ClockConvert<T>(v)));
			}
			catch (Exception ex)
			{
				Tools.PostError(ex);
				response._errorCode = ErrorCodes.GetDataError;
				response._errorDescription = ex.Message;
			}
			return response;
		}

		/// <summary>
		/// Whether the client keeps activity-based costing groups.
		/// </summary>
		public async Task<DataResponse<T>> HasABC<T>()
		{
			var response = new DataResponse<T>();
			response.Data = ClockConvert<T>(SystemSettings?.lHasABC ?? false);
			return response;
		}

		/// <summary>
		/// The costing values of a group an access level may charge to.
		/// </summary>
		public async Task<DataResponseList<T>> GetAbcGroupValues<T>(int iGroupNum, string AllGroupValueString = "", int pAccessSeq = 0, string pDateTime = "")
		{
			var response = new DataResponseList<T>();
			try
			{
				List<GroupValue> all = (await ClockGroupValues(Auth?.uAuthToken != null, true)).Where(v => v.iGroupNumber == iGroupNum).ToList();
				IEnumerable<GroupValue> values = ClockByAccess(ClockLinked(all, iGroupNum, ClockSelected(AllGroupValueString)), iGroupNum, pAccessSeq);
				response.DataList = new ObservableCollection<T>(values.OrderBy(v => v.cGroupValue).Select(v => ClockConvert<T>(v)));
			}
			catch (Exception ex)
			{
				Tools.PostError(ex);
				response._errorCode = ErrorCodes.GetDataError;
				response._errorDescription = ex.Message;
			}
			return response;
		}

		/// <summary>
		/// Checks a value typed or scanned for a group against the clock's values and the linkages
		/// from the values chosen so far. Unknown or not allowed: InvalidParameterRequestGroupNumber.
		/// </summary>
		public async Task<DataResponse<GroupValue>> ValidateGroupValue(int pGroupNumber, string pValue, string pSelected = "")
		{
			var response = new DataResponse<GroupValue>();
			try
			{
				string value = (pValue ?? "").Trim();
				List<GroupValue> all = ClockLocal<GroupValue>().Where(v => v.iGroupNumber == pGroupNumber).ToList();
				GroupValue found = all.FirstOrDefault(v => string.Equals(v.cGroupValue?.Trim(), value, StringComparison.OrdinalIgnoreCase));
				if (found == null)
				{
					response._errorCode = ErrorCodes.InvalidParameterRequestGroupNumber;
					response._errorDescription = "Unknown value " + value + " for group " + pGroupNumber + ".";
					return response;
				}
				if ((ClockProfile?.lSupportGroupLinkage ?? false) && !ClockLinked(new[] { found }, pGroupNumber, ClockSelected(pSelected)).Any())
				{
					response._errorCode = ErrorCodes.InvalidParameterRequestGroupNumber;
					response._errorDescription = "Value " + value + " is not allowed with the groups chosen.";
					return response;
				}
				response.Data = found;
			}
			catch (Exception ex)
			{
				Tools.PostError(ex);
				response._errorCode = ErrorCodes.GetLocalDataError;
				response._errorDescription = ex.Message;
			}
			return response;
		}

		/// <summary>
		/// "1:12,2:0,3:40" as group number → value sequence, without the empty ones.
		/// </summary>
		static Dictionary<int, int> ClockSelected(string pAll)
		{
			var selected = new Dictionary<int, int>();
			foreach (string pair in (pAll ?? "").Split(','))
			{
				string[] parts = pair.Split(':');
				if (parts.Length == 2 && int.TryParse(parts[0], out int group) && int.TryParse(parts[1], out int seq) && seq > 0)
				{
					selected[group] = seq;
				}
			}
			return selected;
		}

		/// <summary>
		/// Keeps the values each chosen primary value allows, where linkages from that primary value
		/// to this group exist; a primary value without linkages to this group limits nothing.
		/// </summary>
		IEnumerable<GroupValue> ClockLinked(IEnumerable<GroupValue> pValues, int pGroupNumber, Dictionary<int, int> pSelected)
		{
			List<GroupLinkage> linkages = ClockLocal<GroupLinkage>().Where(l => l.iSecondaryGroupNumber == pGroupNumber).ToList();
			IEnumerable<GroupValue> values = pValues;
			foreach (KeyValuePair<int, int> primary in pSelected.Where(s => s.Key != pGroupNumber))
			{
				List<int> allowed = linkages.Where(l => l.iPrimaryGroupNumber == primary.Key && l.iPrimaryGroupValueSeq == primary.Value).Select(l => l.iSecondaryGroupValueSeq).ToList();
				if (allowed.Count > 0)
				{
					values = values.Where(v => allowed.Contains(v.iGroupValueSeq));
				}
			}
			return values.ToList();
		}

		/// <summary>
		/// Keeps the values an access level may use, where the access level has a list for the group.
		/// </summary>
		IEnumerable<GroupValue> ClockByAccess(IEnumerable<GroupValue> pValues, int pGroupNumber, int pAccessSeq)
		{
			List<int> allowed = ClockLocal<GroupAccess>().Where(a => a.iAccessSeq == pAccessSeq && a.nGroupNumber == pGroupNumber).Select(a => a.iGroupValueSeq).ToList();
			return allowed.Count == 0 ? pValues : pValues.Where(v => allowed.Contains(v.iGroupValueSeq));
		}
	}
}
