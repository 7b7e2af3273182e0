// Stand-in for the company web server's storage: JSON files, one array of records per collection.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Stubs.WebApi;

public class Store
{
	readonly string _folder;
	readonly object _lock = new();

	/// <summary>
	/// Copies the seed files into the working folder, so that runs change the copy only.
	/// </summary>
	public Store(string seedFolder, string workFolder)
	{
		_folder = workFolder;
		Directory.CreateDirectory(workFolder);
		foreach (string f in Directory.GetFiles(seedFolder, "*.json"))
			File.Copy(f, Path.Combine(workFolder, Path.GetFileName(f)), true);
	}

	string PathOf(string collection) => Path.Combine(_folder, Path.GetFileName(collection) + ".json");

	public JsonArray Load(string collection)
	{
		lock (_lock)
		{
			string p = PathOf(collection);
			return File.Exists(p) ? (JsonNode.Parse(File.ReadAllText(p)) as JsonArray ?? new JsonArray()) : new JsonArray();
		}
	}

	void Write(string collection, JsonArray records)
	{
		File.WriteAllText(PathOf(collection), records.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
	}

	/// <summary>
	/// The text of a field, for matching: numbers and booleans in invariant form, dates as given.
	/// </summary>
	public static string Text(JsonNode? node) => node switch
	{
		null => "",
		JsonValue v when v.TryGetValue<string>(out var s) => s,
		JsonValue v when v.TryGetValue<bool>(out var b) => b ? "true" : "false",
		JsonValue v when v.TryGetValue<decimal>(out var d) => d.ToString(CultureInfo.InvariantCulture),
		_ => node.ToJsonString()
	};

	static bool Same(JsonNode? field, string value)
	{
		string t = Text(field);
		if (string.Equals(t, value, StringComparison.OrdinalIgnoreCase))
			return true;
		if (DateTime.TryParse(t, CultureInfo.InvariantCulture, DateTimeStyles.None, out var a) && DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out var b))
			return a == b;
		return false;
	}

	public static bool Matches(JsonNode? record, IEnumerable<KeyValuePair<string, string>> filter)
	{
		if (record is not JsonObject o)
			return false;
		foreach (var (k, v) in filter)
		{
			var field = o.FirstOrDefault(p => string.Equals(p.Key, k, StringComparison.OrdinalIgnoreCase));
			if (field.Key == null || !Same(field.Value, v))
				return false;
		}
		return true;
	}

	public List<JsonNode> Find(string collection, IEnumerable<KeyValuePair<string, string>> filter)
	{
		var list = filter.ToList();
		return Load(collection).Where(r => Matches(r, list)).Select(r => r!.DeepClone()).ToList();
	}

	/// <summary>
	/// Stores a record: the one with the same key is replaced; a key of 0 or empty gets the next number.
	/// </summary>
	public JsonNode Save(string collection, JsonObject record, string? key)
	{
		lock (_lock)
		{
			var records = Load(collection);
			if (!string.IsNullOrEmpty(key))
			{
				string k = Text(record[key]);
				if (k == "" || k == "0")
				{
					long next = records.Select(r => long.TryParse(Text(r?[key]), out var n) ? n : 0).DefaultIfEmpty(0).Max() + 1;
					record[key] = next;
				}
				else
				{
					var old = records.FirstOrDefault(r => Text(r?[key]) == Text(record[key]));
					if (old != null)
						records.Remove(old);
				}
			}
			records.Add(record.DeepClone());
			Write(collection, records);
			return record;
		}
	}

	public int Patch(string collection, IEnumerable<KeyValuePair<string, string>> filter, JsonObject fields)
	{
		lock (_lock)
		{
			var list = filter.ToList();
			var records = Load(collection);
			int n = 0;
			foreach (var r in records.Where(r => Matches(r, list)).OfType<JsonObject>())
			{
				foreach (var (k, v) in fields)
					r[k] = v?.DeepClone();
				n++;
			}
			Write(collection, records);
			return n;
		}
	}

	public int Delete(string collection, IEnumerable<KeyValuePair<string, string>> filter)
	{
		lock (_lock)
		{
			var list = filter.ToList();
			var records = Load(collection);
			var gone = records.Where(r => Matches(r, list)).ToList();
			foreach (var r in gone)
				records.Remove(r);
			Write(collection, records);
			return gone.Count;
		}
	}
}
