namespace FenteRio.DataAccess
{
	using System;
	using System.IO;
	using System.Linq;
	using System.Text;
	using System.Threading.Tasks;
	using FenteRio.Data.Enumerations;
	using FenteRio.Data.Models.EmployeeModel;
	using FenteRio.DataAccess.Utils;
	using FenteRio.Utility.Models;

	/// <summary>
	/// The clock's helpers: the log file (kept in memory, written to the device by the app's timer
	/// and sent to the server from the admin console), password hashes, and employee look-ups.
	/// </summary>
	public static partial class Tools
	{
		static readonly object _logLock = new object();
		static readonly StringBuilder _logText = new StringBuilder();

		/// <summary>
		/// Set by the device at start: its OS build, its storage folder and the log folder's name.
		/// </summary>
		public static string ClockOSVersion { get; set; } = "";
		public static string ClockFileStoragePath { get; set; }
		public static string logFolderName { get; set; } = "TalvaFenLogFile";

		/// <summary>
		/// The version of the running app.
		/// </summary>
		public static string ClockAppVersion { get; set; } = (System.Reflection.Assembly.GetEntryAssembly() ?? typeof(Tools).Assembly).GetName().Version?.ToString() ?? "";

		/// <summary>
		/// Log lines waiting to be written to the log file.
		/// </summary>
		public static int LogDataCounter { get; private set; }

		/// <summary>
		/// Bytes of log the last SendLog delivered (0: nothing was sent).
		/// </summary>
		public static long UploadFileSize { get; private set; }

		/// <summary>
		/// Adds a line to the log.
		/// </summary>
		public static void SaveText(string pText)
		{
			lock (_logLock)
			{
				_logText.Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")).Append(' ').AppendLine(pText);
				LogDataCounter++;
			}
		}

		/// <summary>
		/// Logs an error with the client and device it happened on.
		/// </summary>
		public static void PostError(this Exception pException, string pInfo = "")
		{
			var registration = DataContext.Logger.Context?.Registration;
			string tag = registration == null ? "" : " [" + registration.cClientID + "/" + registration.cDeviceID + "]";
			SaveText("ERROR" + tag + " " + pInfo + " " + pException);
			System.Diagnostics.Debug.WriteLine(pException);
		}

		static string LogPath(string pFileName)
		{
			string root = string.IsNullOrEmpty(ClockFileStoragePath) ? Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) : ClockFileStoragePath;
			return Path.Combine(root, logFolderName ?? "", pFileName + ".txt");
		}

		/// <summary>
		/// Appends the waiting log lines to the log file.
		/// </summary>
		public static void SaveTextToLogFile(string pFileName)
		{
			lock (_logLock)
			{
				if (_logText.Length == 0)
				{
					return;
				}
				string path = LogPath(pFileName);
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				File.AppendAllText(path, _logText.ToString());
				_logText.Clear();
				LogDataCounter = 0;
			}
		}

		/// <summary>
		/// Sends the log file to the server; UploadFileSize tells how much arrived.
		/// </summary>
		public static async Task SendLog(string pClientID, string pDeviceID, string pAppVersion)
		{
			UploadFileSize = 0;
			SaveTextToLogFile("LogFile");
			string path = LogPath("LogFile");
			string text = File.Exists(path) ? File.ReadAllText(path) : "";
			var log = new LogFile { cClientID = pClientID, cDeviceID = pDeviceID, cAppVersion = pAppVersion, cFileName = Path.GetFileName(path), cText = text, nSize = Encoding.UTF8.GetByteCount(text), dSent = DateTime.Now };
			var answer = await WebApi.Call("sendLog", log);
			UploadFileSize = (long?)answer["nSize"] ?? 0;
		}

		/// <summary>
		/// A salted hash of a password or passcode (see PasswordHash).
		/// </summary>
		public static string HashPassword(string pPassword)
		{
			return PasswordHash.Create(pPassword);
		}

		/// <summary>
		/// Whether the password gives the stored hash.
		/// </summary>
		public static bool ValidatePassword(string pPassword, string pHash)
		{
			return PasswordHash.Verify(pPassword, pHash);
		}

		/// <summary>
		/// The employee with this sequence: from the clock's table, else from the server.
		/// </summary>
		public static async Task<Employee> GetEmployeeByEmpSeq(DataContext pContext, int pEmployeeSeq)
		{
			try
			{
				Employee employee = pContext.EmployeeList?.FirstOrDefault(e => e.iSeq == pEmployeeSeq)
					?? (await pContext.GetEmployeeListFromLocal(EmployeeKeyType.EmployeeNo)).FirstOrDefault(e => e.iSeq == pEmployeeSeq);
				return employee ?? await WebApi.One<Employee>("employees", new { iSeq = pEmployeeSeq });
			}
			catch (Exception ex)
			{
				PostError(ex);
				return null;
			}
		}

		/// <summary>
		/// How employees identify at this clock: the key type asked for, else the clock profile's.
		/// </summary>
		public static EmployeeKeyType GetEmployeeEntryType(DataContext pContext, EmployeeKeyType pForcedKeyType = EmployeeKeyType.Numeric)
		{
			if (pForcedKeyType != EmployeeKeyType.Numeric)
			{
				return pForcedKeyType;
			}
			int clockKey = pContext?.ClockProfile?.iEmployeeKeyType ?? 0;
			return Enum.IsDefined(typeof(EmployeeKeyType), clockKey) ? (EmployeeKeyType)clockKey : pForcedKeyType;
		}
	}
}
