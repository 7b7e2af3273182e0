namespace FenteRio.DataAccess
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using System.Threading.Tasks;
	using Xamarin.Forms;
	using FenteRio.Data.Enumerations;
	using FenteRio.Data.Models.Base.ClockModel;
	using FenteRio.Data.Models.Base.EmployeTimeModel;
	using FenteRio.Data.Models.EmployeeModel;
	using FenteRio.Data.Models.LockoutModel;
	using FenteRio.Data.Models.PayPolicyModel;
	using FenteRio.Data.Models.PunchModel;
	using FenteRio.Data.Models.WebApiModel;
	using FenteRio.Data.Operation;
	using FenteRio.Data.Helpers;
	using FenteRio.Data.Interfaces;
	using BaseFunctionKey = FenteRio.Data.Models.Base.FunctionKeyModel.FunctionKey;
	using ProfileClock = FenteRio.Data.Models.ProfileModel.ClockProfile;

	/// <summary>
	/// Punching at the clock: finding the employee by ID or badge, the lockouts, storing the punch
	/// and sending it; and the local tables the admin console lists.
	/// </summary>
	public partial class DataContext
	{
		IDeviceLocation _clockLocation;

		/// <summary>
		/// Finds the employee by employee ID or badge number in the clock's table. When online and
		/// not found, the employee table is downloaded once more first. Unknown or terminated:
		/// InvalidDataInvalidEmployeeForProcess.
		/// </summary>
		public async Task<DataResponse<Employee>> GetEmployee(string pInput, bool pOnline = false)
		{
			var response = new DataResponse<Employee>();
			try
			{
				string input = (pInput ?? "").Trim();
				Employee employee = ClockFindEmployee(input);
				if (employee == null && pOnline && input != "")
				{
					await DownloadFromServer(DownloadData.Employee);
					employee = ClockFindEmployee(input);
				}
				if (employee == null || (employee.dTerminateDate.HasValue && employee.dTerminateDate.Value.Date < DateTime.Today))
				{
					response._errorCode = ErrorCodes.InvalidDataInvalidEmployeeForProcess;
					response._errorDescription = "Unknown employee " + input + ".";
					return response;
				}
				response.Data = employee;
			}
			catch (Exception ex)
			{
				Tools.PostError(ex);
				response._errorCode = ErrorCodes.GetLocalDataError;
				response._errorDescription = ex.Message;
			}
			return response;
		}

		Employee ClockFindEmployee(string pInput)
		{
			if (pInput == "")
			{
				return null;
			}
			long card;
			bool isNumber = long.TryParse(pInput, out card);
			List<Employee> employees = ClockLocal<Employee>();
			return employees.FirstOrDefault(e => string.Equals(e.cID?.Trim(), pInput, StringComparison.OrdinalIgnoreCase))
				?? (isNumber ? employees.FirstOrDefault(e => e.nCardNumber == card) : null);
		}

		/// <summary>
		/// The clock's employees, sorted by the key the page looks them up with.
		/// </summary>
		public async Task<ObservableCollection<Employee>> GetEmployeeListFromLocal(EmployeeKeyType pKeyType)
		{
			try
			{
				IEnumerable<Employee> employees = ClockLocal<Employee>();
				employees = pKeyType == EmployeeKeyType.CARDNUMBER ? employees.OrderBy(e => e.nCardNumber)
					: pKeyType == EmployeeKeyType.EmployeeNo ? employees.OrderBy(e => e.cID)
					: employees.OrderBy(e => e.NameSort ?? e.cLastName + " " + e.cFirstName);
				return new ObservableCollection<Employee>(employees);
			}
			catch (Exception ex)
			{
				Tools.PostError(ex);
				return new ObservableCollection<Employee>();
			}
		}

		/// <summary>
		/// Whether the employee is in or out, from the last punch kept on the clock.
		/// </summary>
		public async Task<EmployeeTime> GetEmployeeStatus(int pEmployeeSeq)
		{
			MobilePunch last = ClockLastPunch(pEmployeeSeq, DateTime.MaxValue);
			return new EmployeeTime
			{
				iEmployeeSeq = pEmployeeSeq,
				cLastPunchType = last?.cPunchType,
				dLastPunch = last?.dPunchDate,
				lIsIn = last != null && last.cPunchType != PunchRules.Out
			};
		}

		MobilePunch ClockLastPunch(int pEmployeeSeq, DateTime pBefore)
		{
			string seq = pEmployeeSeq.ToString();
			return ClockLocal<MobilePunch>()
				.Where(p => p.dPunchDate < pBefore && (p.cPunchType == PunchRules.In || p.cPunchType == PunchRules.Out || p.cPunchType == PunchRules.Transfer))
				.Where(p => (p.cEmployeeSeqs ?? "").Split(',').Contains(seq))
				.OrderByDescending(p => p.dPunchDate)
				.FirstOrDefault();
		}

		/// <summary>
		/// Why the employee may not punch now (global, employee, schedule or meal lockout), or
		/// null when the punch is allowed.
		/// </summary>
		public async Task<string> CheckLockout(Employee pEmployee, string pPunchType, DateTime pWhen)
		{
			try
			{
				var rules = new PunchRules
				{
					ClockProfile = ClockProfile,
					GlobalLockout = ClockLocal<GlobalLockout>().FirstOrDefault(),
					EmployeeLockout = ClockLocal<EmployeeLockout>().FirstOrDefault(l => l.iEmployeeSeq == pEmployee.iSeq),
					Schedules = ClockLocal<LockoutSchedule>().Where(s => s.iEmployeeSeq == pEmployee.iSeq).ToList(),
					PayPolicy = ClockLocal<PayPolicy>().FirstOrDefault(p => p.iPayPolicySeq == pEmployee.iPayPolicySeq),
					LastPunch = ClockLastPunch(pEmployee.iSeq, pWhen)
				};
				return rules.LockoutMessage(pPunchType, pWhen);
			}
			catch (Exception ex)
			{
				Tools.PostError(ex);
				return null;
			}
		}

		/// <summary>
		/// Takes a punch for the employees in cEmployeeSeqs: a PUNCH becomes IN or OUT by the
		/// employee's last punch, the lockouts are checked (InvalidDataPunchNoTimesheetLockoutPeriodConflict
		/// with the message), the punch is kept on the device and, online, sent at once. A punch the
		/// server does not take stays offline for the upload loop.
		/// </summary>
		public async Task<DataResponse<MobilePunch>> SavePunch(MobilePunch pPunch, bool pOnline)
		{
			var response = new DataResponse<MobilePunch>();
			try
			{
				if (pPunch.dPunchDate == default(DateTime))
				{
					pPunch.dPunchDate = DateTime.Now;
				}
				List<int> seqs = (pPunch.cEmployeeSeqs ?? "").Split(',').Select(s => int.TryParse(s.Trim(), out int n) ? n : 0).Where(n => n > 0).ToList();
				if (seqs.Count == 0)
				{
					response._errorCode = ErrorCodes.InvalidParameterPunch;
					response._errorDescription = "No employee for the punch.";
					return response;
				}
				if (pPunch.cPunchType == PunchRules.Punch)
				{
					pPunch.cPunchType = (await GetEmployeeStatus(seqs[0])).lIsIn ? PunchRules.Out : PunchRules.In;
				}
				List<Employee> employees = ClockLocal<Employee>();
				foreach (int seq in seqs)
				{
					Employee employee = employees.FirstOrDefault(e => e.iSeq == seq);
					if (employee == null)
					{
						response._errorCode = ErrorCodes.InvalidDataInvalidEmployeeForProcess;
						response._errorDescription = "Unknown employee " + seq + ".";
						return response;
					}
					string lockout = await CheckLockout(employee, pPunch.cPunchType, pPunch.dPunchDate);
					if (lockout != null)
					{
						response._errorCode = ErrorCodes.InvalidDataPunchNoTimesheetLockoutPeriodConflict;
						response._errorDescription = lockout;
						return response;
					}
				}
				pPunch.cDeviceID = Registration?.cDeviceID;
				if (string.IsNullOrEmpty(pPunch.cGPS) && (ClockProfile?.lLocationDataForPunch ?? false))
				{
					pPunch.cGPS = Session?.GPSLastLocation;
				}
				pPunch.lUploaded = false;
				pPunch.ID = 0;
				lock (_clockLock)
				{
					Database.Insert(pPunch);
				}
				if (pOnline)
				{
					await ClockUploadPunches(new List<MobilePunch> { pPunch });
				}
				response.Data = pPunch;
			}
			catch (Exception ex)
			{
				Tools.PostError(ex);
				response._errorCode = ErrorCodes.PostLocalDataError;
				response._errorDescription = ex.Message;
			}
			return response;
		}

		/// <summary>
		/// The messages to show an employee after a punch (theirs and those to all), valid now.
		/// </summary>
		public async Task<List<ClockMessage>> GetClockMessages(int pEmployeeSeq)
		{
			try
			{
				DateTime now = DateTime.Now;
				return ClockLocal<ClockMessage>()
					.Where(m => (m.iEmployeeSeq == 0 || m.iEmployeeSeq == pEmployeeSeq) && (m.dStart == null || m.dStart <= now) && (m.dEnd == null || m.dEnd >= now))
					.OrderBy(m => m.iMessageSeq)
					.ToList();
			}
			catch (Exception ex)
			{
				Tools.PostError(ex);
				return new List<ClockMessage>();
			}
		}

		/// <summary>
		/// Gets the device's location service, when the device has one.
		/// </summary>
		public void InitializeGPS()
		{
			try
			{
				_clockLocation = DependencyService.Get<IDeviceLocation>();
			}
			catch (Exception ex)
			{
				Tools.PostError(ex);
			}
		}

		/// <summary>
		/// Reads the device's position into Session.GPSLastLocation ("latitude,longitude").
		/// </summary>
		public async Task SetGPSLocationInContext()
		{
			try
			{
				if (_clockLocation == null)
				{
					InitializeGPS();
				}
				if (_clockLocation != null)
				{
					Session.GPSLastLocation = await _clockLocation.GetLocationAsync();
					Session.dGPSLastRead = DateTime.Now;
				}
			}
			catch (Exception ex)
			{
				Tools.PostError(ex);
			}
		}

		/// <summary>
		/// The place (a group value with a position) the device is in: the nearest within its
		/// radius of Session.GPSLastLocation, or null.
		/// </summary>
		public async Task<FenteRio.Data.Models.GroupModel.GroupValue> GetNearestLocationGroup(bool pOnline)
		{
			try
			{
				string[] parts = (Session?.GPSLastLocation ?? "").Split(',');
				if (parts.Length != 2 || !double.TryParse(parts[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double lat)
					|| !double.TryParse(parts[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double lon))
				{
					return null;
				}
				return (await ClockGroupValues(pOnline, true))
					.Where(v => v.nGPSLatitude != 0 || v.nGPSLongitude != 0)
					.Select(v => new { Value = v, Meters = GeoDistance.Meters(lat, lon, (double)v.nGPSLatitude, (double)v.nGPSLongitude) })
					.Where(v => v.Meters <= (double)(v.Value.nGPSRadius > 0 ? v.Value.nGPSRadius : 200))
					.OrderBy(v => v.Meters)
					.Select(v => v.Value)
					.FirstOrDefault();
			}
			catch (Exception ex)
			{
				Tools.PostError(ex);
				return null;
			}
		}

		public async Task<ProfileClock> GetClockProfile()
		{
			try
			{
				ProfileClock profile = ClockConvert<ProfileClock>(ClockLocal<FenteRio.Data.Models.Base.ProfileModel.ClockProfile>().FirstOrDefault());
				if (profile != null)
				{
					profile.cPassword = null;
				}
				return profile;
			}
			catch (Exception ex)
			{
				Tools.PostError(ex);
				return null;
			}
		}

		public async Task<ObservableCollection<BaseFunctionKey>> GetFunctionKey()
		{
			return ClockLocalList<BaseFunctionKey>();
		}

		public async Task<ObservableCollection<EmployeeLockout>> GetEmployeeLockout()
		{
			return ClockLocalList<EmployeeLockout>();
		}

		public async Task<ObservableCollection<PayPolicy>> GetPayPolicy()
		{
			return ClockLocalList<PayPolicy>();
		}

		public async Task<ObservableCollection<LockoutSchedule>> GetLockoutSchedule()
		{
			return ClockLocalList<LockoutSchedule>();
		}

		public async Task<GlobalLockout> GetGlobalLockout()
		{
			ObservableCollection<GlobalLockout> rows = ClockLocalList<GlobalLockout>();
			return rows?.FirstOrDefault();
		}

		/// <summary>
		/// The rows of a local table, or null when it can't be read.
		/// </summary>
		ObservableCollection<T> ClockLocalList<T>() where T : new()
		{
			try
			{
				return new ObservableCollection<T>(ClockLocal<T>());
			}
			catch (Exception ex)
			{
				Tools.PostError(ex);
				return null;
			}
		}
	}
}
