// Stand-in for the company web server's own operations; each area adds its actions in a partial part.
using System.Text.Json.Nodes;

namespace Stubs.WebApi;

public partial class Calls
{
	readonly Store _store;
	readonly Dictionary<string, Func<JsonObject, JsonNode>> _actions = new(StringComparer.OrdinalIgnoreCase);

	public Calls(Store store)
	{
		_store = store;
		AddClockCalls();
		AddTimeCalls();
		AddHRCalls();
	}

	partial void AddClockCalls();
	partial void AddTimeCalls();
	partial void AddHRCalls();

	public IResult Run(string action, JsonObject body) =>
		_actions.TryGetValue(action, out var f) ? Results.Json(f(body)) : Results.NotFound(action);
}
