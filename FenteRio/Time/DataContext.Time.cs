namespace FenteRio.DataAccess
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using System.Threading.Tasks;
	using Newtonsoft.Json.Linq;
	using FenteRio.Data.Enumerations;
	using FenteRio.Data.Models.WebApiModel;
	using FenteRio.Data.Models.ReasonModel;
	using TimesheetFieldModel = FenteRio.Data.Models.TimesheetModel.TimesheetField;

	/// <summary>
	/// The time-keeping part of the data: timesheets, time off, accruals, points and schedules live on the web API.
	/// Shared pieces (state of the time screens, timesheet fields and the call helpers) are here.
	/// </summary>
	public partial class DataContext
	{
		/// <summary>
		/// Set when a time record was added, changed or deleted, so the timesheet reloads on return.
		/// </summary>
		public bool TimeRecordModified { get; set; }

		/// <summary>
		/// The text of the right toolbar item of the current screen ("Filter"...).
		/// </summary>
		public string ToolbarRightItemText { get; set; }

		/// <summary>
		/// Right padding of the title bar, moved when a screen shows a toolbar button.
		/// </summary>
		public int TitleBarPadRight { get; set; }

		/// <summary>
		/// Factor of the device text size that calendars divide their fonts by.
		/// </summary>
		public double TextSizeScale { get; set; } = 1;

		/// <summary>
		/// The timesheet fields of the current profile (set by SetTimesheetFieldsInContext).
		/// </summary>
		public ObservableCollection<TimesheetFieldModel> TimesheetFields { get; set; }

		/// <summary>
		/// The reason codes last read from the web API.
		/// </summary>
		public ObservableCollection<Reason> ReasonCodeList { get; set; }

		/// <summary>
		/// How groups are linked: 1/2 primary to secondary, 3 cascading parent to child (from the time settings).
		/// </summary>
		public int nGroupLinkageType
		{
			get { return SystemSettings?.nGroupLinkageType ?? 0; }
		}

		/// <summary>
		/// Puts the timesheet fields of the current profile type in TimesheetFields.
		/// </summary>
		public void SetTimesheetFieldsInContext()
		{
			TimesheetFields = GetTimesheetFields(CurrentProfileType).DataList;
		}

		/// <summary>
		/// The timesheet fields that a profile type shows: the employee list for employees, the supervisor list otherwise.
		/// </summary>
		public DataResponseList<TimesheetFieldModel> GetTimesheetFields(ProfileType profileType)
		{
			var response = new DataResponseList<TimesheetFieldModel>();
			try
			{
				string fields = profileType == ProfileType.Employee ? SystemSettings?.cEmployeeTimesheetFields : SystemSettings?.cUserTimesheetFields;
				foreach (string name in (fields ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
				{
					if (Enum.TryParse(name.Trim(), true, out TimesheetField field))
					{
						response.DataList.Add(new TimesheetFieldModel { FieldEnum = field });
					}
				}
			}
			catch (Exception ex)
			{
				response._errorCode = ErrorCodes.GetLocalDataError;
				response._errorDescription = ex.Message;
			}
			return response;
		}

		/// <summary>
		/// Records of a collection that match the filter (and the test, when given), as T.
		/// </summary>
		async Task<DataResponseList<T>> TimeList<T>(string collection, object filter, Func<JObject, bool> where = null, Func<JObject, DateTime> orderBy = null)
		{
			var response = new DataResponseList<T>();
			try
			{
				IEnumerable<JObject> rows = await WebApi.List<JObject>(collection, filter);
				if (where != null)
				{
					rows = rows.Where(where);
				}
				if (orderBy != null)
				{
					rows = rows.OrderBy(orderBy);
				}
				response.DataList = new ObservableCollection<T>(rows.Select(r => r.ToObject<T>()));
			}
			catch (Exception ex)
			{
				response._errorCode = ErrorCodes.GetDataError;
				response._errorDescription = ex.Message;
			}
			return response;
		}

		/// <summary>
		/// The first record of a collection that matches, as T; InvalidDataError when there is none.
		/// </summary>
		async Task<DataResponse<T>> TimeOne<T>(string collection, object filter, Func<JObject, bool> where = null)
		{
			var list = await TimeList<T>(collection, filter, where);
			var response = new DataResponse<T> { _errorCode = list._errorCode, _errorDescription = list._errorDescription };
			if (list._errorCode == ErrorCodes.OK)
			{
				if (list.DataList.Count == 0)
				{
					response._errorCode = ErrorCodes.InvalidDataError;
				}
				else
				{
					response.Data = list.DataList[0];
				}
			}
			return response;
		}

		/// <summary>
		/// A server operation: its answer is { errorCode, message, data }.
		/// </summary>
		async Task<DataResponse<JToken>> TimeCall(string action, object body)
		{
			var response = new DataResponse<JToken>();
			try
			{
				JObject answer = await WebApi.Call(action, body);
				response._errorCode = Enum.TryParse((string)answer["errorCode"], out ErrorCodes code) ? code : ErrorCodes.PostDataError;
				response._errorDescription = (string)answer["message"] ?? "";
				response.Data = answer["data"];
			}
			catch (Exception ex)
			{
				response._errorCode = ErrorCodes.PostDataError;
				response._errorDescription = ex.Message;
			}
			return response;
		}

		/// <summary>
		/// A server operation that gives one value of type T.
		/// </summary>
		async Task<DataResponse<T>> TimeCall<T>(string action, object body)
		{
			var answer = await TimeCall(action, body);
			var response = new DataResponse<T> { _errorCode = answer._errorCode, _errorDescription = answer._errorDescription };
			if (answer.Data != null && answer.Data.Type != JTokenType.Null)
			{
				response.Data = answer.Data.ToObject<T>();
			}
			return response;
		}

		/// <summary>
		/// A server operation that gives a list of T.
		/// </summary>
		async Task<DataResponseList<T>> TimeCallList<T>(string action, object body)
		{
			var answer = await TimeCall<List<T>>(action, body);
			return new DataResponseList<T>
			{
				_errorCode = answer._errorCode,
				_errorDescription = answer._errorDescription,
				DataList = new ObservableCollection<T>(answer.Data ?? new List<T>())
			};
		}

		/// <summary>
		/// The date of a record field, or null.
		/// </summary>
		static DateTime? TimeDate(JObject record, string field)
		{
			JToken value = record[field];
			if (value == null || value.Type == JTokenType.Null)
			{
				return null;
			}
			return value.Type == JTokenType.Date ? (DateTime)value : DateTime.Parse((string)value, System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// A list of sequence numbers written as "1,2,3".
		/// </summary>
		static List<int> TimeSeqs(string text)
		{
			return (text ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
				.Select(s => int.TryParse(s.Trim(), out int n) ? n : 0).Where(n => n != 0).ToList();
		}
	}
}
