// Stand-in for the company web server's expense operations (self-service area). They keep a sheet right:
// its total is the sum of its lines, a line's amount is its value times its type's factor, and a sheet's
// status moves 0 open -> 1 submitted -> 2 approved or -1 rejected. Answers are { errorCode, message, data }.
using System.Globalization;
using System.Text.Json.Nodes;

namespace Stubs.WebApi;

public partial class Calls
{
	partial void AddHRCalls()
	{
		_actions["expenseSave"] = ExpenseSave;
		_actions["expenseDelete"] = ExpenseDelete;
		_actions["expenseStatus"] = ExpenseStatus;
		_actions["personalInformationSave"] = PersonalInformationSave;
	}

	static JsonObject HRAnswer(string code, string message, JsonNode? data = null) =>
		new() { ["errorCode"] = code, ["message"] = message, ["data"] = data };

	static KeyValuePair<string, string>[] HRBy(string field, object? value) =>
		new[] { new KeyValuePair<string, string>(field, Convert.ToString(value, CultureInfo.InvariantCulture) ?? "") };

	static decimal HRNumber(JsonNode? node) =>
		decimal.TryParse(Store.Text(node), NumberStyles.Number, CultureInfo.InvariantCulture, out var n) ? n : 0;

	JsonObject? HRSheet(object seq) => _store.Find("expensesheets", HRBy("iExpenseSheetSeq", seq)).FirstOrDefault() as JsonObject;

	/// <summary>
	/// The sheet's total becomes the sum of its lines' amounts.
	/// </summary>
	void HRSheetTotal(string sheetSeq)
	{
		decimal total = _store.Find("expensedetails", HRBy("iExpenseSheetSeq", sheetSeq)).Sum(d => HRNumber(d?["nExpenseAmount"]));
		_store.Patch("expensesheets", HRBy("iExpenseSheetSeq", sheetSeq), new JsonObject { ["nExpenseSheetAmount"] = total });
	}

	/// <summary>
	/// Saves a line of an open sheet; a sheet without a number is made first, named after its employee.
	/// </summary>
	JsonNode ExpenseSave(JsonObject body)
	{
		var sheet = body["sheet"] as JsonObject ?? new JsonObject();
		var detail = body["detail"] as JsonObject ?? new JsonObject();
		string sheetSeq = Store.Text(sheet["iExpenseSheetSeq"]);
		if (sheetSeq != "" && sheetSeq != "0")
		{
			var stored = HRSheet(sheetSeq);
			if (stored == null)
				return HRAnswer("InvalidDataError", "No expense sheet " + sheetSeq);
			if (HRNumber(stored["nApprovalStatus"]) is not (0 or 1))
				return HRAnswer("InvalidDataError", "The expense sheet is closed");
			stored["cExpenseSheetDescription"] = sheet["cExpenseSheetDescription"]?.DeepClone() ?? stored["cExpenseSheetDescription"]?.DeepClone();
			sheet = (JsonObject)_store.Save("expensesheets", stored, "iExpenseSheetSeq");
		}
		else
		{
			var employee = _store.Find("employees", HRBy("iSeq", Store.Text(sheet["iEmployeeSeq"]))).FirstOrDefault();
			sheet["cEmployeeID"] = employee?["cID"]?.DeepClone() ?? sheet["cEmployeeID"]?.DeepClone();
			sheet["cEmployeeFirstName"] = employee?["cFirstName"]?.DeepClone() ?? sheet["cEmployeeFirstName"]?.DeepClone();
			sheet["cEmployeeLastName"] = employee?["cLastName"]?.DeepClone() ?? sheet["cEmployeeLastName"]?.DeepClone();
			sheet["nApprovalStatus"] = 0;
			sheet["nExpenseSheetAmount"] = 0;
			sheet = (JsonObject)_store.Save("expensesheets", sheet, "iExpenseSheetSeq");
		}
		sheetSeq = Store.Text(sheet["iExpenseSheetSeq"]);
		detail["iExpenseSheetSeq"] = sheet["iExpenseSheetSeq"]!.DeepClone();
		foreach (var (list, name) in new[] { ("expensetypes", "Type"), ("expensecategories", "Category"), ("expensechargesources", "ChargeSource") })
		{
			var item = _store.Find(list, HRBy("cDescription", Store.Text(detail["cExpense" + name]))).FirstOrDefault();
			if (item != null)
				detail["iExpense" + name + "Seq"] = item["iSeq"]!.DeepClone();
		}
		var type = _store.Find("expensetypes", HRBy("iSeq", Store.Text(detail["iExpenseTypeSeq"]))).FirstOrDefault();
		decimal factor = type == null || HRNumber(type["nFactor"]) == 0 ? 1 : HRNumber(type["nFactor"]);
		detail["nExpenseAmount"] = Math.Round(HRNumber(detail["nExpenseValue"]) * factor, 2);
		_store.Save("expensedetails", detail, "iExpenseSeq");
		HRSheetTotal(sheetSeq);
		return HRAnswer("OK", "", HRSheet(sheetSeq));
	}

	/// <summary>
	/// Removes a line of an open sheet; data is the count removed.
	/// </summary>
	JsonNode ExpenseDelete(JsonObject body)
	{
		var detail = _store.Find("expensedetails", HRBy("iExpenseSeq", Store.Text(body["iExpenseSeq"]))).FirstOrDefault();
		if (detail == null)
			return HRAnswer("OK", "", 0);
		string sheetSeq = Store.Text(detail["iExpenseSheetSeq"]);
		if (HRNumber(HRSheet(sheetSeq)?["nApprovalStatus"]) is not (0 or 1))
			return HRAnswer("InvalidDataError", "The expense sheet is closed", 0);
		int count = _store.Delete("expensedetails", HRBy("iExpenseSeq", Store.Text(body["iExpenseSeq"])));
		HRSheetTotal(sheetSeq);
		return HRAnswer("OK", "", count);
	}

	/// <summary>
	/// Moves a sheet's status: submit (1) from open, approve (2) or reject (-1) from open or submitted.
	/// </summary>
	JsonNode ExpenseStatus(JsonObject body)
	{
		string sheetSeq = Store.Text(body["iExpenseSheetSeq"]);
		var sheet = HRSheet(sheetSeq);
		if (sheet == null)
			return HRAnswer("InvalidDataError", "No expense sheet " + sheetSeq);
		decimal from = HRNumber(sheet["nApprovalStatus"]), to = HRNumber(body["nApprovalStatus"]);
		bool allowed = to == 1 ? from == 0 : (to == 2 || to == -1) && (from == 0 || from == 1);
		if (!allowed)
			return HRAnswer("InvalidDataError", "The expense sheet can't move from status " + from + " to " + to);
		var fields = new JsonObject { ["nApprovalStatus"] = to };
		if (body["cSubmitGroupValue"] != null)
			fields["cSubmitGroupValue"] = body["cSubmitGroupValue"]!.DeepClone();
		_store.Patch("expensesheets", HRBy("iExpenseSheetSeq", sheetSeq), fields);
		return HRAnswer("OK", "", to == 1 ? "Submitted" : to == 2 ? "Approved" : "Rejected");
	}
}
