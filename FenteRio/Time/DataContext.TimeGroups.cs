namespace FenteRio.DataAccess
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using System.Threading.Tasks;
	using Newtonsoft.Json.Linq;
	using FenteRio.Data.Enumerations;
	using FenteRio.Data.Models.GroupModel;
	using FenteRio.Data.Models.WebApiModel;

	/// <summary>
	/// Group linkages as the timesheet editors follow them: the linkages the clock keeps, the cascading pairs of groups
	/// (a value of the parent group fixes the value of the child group) and the values every linked group allows.
	/// </summary>
	public partial class DataContext
	{
		/// <summary>
		/// The pairs of groups that the linkages kept on the device join, one row per pair.
		/// </summary>
		public ObservableCollection<GroupLinkage> GroupLinkage
		{
			get { return new ObservableCollection<GroupLinkage>(GroupPairs(Database.Table<GroupLinkage>().ToList())); }
		}

		/// <summary>
		/// The pairs of groups (parent group → child group) that linkage rows join, one row per pair.
		/// </summary>
		static List<GroupLinkage> GroupPairs(IEnumerable<GroupLinkage> pLinks)
		{
			return pLinks.GroupBy(l => new { l.iPrimaryGroupNumber, l.iSecondaryGroupNumber })
				.Select(g => new GroupLinkage { iPrimaryGroupNumber = g.Key.iPrimaryGroupNumber, iSecondaryGroupNumber = g.Key.iSecondaryGroupNumber })
				.OrderBy(l => l.iPrimaryGroupNumber).ThenBy(l => l.iSecondaryGroupNumber).ToList();
		}

		/// <summary>
		/// The cascading pairs of groups last read by GetCascadeGroupLinkages.
		/// </summary>
		public ObservableCollection<GroupLinkage> CascadeGroupLinkage { get; set; }

		/// <summary>
		/// The pairs of groups (parent group → child group) that the linkages join, one row per pair.
		/// </summary>
		public async Task<DataResponseList<T>> GetCascadeGroupLinkages<T>()
		{
			var links = await GetGroupLinkages<GroupLinkage>();
			var response = new DataResponseList<T> { _errorCode = links._errorCode, _errorDescription = links._errorDescription };
			if (links._errorCode == ErrorCodes.OK)
			{
				CascadeGroupLinkage = new ObservableCollection<GroupLinkage>(links.DataList);
				response.DataList = new ObservableCollection<T>(links.DataList.Select(p => JObject.FromObject(p).ToObject<T>()));
			}
			return response;
		}

		/// <summary>
		/// The value of the child group that a value of the parent group fixes ("" when the linkages fix none).
		/// </summary>
		public async Task<DataResponse<T>> GetCascadingGroupValue<T>(int iPrimaryGroupNumber, string cPrimaryGroupValue, int iSecondaryGroupNumber)
		{
			var response = new DataResponse<T>();
			bool online = Auth?.uAuthToken != null;
			var primary = await GetCurrentGroupValues<GroupValue>(iPrimaryGroupNumber, online);
			var links = await ClockLocalOrServer<GroupLinkage, GroupLinkage>("grouplinkages");
			var secondary = await GetCurrentGroupValues<GroupValue>(iSecondaryGroupNumber, online);
			var failed = new[] { primary._errorCode, links._errorCode, secondary._errorCode }.FirstOrDefault(c => c != ErrorCodes.OK);
			if (failed != ErrorCodes.OK)
			{
				response._errorCode = failed;
				return response;
			}
			GroupValue parent = primary.DataList.FirstOrDefault(v => string.Equals((v.cGroupValue ?? "").Trim(), (cPrimaryGroupValue ?? "").Trim(), StringComparison.OrdinalIgnoreCase));
			GroupLinkage link = parent == null ? null : links.DataList.FirstOrDefault(l => l.iPrimaryGroupNumber == iPrimaryGroupNumber
				&& l.iPrimaryGroupValueSeq == parent.iGroupValueSeq && l.iSecondaryGroupNumber == iSecondaryGroupNumber);
			string child = link == null ? "" : secondary.DataList.FirstOrDefault(v => v.iGroupValueSeq == link.iSecondaryGroupValueSeq)?.cGroupValue ?? "";
			response.Data = new JValue(child).ToObject<T>();
			return response;
		}

		/// <summary>
		/// The values of every group linked from a group (and of the group itself when lIncludePrimary) that the values chosen
		/// so far ("group:valueSeq" pairs, comma separated) allow.
		/// </summary>
		public async Task<DataResponseList<GroupValue>> GetAllGroupSecondaryValues(int iGroupNum, int nTransType, string AllGroupValueString, int nUserAccessSeq,
			int nEmpAccessSeq, int nDerivedSeq, int nEmployeeSeq, int nClientSeq, bool lIncludePrimary)
		{
			var response = new DataResponseList<GroupValue>();
			var links = await GetGroupLinkages<GroupLinkage>();
			if (links._errorCode != ErrorCodes.OK)
			{
				response._errorCode = links._errorCode;
				return response;
			}
			var groups = links.DataList.Where(l => l.iPrimaryGroupNumber == iGroupNum).Select(l => l.iSecondaryGroupNumber).Distinct().ToList();
			if (lIncludePrimary)
			{
				groups.Insert(0, iGroupNum);
			}
			foreach (int group in groups)
			{
				var values = await GetSecondaryGroupValues<GroupValue>(group, nTransType, AllGroupValueString, nUserAccessSeq, nEmpAccessSeq, nDerivedSeq, nEmployeeSeq, nClientSeq);
				if (values._errorCode != ErrorCodes.OK)
				{
					response._errorCode = values._errorCode;
					response._errorDescription = values._errorDescription;
					return response;
				}
				foreach (GroupValue value in values.DataList)
				{
					response.DataList.Add(value);
				}
			}
			return response;
		}
	}
}
