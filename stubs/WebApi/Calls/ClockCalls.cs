// Stand-in for the company web server's clock operations: device registration (masked contact
// templates, a code it makes and checks), clock and phone sign-in, unregistering, the tables a clock
// downloads and the punches it uploads, and the clock's log. The registration code is printed on the
// console and kept in "registrationcodes", as a real server would send it by e-mail or text.
// A failure answers { error: ErrorCodes name, message }.
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace Stubs.WebApi;

public partial class Calls
{
	partial void AddClockCalls()
	{
		_actions["registrationTemplates"] = RegistrationTemplates;
		_actions["registrationSendCode"] = RegistrationSendCode;
		_actions["registrationVerify"] = RegistrationVerify;
		_actions["clockSignIn"] = ClockSignIn;
		_actions["unregister"] = Unregister;
		_actions["clockDownload"] = ClockDownload;
		_actions["clockPunches"] = ClockPunches;
		_actions["sendLog"] = SendLog;
	}

	static JsonObject ClockError(string code, string message) => new() { ["error"] = code, ["message"] = message };

	static KeyValuePair<string, string>[] ClockBy(params (string field, string? value)[] fields) =>
		fields.Select(f => new KeyValuePair<string, string>(f.field, f.value ?? "")).ToArray();

	static string ClockText(JsonObject body, string field) => Store.Text(body[field]).Trim();

	/// <summary>
	/// The records of a collection that belong to the client (records without cClientID belong to all).
	/// </summary>
	List<JsonNode> ClockOfClient(string collection, string client) =>
		_store.Find(collection, Array.Empty<KeyValuePair<string, string>>())
			.Where(r => r?["cClientID"] == null || string.Equals(Store.Text(r["cClientID"]), client, StringComparison.OrdinalIgnoreCase)).ToList();

	/// <summary>
	/// The person registering or signing in: a user (supervisor) by cUserID, else an employee by cID.
	/// </summary>
	(JsonObject? person, bool isUser) ClockPerson(string client, string userID)
	{
		var user = ClockOfClient("users", client).FirstOrDefault(u => string.Equals(Store.Text(u!["cUserID"]), userID, StringComparison.OrdinalIgnoreCase)) as JsonObject;
		if (user != null)
			return (user, true);
		var employee = ClockOfClient("employees", client).FirstOrDefault(e => string.Equals(Store.Text(e!["cID"]), userID, StringComparison.OrdinalIgnoreCase)) as JsonObject;
		return (employee, false);
	}

	/// <summary>
	/// Checks a password against its stored hash "S2$salt$hash" (SHA-256, 10000 rounds, as the clock hashes).
	/// </summary>
	static bool ClockPasswordOk(string password, string stored)
	{
		string[] parts = stored.Split('$');
		if (parts.Length != 3 || parts[0] != "S2")
			return false;
		byte[] salt = Convert.FromBase64String(parts[1]);
		byte[] hash = SHA256.HashData(salt.Concat(Encoding.UTF8.GetBytes(password)).ToArray());
		for (int i = 1; i < 10000; i++)
			hash = SHA256.HashData(salt.Concat(hash).ToArray());
		return Convert.ToBase64String(hash) == parts[2];
	}

	JsonObject? ClockClient(string client) =>
		_store.Find("clients", ClockBy(("cClientID", client))).FirstOrDefault() as JsonObject;

	/// <summary>
	/// The active device registration the call names, or null.
	/// </summary>
	JsonObject? ClockDevice(JsonObject body) =>
		_store.Find("devices", ClockBy(("cClientID", ClockText(body, "cClientID")), ("cDeviceID", ClockText(body, "cDeviceID")), ("lActive", "true"))).FirstOrDefault() as JsonObject;

	/// <summary>
	/// "ann.lee@demo.example" as "an*****@demo.example"; "555-010-1234" as "(***) ***-**34".
	/// </summary>
	static string ClockMaskEmail(string email)
	{
		int at = email.IndexOf('@');
		string local = email[..at];
		return local[..Math.Min(2, local.Length)] + new string('*', Math.Max(0, local.Length - 2)) + email[at..];
	}

