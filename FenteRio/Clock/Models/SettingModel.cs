namespace FenteRio.Data.Models.SettingModel
{
	using System;
	using SQLite;

	/// <summary>
	/// The registration of this device with the company server, kept in the local database.
	/// An empty record (cAppVersion null) means the device is not registered yet.
	/// </summary>
	[Table("Registration")]
	public partial class Registration
	{
		[PrimaryKey]
		public int iSeq { get; set; } = 1;
		public string cClientID { get; set; }
		public string cRegisterUserID { get; set; }
		public string cDeviceID { get; set; }
		public string cAppVersion { get; set; }
		public int nAppType { get; set; }
		public bool? lIsUser { get; set; }
		/// <summary>
		/// Token the server gives at registration; SSO sign-in sends it as the password.
		/// </summary>
		public string cVerifyToken { get; set; }
		public bool IsSSOEnable { get; set; }
		public bool IsUploadLogFile { get; set; }
		public string cHCMAppWebApiUri { get; set; }
		public DateTime? dRegistered { get; set; }
	}

	/// <summary>
	/// One way to reach the registering person: an e-mail address or a phone number, shown with
	/// its hidden part masked (nTemplateType 0 e-mail, 1 text message, 2 voice call).
	/// </summary>
	public partial class RegistrationTemplate
	{
		public int nTemplateType { get; set; }
		public string cTemplate { get; set; }
		public string cDescription { get; set; }
	}

	/// <summary>
	/// The settings the user chooses on this device, kept in the local database.
	/// </summary>
	[Table("Setting")]
	public partial class Setting
	{
		[PrimaryKey]
		public int iSeq { get; set; } = 1;
		public string cLanguage { get; set; }
		public int nLoginMethod { get; set; }
		public bool lUseTouchID { get; set; }
		public bool lUseGPS { get; set; }
		public bool lEnableNotification { get; set; }
		public int nHomePageEnum { get; set; }
		public int nPayPeriodEnum { get; set; }
		public string cPayCycleDescription { get; set; }
		public int nEmployeeDisplayEnum { get; set; }
		public int nGroupDisplayEnum { get; set; }
		/// <summary>
		/// The group the supervisor lists are grouped and filtered by; the first group until the user picks another.
		/// </summary>
		public int nGroupNumberToGroupBy { get; set; } = 1;
	}
}
