/*
 * Backs an authentication screen: the user name and password are prefilled from App.Context, and
 * the authenticate command sends them, with the current network state, to App.Context's clock
 * authentication. While the screen is open, the view model listens to App.Context.PropertyChange,
 * shows each data sync status message in StatusText, and blanks it again 10 seconds after the
 * latest one. EnableTimer starts an inactivity timer whose tick closes the screen. Both that tick
 * and the back command unsubscribe from PropertyChange before closing, so the subscription made in
 * the constructor lasts only while the screen is shown.
 */
using System;
using System.Windows.Input;
using PortableResources;
using Xamarin.Forms;
using CommonUI.ViewModels;
using FenteRio.Data.Models.AuthenticationModel;
using FenteRio.Data.Models.Base.ProfileModel;
using System.Threading;
using FenteRio.Data.Models;

namespace TalvaFen.ViewModels
{
    /// <summary>
    /// AuthenticateViewModel class.
    /// </summary>
    public class AuthenticateViewModel : BaseViewModel
    {
        /// <summary>
        /// Inactivity timer; null when stopped, and replaced with a new instance by EnableTimer
        /// rather than restarted.
        /// </summary>
        Timer_PageDisplay PageDisplayTimer;
        /// <summary>
        /// One-shot timer that blanks StatusText; it is replaced on each new sync status, so only
        /// the latest message's countdown runs.
        /// </summary>
        Timer ClearStatusTextTimer;
        private string _Title_Authenticate;
        private string _TxtUserName;
        private string _txtPassword;
        /// <summary>
        /// Starts empty so a bound label shows nothing until a sync status arrives.
        /// </summary>
        private string _StatusText = "";
        /// <summary>
        /// Initializes a new instance of the <see cref="AuthenticateViewModel"/> class.
        /// </summary>
		public AuthenticateViewModel(INavigation navigation)
		{
			try
			{
				_navigation = navigation;

				InitData();
				AuthenticateDeviceAction = new Command(() => {

                    // Logs the click before authentication starts.
                    FenteRio.DataAccess.Tools.SaveText("Admin console event - Authenticate button clicked in Authentication");
                    Authenticate();
				});

				BackTap = new Command(() => {
					// Unsubscribing before closing means the App.Context event no longer
					// references this view model, and no status updates reach a closed screen.
					App.Context.PropertyChange -= Context_PropertyChange;
					CloseScreen();
				});
				// Subscribed last, so a failure earlier in the constructor leaves no handler
				// attached; only BackTap or TimerTick remove it.
				App.Context.PropertyChange += Context_PropertyChange;
			}
			catch (Exception ex)
			{
                // Construction errors are shown and reported rather than thrown, so the view model
                // can exist without its commands or its subscription.
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
				PostError(ex);
			}
		}

        /// <summary>
        /// Initialize data
        /// </summary>
        private void InitData()
        {
            try
            {
                // A failure here is only reported, which leaves the fields null.
                TxtUserName = App.Context.Registration.cRegisterUserID;
                TxtPassword = App.Context.Password;                                  
            }
            catch (Exception ex)
            {
                PostError(ex);
            }
        }

