namespace FenteRio.Data.Enumerations
{
	/// <summary>
	/// Which app hosts the screens (IAppType.GetAppType, CommonUI.App.AppType) and, as an int, which
	/// app a device was registered for (Registration.nAppType; BaseViewModel.IsClock compares it
	/// with Clock). The Android head of TalvaFen answers Droid, the time clock.
	/// </summary>
	public enum AppType
	{
		Mobile = 0,
		Clock = 2,
		Droid = Clock,
		Kiosk = 3,
		NOVA = 4,
		Jalvotro = 5,
		DorneNia = 6,
		FLEX = 7,
		OnDemand = 8,
		Exponent = 9,
		Wind = 10,
		WorkForceMobile = 11,
		LaborForce = 12,
	}

	/// <summary>
	/// Registration app types of the employee apps, in the same series as AppType
	/// (Registration.nAppType 1 is the timesheet app).
	/// </summary>
	public enum EmployeeAppType
	{
		CTimesheet = 1,
	}

	/// <summary>
	/// The style set an app type uses: JalvotroStyles for Jalvotro, NovaStyles for every other app
	/// (as CommonUI.App picks its merged dictionary). An AppType converts to it.
	/// </summary>
	public struct ThemeType
	{
		public string StyleName { get; private set; }

		public static implicit operator ThemeType(AppType pAppType)
		{
			return new ThemeType { StyleName = pAppType == AppType.Jalvotro ? "JalvotroStyles" : "NovaStyles" };
		}
	}

	/// <summary>
	/// The kind of device the DataContext runs on (given to its constructor).
	/// </summary>
	public enum DeviceType
	{
		NOVAAndroid = 1,
	}

	/// <summary>
	/// The operating system of the device (BaseViewModel.GetDeviceOSType). The screens spell iOS
	/// three ways, all one value.
	/// </summary>
	public enum DeviceOSType
	{
		Unknown = 0,
		Android = 1,
		iOS = 2,
		IOS = iOS,
		Ios = iOS,
		UWP = 3,
		WinPhone = 4,
		Mac = 5,
		iPad = 6,
		General = 7,
	}
}