	static string ClockDigits(string phone) => new(phone.Where(char.IsDigit).ToArray());

	static string ClockMaskPhone(string phone) => "(***) ***-**" + ClockDigits(phone)[^2..];

	List<(int type, string value, string masked)> ClockContacts(JsonObject person)
	{
		var list = new List<(int, string, string)>();
		string email = Store.Text(person["cEmail"]);
		string phone = Store.Text(person["cPhone"]);
		if (email.Contains('@'))
			list.Add((0, email, ClockMaskEmail(email)));
		if (ClockDigits(phone).Length >= 4)
		{
			list.Add((1, phone, ClockMaskPhone(phone)));
			list.Add((2, phone, ClockMaskPhone(phone)));
		}
		return list;
	}

	JsonNode RegistrationTemplates(JsonObject body)
	{
		string client = ClockText(body, "cClientID");
		if (ClockClient(client) == null)
			return ClockError("AuthenticationInvalidClientId", "Unknown client " + client);
		var (person, _) = ClockPerson(client, ClockText(body, "cUserID"));
		if (person == null)
			return ClockError("AuthenticationInvalidUser", "Unknown user " + ClockText(body, "cUserID"));
		var templates = new JsonArray();
		foreach (var (type, _, masked) in ClockContacts(person))
			templates.Add(new JsonObject { ["nTemplateType"] = type, ["cTemplate"] = masked, ["cDescription"] = type == 0 ? "E-mail" : type == 1 ? "Text message" : "Voice call" });
		return new JsonObject { ["templates"] = templates };
	}

	/// <summary>
	/// Checks the hidden part of the e-mail (the whole address or its part before "@") or the last 4
	/// digits of the phone, then makes a 6-digit code valid 15 minutes and "sends" it.
	/// </summary>
	JsonNode RegistrationSendCode(JsonObject body)
	{
		string client = ClockText(body, "cClientID");
		string userID = ClockText(body, "cUserID");
		var (person, _) = ClockPerson(client, userID);
		if (person == null)
			return ClockError("AuthenticationInvalidUser", "Unknown user " + userID);
		var contacts = ClockContacts(person);
		int index = int.TryParse(ClockText(body, "nTemplate"), out int n) ? n : -1;
		if (index < 0 || index >= contacts.Count)
			return ClockError("InvalidParameterRegistration", "Pick where the code is to be sent.");
		var (type, value, masked) = contacts[index];
		string entered = ClockText(body, "cEntered");
		bool ok = type == 0
			? string.Equals(entered, value, StringComparison.OrdinalIgnoreCase) || string.Equals(entered, value[..value.IndexOf('@')], StringComparison.OrdinalIgnoreCase)
			: ClockDigits(entered) == ClockDigits(value)[^4..];
		if (!ok)
			return ClockError("RegisterUserError", type == 0 ? "The e-mail address does not match." : "The phone number does not match.");
		string code = RandomNumberGenerator.GetInt32(0, 1000000).ToString("D6");
		_store.Save("registrationcodes", new JsonObject
		{
			["iSeq"] = 0, ["cClientID"] = client, ["cUserID"] = userID, ["cCode"] = code, ["cSentTo"] = masked,
			["dExpires"] = DateTime.Now.AddMinutes(15).ToString("s"), ["lUsed"] = false
		}, "iSeq");
		Console.WriteLine($"[clock] registration code for {client}/{userID}: {code} (sent to {masked})");
		return new JsonObject { ["cSentTo"] = masked };
	}

