/*
 * Gates entry to the admin console behind a password screen that closes itself after a period
 * without input. The constructor wires the back, OK and cancel commands, and OK runs
 * EntryEnterAction. That method checks the trimmed entry against the clock profile's admin
 * password, then either pushes AdminConsoleView or sends the view a message about a bad or empty
 * entry. PageDisplayTimer is shared by all paths: failed entries restart it, while success, back
 * and cancel stop it. When it fires, the screen closes.
 */
using CommonUI.ViewModels;
using TalvaFen.Views;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models.Base;
using FenteRio.DataAccess;
using PortableResources.Resources;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace TalvaFen.ViewModels
{
    public class ACPasswordViewModel : BaseViewModel
    {
        private int _IEMPSEQ;
        private string _CEMPID;
        /// <summary>
        /// Inactivity timer for this screen; null whenever none is running, which EnableTimer
        /// checks to decide whether an old timer must be stopped first.
        /// </summary>
        private Timer_PageDisplay PageDisplayTimer;

        public ICommand BackTap { get; set; }
        public ICommand OKAction { get; set; }
        public ICommand CancelAction { get; set; }

        public ACPasswordViewModel(INavigation navigation, int pIEMPSEQ, string pCEMPID, PayPeriod pSelectedPeriod)
        {
            try
            {
                this._navigation = navigation;

                this._IEMPSEQ = pIEMPSEQ;
                this._CEMPID = pCEMPID;                

                // Back and cancel both stop the timer before closing, so it cannot call
                // CloseScreen again on a screen that is already gone; only back writes a log
                // entry.
                this.BackTap = new Command(() =>
                {
                    Tools.SaveText("Admin console event - Login page back to main page");
                    this.DisableTimer();
                    CloseScreen();
                });

                this.OKAction = new Command(() => EntryEnterAction());

                this.CancelAction = new Command(() => 
                {
                    this.DisableTimer();
                    CloseScreen();
                });
            }
            catch (Exception err)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(err);
            }
        }

        /// <summary>
        /// Branches are tried in order and the first match wins. With no admin password set (null
        /// or blank), only the entry 9999 opens the console. With a set password other than 0, the
        /// trimmed entry must equal the trimmed password, so a stored " 1234 " matches an entry of
        /// "1234 ". A stored 0 passes neither check, so every non-empty entry is rejected. An empty
        /// entry gives the empty-password message; anything else, spaces only included, clears the
        /// field and gives the wrong-password message.
        /// </summary>
        public void EntryEnterAction()
        {
            try
            {
                if ((App.Context?.ClockProfile?.cAdminPassword == null || App.Context?.ClockProfile?.cAdminPassword?.Trim() == "") && txtPassword.Trim() == "9999")
                {
                    Tools.SaveText("Admin console event (used hardcoded password) - Login success");
                    this.DisableTimer();
                    // The timer is stopped before navigating so it cannot close the screen beneath
                    // the console; PushAsync is not awaited, so the field may be cleared while the
                    // push is still running.
                    this._navigation.PushAsync(new AdminConsoleView() { Title = AppResources.AdminConsole});
                    this.txtPassword = "";

                }
                else if (App.Context?.ClockProfile?.cAdminPassword?.Trim() != "" && App.Context?.ClockProfile?.cAdminPassword?.Trim() != "0" && txtPassword.Trim() == App.Context?.ClockProfile?.cAdminPassword?.Trim())
                {
                    Tools.SaveText("Admin console event (used set password) - Login success");
                    this.DisableTimer();
                    this._navigation.PushAsync(new AdminConsoleView() { Title = AppResources.AdminConsole });
                    this.txtPassword = "";

                }
                else if (txtPassword == null || txtPassword == "")
                {
                    // A failed try restarts the full timeout, so the screen closes only after a
                    // quiet period following the last attempt.
                    this.EnableTimer();
                    MessagingCenter.Send(this, "ErrorEmptyPassword");
                }
                else
                {
                    this.txtPassword = "";
                    this.EnableTimer();
                    MessagingCenter.Send(this, "ErrorPassword");
                }
                    
                
            }
            catch (Exception err)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(err);
            }
        }

        private string _txtPassword;
        public string txtPassword
        {
            get { return this._txtPassword; }
            set
            {
                    this._txtPassword = value;
                OnPropertyChanged("txtPassword");
            }
        }

        public async Task InitData()
        {
            try
            {
                // Starting from an empty string gives the Trim calls in EntryEnterAction a
                // non-null value to work on.
                this.txtPassword = "";
            }
            catch (Exception err)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(err);
            }
        }

        /// <summary>
        /// Disables and replaces any existing timer, so calls through here never leave two running.
        /// The iKeyPressTimeout value is scaled by 1000 into milliseconds, so 30 gives a 30000 ms
        /// interval, and the first tick is held back a further 1000 ms.
        /// </summary>
        public void EnableTimer()
        {
            int TimeSpan = 1000 * App.Context.ClockProfile.iKeyPressTimeout;
            try
            {
                if (this.PageDisplayTimer != null)
                {
                    this.DisableTimer();
                    this.PageDisplayTimer = new Timer_PageDisplay();
                }
                else
                {
                    this.PageDisplayTimer = new Timer_PageDisplay();
                }

                this.PageDisplayTimer.TimerEnabled = true;
                this.PageDisplayTimer.IntervalInMilliSeconds = TimeSpan;
                this.PageDisplayTimer.DelayStartInMilliSeconds = 1000;
                this.PageDisplayTimer.Timing(OnTick, null);
            }
            catch (Exception err)
            {
                PostError(err);
            }
        }

        /// <summary>
        /// Stops and disposes the timer, then drops the reference so the next EnableTimer builds a
        /// fresh one; does nothing when no timer exists.
        /// </summary>
        public void DisableTimer()
        {
            try
            {
                if (this.PageDisplayTimer != null)
                {
                    this.PageDisplayTimer.TimerEnabled = false;
                    this.PageDisplayTimer.StopTiming();
                    this.PageDisplayTimer.Dispose();

                    if (this.PageDisplayTimer != null)
                    {
                        this.PageDisplayTimer = null;
                    }
                }
            }
            catch (Exception err)
            {
                PostError(err);
            }
        }

        /// <summary>
        /// Runs on the timer's callback: closes the screen first, then stops further ticks.
        /// </summary>
        private bool OnPunchTimerTick()
        {
            try
            {
                CloseScreen();
                this.PageDisplayTimer.StopTiming();
            }
            catch (Exception err)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(err);
            }

            return false;
        }

        private void OnTick(object args)
        {
            try
            {
                this.OnPunchTimerTick();
            }
            catch (Exception err)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(err);
            }
        }

        /// <summary>
        /// async void wrapper so callers can start InitData without awaiting it; InitData catches
        /// its own exceptions.
        /// </summary>
        public async void LoadData()
        {
            await this.InitData();
        }
    }
}
