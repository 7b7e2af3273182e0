// Stand-in for the Plugin.DeviceInfo package (Xam.Plugin.DeviceInfo), which no registry serves here.
// The app only imports its namespace (App.cs, Tool.cs, AdminConsoleViewModel, GroupTransferView); the
// device model, serial number and maker come from the app's own IDeviceInfo service instead. So the
// namespace holds the plugin's entry type alone, with no members: nothing calls one. It must not
// declare an IDeviceInfo, which would clash with TalvaFen.Interface.IDeviceInfo in App.cs.
namespace Plugin.DeviceInfo
{
	/// <summary>
	/// The plugin's entry point; the program reads nothing from it.
	/// </summary>
	public static class CrossDeviceInfo
	{
	}
}
