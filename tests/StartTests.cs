/*
 * Starts the phone against the in-process server twice: once with no device registration,
 * expecting the registration page and a recorded exit, and once after registering and signing in,
 * expecting the main menu.
 */
using System;
using System.Linq;
using Stubs.Phone;
using Xamarin.Forms;
using Xunit;

namespace TalvaFen.Tests
{
	public class StartTests
	{
		[Fact]
		public void UnregisteredDeviceReachesRegistrationAndTheDeviceCheckHolds()
		{
			using (var phone = new TestPhone().Start())
			{
				phone.WaitFor(() => phone.Phone.Screen.CurrentPage is TalvaFen.Views.RegisterProcessView);
				Assert.Contains("! alert: Device authorization", phone.Screen);
				// OnExit records the exit seconds instead of ending the run, so exactly one exit,
				// of 10, is expected.
				Assert.Equal(new[] { 10 }, phone.Exits);
			}
		}

		[Fact]
		public void StoredClockCredentialsSignInSilentlyToTheMainMenu()
		{
			using (var phone = new TestPhone().Start())
			{
				phone.SignIn();
				// Starting the program again after SignIn makes it use the stored registration and
				// clock credentials, with no login page in between.
				phone.Phone.Start();
				phone.WaitFor(() => phone.Phone.Screen.ShownPages.Any(p => p is TalvaFen.Views.MainMenuView));
				Assert.Contains("[row] Punch In", phone.Screen);
				Assert.Equal("super", TalvaFen.App.Context.Profile.User.cUserID);
				Assert.NotEmpty(TalvaFen.App.Context.FunctionKeyList.Clock);
			}
		}
	}
}
