namespace FenteRio.DataAccess
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using System.Threading.Tasks;
	using Newtonsoft.Json.Linq;
	using FenteRio.Data.Enumerations;
	using FenteRio.Data.Models;
	using FenteRio.Data.Models.WebApiModel;

	public partial interface IDataContext
	{
		string GetWebApiUri(string controller, string action, string query, WebApiUri api);
		Task<DataResponse<string>> GetMobileVersion();
	}

	/// <summary>
	/// The self-service (HR, payroll, expenses) part of the data. All of it lives on the web API,
	/// kept per employee (iEmployeeSeq); nothing is kept on the device. Shared helpers are here.
	/// </summary>
	public partial class DataContext
	{
		/// <summary>
		/// The field of the expense screen that had the focus last (1 when a field was left for a search page).
		/// </summary>
		public int ExpenseLastFocus { get; set; }

		/// <summary>
		/// How many expense lines the open sheet has, to name a new receipt picture.
		/// </summary>
		public int ExpenseDetailRecordAmount { get; set; }

		/// <summary>
		/// The signed-in employee, whose records the self-service pages show.
		/// </summary>
		int HREmployeeSeq
		{
			get { return Profile?.Employee?.iSeq ?? 0; }
		}

		/// <summary>
		/// The address of a page of another web application, with its query ("c=...&amp;token=...").
		/// Each application (WebApiUri) has its own folder under the web API's address.
		/// </summary>
		public string GetWebApiUri(string controller, string action, string query, WebApiUri api)
		{
			string uri = WebApi.BaseUri + api.ToString().ToLowerInvariant() + "/" + controller + "/" + action;
			return string.IsNullOrEmpty(query) ? uri : uri + "?" + query;
		}

		/// <summary>
		/// Asks the server for the latest app version of this kind of device and keeps it in MobileVersion.
		/// </summary>
		public async Task<DataResponse<string>> GetMobileVersion()
		{
			var response = await HRGet(async () => (string)(await WebApi.One<JObject>("mobileversions", new { cDeviceType = DeviceType.ToString() }))?["cVersion"]);
			if (response._errorCode == ErrorCodes.OK)
			{
				MobileVersion = response.Data;
			}
			return response;
		}

		/// <summary>
		/// Reads one object; a missing one is InvalidDataError, a failed call GetDataError.
		/// </summary>
		static async Task<DataResponse<T>> HRGet<T>(Func<Task<T>> read)
		{
			var response = new DataResponse<T>();
			try
			{
				response.Data = await read();
				if (response.Data == null)
				{
					response._errorCode = ErrorCodes.InvalidDataError;
					response._errorDescription = "No record found";
				}
			}
			catch (Exception ex)
			{
				response._errorCode = ErrorCodes.GetDataError;
				response._errorDescription = ex.Message;
			}
			return response;
		}

		/// <summary>
		/// Reads a list; a failed call gives GetDataError and an empty list.
		/// </summary>
		static async Task<DataResponseList<T>> HRGetList<T>(Func<Task<IEnumerable<T>>> read)
		{
			var response = new DataResponseList<T>();
			try
			{
				response.DataList = new ObservableCollection<T>(await read());
			}
			catch (Exception ex)
			{
				response._errorCode = ErrorCodes.GetDataError;
				response._errorDescription = ex.Message;
			}
			return response;
		}

		/// <summary>
		/// Sends a change; a failed call gives PostDataError.
		/// </summary>
		static async Task<DataResponse<T>> HRSend<T>(Func<Task<T>> send)
		{
			var response = new DataResponse<T>();
			try
			{
				response.Data = await send();
			}
			catch (Exception ex)
			{
				response._errorCode = ErrorCodes.PostDataError;
				response._errorDescription = ex.Message;
			}
			return response;
		}

		/// <summary>
		/// A server operation; its answer is { errorCode, message, data }.
		/// </summary>
		static async Task<DataResponse<T>> HRCall<T>(string action, object body)
		{
			var response = new DataResponse<T>();
			try
			{
				JObject answer = await WebApi.Call(action, body);
				response._errorCode = Enum.TryParse((string)answer["errorCode"], out ErrorCodes code) ? code : ErrorCodes.PostDataError;
				response._errorDescription = (string)answer["message"] ?? "";
				JToken data = answer["data"];
				if (data != null && data.Type != JTokenType.Null)
				{
					response.Data = data.ToObject<T>();
				}
			}
			catch (Exception ex)
			{
				response._errorCode = ErrorCodes.PostDataError;
				response._errorDescription = ex.Message;
			}
			return response;
		}

		/// <summary>
		/// Page pageNumber (from 1) of pageSize items, with the count of all.
		/// </summary>
		static PagedResponse<T> HRPage<T>(IEnumerable<T> items, int pageNumber, int pageSize)
		{
			var all = items.ToList();
			int size = pageSize > 0 ? pageSize : Math.Max(all.Count, 1);
			return new PagedResponse<T>
			{
				ItemTotal = all.Count,
				PagedList = new ObservableCollection<T>(all.Skip((Math.Max(pageNumber, 1) - 1) * size).Take(size))
			};
		}

		/// <summary>
		/// The set-up of a self-service form (PersonalInformation, Dependent, EmergencyContact).
		/// </summary>
		static async Task<HRFormConfig<TField>> HRConfigOf<TField>(string section) where TField : HRFormField
		{
			return await WebApi.One<HRFormConfig<TField>>("formconfigs", new { cSection = section }) ?? new HRFormConfig<TField> { cSection = section };
		}
	}
}
