namespace FenteRio.DataAccess
{
	/// <summary>
	/// The device's network state, refreshed by CheckNetworkConnection before IsConnected is read.
	/// </summary>
	public interface INetworkConnection
	{
		bool IsConnected { get; }
		void CheckNetworkConnection();
		bool IsNetworkChanged();
	}

	/// <summary>
	/// The device's push notifications: its token and the app badge.
	/// </summary>
	public interface INotification
	{
		string GetDeviceNotificationToken();
		void ClearNotificationBadge();
	}

	/// <summary>
	/// The device's cryptography service, fetched at start and kept in App.Cryptography.
	/// </summary>
	public interface ICryptography
	{
	}
}
