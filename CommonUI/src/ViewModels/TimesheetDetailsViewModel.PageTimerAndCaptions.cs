/*
 * Keeps an inactivity timer for the timesheet detail page and exposes bindable platform flags and
 * captions. EnableTimer replaces any running Timer_PageDisplay with a new one whose delay and
 * interval both come from the clock profile's key-press timeout. When the timer fires, OnTick
 * calls OnPunchTimerTick, which closes the screen and stops the timer. CloseCurrentScreen does the
 * same close on demand after trimming the navigation stack. Errors in these paths go to PostError
 * rather than reaching the caller.
 */
using Xamarin.Forms;
using System;
using System.Windows.Input;
using System.Net.Http;
using System.Net.Http.Headers;
using FenteRio.Data.Models.Base;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models;
using CommonUI.Views;
using Xamarin.Essentials;
using System.Threading.Tasks;
using FenteRio.Data.Models.TimesheetModel;
using PortableResources;

namespace CommonUI.ViewModels
{
    public partial class TimesheetDetailsViewModel : BaseViewModel
    {
        /// <summary>
        /// Disposes any earlier timer first, so PageDisplayTimer holds at most one
        /// Timer_PageDisplay. Both branches then build a fresh one.
        /// </summary>
        public void EnableTimer()
        {
            try
            {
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
                // The profile value is scaled from seconds to milliseconds. A timeout of 30 gives
                // 30000 ms for both the first delay and the repeat interval.
                PageDisplayTimer.IntervalInMilliSeconds = 1000 * App.Context.ClockProfile.iKeyPressTimeout;         //in milliseconds
                PageDisplayTimer.DelayStartInMilliSeconds = 1000 * App.Context.ClockProfile.iKeyPressTimeout;       //in milliseconds
                PageDisplayTimer.Timing(OnTick, null);
            }
            catch (Exception ex)
            {
                PostError(ex);
            }
        }

        /// <summary>
        /// Stops and disposes the timer, then clears the field so that later null checks and
        /// EnableTimer see no timer. With no timer it does nothing.
        /// </summary>
        public void DisableTimer()
        {
            try
            {
                if (PageDisplayTimer != null)
                {
                    PageDisplayTimer.TimerEnabled = false;
                    PageDisplayTimer.StopTiming();
                    PageDisplayTimer.Dispose();
                    if (PageDisplayTimer != null)
                    {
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
        /// Closing runs before the timer is stopped. OnTick ignores the returned false.
        /// </summary>
        private bool OnPunchTimerTick()
        {
            try
            {
                CloseScreen4Clock();
                if (PageDisplayTimer != null)
                {
                    PageDisplayTimer.StopTiming();
                }
            }
            catch (Exception ex)
            {
                PostError(ex);
            }
            return false; ;
        }

        /// <summary>
        /// Timer callback; args is the null state that EnableTimer passes to Timing.
        /// </summary>
        private void OnTick(object args)
        {
            try
            {
                OnPunchTimerTick();
            }
            catch (Exception ex)
            {
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// Returns true only when every step finished without an exception.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> CloseCurrentScreen()
        {
            bool retVal = false;
            try
            {
                // Remove the previous page from the nav stack
                if (_navigation.NavigationStack.Count > 2)
                {
                    // With more than two pages, the page just below the top is removed. For a
                    // stack of four, index 2 goes, and CloseScreen4Clock then closes the top page.
                    Page currentPage = _navigation.NavigationStack[_navigation.NavigationStack.Count - 2];
                    _navigation.RemovePage(currentPage);
                }
                await CloseScreen4Clock();
                if (PageDisplayTimer != null)
                {
                    PageDisplayTimer.StopTiming();
                }
                retVal = true;
            }
            catch (Exception ex)
            {
                PostError(ex);
            }
            return retVal;
        }

        /// <summary>
        /// Reads the server's current copy of the record with _timesheetDetailObj's sequence.
        /// Returns null when the call reports any other code, or when it throws; in the throw case
        /// it first shows the unexpected-error message.
        /// </summary>
        public async System.Threading.Tasks.Task<TimesheetDetail> GetTimesheetDetailByIdAsync()
        {
            TimesheetDetail retVal = null;
            try
            {
                TimesheetDetail timesheetDetail = new TimesheetDetail();
                var result = await App.Context.GetTimesheetDetailById<TimesheetDetail>(_timesheetDetailObj.iTimeSeq);
                if (result._errorCode == FenteRio.Data.Enumerations.ErrorCodes.Success)
                {
                    retVal = result.Data;
                }
            }
            catch (Exception ex)
            {
                DisplayError(PortableResources.Resources.AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
            return retVal;
        }

        public bool isIOS
        {
            get
            {
                return _isIOS;
            }
            set
            {
                _isIOS = value;
                OnPropertyChanged("isIOS");
            }
        }

        public System.Windows.Input.ICommand OnTapCommand
        {
            get;
            protected set;
        }

        public bool IsUWP
        {
            get { return _IsUWP; }
            set
            {
                _IsUWP = value;
                OnPropertyChanged(nameof(IsUWP));
            }
        }

        /// <summary>
        /// IsNotUWP shares _IsUWP with IsUWP as its negation. Each setter raises a change notice
        /// only for its own name.
        /// </summary>
        public bool IsNotUWP
        {
            get { return !_IsUWP; }
            set
            {
                _IsUWP = !value;
                OnPropertyChanged(nameof(IsNotUWP));
            }
        }

        /// <summary>
        /// The overtime and quantity captions are plain bindable text that raise a change notice on
        /// set.
        /// </summary>
        public string OT1Caption
        {
            get { return _OT1Caption; }
            set
            {
                _OT1Caption = value;
                OnPropertyChanged(nameof(OT1Caption));
            }
        }

        public string OT2Caption
        {
            get { return _OT2Caption; }
            set
            {
                _OT2Caption = value;
                OnPropertyChanged(nameof(OT2Caption));
            }
        }

        public string OT3Caption
        {
            get { return _OT3Caption; }
            set
            {
                _OT3Caption = value;
                OnPropertyChanged(nameof(OT3Caption));
            }
        }

        public string OT4Caption
        {
            get { return _OT4Caption; }
            set
            {
                _OT4Caption = value;
                OnPropertyChanged(nameof(OT4Caption));
            }
        }

        public string OT5Caption
        {
            get { return _OT5Caption; }
            set
            {
                _OT5Caption = value;
                OnPropertyChanged(nameof(OT5Caption));
            }
        }

        public string QuantityGoodCaption
        {
            get { return _quantityGoodCaption; }
            set
            {
                _quantityGoodCaption = value;
                OnPropertyChanged(nameof(QuantityGoodCaption));
            }
        }

        public string QuantityScrapCaption
        {
            get { return _quantityScrapCaption; }
            set
            {
                _quantityScrapCaption = value;
                OnPropertyChanged(nameof(QuantityScrapCaption));
            }
        }
    }
}
