namespace FenteRio.Data.Models.Base.GroupModel
{
	using SQLite;

	/// <summary>
	/// What the time screens add to a group value: the caption of its group, and whether it was picked
	/// because a linkage left it as the only choice.
	/// </summary>
	public partial class GroupValue
	{
		[Ignore]
		public string cGroupNumberDescription { get; set; }
		[Ignore]
		public bool isGroupLinkageFiltered { get; set; }
	}
}

namespace FenteRio.Data.Models.GroupModel
{
	using SQLite;

	/// <summary>
	/// The group number of a home group value, as the timesheet screens name it.
	/// </summary>
	public partial class EmployeeGroup
	{
		[Ignore]
		public int iGroupNum
		{
			get { return iGroupNumber; }
			set { iGroupNumber = value; }
		}
	}
}

namespace FenteRio.Data.Models.SettingModel
{
	/// <summary>
	/// The reminder of exported schedules: 0 none, 1..9 minutes before the shift (0, 1, 5, 10, 15...), 10..14 hours (1..24).
	/// </summary>
	public partial class Setting
	{
		public int nExportScheduleReminder { get; set; }
	}
}
