namespace FenteRio.DataAccess
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Net.Http;
	using System.Text;
	using System.Threading.Tasks;
	using Newtonsoft.Json;
	using Newtonsoft.Json.Linq;

	/// <summary>
	/// The HTTP side of DataContext: JSON records kept by the company web API, by collection.
	/// Its address is the environment variable TALVAFEN_WEBAPI (default http://127.0.0.1:5080/).
	/// </summary>
	public class WebApi
	{
		public static string BaseUri
		{
			get
			{
				string uri = Environment.GetEnvironmentVariable("TALVAFEN_WEBAPI");
				if (string.IsNullOrEmpty(uri))
				{
					uri = "http://127.0.0.1:5080/";
				}
				return uri.EndsWith("/") ? uri : uri + "/";
			}
		}

		public static int TimeoutSeconds { get; set; } = 30;

		static HttpClient _client;

		static HttpClient Client
		{
			get
			{
				if (_client == null)
				{
					_client = new HttpClient { Timeout = TimeSpan.FromSeconds(TimeoutSeconds) };
				}
				return _client;
			}
		}

		/// <summary>
		/// Turns the public properties of an anonymous object into a query string.
		/// </summary>
		public static string Query(object filter)
		{
			if (filter == null)
			{
				return "";
			}
			var parts = new List<string>();
			foreach (var p in filter.GetType().GetProperties())
			{
				object v = p.GetValue(filter);
				if (v == null)
				{
					continue;
				}
				string s = v is DateTime d ? d.ToString("yyyy-MM-ddTHH:mm:ss") : Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture);
				parts.Add(Uri.EscapeDataString(p.Name) + "=" + Uri.EscapeDataString(s));
			}
			return parts.Count == 0 ? "" : "?" + string.Join("&", parts);
		}

		static async Task<string> Send(HttpMethod method, string path, object body)
		{
			var request = new HttpRequestMessage(method, BaseUri + path);
			if (body != null)
			{
				request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
			}
			HttpResponseMessage response = await Client.SendAsync(request).ConfigureAwait(false);
			string text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
			if (!response.IsSuccessStatusCode)
			{
				throw new HttpRequestException((int)response.StatusCode + " " + text);
			}
			return text;
		}

		/// <summary>
		/// GET api/{collection}?field=value: the records whose fields equal every value given.
		/// </summary>
		public static async Task<List<T>> List<T>(string collection, object filter = null)
		{
			string text = await Send(HttpMethod.Get, "api/" + collection + Query(filter), null);
			return JsonConvert.DeserializeObject<List<T>>(text) ?? new List<T>();
		}

		/// <summary>
		/// The first record that matches, or default.
		/// </summary>
		public static async Task<T> One<T>(string collection, object filter = null)
		{
			return (await List<T>(collection, filter)).FirstOrDefault();
		}

		/// <summary>
		/// POST api/{collection}?key=field: stores the record, replacing the one with the same key;
		/// a key of 0 or empty gets the next number. Gives back the stored record.
		/// </summary>
		public static async Task<T> Save<T>(string collection, T record, string key)
		{
			string text = await Send(HttpMethod.Post, "api/" + collection + Query(new { key }), record);
			return JsonConvert.DeserializeObject<T>(text);
		}

		/// <summary>
		/// POST api/{collection}/patch?field=value: sets the given fields on every matching record.
		/// Gives the count changed.
		/// </summary>
		public static async Task<int> Patch(string collection, object filter, object fields)
		{
			string text = await Send(HttpMethod.Post, "api/" + collection + "/patch" + Query(filter), fields);
			return JsonConvert.DeserializeObject<int>(text);
		}

		/// <summary>
		/// DELETE api/{collection}?field=value: removes the matching records. Gives the count removed.
		/// </summary>
		public static async Task<int> Delete(string collection, object filter)
		{
			string text = await Send(HttpMethod.Delete, "api/" + collection + Query(filter), null);
			return JsonConvert.DeserializeObject<int>(text);
		}

		/// <summary>
		/// POST api/call/{action}: the server's own operations (sign-in, registration...).
		/// </summary>
		public static async Task<JObject> Call(string action, object body)
		{
			string text = await Send(HttpMethod.Post, "api/call/" + action, body);
			return JObject.Parse(text);
		}
	}
}
