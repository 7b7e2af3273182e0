namespace FenteRio.Data.Models.Base.GroupModel
{
	/// <summary>
	/// A value of a group (e.g. department "D100"), with its position when the value is a place.
	/// </summary>
	public partial class GroupValue
	{
		public int iGroupNumber { get; set; }
		public int iGroupUserType { get; set; }
		public int iGroupValueSeq { get; set; }
		public string cGroupValue { get; set; }
		public string cGroupDisplayText { get; set; }
		public string cGroupValueDescription { get; set; }
		public decimal nGPSLatitude { get; set; }
		public decimal nGPSLongitude { get; set; }
		/// <summary>
		/// Meters around the position that count as this place.
		/// </summary>
		public decimal nGPSRadius { get; set; }
		public int iUpdate { get; set; }
	}
}

namespace FenteRio.Data.Models.GroupModel
{
	using SQLite;

	/// <summary>
	/// A group (1..20) and its caption, e.g. 1 "Department".
	/// </summary>
	[Table("GroupDef")]
	public partial class Group
	{
		[PrimaryKey]
		public int iGroupNumber { get; set; }
		public string cGroupCaption { get; set; }
	}

	/// <summary>
	/// A group value as the clock keeps it locally.
	/// </summary>
	[Table("GroupValue")]
	public partial class GroupValue : FenteRio.Data.Models.Base.GroupModel.GroupValue
	{
	}

	/// <summary>
	/// A linkage: the value of a primary group allows the listed value of a secondary group.
	/// </summary>
	[Table("GroupLinkage")]
	public partial class GroupLinkage
	{
		[PrimaryKey, AutoIncrement]
		public int iRowID { get; set; }
		public int iPrimaryGroupNumber { get; set; }
		public int iPrimaryGroupValueSeq { get; set; }
		public int iSecondaryGroupNumber { get; set; }
		public int iSecondaryGroupValueSeq { get; set; }
	}

	/// <summary>
	/// A home group value of an employee.
	/// </summary>
	[Table("EmployeeGroup")]
	public partial class EmployeeGroup
	{
		[PrimaryKey, AutoIncrement]
		public int iRowID { get; set; }
		public int iEmployeeSeq { get; set; }
		public int iGroupNumber { get; set; }
		public int iGroupValueSeq { get; set; }
	}

	/// <summary>
	/// A group value an access level may use.
	/// </summary>
	[Table("GroupAccess")]
	public partial class GroupAccess
	{
		[PrimaryKey, AutoIncrement]
		public int iRowID { get; set; }
		public int iAccessSeq { get; set; }
		public int nGroupNumber { get; set; }
		public int iGroupValueSeq { get; set; }
	}

	/// <summary>
	/// A group value a single employee may use.
	/// </summary>
	[Table("GroupEmployee")]
	public partial class GroupEmployee
	{
		[PrimaryKey, AutoIncrement]
		public int iRowID { get; set; }
		public string cEmployeeID { get; set; }
		public int nGroupNumber { get; set; }
		public int iGroupValueSeq { get; set; }
	}
}
