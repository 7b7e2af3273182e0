/*
 * The slice of the clock's state the view models read and replace: sign-in, profile, access,
 * settings and configuration objects, matching the same-named DataContext properties.
 */
namespace FenteRio.DataAccess
{
	using FenteRio.Data.Enumerations;
	using FenteRio.Data.Models.AccessModel;
	using FenteRio.Data.Models.AuthenticationModel;
	using FenteRio.Data.Models.Base.AuthenticationModel;
	using FenteRio.Data.Models.Base.ProfileModel;
	using FenteRio.Data.Models.SettingModel;

	/// <summary>
	/// What the view models reach of the clock's state through BaseViewModel.DataContext.
	/// </summary>
	public partial interface IDataContext
	{
		Authentication Auth { get; set; }
		ProfileType CurrentProfileType { get; set; }
		Setting Settings { get; set; }
		Profile Profile { get; set; }
		Access Access { get; set; }
		Provisioning Provisioning { get; set; }
		HRConfig HRConfig { get; set; }
		PayrollConfig PayrollConfig { get; set; }
		HRAuth HRAuth { get; set; }
		SystemSettings SystemSettings { get; set; }
		/// <summary>
		/// Holds the clock, employee and user key lists that the download stores as one table.
		/// </summary>
		FunctionKeyList FunctionKeyList { get; set; }
	}
}