	/// <summary>
	/// Takes the code: the device gets its ID and token and is kept in "devices".
	/// </summary>
	JsonNode RegistrationVerify(JsonObject body)
	{
		string client = ClockText(body, "cClientID");
		string userID = ClockText(body, "cUserID");
		var row = _store.Find("registrationcodes", ClockBy(("cClientID", client), ("cUserID", userID), ("cCode", ClockText(body, "cCode")), ("lUsed", "false")))
			.OrderByDescending(r => Store.Text(r!["iSeq"]).PadLeft(10, '0')).FirstOrDefault() as JsonObject;
		if (row == null)
			return ClockError("InvalidToken", "The code is not right.");
		if (DateTime.Parse(Store.Text(row["dExpires"]), CultureInfo.InvariantCulture) < DateTime.Now)
			return ClockError("RegistrationExpiredRegistrationToken", "The code has expired.");
		_store.Patch("registrationcodes", ClockBy(("iSeq", Store.Text(row["iSeq"]))), new JsonObject { ["lUsed"] = true });
		var (person, isUser) = ClockPerson(client, userID);
		var clientRow = ClockClient(client) ?? new JsonObject();
		var device = new JsonObject
		{
			["cDeviceID"] = Guid.NewGuid().ToString("N"), ["cClientID"] = client, ["cUserID"] = userID, ["cVerifyToken"] = Guid.NewGuid().ToString("N"),
			["dRegistered"] = DateTime.Now.ToString("s"), ["lActive"] = true, ["cAppVersion"] = body["cAppVersion"]?.DeepClone(), ["cDeviceType"] = body["cDeviceType"]?.DeepClone()
		};
		_store.Save("devices", device, "cDeviceID");
		return new JsonObject
		{
			["registration"] = new JsonObject
			{
				["cClientID"] = client, ["cRegisterUserID"] = userID, ["cDeviceID"] = device["cDeviceID"]!.DeepClone(), ["cVerifyToken"] = device["cVerifyToken"]!.DeepClone(),
				["nAppType"] = clientRow["nAppType"]?.DeepClone(), ["lIsUser"] = isUser && person != null, ["IsSSOEnable"] = clientRow["lSSOEnabled"]?.DeepClone() ?? false,
				["IsUploadLogFile"] = clientRow["lUploadLogFile"]?.DeepClone() ?? false, ["cHCMAppWebApiUri"] = clientRow["cHCMAppWebApiUri"]?.DeepClone()
			}
		};
	}

	/// <summary>
	/// The function keys of the client: the clock's, the employee's and (for a user) the user's,
	/// those of every access level (iAccessSeq 0) or of the person's.
	/// </summary>
	JsonObject ClockFunctionKeys(string client, JsonObject? person, bool isUser)
	{
		string access = person == null ? "" : Store.Text(person["iAccessSeq"]);
		JsonArray Keys(string profile) => new(ClockOfClient("functionkeys", client)
			.Where(k => Store.Text(k!["cProfile"]) == profile && (Store.Text(k["iAccessSeq"]) is "0" or "" || Store.Text(k["iAccessSeq"]) == access))
			.Select(k => k!.DeepClone()).ToArray());
		return new JsonObject
		{
			["Clock"] = Keys("C"),
			["Employee"] = person != null && (!isUser || person["iEmployeeSeq"] != null) ? Keys("E") : new JsonArray(),
			["User"] = isUser ? Keys("U") : new JsonArray()
		};
	}

	JsonObject? ClockClockProfile(string client, string device)
	{
		var profile = ClockOfClient("clockprofiles", client).FirstOrDefault()?.DeepClone() as JsonObject;
		if (profile != null)
			profile["cDeviceID"] = device;
		return profile;
	}

	/// <summary>
	/// A user's or employee's record as the sign-in gives it: all but the password, SSN and picture.
	/// </summary>
	static JsonObject ClockProfileOf(JsonObject person)
	{
		var copy = (JsonObject)person.DeepClone();
		foreach (string key in copy.Select(p => p.Key).Where(k => k.StartsWith("cPassword") || k is "cSSN" or "cImage").ToList())
			copy.Remove(key);
		return copy;
	}

