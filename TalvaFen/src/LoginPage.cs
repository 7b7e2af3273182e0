/*
 * Decides which screen follows launch and adds two timer helpers. LoginPage loads registration and
 * then settings from App.Context and hands control to the ILoginManager. An unregistered device
 * goes to registration, passcode mode goes to the passcode page, and stored credentials lead to a
 * silent sign-in and the main page. Timer repeats a callback until disposed. Timer_PageDisplay
 * fires a callback once after a set interval unless it is stopped first.
 */
namespace TalvaFen
{
	using System;
	using System.Threading.Tasks;
	using System.Threading;
	using System.Timers;
	using Xamarin.Forms;
	using PortableResources.Resources;
	using CommonUI.Interface;
	using FenteRio.Data.Models.SettingModel;
    using FenteRio.Data.Models.Base.ProfileModel;
    using FenteRio.Data.Models.AuthenticationModel;
    using FenteRio.Data.Models.Base.AuthenticationModel;
    using FenteRio.Data.Models.EmployeeModel;
    using FenteRio.Data.Enumerations;
    using FenteRio.DataAccess;

    using TalvaFen.Interface;
    using ILoginManager = TalvaFen.Interface.ILoginManager;
    using ILocalize = TalvaFen.Interface.ILocalize;

    public class LoginPage : ContentPage
	{
		private ILoginManager _ilm;
		public LoginPage(ILoginManager ilm)
		{
			InitializePage(ilm);
		}

		/// <summary>
		/// This is async void and called from the constructor, so the page exists before these
		/// steps finish. Settings are read only once registration is found, and any exception after
		/// the passcode check ends on the login page.
		/// </summary>
		private async void InitializePage(ILoginManager ilm)
		{
			_ilm = ilm;
			App.Context.InitializeGPS();
			await App.Context.InitRegistrationContext();
			if (App.Context.Registration.cAppVersion == null)
			{
				AppResources.Culture = Xamarin.Forms.DependencyService.Get<ILocalize>().GetCurrentCultureInfo();
				ilm.ShowRegisterPage();
				return;
			}
            await App.Context.InitSettingsContext();
			if (App.Context.Settings.cLanguage != null)
			{
				App.Language = App.Context.Settings.cLanguage;
			}
			AppResources.Culture = Xamarin.Forms.DependencyService.Get<ILocalize>().GetCurrentCultureInfo();

			if (App.Context.Settings.nLoginMethod == (int)LoginMethod.Passcode)
			{
				ilm.ShowPasscodePage();
				return;
			}

			try
			{
				await WaitForCreateOrRefreshTables();
				await App.Context.InitializingDataContext();
				StartAppCenter();

				var userName = App.Context.ClockProfile.cUserName;
				var pwd = App.Context.ClockProfile.cPassword;

				if (userName == null || pwd == null)
				{
					ilm.ShowLoginPage();
					return;
				}
				if (userName == "" || pwd == "")
				{
					ilm.ShowLoginPage();
					return;
				}


				// The main page follows whenever this call returns without throwing.
				await App.Context.GetClockAuthentication<ClockAuthentication>(userName, pwd, Tool.CheckNetworkConnection(), Tool.GetNotificationToken());

				ilm.ShowMainPage();
				return;
			}
			catch (Exception exc)
			{
				Tool.PostError(exc);
			}

			ilm.ShowLoginPage();
		}

        /// <summary>
        /// Polls every second while isCreateOrRefreshDBs is set and gives up after 30 seconds.
        /// </summary>
        async Task WaitForCreateOrRefreshTables()
        {
            var maxWaitTime = DateTime.Now.AddSeconds(30);
            while (App.Context.isCreateOrRefreshDBs && DateTime.Now < maxWaitTime)
            {
                await Task.Delay(1000);
            }
        }

        void StartAppCenter()
        {
            if(App.Context?.ClockProfile?.AppCenterKeyNT55M?.Length > 0)
            {
                Tool.StartAppCenter();
            }
        }

    }

	/// <summary>
	/// Starts after dueTime ms and then queues the callback to the thread pool every period ms
	/// without waiting for it, so slow callbacks can overlap. Disposing before dueTime cancels the
	/// delay, and OnlyOnRanToCompletion then skips the loop.
	/// </summary>
	internal sealed class Timer : CancellationTokenSource, System.IDisposable
	{
		public Timer(TimerCallback callback, object state, int dueTime, int period)
		{
			Task.Delay(dueTime, Token).ContinueWith(async (t, s) =>
			{
				var tuple = (Tuple<TimerCallback, object>)s;
				while (true)
				{
					if (IsCancellationRequested)
						break;
					Task.Run(() => tuple.Item1(tuple.Item2));
					await Task.Delay(period);
				}
			}
			, Tuple.Create(callback, state), System.Threading.CancellationToken.None
			, TaskContinuationOptions.OnlyOnRanToCompletion | TaskContinuationOptions.ExecuteSynchronously, TaskScheduler.Default);
		}
		public void Dispose()
		{
			Cancel();
		}
	}

	public class Timer_PageDisplay : System.IDisposable
    {
        System.Threading.Mutex Lock_TimerChecking = new System.Threading.Mutex();
        public bool TimerEnabled = false;
        /// <summary>
        /// Nothing clears this once StopTiming sets it, so later Timing calls on the same instance
        /// never fire.
        /// </summary>
        bool _StopTiming = false;

        public int IntervalInMilliSeconds = 15000; //15 seconds
        public int DelayStartInMilliSeconds = 500; // half a second

        public Timer_PageDisplay()
        {
        }
        public Timer_PageDisplay(bool EnableTiming, int TimingIntervalInMilliSeconds, int DelayStartTimingInMilliSeconds)
        {
            TimerEnabled = EnableTiming;
            IntervalInMilliSeconds = TimingIntervalInMilliSeconds;
            DelayStartInMilliSeconds = DelayStartTimingInMilliSeconds;
        }
        public void Dispose()
        {
            TimerEnabled = false;
        }

        /// <summary>
        /// The mutex runs Timing calls one after another, and waiting for it counts toward the
        /// interval. Example with 15000 and 500: polls fall at about 1.2 s, 1.9 s and so on, and
        /// the callback fires near 15.2 s.
        /// </summary>
        public async void Timing(TimerCallback2 callback, object state)
        {
            DateTime startTime = DateTime.Now;
            bool timeout = false;
            try
            {
                Lock_TimerChecking.WaitOne();
                await Task.Delay(DelayStartInMilliSeconds);
                while (TimerEnabled && !_StopTiming)
                {
                    await Task.Delay(700);
                    if ((DateTime.Now - startTime).TotalMilliseconds > IntervalInMilliSeconds)
                    {
                        timeout = true;
                        break;
                    }
                }

                if (timeout && TimerEnabled && !_StopTiming)
                {
                    callback(state);
                }
            }
            catch (Exception ex)
            {
                Tool.PostError(ex);
            }

            ReleaseTimerCheckingLock();
        }
        private void ReleaseTimerCheckingLock()
        {
            try
            {
                Lock_TimerChecking.ReleaseMutex();
            }
            catch (Exception ex)
            {
                Tool.PostError(ex);
            }
        }

        public void StopTiming()
        {
            _StopTiming = true;
        }
    }
}
