namespace FenteRio.Data.Models.Base.PunchItemModel
{
	using System;

	/// <summary>
	/// What a punch records: when, which kind, the groups and amounts.
	/// </summary>
	public partial class PunchItem
	{
		/// <summary>
		/// IN, OUT, TRANSFER, HOURS or DOLLARS.
		/// </summary>
		public string cPunchType { get; set; }
		public DateTime dPunchDate { get; set; }
		public int nPayCode { get; set; }
		public decimal nAmount { get; set; }
		public decimal nQuantityGood { get; set; }
		public decimal nQuantityBad { get; set; }
		/// <summary>
		/// Group values, "group:value" pairs comma separated, e.g. "1:D100,2:J10".
		/// </summary>
		public string cGroups { get; set; }
		public string cReasonCode { get; set; }
		public string cGPS { get; set; }
	}
}

namespace FenteRio.Data.Models.PunchModel
{
	using System;
	using SQLite;

	/// <summary>
	/// A punch taken on this clock, kept in the local database until (and after) it is sent.
	/// </summary>
	[Table("MobilePunch")]
	public partial class MobilePunch : FenteRio.Data.Models.Base.PunchItemModel.PunchItem
	{
		[PrimaryKey, AutoIncrement]
		public int ID { get; set; }
		public string cEmployeeID { get; set; }
		/// <summary>
		/// The employees the punch is for, comma separated sequences.
		/// </summary>
		public string cEmployeeSeqs { get; set; }
		public bool lIsTransfer { get; set; }
		public bool lUploaded { get; set; }
		public string cSupervisorID { get; set; }
		public DateTime? dSupervisorPunchDate { get; set; }
		public int nEmployeeKeyType { get; set; }
		public string cMealLockoutEnabled { get; set; }
		public int iFunctionKeySeq { get; set; }
		public string cDeviceID { get; set; }
		public DateTime? dUploaded { get; set; }
		/// <summary>
		/// Row colour of the offline punch list.
		/// </summary>
		[Ignore]
		public string cRowColor { get; set; }
	}
}

namespace FenteRio.Data.Models.OfflinePunchModel
{
	using System;

	/// <summary>
	/// A row of the offline punch list.
	/// </summary>
	public partial class ViewOfflinePunches
	{
		public string cEmployeeID { get; set; }
		public DateTime dPunchDate { get; set; }
		public string cPunchType { get; set; }
		public string cRowColor { get; set; }
	}
}

namespace FenteRio.Data.Models.Base.EmployeTimeModel
{
	using System;

	/// <summary>
	/// Where an employee stands at the clock: the last punch and whether it left them in or out.
	/// </summary>
	public partial class EmployeeTime
	{
		public int iEmployeeSeq { get; set; }
		public bool lIsIn { get; set; }
		public string cLastPunchType { get; set; }
		public DateTime? dLastPunch { get; set; }
	}
}

namespace FenteRio.Data.Models.Base.ClockModel
{
	using System;
	using SQLite;

	/// <summary>
	/// A message the clock shows after a punch: to one employee, or to all (iEmployeeSeq 0),
	/// between dStart and dEnd.
	/// </summary>
	[Table("ClockMessage")]
	public partial class ClockMessage
	{
		[PrimaryKey]
		public int iMessageSeq { get; set; }
		public int iEmployeeSeq { get; set; }
		public string cMessage { get; set; }
		public DateTime? dStart { get; set; }
		public DateTime? dEnd { get; set; }
	}
}

namespace FenteRio.Data.Models.AdminConsoleModel
{
	/// <summary>
	/// A local table the admin console can list.
	/// </summary>
	public partial class DataContentList
	{
		public int nTable { get; set; }
		public string cTableName { get; set; }
		public int nRows { get; set; }
	}
}

namespace FenteRio.Utility.Models
{
	/// <summary>
	/// The log file a clock sends to the server.
	/// </summary>
	public partial class LogFile
	{
		public string cClientID { get; set; }
		public string cDeviceID { get; set; }
		public string cAppVersion { get; set; }
		public string cFileName { get; set; }
		public string cText { get; set; }
		public long nSize { get; set; }
		public System.DateTime dSent { get; set; }
	}
}
