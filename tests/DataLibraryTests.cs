/*
 * Drives the phone's data-access context against an in-process web server. Each test builds a
 * fresh context over a SQLite file in the server's work folder and registers the device through
 * the registration-code exchange. Most tests then sign in and download, and all check what the
 * local tables or the server's stores hold afterwards. Dispose stops the server, and the shared
 * "phone" collection makes xUnit run these tests one at a time with the other phone tests rather
 * than in parallel.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models.AuthenticationModel;
using FenteRio.DataAccess;
using Newtonsoft.Json.Linq;
using SQLite;
using Xunit;

namespace TalvaFen.Tests
{
	[Collection("phone")]
	public class DataLibraryTests : IDisposable
	{
		readonly WebServer _server = new WebServer();
		readonly DataContext _context;

		public DataLibraryTests()
		{
			// The SQLite file lives in a phone subfolder, which has to exist before the connection
			// opens the file inside it.
			Directory.CreateDirectory(Path.Combine(_server.WorkFolder, "phone"));
			_context = new DataContext(new SQLiteConnection(Path.Combine(_server.WorkFolder, "phone", "test.db3")), "1.0", DeviceType.NOVAAndroid);
		}

		public void Dispose() => _server.Dispose();

		/// <summary>
		/// Runs the registration handshake in the order it needs: init, fetch templates, have a
		/// code sent, then read that code back from the server's store and submit it. Each step
		/// asserts, so a failure names the step that broke.
		/// </summary>
		async Task Register()
		{
			await _context.InitRegistrationContext();
			var templates = await _context.GetRegistrationTemplates("DEMO", "super");
			Assert.NotEmpty(templates.DataList);
			var sent = await _context.SendRegistrationCode("DEMO", "super", 0, "admin");
			Assert.Equal(ErrorCodes.OK, sent._errorCode);
			// The last listed code for the user is taken as the one just sent.
			var code = (await WebApi.List<JObject>("registrationcodes", new { cUserID = "super" })).Last();
			var registered = await _context.RegisterDevice("DEMO", "super", (string)code["cCode"]);
			Assert.Equal(ErrorCodes.OK, registered._errorCode);
		}

		[Fact]
		public async Task RegisterSignInAndDownloadFillTheLocalTables()
		{
			await Register();
			// A successful sign-in reports WebApiSuccess, a different member from the OK that
			// registration returns.
			var signIn = await _context.GetClockAuthentication<ClockAuthentication>("super", "super123", true, "");
			Assert.Equal(ErrorCodes.WebApiSuccess, signIn._errorCode);
			await _context.DownloadFromServer(DownloadData.All);

			var employees = await _context.GetEmployeeListFromLocal(EmployeeKeyType.EmployeeID);
			// Sorted before comparing, so the check does not depend on the order in which the
			// download stored employees.
			Assert.Equal(new[] { "1001", "1002", "1003" }, employees.Select(e => e.cID).OrderBy(x => x));
			Assert.NotEmpty(await _context.GetFunctionKey());
		}

		[Fact]
		public async Task PunchStoredOfflineIsUploadedAndMarkedSent()
		{
			await Register();
			await _context.GetClockAuthentication<ClockAuthentication>("super", "super123", true, "");
			await _context.DownloadFromServer(DownloadData.All);
			var punch = new FenteRio.Data.Models.PunchModel.MobilePunch { cEmployeeSeqs = "1", cPunchType = "IN" };
			await _context.SavePunch(punch, false);
			Assert.Single(await _context.GetPunches(PunchDataType.Offline, 1));

			// Data carries the count uploaded. Afterwards the punch must move from the offline set
			// to the sent set and exist once on the server.
			var posted = await _context.PostOfflinePunches();
			Assert.Equal(1, posted.Data);
			Assert.Empty(await _context.GetPunches(PunchDataType.Offline, 1));
			Assert.Single(await _context.GetPunches(PunchDataType.Sent, 1));
			Assert.Single(await WebApi.List<JObject>("clockpunches", new { cEmployeeSeqs = "1" }));
		}

		[Fact]
		public async Task WrongPasswordGivesTheCodeThePagesTestFor()
		{
			await Register();
			var signIn = await _context.GetClockAuthentication<ClockAuthentication>("super", "wrong", true, "");
			Assert.Equal(ErrorCodes.WebApiInvalidPin, signIn._errorCode);
		}

		[Fact]
		public async Task WrongRegistrationCodeIsRefused()
		{
			await _context.InitRegistrationContext();
			await _context.SendRegistrationCode("DEMO", "super", 0, "admin");
			// A code the server never sent.
			var registered = await _context.RegisterDevice("DEMO", "super", "000000x");
			Assert.NotEqual(ErrorCodes.OK, registered._errorCode);
			// A refused code must leave no registration with an app version behind; the
			// null-conditional also covers a missing Registration.
			Assert.Null(_context.Registration?.cAppVersion);
		}
	}
}