	/// <summary>
	/// Signs a clock (or phone) in: the device must be registered (else WebApiInvlaidAPIKey), the
	/// password right (else WebApiInvalidPin).
	/// </summary>
	JsonNode ClockSignIn(JsonObject body)
	{
		if (ClockDevice(body) == null)
			return ClockError("WebApiInvlaidAPIKey", "This device is not registered.");
		string client = ClockText(body, "cClientID");
		var (person, isUser) = ClockPerson(client, ClockText(body, "cUserID"));
		if (person == null)
			return ClockError("AuthenticationUserLoginFailed", "Unknown user " + ClockText(body, "cUserID"));
		if (!ClockPasswordOk(Store.Text(body["cPassword"]), Store.Text(person["cPassword"])))
			return ClockError("WebApiInvalidPin", "Incorrect password.");
		var clientRow = ClockClient(client) ?? new JsonObject();
		string token = Guid.NewGuid().ToString();
		_store.Save("clocksessions", new JsonObject
		{
			["uAuthToken"] = token, ["cClientID"] = client, ["cDeviceID"] = ClockText(body, "cDeviceID"), ["cUserID"] = ClockText(body, "cUserID"),
			["cMode"] = ClockText(body, "cMode"), ["cNotificationToken"] = ClockText(body, "cToken"), ["cTenant"] = body["cTenant"]?.DeepClone(),
			["cAppType"] = body["cAppType"]?.DeepClone(), ["cDeviceOS"] = body["cDeviceOS"]?.DeepClone(), ["dExpires"] = DateTime.Now.AddHours(12).ToString("s")
		}, "uAuthToken");
		JsonObject? employee = isUser ? (person["iEmployeeSeq"] == null ? null : _store.Find("employees", ClockBy(("iSeq", Store.Text(person["iEmployeeSeq"])))).FirstOrDefault() as JsonObject) : person;
		var profile = new JsonObject();
		if (isUser)
			profile["User"] = ClockProfileOf(person);
		if (employee != null)
		{
			var profileEmployee = ClockProfileOf(employee);
			profileEmployee["EmpID"] = employee["cID"]?.DeepClone();
			profileEmployee["EmpJobTitle"] = employee["cJobTitle"]?.DeepClone();
			profileEmployee["lAccessProfile"] = true;
			profileEmployee["nPayPolicy"] = _store.Find("paypolicies", ClockBy(("iPayPolicySeq", Store.Text(employee["iPayPolicySeq"])))).FirstOrDefault()?["nPayPolicy"]?.DeepClone();
			profile["Employee"] = profileEmployee;
		}
		var access = new JsonObject
		{
			["User"] = isUser ? _store.Find("useraccess", ClockBy(("iAccessSeq", Store.Text(person["iAccessSeq"])))).FirstOrDefault()?.DeepClone() : null,
			["Employee"] = employee != null ? _store.Find("employeeaccess", ClockBy(("iAccessSeq", Store.Text(employee["iAccessSeq"])))).FirstOrDefault()?.DeepClone() : null
		};
		return new JsonObject
		{
			["auth"] = new JsonObject
			{
				["uAuthToken"] = token, ["dExpires"] = DateTime.Now.AddHours(12).ToString("s"), ["lIsUser"] = isUser,
				["Profile"] = profile, ["Access"] = access, ["ClockProfile"] = ClockClockProfile(client, ClockText(body, "cDeviceID")),
				["Provisioning"] = clientRow["Provisioning"]?.DeepClone(), ["HRConfig"] = clientRow["HRConfig"]?.DeepClone(),
				["PayrollConfig"] = clientRow["PayrollConfig"]?.DeepClone(), ["SystemSettings"] = clientRow["SystemSettings"]?.DeepClone(),
				["HRAuth"] = new JsonObject { ["apiGatewayToken"] = Guid.NewGuid().ToString("N"), ["userIdentity"] = new JsonObject { ["isManager"] = isUser && Store.Text(person["lManager"]) == "true", ["isAdmin"] = isUser && Store.Text(access["User"]?["lIsAdmin"]) == "true" } },
				["MobileFunctionKey"] = ClockFunctionKeys(client, person, isUser)
			}
		};
	}

	/// <summary>
	/// Forgets a device once the registered person's password is given.
	/// </summary>
	JsonNode Unregister(JsonObject body)
	{
		var device = ClockDevice(body);
		if (device == null)
			return ClockError("INVALID_AUTHORIZATION", "This device is not registered.");
		var (person, _) = ClockPerson(ClockText(body, "cClientID"), Store.Text(device["cUserID"]));
		if (person == null || !ClockPasswordOk(Store.Text(body["cPassword"]), Store.Text(person["cPassword"])))
			return ClockError("INVALID_PASSWORD", "Incorrect password.");
		_store.Delete("devices", ClockBy(("cDeviceID", Store.Text(device["cDeviceID"]))));
		return new JsonObject { ["cDeviceID"] = device["cDeviceID"]!.DeepClone() };
	}

