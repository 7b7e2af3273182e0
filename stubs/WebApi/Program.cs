// Stand-in for the company web server that the data library (FenteRio, DataContext) calls.
// It keeps JSON records in a working copy of data/ and serves them by collection:
//   GET    /api/{collection}?field=value   the matching records
//   POST   /api/{collection}?key=field     store a record (a key of 0 gets the next number)
//   POST   /api/{collection}/patch?f=v     set the posted fields on the matching records
//   DELETE /api/{collection}?field=value   remove the matching records
//   POST   /api/call/{action}              the server's own operations (Calls/*.cs)
using System.Text.Json.Nodes;
using Stubs.WebApi;

public partial class Program
{
	/// <summary>
	/// Builds the server; a test starts it on a free loopback port with --urls http://127.0.0.1:0.
	/// </summary>
	public static WebApplication Build(string[] args)
	{
		var builder = WebApplication.CreateBuilder(args);
		string seed = builder.Configuration["data"] ?? Path.Combine(AppContext.BaseDirectory, "data");
		string work = builder.Configuration["work"] ?? Path.Combine(Path.GetTempPath(), "talvafen-webapi-" + Guid.NewGuid().ToString("N"));
		var store = new Store(seed, work);
		var app = builder.Build();
		var calls = new Calls(store);

		IEnumerable<KeyValuePair<string, string>> Filter(HttpRequest r, params string[] skip) =>
			r.Query.Where(q => !skip.Contains(q.Key)).Select(q => new KeyValuePair<string, string>(q.Key, q.Value.ToString()));

		app.MapGet("/api/{collection}", (string collection, HttpRequest r) => Results.Json(store.Find(collection, Filter(r))));
		app.MapPost("/api/{collection}", async (string collection, HttpRequest r) =>
		{
			var record = (await JsonNode.ParseAsync(r.Body)) as JsonObject ?? new JsonObject();
			return Results.Json(store.Save(collection, record, r.Query["key"].ToString()));
		});
		app.MapPost("/api/{collection}/patch", async (string collection, HttpRequest r) =>
		{
			var fields = (await JsonNode.ParseAsync(r.Body)) as JsonObject ?? new JsonObject();
			return Results.Json(store.Patch(collection, Filter(r), fields));
		});
		app.MapDelete("/api/{collection}", (string collection, HttpRequest r) => Results.Json(store.Delete(collection, Filter(r))));
		app.MapPost("/api/call/{action}", async (string action, HttpRequest r) =>
		{
			var body = (await JsonNode.ParseAsync(r.Body)) as JsonObject ?? new JsonObject();
			return calls.Run(action, body);
		});
		return app;
	}

	public static void Main(string[] args) => Build(args).Run();
}