        /// <summary>
        /// Authenticates this instance.
        /// </summary>
        private async void Authenticate()
        {
            try
            {
                // IsBusy is also reset in the catch, so a caught error does not leave the screen
                // marked busy; as an async void method, nothing else would observe the exception.
                IsBusy = true;

                // The network state is sampled once, at click time, and the returned value is not
                // used here.
                await App.Context.GetClockAuthentication<ClockAuthentication>(TxtUserName, TxtPassword, CheckNetworkConnection(), "");

                IsBusy = false;
            }
            catch (Exception ex)
            {
                IsBusy = false;
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// AuthenticateDeviceAction action.
        /// </summary>
        public ICommand AuthenticateDeviceAction { get; protected set; }

        /// <summary>
        /// Back tap.
        /// </summary>
        public ICommand BackTap { get; set; }

        /// <summary>
        /// Enables the timer.
        /// </summary>
        public void EnableTimer()
        {
            try
            {
                // A running timer is stopped and disposed first, so two inactivity timers do not
                // tick at once.
                if (PageDisplayTimer != null)
                {
                    DisableTimer();
                    PageDisplayTimer = new Timer_PageDisplay();
                }
                else
                {
                    PageDisplayTimer = new Timer_PageDisplay();
                }
                PageDisplayTimer.TimerEnabled = true;
                // 6000 ms per unit of iKeyPressTimeout; for example, a value of 5 gives 30,000 ms
                // before the tick.
                PageDisplayTimer.IntervalInMilliSeconds = 6000 * App.Context.ClockProfile.iKeyPressTimeout;
                PageDisplayTimer.DelayStartInMilliSeconds = 500;
                PageDisplayTimer.Timing(new TimerCallback2(OnTick), null);

            }
            catch (Exception ex)
            {

                PostError(ex);
            }
        }
				
        /// <summary>
        /// Disables the timer.
        /// </summary>
        public void DisableTimer()
        {
            try
            {
                // Does nothing when no timer exists, so it can be called repeatedly.
                if (PageDisplayTimer != null)
                {
                    PageDisplayTimer.TimerEnabled = false;
                    PageDisplayTimer.StopTiming();
                    PageDisplayTimer.Dispose();
                    if (PageDisplayTimer != null)
                    {
                        // Cleared so the next EnableTimer takes the fresh-creation path.
                        PageDisplayTimer = null;
                    }
                }
            }
            catch (Exception ex)
            {
                PostError(ex);
            }
        }

        /// <summary>
        /// Timers the tick.
        /// </summary>
        /// <returns><c>true</c>, if tick was timered, <c>false</c> otherwise.</returns>
        bool TimerTick()
        {
            try
            {
                // Same unsubscribe-then-close order as BackTap.
                App.Context.PropertyChange -= Context_PropertyChange;
                CloseScreen();
                PageDisplayTimer.StopTiming();

            }
            catch (Exception ex)
            {
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }

            // Returning false makes Device.StartTimer run this callback only once.
            return false;
        }

        /// <summary>
        /// Ons the tick.
        /// </summary>
        /// <param name="args">Arguments.</param>
        void OnTick(object args)
        {
            try
            {
                // The close is handed to Xamarin.Forms' Device.StartTimer, which runs TimerTick
                // after a further 500 ms on the main thread, where page navigation belongs.
                Device.StartTimer(TimeSpan.FromMilliseconds(500), TimerTick);
            }
            catch (Exception ex)
            {
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// Gets or sets the title_ login.
        /// </summary>
        /// <value>The title_ login.</value>
        public string Title_Authenticate
        {
            get
            {
                return _Title_Authenticate;
            }
            set
            {
                _Title_Authenticate = value;
                OnPropertyChanged("Title_Authenticate");
            }
        }

        /// <summary>
        /// Gets or sets the txt user name.
        /// </summary>
        /// <value>The txt user name.</value>
        public string TxtUserName
        {
            get
            {
                return _TxtUserName;
            }
            set
            {
                _TxtUserName = value;
                OnPropertyChanged("TxtUserName");
            }
        }

        /// <summary>
        /// Gets or sets the txt password.
        /// </summary>
        /// <value>The txt password.</value>
        public string TxtPassword
        {
            get
            {
                return _txtPassword;
            }
            set
            {
                _txtPassword = value;
                OnPropertyChanged("TxtPassword");
            }
        }


        void Context_PropertyChange(object o, EventArgs e)
        {
            try
            {
                // The event carries the changed property's name as its sender, so o is compared as
                // a string, and every other change is ignored.
                if (Convert.ToString(o) == "DataSyncStatusChange")
                {
                    StatusText = App.Context.DataSyncStatusChange;
                    // Restarts the clear countdown for each new message.
                    StatusTextCleaner();
                }
            }
            catch (Exception ex)
            {
                PostError(ex);
            }
        }
        /// <summary>
        /// Starts the timer
        /// </summary>
        private void StatusTextCleaner()
        {
            try
            {

                // 10,000 ms; with Timeout.Infinite as the period, the timer fires only once.
                int fifteenSeconds = 1000 * 10;
                if (ClearStatusTextTimer != null)
                {
                    // Disposing the old timer cancels its pending clear, so a message arriving 8 s
                    // after another still shows for a full 10 s.
                    ClearStatusTextTimer.Dispose();
                    ClearStatusTextTimer = null;

                    ClearStatusTextTimer = new Timer(new TimerCallback(ClearSynchStatusText), null, fifteenSeconds, Timeout.Infinite);
                }
                else
                {
                    ClearStatusTextTimer = new Timer(new TimerCallback(ClearSynchStatusText), null, fifteenSeconds, Timeout.Infinite);
                }


            }
            catch (Exception ex)
            {
                PostError(ex);
            }
        }

        /// <summary>
        /// Dispose the Statustext after specific time period
        /// </summary>
        /// <param name="args"></param>
        private void ClearSynchStatusText(object args)
        {
            try
            {
                // System.Threading.Timer calls this on a thread-pool thread, so this property
                // change is raised off the UI thread.
                StatusText = "";
            }
            catch (Exception ex)
            {
                PostError(ex);
            }
        }

        /// <summary>
        /// Synchs the status.
        /// </summary>
        /// <value>The synch status.</value>
		public string StatusText
		{
			get
			{
				return _StatusText;
			}
			set
			{
				_StatusText = value;
				// Raised on every set, even when the value is unchanged, so bindings refresh each
				// time.
				OnPropertyChanged("StatusText");
			}
		}

    }
}