	/// <summary>
	/// A table for a registered clock. Employees come without their passwords and pictures
	/// (pictures are the table "employeeimages").
	/// </summary>
	JsonNode ClockDownload(JsonObject body)
	{
		if (ClockDevice(body) == null)
			return ClockError("WebApiInvlaidAPIKey", "This device is not registered.");
		string client = ClockText(body, "cClientID");
		JsonArray All(string collection) => new(ClockOfClient(collection, client).Select(r => r!.DeepClone()).ToArray());
		JsonNode? rows;
		switch (ClockText(body, "cTable"))
		{
			case "clockprofile": rows = ClockClockProfile(client, ClockText(body, "cDeviceID")); break;
			case "functionkeys": var (person, isUser) = ClockPerson(client, ClockText(body, "cUserID")); rows = ClockFunctionKeys(client, person, isUser); break;
			case "groupvalues":
				rows = new JsonObject { ["values"] = All("groupvalues"), ["linkages"] = All("grouplinkages"), ["employeegroups"] = All("employeegroups"), ["access"] = All("groupaccess"), ["employees"] = All("groupemployees") };
				break;
			case "globallockout": rows = ClockOfClient("globallockouts", client).FirstOrDefault()?.DeepClone(); break;
			case "lockoutschedules": rows = new JsonObject { ["schedules"] = All("lockoutschedules"), ["messages"] = All("clockmessages") }; break;
			case "employees":
				var employees = All("employees");
				foreach (var e in employees.OfType<JsonObject>())
					foreach (string key in e.Select(p => p.Key).Where(k => k.StartsWith("cPassword") || k == "cImage").ToList())
						e.Remove(key);
				rows = employees;
				break;
			case "employeeimages":
				rows = new JsonArray(ClockOfClient("employees", client).Where(e => e!["cImage"] != null).Select(e => (JsonNode)new JsonObject { ["iSeq"] = e!["iSeq"]!.DeepClone(), ["cImage"] = e["cImage"]!.DeepClone() }).ToArray());
				break;
			case "groups": case "employeelockouts": case "paypolicies": rows = All(ClockText(body, "cTable")); break;
			default: return ClockError("InvalidParameterRequest", "Unknown table " + ClockText(body, "cTable"));
		}
		return new JsonObject { ["rows"] = rows };
	}

	/// <summary>
	/// Keeps the punches a clock sends in "clockpunches" and files them as time records; a punch sent
	/// twice (same device and local ID) is kept once. Answers the local IDs received.
	/// </summary>
	JsonNode ClockPunches(JsonObject body)
	{
		if (ClockDevice(body) == null)
			return ClockError("WebApiInvlaidAPIKey", "This device is not registered.");
		var received = new JsonArray();
		foreach (var punch in (body["punches"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
		{
			string localID = Store.Text(punch["ID"]);
			bool known = _store.Find("clockpunches", ClockBy(("cDeviceID", ClockText(body, "cDeviceID")), ("iLocalID", localID))).Count > 0;
			if (!known)
			{
				var stored = (JsonObject)punch.DeepClone();
				stored.Remove("ID");
				stored["iPunchSeq"] = 0;
				stored["iLocalID"] = punch["ID"]!.DeepClone();
				stored["cClientID"] = ClockText(body, "cClientID");
				stored["cDeviceID"] = ClockText(body, "cDeviceID");
				stored["dReceived"] = DateTime.Now.ToString("s");
				stored["lUploaded"] = true;
				_store.Save("clockpunches", stored, "iPunchSeq");
				TimeClockPunch(stored);
			}
			received.Add(punch["ID"]!.DeepClone());
		}
		return new JsonObject { ["received"] = received };
	}

	JsonNode SendLog(JsonObject body)
	{
		var log = (JsonObject)body.DeepClone();
		log["iLogSeq"] = 0;
		_store.Save("clocklogs", log, "iLogSeq");
		return new JsonObject { ["nSize"] = Encoding.UTF8.GetByteCount(Store.Text(body["cText"])) };
	}
}
