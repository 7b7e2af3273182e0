// Stand-in for the company web server's personal information operation (self-service area): it checks
// the e-mail addresses and phone numbers of the change and refuses it when one is not valid, as the HR
// system does, else keeps the record and the phones and e-mail of the employee's HR profile.
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace Stubs.WebApi;

public partial class Calls
{
	/// <summary>
	/// Saves { data, profile }: data is the personal information record (by iEmployeeSeq), profile the
	/// fields of the employee's HR profile. An e-mail must read name@domain.tld, a phone hold 10 digits
	/// (11 with a leading 1); empty ones are allowed.
	/// </summary>
	JsonNode PersonalInformationSave(JsonObject body)
	{
		var data = body["data"] as JsonObject ?? new JsonObject();
		foreach (string field in new[] { "Email1", "Email2" })
		{
			string email = Store.Text(data[field]).Trim();
			if (email != "" && !Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$"))
				return HRAnswer("InvalidDataError", "'" + email + "' is not a valid e-mail address.", false);
		}
		foreach (string field in new[] { "HomePhone", "WorkPhone" })
		{
			string phone = Store.Text(data[field]).Trim();
			string digits = new(phone.Where(char.IsDigit).ToArray());
			if (phone != "" && (!Regex.IsMatch(phone, @"^[\d\s().+-]+$") || !(digits.Length == 10 || (digits.Length == 11 && digits[0] == '1'))))
				return HRAnswer("InvalidDataError", "'" + phone + "' is not a valid phone number.", false);
		}
		string employee = Store.Text(data["iEmployeeSeq"]);
		if (body["profile"] is JsonObject profile)
			_store.Patch("employeehrprofiles", HRBy("iSeq", employee), profile);
		_store.Save("personalinformation", data, "iEmployeeSeq");
		return HRAnswer("OK", "", true);
	}
}
