/*
 * Keeps the clock's local database in step with the server and reports each step through
 * DataSyncStatusChange. SyncAllData and RecoveringFailSyncData both go through DownloadFromServer,
 * which runs ClockDownload once per table and records each table's outcome in
 * _clockFailedDownloads, so a later recovery retries only what failed. ClockDownload posts a
 * clockDownload call, turns the answer's "rows" into models and stores them under _clockLock,
 * mostly by replacing whole tables. Uploads go from UploadToServer to PostOfflinePunches, which
 * reads the unsent punches through GetOfflinePunches and hands them to ClockUploadPunches to post,
 * mark as sent and trim.
 */
namespace FenteRio.DataAccess
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using System.Threading.Tasks;
	using Newtonsoft.Json.Linq;
	using FenteRio.Data.Enumerations;
	using FenteRio.Data.Models.AuthenticationModel;
	using FenteRio.Data.Models.Base.ClockModel;
	using FenteRio.Data.Models.Base.ProfileModel;
	using FenteRio.Data.Models.EmployeeModel;
	using FenteRio.Data.Models.GroupModel;
	using FenteRio.Data.Models.LockoutModel;
	using FenteRio.Data.Models.PayPolicyModel;
	using FenteRio.Data.Models.PunchModel;
	using FenteRio.Data.Models.WebApiModel;
	using FenteRio.Data.Models.Base.WebApiModel;
	using BaseFunctionKey = FenteRio.Data.Models.Base.FunctionKeyModel.FunctionKey;
	using Employee = FenteRio.Data.Models.EmployeeModel.Employee;

	/// <summary>
	/// Keeping the clock's tables in step with the server: downloads fill the local tables, uploads
	/// send the punches taken while offline. Progress goes to DataSyncStatusChange.
	/// </summary>
	public partial class DataContext
	{
		/// <summary>
		/// Tables whose last download failed; a table leaves the set only when a later download of
		/// it succeeds, and every access locks on the set itself.
		/// </summary>
		readonly HashSet<DownloadData> _clockFailedDownloads = new HashSet<DownloadData>();

		/// <summary>
		/// The order of a full download; EmployeeImage comes after Employee, so its UPDATE
		/// statements find the employee rows just stored.
		/// </summary>
		static readonly DownloadData[] ClockDownloadAll =
		{
			DownloadData.Profile, DownloadData.FunctionKey, DownloadData.Group, DownloadData.GroupValue, DownloadData.GLockout,
			DownloadData.Lockout, DownloadData.Employee, DownloadData.PayPolicy, DownloadData.Schedule, DownloadData.EmployeeImage
		};

		/// <summary>
		/// Downloads every table of the clock; what fails is retried by RecoveringFailSyncData.
		/// </summary>
		public async Task SyncAllData()
		{
			// Without a device ID nothing is downloaded and no status text is set.
			if (Registration?.cDeviceID == null)
			{
				return;
			}
			await DownloadFromServer(DownloadData.All);
		}

		/// <summary>
		/// Downloads again the tables the last sync could not get.
		/// </summary>
		public async Task RecoveringFailSyncData()
		{
			List<DownloadData> failed;
			lock (_clockFailedDownloads)
			{
				// A copy is taken under the lock because DownloadFromServer adds to and removes
				// from the set while the loop awaits it.
				failed = _clockFailedDownloads.ToList();
			}
			foreach (DownloadData item in failed)
			{
				await DownloadFromServer(item);
			}
		}

		/// <summary>
		/// Fills one local table (or all of them) from the server.
		/// </summary>
		public async Task DownloadFromServer(DownloadData pData)
		{
			// All expands to the ten tables above; any other value downloads just that table.
			DownloadData[] items = pData == DownloadData.All ? ClockDownloadAll : new[] { pData };
			int done = 0;
			foreach (DownloadData item in items)
			{
				DataSyncStatusChange = "Downloading " + item + "...";
				bool ok = await ClockDownload(item);
				// Success removes the table from the failed set and failure adds it; adding a
				// table already there changes nothing.
				lock (_clockFailedDownloads)
				{
					if (ok)
					{
						_clockFailedDownloads.Remove(item);
					}
					else
					{
						_clockFailedDownloads.Add(item);
					}
				}
				done += ok ? 1 : 0;
			}
			ClockLoadLocalLists();
			// This final text replaces any per-table message ClockDownload set; for example, if
			// Group and Lockout fail during All, it reads "Download failed: Group, Lockout".
			DataSyncStatusChange = done == items.Length ? "Download completed: " + pData : "Download failed: " + string.Join(", ", items.Where(i => _clockFailedDownloads.Contains(i)));
		}

		/// <summary>
		/// Maps a table to the name the server expects; a value not listed falls back to its
		/// lowercased enum name.
		/// </summary>
		static string ClockTableOf(DownloadData pData)
		{
			switch (pData)
			{
				case DownloadData.Profile: return "clockprofile";
				case DownloadData.FunctionKey: return "functionkeys";
				case DownloadData.Group: return "groups";
				case DownloadData.GroupValue: return "groupvalues";
				case DownloadData.GLockout: return "globallockout";
				case DownloadData.Lockout: return "employeelockouts";
				case DownloadData.Employee: return "employees";
				case DownloadData.PayPolicy: return "paypolicies";
				case DownloadData.Schedule: return "lockoutschedules";
				case DownloadData.EmployeeImage: return "employeeimages";
			}
			return pData.ToString().ToLowerInvariant();
		}

		async Task<bool> ClockDownload(DownloadData pData)
		{
			// The user ID sent is the profile's user name, or the registering user's ID when there
			// is no profile or no user name.
			var (answer, code, message) = await ClockCall("clockDownload", ClockBody(new { cTable = ClockTableOf(pData), cUserID = ClockProfile?.cUserName ?? Registration?.cRegisterUserID }));
			if (answer == null)
			{
				DataSyncStatusChange = "Download " + pData + " failed: " + message;
				return false;
			}
			// Raised only once the server has answered; the finally block clears it together with
			// GetEmployeeListWait, so an exception cannot leave either of them true.
			isCreateOrRefreshDBs = true;
			try
			{
				JToken rows = answer["rows"];
				switch (pData)
				{
					case DownloadData.Profile:
						ClockProfile profile = rows.ToObject<ClockProfile>() ?? new ClockProfile();
						// The downloaded profile is given the locally held user name and password
						// before it replaces and saves the current one.
						profile.cUserName = ClockProfile?.cUserName;
						profile.cPassword = ClockProfile?.cPassword;
						ClockProfile = profile;
						ClockSaveClockProfile();
						break;
					case DownloadData.FunctionKey:
						FunctionKeyList keys = rows.ToObject<FunctionKeyList>() ?? new FunctionKeyList();
						// Each key's cProfile records the list it came from (C clock, E employee,
						// U user), because the three lists are stored in a single table.
						foreach (BaseFunctionKey key in keys.Clock) key.cProfile = "C";
						foreach (BaseFunctionKey key in keys.Employee) key.cProfile = "E";
						foreach (BaseFunctionKey key in keys.User) key.cProfile = "U";
						ClockReplace(keys.Clock.Concat(keys.Employee).Concat(keys.User).Select(k => { k.iRowID = 0; return k; }));
						break;
					case DownloadData.Group:
						ClockReplace(rows.ToObject<List<Group>>());
						break;
					case DownloadData.GroupValue:
						// Five arrays, each replaced in its own transaction; if a later one fails,
						// the earlier ones stay replaced and the table is still counted as failed.
						ClockReplace(rows["values"].ToObject<List<GroupValue>>());
						ClockReplace(rows["linkages"].ToObject<List<GroupLinkage>>());
						ClockReplace(rows["employeegroups"].ToObject<List<EmployeeGroup>>());
						ClockReplace(rows["access"].ToObject<List<GroupAccess>>());
						ClockReplace(rows["employees"].ToObject<List<GroupEmployee>>());
						break;
					case DownloadData.GLockout:
						// Any rows value that is not a JSON object leaves the global lockout table
						// empty.
						GlobalLockout global = rows.Type == JTokenType.Object ? rows.ToObject<GlobalLockout>() : null;
						ClockReplace(global == null ? new GlobalLockout[0] : new[] { global });
						break;
					case DownloadData.Lockout:
						ClockReplace(rows.ToObject<List<EmployeeLockout>>());
						break;
					case DownloadData.Employee:
						GetEmployeeListWait = true;
						List<Employee> employees = rows.ToObject<List<Employee>>();
						// Local images keyed by iSeq: a downloaded employee with no image keeps
						// the one already stored for the same iSeq.
						Dictionary<int, string> images = ClockLocal<Employee>().ToDictionary(e => e.iSeq, e => e.cImage);
						foreach (Employee employee in employees.Where(e => e.cImage == null && images.ContainsKey(e.iSeq)))
						{
							employee.cImage = images[employee.iSeq];
						}
						ClockReplace(employees);
						GetEmployeeListWait = false;
						break;
					case DownloadData.PayPolicy:
						ClockReplace(rows.ToObject<List<PayPolicy>>());
						break;
					case DownloadData.Schedule:
						ClockReplace(rows["schedules"].ToObject<List<LockoutSchedule>>());
						ClockReplace(rows["messages"].ToObject<List<ClockMessage>>());
						break;
					case DownloadData.EmployeeImage:
						// Images are written onto existing employee rows by iSeq; an image whose
						// iSeq has no row changes nothing.
						lock (_clockLock)
						{
							foreach (JToken image in rows)
							{
								Database.Execute("UPDATE Employee SET cImage = ? WHERE iSeq = ?", (string)image["cImage"], (int)image["iSeq"]);
							}
						}
						break;
				}
				return true;
			}
			catch (Exception ex)
			{
				// A conversion or storage error makes the download count as failed, so the table
				// goes into the failed set.
				Tools.PostError(ex);
				DataSyncStatusChange = "Download " + pData + " failed: " + ex.Message;
				return false;
			}
			finally
			{
				GetEmployeeListWait = false;
				isCreateOrRefreshDBs = false;
			}
		}

		/// <summary>
		/// Forgets what was downloaded (after the device is unregistered).
		/// </summary>
		void ClockClearDownloads()
		{
			lock (_clockLock)
			{
				// All downloaded tables and every stored punch, sent or not, are deleted in one
				// transaction; registration, settings, clock profile and function keys remain.
				Database.RunInTransaction(() =>
				{
					Database.DeleteAll<Employee>();
					Database.DeleteAll<Group>();
					Database.DeleteAll<GroupValue>();
					Database.DeleteAll<GroupLinkage>();
					Database.DeleteAll<EmployeeGroup>();
					Database.DeleteAll<GroupAccess>();
					Database.DeleteAll<GroupEmployee>();
					Database.DeleteAll<GlobalLockout>();
					Database.DeleteAll<EmployeeLockout>();
					Database.DeleteAll<LockoutSchedule>();
					Database.DeleteAll<PayPolicy>();
					Database.DeleteAll<ClockMessage>();
					Database.DeleteAll<MobilePunch>();
				});
			}
			ClockLoadLocalLists();
		}

		/// <summary>
		/// Sends what waits to be uploaded.
		/// </summary>
		public async Task UploadAllData()
		{
			await UploadToServer(UploadData.Upload_Punches);
		}

		/// <summary>
		/// Sends one kind of data to the server.
		/// </summary>
		public async Task UploadToServer(UploadData pData)
		{
			// Every upload sends punches, and the status text reflects only that step's result.
			DataSyncStatusChange = "Uploading punches...";
			DataResponse<int> result = await PostOfflinePunches();
			// For example, three punches confirmed gives "Upload completed: 3 punch(es) sent".
			DataSyncStatusChange = result._errorCode == ErrorCodes.OK
				? "Upload completed: " + result.Data + " punch(es) sent"
				: "Upload failed: " + result._errorDescription;
		}

		/// <summary>
		/// The punches kept on the device and not sent yet.
		/// </summary>
		public async Task<DataResponseList<MobilePunch>> GetOfflinePunches()
		{
			var response = new DataResponseList<MobilePunch>();
			try
			{
				lock (_clockLock)
				{
					// Only unsent punches, oldest punch first.
					response.DataList = new ObservableCollection<MobilePunch>(Database.Table<MobilePunch>().Where(p => !p.lUploaded).OrderBy(p => p.dPunchDate));
				}
			}
			catch (Exception ex)
			{
				Tools.PostError(ex);
				response._errorCode = ErrorCodes.GetLocalDataError;
				response._errorDescription = ex.Message;
			}
			return response;
		}

		/// <summary>
		/// The punches kept on the device: Offline those not sent, Sent those sent; for one employee
		/// (its sequence) or all (0). Null when the table can't be read.
		/// </summary>
		public async Task<List<MobilePunch>> GetPunches(PunchDataType pType, int pEmployeeSeq)
		{
			try
			{
				// Any type other than Sent selects the unsent punches.
				bool sent = pType == PunchDataType.Sent;
				List<MobilePunch> punches;
				lock (_clockLock)
				{
					punches = Database.Table<MobilePunch>().Where(p => p.lUploaded == sent).ToList();
				}
				// cEmployeeSeqs is read as a comma-separated list of whole sequences, so "12,7"
				// matches 7 but not 1; a null list matches no employee.
				return punches
					.Where(p => pEmployeeSeq == 0 || (p.cEmployeeSeqs ?? "").Split(',').Contains(pEmployeeSeq.ToString()))
					.OrderBy(p => p.dPunchDate)
					.ToList();
			}
			catch (Exception ex)
			{
				Tools.PostError(ex);
				// Null rather than an empty list lets callers tell a read failure from having no
				// punches.
				return null;
			}
		}

		/// <summary>
		/// Sends the punches not sent yet; the server's receipt marks them sent. Data is the count sent.
		/// </summary>
		public async Task<DataResponse<int>> PostOfflinePunches()
		{
			var response = new DataResponse<int>();
			DataResponseList<MobilePunch> pending = await GetOfflinePunches();
			if (pending._errorCode != ErrorCodes.OK)
			{
				response._errorCode = pending._errorCode;
				response._errorDescription = pending._errorDescription;
				return response;
			}
			// With nothing to send, no server call is made and Data stays 0.
			if (pending.DataList.Count == 0)
			{
				return response;
			}
			var (count, code, message) = await ClockUploadPunches(pending.DataList.ToList());
			response.Data = count;
			response._errorCode = code;
			response._errorDescription = message;
			return response;
		}

		/// <summary>
		/// Posts punches to the server and marks those it received as sent. Beyond
		/// ClockProfile.nKeepMaxUploadedPunchCount, the oldest sent punches are dropped.
		/// </summary>
		async Task<(int count, ErrorCodes code, string message)> ClockUploadPunches(List<MobilePunch> pPunches)
		{
			var (answer, code, message) = await ClockCall("clockPunches", ClockBody(new { punches = pPunches }));
			if (answer == null)
			{
				return (0, code, message);
			}
			try
			{
				// The server answers with the IDs of the punches it received; only punches in this
				// batch with one of those IDs are marked as sent, and the count returned is the
				// number of IDs in the answer.
				List<int> received = answer["received"].ToObject<List<int>>();
				DateTime now = DateTime.Now;
				lock (_clockLock)
				{
					Database.RunInTransaction(() =>
					{
						foreach (MobilePunch punch in pPunches.Where(p => received.Contains(p.ID)))
						{
							punch.lUploaded = true;
							punch.dUploaded = now;
							Database.Update(punch);
						}
						// For example, with a limit of 100 and 130 sent punches, the 30 with the
						// oldest punch dates are deleted; a limit of 0 or no profile keeps all of
						// them.
						int keep = ClockProfile?.nKeepMaxUploadedPunchCount ?? 0;
						if (keep > 0)
						{
							foreach (MobilePunch old in Database.Table<MobilePunch>().Where(p => p.lUploaded).OrderByDescending(p => p.dPunchDate).Skip(keep).ToList())
							{
								Database.Delete(old);
							}
						}
					});
				}
				return (received.Count, ErrorCodes.OK, "");
			}
			catch (Exception ex)
			{
				// An error here, after the server has answered, is reported as PostLocalDataError
				// with no punches counted.
				Tools.PostError(ex);
				return (0, ErrorCodes.PostLocalDataError, ex.Message);
			}
		}
	}
}
