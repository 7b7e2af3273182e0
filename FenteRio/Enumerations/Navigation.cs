namespace FenteRio.Data.Enumerations
{
	/// <summary>
	/// The tabs of the bottom navigation and the more menu (NavigationItem.Index,
	/// App.SelectedNavigationIndex; 0, the start, is HOME, and the time dashboard is 8).
	/// </summary>
	public enum MobileNavigationIndex
	{
		HOME = 0,
		PAY = 1,
		BENEFITS = 2,
		MY_COMPANY = 3,
		MY_TEAM = 4,
		MORE = 5,
		LEARNING = 6,
		MY_EXPENSES = 7,
		TIME = 8,
		SETTINGS = 9,
		BEACON_ADMIN = 10,
		SIGNOUT = 11,
	}

	/// <summary>
	/// Which server a web address is built on (GetWebApiUri): the web API itself, or the HCM address
	/// of the registration.
	/// </summary>
	public enum WebApiUri
	{
		Coral = 0,
		HCM_API = 1,
	}
}
