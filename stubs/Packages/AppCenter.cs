// Stand-in for the Microsoft.AppCenter, Microsoft.AppCenter.Analytics and Microsoft.AppCenter.Crashes
// packages (Visual Studio App Center), which send usage and crash reports to Microsoft's service. They
// are not served here and there is no such service: AppCenter.Start writes to the console which
// services it starts, and sends nothing. The app secret is never written out.
using System;
using System.Linq;

namespace Microsoft.AppCenter
{
	public static class AppCenter
	{
		/// <summary>
		/// Starts the given services under the app secret; here, logs their names. Like the real
		/// call, an empty secret starts nothing.
		/// </summary>
		public static void Start(string appSecret, params Type[] services)
		{
			if (string.IsNullOrEmpty(appSecret))
			{
				Console.WriteLine("[AppCenter] not started: no app secret");
				return;
			}
			string names = string.Join(", ", (services ?? new Type[0]).Where(s => s != null).Select(s => s.Name));
			Console.WriteLine("[AppCenter] started: " + (names.Length > 0 ? names : "no services"));
		}
	}
}

namespace Microsoft.AppCenter.Analytics
{
	/// <summary>The usage-tracking service, named in AppCenter.Start.</summary>
	public class Analytics
	{
	}
}

namespace Microsoft.AppCenter.Crashes
{
	/// <summary>The crash-report service, named in AppCenter.Start.</summary>
	public class Crashes
	{
	}
}
