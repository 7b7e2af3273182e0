namespace FenteRio.DataAccess
{
	using System;
	using SQLite;
	using FenteRio.Data.Enumerations;

	/// <summary>
	/// Gives the local SQLite connection of the device.
	/// </summary>
	public interface ISQLite
	{
		SQLiteConnection GetConnection();
	}

	/// <summary>
	/// What the view models reach through BaseViewModel.DataContext.
	/// </summary>
	public partial interface IDataContext
	{
	}

	/// <summary>
	/// The data of the app: what the clock keeps on the device lives in the local SQLite database,
	/// the rest is read from and sent to the company web API (see WebApi).
	/// </summary>
	public partial class DataContext : IDataContext
	{
		public SQLiteConnection Database { get; private set; }
		public string AppVersion { get; set; }
		public DeviceType DeviceType { get; set; }

		public DataContext(SQLiteConnection connection, string appVersion = "", DeviceType deviceType = default(DeviceType))
		{
			Database = connection;
			AppVersion = appVersion;
			DeviceType = deviceType;
			CreateClockTables();
			CreateTimeTables();
			CreateHRTables();
		}

		/// <summary>
		/// Each area creates its local tables in its own part.
		/// </summary>
		partial void CreateClockTables();
		partial void CreateTimeTables();
		partial void CreateHRTables();
	}
}
