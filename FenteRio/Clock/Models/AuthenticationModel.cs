namespace FenteRio.Data.Models.Base.AuthenticationModel
{
	using System;
	using FenteRio.Data.Models.AuthenticationModel;

	/// <summary>
	/// A sign-in session with the server: its token (null while offline) and the function keys it opens.
	/// </summary>
	public partial class Authentication
	{
		public Guid? uAuthToken { get; set; }
		public DateTime? dExpires { get; set; }
		public FunctionKeyList MobileFunctionKey { get; set; } = new FunctionKeyList();
	}
}

namespace FenteRio.Data.Models.AuthenticationModel
{
	using System.Collections.ObjectModel;
	using FenteRio.Data.Models.AccessModel;
	using FenteRio.Data.Models.Base.ProfileModel;
	using BaseFunctionKey = FenteRio.Data.Models.Base.FunctionKeyModel.FunctionKey;

	/// <summary>
	/// The function keys a sign-in opens: the clock's own keys, and the self-service keys of the
	/// employee and of the user (supervisor).
	/// </summary>
	public partial class FunctionKeyList
	{
		public ObservableCollection<BaseFunctionKey> Clock { get; set; } = new ObservableCollection<BaseFunctionKey>();
		public ObservableCollection<BaseFunctionKey> Employee { get; set; } = new ObservableCollection<BaseFunctionKey>();
		public ObservableCollection<BaseFunctionKey> User { get; set; } = new ObservableCollection<BaseFunctionKey>();
	}

	/// <summary>
	/// What the server answers to a sign-in: the session and everything the signed-in person may use.
	/// </summary>
	public partial class ClockAuthentication : FenteRio.Data.Models.Base.AuthenticationModel.Authentication
	{
		public bool lIsUser { get; set; }
		public Profile Profile { get; set; }
		public Access Access { get; set; }
		public ClockProfile ClockProfile { get; set; }
		public Provisioning Provisioning { get; set; }
		public HRConfig HRConfig { get; set; }
		public PayrollConfig PayrollConfig { get; set; }
		public HRAuth HRAuth { get; set; }
		public SystemSettings SystemSettings { get; set; }
	}

	/// <summary>
	/// The phone (self-service) sign-in; same answer as the clock's.
	/// </summary>
	public partial class MobileAuthentication : ClockAuthentication
	{
	}

	/// <summary>
	/// Which products the client has.
	/// </summary>
	public partial class Provisioning
	{
		public string clientName { get; set; }
		public bool dorneniaEnabled { get; set; }
		public bool talentEnabled { get; set; }
		public bool trainingEnabled { get; set; }
		public string tmsMobileClientName { get; set; }
	}

	/// <summary>
	/// Which HR pages the client turned on.
	/// </summary>
	public partial class HRConfig
	{
		public bool benefitsSummaryEnabled { get; set; }
		public bool dependentsEnabled { get; set; }
		public bool emergencyContactsEnabled { get; set; }
		public bool myCompanyEnabled { get; set; }
		public bool myTeamEnabled { get; set; }
		public bool personalInformationEnabled { get; set; }
		public bool timeOffEnabled { get; set; }
	}

	/// <summary>
	/// Which payroll pages the client turned on.
	/// </summary>
	public partial class PayrollConfig
	{
		public bool payCheckEnabled { get; set; }
		public bool payInfoEnabled { get; set; }
	}

	/// <summary>
	/// The HR gateway session.
	/// </summary>
	public partial class HRAuth
	{
		public string apiGatewayToken { get; set; }
		public UserIdentity userIdentity { get; set; } = new UserIdentity();
	}

	public partial class UserIdentity
	{
		public bool isManager { get; set; }
	}

	/// <summary>
	/// Client-wide settings.
	/// </summary>
	public partial class SystemSettings
	{
		/// <summary>
		/// Group numbers the schedules are kept by, comma separated.
		/// </summary>
		public string cSchGrps { get; set; } = "";
		/// <summary>
		/// The client keeps activity-based costing groups.
		/// </summary>
		public bool lHasABC { get; set; }
	}
}

namespace FenteRio.Data.Models.AccessModel
{
	using SQLite;

	/// <summary>
	/// What the signed-in user and employee may do.
	/// </summary>
	public partial class Access
	{
		public UserAccess User { get; set; }
		public EmployeeAccess Employee { get; set; }
	}

	[Table("AccessUser")]
	public partial class UserAccess
	{
		[PrimaryKey]
		public int iAccessSeq { get; set; }
		public bool lAllowApproveWithUnconfirmedPunch { get; set; }
		public bool lEnableBeaconAdmin { get; set; }
	}

	[Table("AccessEmployee")]
	public partial class EmployeeAccess
	{
		[PrimaryKey]
		public int iAccessSeq { get; set; }
		public bool lAllowAddEmpMissingPunch { get; set; }
		public bool lAllowApproveWithUnconfirmedPunch { get; set; }
		public bool lBeaconEnabled { get; set; }
	}
}

namespace FenteRio.Data.Models.SessionModel
{
	/// <summary>
	/// What lasts until logout.
	/// </summary>
	public partial class Session
	{
		/// <summary>
		/// Last position read from the device, "latitude,longitude".
		/// </summary>
		public string GPSLastLocation { get; set; }
		public System.DateTime? dGPSLastRead { get; set; }
	}
}
