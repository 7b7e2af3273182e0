using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.DependencyInjection;

namespace TalvaFen.Tests
{
	/// <summary>
	/// The web server stand-in, started in-process on a free loopback port with a fresh copy of its
	/// seed data; the data library and the phone's data folder are pointed at it.
	/// </summary>
	public sealed class WebServer : IDisposable
	{
		public WebApplication App { get; }
		public string Url { get; }
		public string WorkFolder { get; }

		public WebServer()
		{
			WorkFolder = Path.Combine(Path.GetTempPath(), "talvafen-test-" + Guid.NewGuid().ToString("N"));
			App = Program.Build(new[] { "--urls", "http://127.0.0.1:0", "--work", Path.Combine(WorkFolder, "server"), "--data", Path.Combine(AppContext.BaseDirectory, "data") });
			Task.Run(() => App.StartAsync()).GetAwaiter().GetResult();
			Url = App.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First() + "/";
			Environment.SetEnvironmentVariable("TALVAFEN_WEBAPI", Url);
			Environment.SetEnvironmentVariable("TALVAFEN_PHONE_DATA", Path.Combine(WorkFolder, "phone"));
		}

		public void Dispose() => Task.Run(() => App.StopAsync()).GetAwaiter().GetResult();
	}
}
