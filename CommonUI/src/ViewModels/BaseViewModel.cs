/*
 * Gives every screen's view model a shared set of helpers: connectivity checks that clear the auth
 * tokens, error-code-to-message mapping, offline punch counting and upload, missed-punch checks,
 * app-store launching, and navigation from configured function keys. Results and failures reach
 * the views through MessagingCenter messages sent with BaseViewModel as the sender type, not
 * through return values. Much of the state lives in the static App and App.Context objects, so
 * clearing a token here changes what later calls do. For example, PostOfflinePunches skips the
 * server-side upload once CheckNetworkConnection has failed. Derived classes must set _navigation,
 * DataContext and the menu commands before the navigation, menu and function-key helpers are used.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using CommonUI.Interface;
using PortableResources.Resources;
using Syncfusion.SfChart.XForms;
using Xamarin.Essentials;
using Xamarin.Forms;

using FenteRio.Data.Enumerations;
using FenteRio.DataAccess;
using FenteRio.Data.Models.AccessModel;
using FenteRio.Data.Models.FunctionKeyModel;
using FenteRio.Data.Models.WebApiModel;
using FenteRio.Data.Models.PunchModel;
using FenteRio.Data.Models.TimesheetModel;
using CommonUI.Views;
using Xamarin.Forms.Internals;
using System.Threading.Tasks;

namespace CommonUI.ViewModels
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Supplied by the derived screen. CloseScreen, CloseScreen4Clock,
        /// SetHamburgerOrBackVisibility and NavigateToWFMPage all dereference it without a null
        /// check.
        /// </summary>
        protected INavigation _navigation;
        protected FunctionKey _functionKeyObj;
        /// <summary>
        /// Set to true by CheckNetworkStatus when the connection is lost, and by every call to
        /// DisplayError(string). Nothing in this class ever resets it to false.
        /// </summary>
        protected bool _terminatePage = false;

        private bool _isBusy = false;
        /// <summary>
        /// Source of the per-profile function key lists read by GetFunctionKeyListByCodeList. It
        /// must be assigned before that method runs when function keys are enabled, because it is
        /// read without a null check there.
        /// </summary>
        public IDataContext DataContext { get; set; }

        /// <summary>
        /// When the device is offline, this drops both the regular and clock auth tokens and sends
        /// the user back to the main page. Any exception is turned into the generic
        /// unexpected-error message and is also posted.
        /// </summary>
        public void CheckNetworkStatus()
        {
            try
            {
                if (!CheckNetworkConnection())
                {
                    // Raised before the tokens are cleared so the current screen is already marked
                    // for termination when the main page appears.
                    _terminatePage = true;

                    // Both tokens are nulled because GetOfflinePunchCount and CheckMissedPunch
                    // test uAuthToken and skip their server calls when it is null.
                    App.Context.Auth.uAuthToken = null;
                    App.Context.ClockAuth.uAuthToken = null;
                    // loginManager can be null, for example before login is set up. In that case
                    // the tokens are still cleared but no navigation happens.
                    if (App.loginManager != null)
                        App.loginManager.ShowMainPage();
                }
            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        /// <summary>
        /// An offline-tolerant variant of CheckNetworkStatus. It clears the same two tokens but
        /// leaves _terminatePage alone and does not navigate, so the current screen stays open.
        /// </summary>
        public void CheckNetworkStatusWithTemplateTypeOffLine()
        {
            try
            {
                if (!CheckNetworkConnection())
                {
                    App.Context.Auth.uAuthToken = null;
                    App.Context.ClockAuth.uAuthToken = null;
                }
            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
        }

        public void PostError(Exception pException)
        {
            Tools.PostError(pException);
        }

        /// <summary>
        /// Resolves the code to text through GetErrorMessage and publishes it on the "ErrorMessage"
        /// channel. Unlike the string overload, it does not set _terminatePage.
        /// </summary>
        public void DisplayError(ErrorCodes pErrorCode)
        {
            // The sender type is inferred from this as BaseViewModel, so this message reaches the
            // same subscribers as the explicit Send<BaseViewModel, string> call in the string
            // overload.
            MessagingCenter.Send(this, "ErrorMessage", GetErrorMessage(pErrorCode));
        }
        public void DisplayError(string pErrorMessage)
        {
            // Every string error marks the page for termination, including the generic
            // unexpected-error messages raised from the catch blocks in this class.
            _terminatePage = true;
            MessagingCenter.Send<BaseViewModel, string>(this, "ErrorMessage", pErrorMessage);
        }
        /// <summary>
        /// Maps a service error code to the text shown to the user. The literal English strings are
        /// returned as written whatever the user's language, while the AppResources entries come
        /// from the resource culture. Any code not listed falls through to DefaultErrorAlert, the
        /// same text as ErrorCodes.Default.
        /// </summary>
        public string GetErrorMessage(ErrorCodes errCode)
        {
            switch (errCode)
            {
                //AUTHENTICATION ERROR
                case ErrorCodes.AuthenticationInvalidAuthorizationInfo:
                    return "Authentication error: Invalid authorization information.";
                case ErrorCodes.AuthenticationInvalidAuthorizationKey:
                    return "Authentication error: Invalid authorization key.";
                case ErrorCodes.AuthenticationExpiredAuthorizationKey:
                    return "Authentication error: Authorization key expired, please authenticate again.";
                case ErrorCodes.AuthenticationInvalidClientId:
                    return "Authentication error: Invalid clientID.";
                case ErrorCodes.AuthenticationInvalidAccessForIPAddress:
                    return "Authentication error: Access from this IP address not permitted.";
                case ErrorCodes.AuthenticationInvalidEmployee:
                    return "Authentication error: Invalid employee.";
                case ErrorCodes.AuthenticationInvalidUser:
                    return "Authentication error: Invalid user.";
                case ErrorCodes.AuthenticationInvalidModuleAccess:
                    return "Authentication error: Access to this module is not allowed.";
                case ErrorCodes.AuthenticationEwsAccessNotEnabled:
                    return "Authentication error: EWS Access is not enabled.";
                //VALIDATION
                case ErrorCodes.ValidationEmployeeAccessNotSet:
                    return "Validation error: Employee access not set.";
                case ErrorCodes.ValidationEmployeePolicyNotSet:
                    return "Validation error: Employee policy not set.";
                case ErrorCodes.ValidationPunchNotAllowed:
                    return "Validation error: Punch not allowed.";
                //REGISTRATION
                case ErrorCodes.RegistrationExpiredRegistrationToken:
                    return "Registration error: Registration token expired, please try again.";
                case ErrorCodes.RegistrationDeviceRegistrationExist:
                    return "Registration error: Device registration already exist.";
                //PARAMETERS
                case ErrorCodes.InvalidParameterDate:
                    return "Parameter error: Incorrect date.";
                case ErrorCodes.InvalidParameterPunch:
                    return "Parameter error: Please specific punch information.";
                case ErrorCodes.InvalidParameterDateRange:
                    return "Parameter error: Please specific date range.";
                case ErrorCodes.InvalidParameterRequest:
                    return "Parameter error: Please specify timeoff request.";
                case ErrorCodes.InvalidParameterRequestGroupNumber:
                    return "Parameter error: Request group number is invalid.";
                //DATA
                case ErrorCodes.InvalidDataNoPunchFoundForEmployee:
                    return "Data error: No punch informtion found for this employee.";
                case ErrorCodes.InvalidDataNoTimesheetFoundForEmployee:
                    return "Data error: No timesheet data found for this employee for specified reference date.";
                case ErrorCodes.InvalidDataError:
                    return "Data error: Calc engine error.";
                //SYSTEM ERROR
                case ErrorCodes.SystemError:
                    return "System error: Please check event log for more details";
                //NOTIFICATION
                case ErrorCodes.NotificationError:
                    return "Notification error: Unable to send notification.";
                //MESSAGE
                case ErrorCodes.MessageError:
                    return "Message error: Unable to insert message.";
                //SCHEDULE
                case ErrorCodes.ScheduleDataRecordNotFound:
                    return "Data error: Schedule record not found.";
                case ErrorCodes.ScheduleUnableToApprove:
                    return "Update error: Unable to approve timeoff request.";
                case ErrorCodes.ScheduleContactNotFound:
                    return "Data error: Contact info was not found.";
                case ErrorCodes.ScheduleOverlapError:
                    return "Update error: Schedule overlap error.";
                case ErrorCodes.ScheduleDuplicateError:
                    return "Update error: Schedule duplicate error.";

                case ErrorCodes.AuthenticationMobileAccessNotEnabled:
                    return "Authentication error: Mobile Access is not enabled.";
                case ErrorCodes.AuthenticationMobileAccessFailed:
                    return "Authentication error: Not able to fetch data for verifying mobile access right.";
                //SUCCESS
                case ErrorCodes.Success:
                    // Success also has an alert text, because DisplayError(ErrorCodes) can be
                    // given any code, including success.
                    return AppResources.SuccessErrorAlert;
                //UNKNOWN
                case ErrorCodes.UnknownError:
                    return AppResources.UnknownErrorAlert;
                //DEFAULT
                case ErrorCodes.Default:
                    return AppResources.DefaultErrorAlert;
                //CONNECTION
                case ErrorCodes.ConnectionError:
                    return AppResources.ConnectionErrorAlert;
                //GET/POST DATA
                case ErrorCodes.GetDataError:
                    return AppResources.GetDataErrorAlert;
                case ErrorCodes.PostDataError:
                    return AppResources.PostDataErrorAlert;
                case ErrorCodes.GetLocalDataError:
                    return AppResources.GetLocalDataErrorAlert;
                case ErrorCodes.PostLocalDataError:
                    return AppResources.PostLocalDataErrorAlert;
                case ErrorCodes.MissingProfile:
                    return AppResources.MissingProfileErrorAlert;
                case ErrorCodes.MissingAccess:
                    return AppResources.MissingAccessErrorAlert;
                case ErrorCodes.MissingUser:
                    return AppResources.MissingUserErrorAlert;
                case ErrorCodes.MissingEmployee:
                    return AppResources.MissingEmployeeErrorAlert;
                case ErrorCodes.SsoNotEnabled:
                    return AppResources.SSONotEnabled;
                case ErrorCodes.InvalidParameterRegistration:
                    return "Unable to connect to the registration server. If you continue to see this error, please contact a system administrator.";
                case ErrorCodes.PunchError:
                    return "There was an error trying to punch. If you continue to see this error, please contact a system administrator.";
                case ErrorCodes.AuthenticationUserLoginFailed:
                    return "Unable to log in. Please make sure your login ID and password are correct. If you continue to see this error, please contact a system administrator.";
                case ErrorCodes.AuthenticationEmployeeLoginFailed:
                    return "Unable to log in. Please make sure your login ID and pin are correct. If you continue to see this error, please contact a system administrator.";
                case ErrorCodes.IncorrectPassword:
                    return AppResources.IncorrectPassword;
                case ErrorCodes.PunchInProgressError:
                    return "Your previous transaction is still processing. Please try again in a few minutes.";
                case ErrorCodes.PunchErrorMsg:
                    return "There was an error trying to punch. If you continue to see this error, please contact a system administrator.";
                case ErrorCodes.InvalidDataPunchNoTimesheetLockoutPeriodConflict:
                    return "Unable to punch during the lockout period. If you continue to see this error, please contact a system administrator.";
                case ErrorCodes.InvalidDataInvalidEmployeeForProcess:
                    return "Unable to process. This is not an active employee in the system. If you continue to see this error, please contact a system administrator.";
                case ErrorCodes.GetRegistrationEmpty:
                    return "Your client is not registered. If you continue to see this error, please contact a system administrator.";
                case ErrorCodes.RegisterUserError:
                    return "Unable to register. If you continue to see this error, please contact a system administrator.";
                case ErrorCodes.InvalidToken:
                    return "Invalid security token. Please try again.";
                // Catches codes that have no case of their own, including enum values added later,
                // so the method never returns null.
                default:
                    return AppResources.DefaultErrorAlert;
            }
        }

        /// <summary>
        /// Resolves the platform's INetworkConnection, asks it to refresh, then reads IsConnected.
        /// Any failure, such as no registered implementation, is posted and reported as offline.
        /// Callers therefore treat an error the same as no network.
        /// </summary>
        public bool CheckNetworkConnection()
        {
            try
            {
                var networkConnection = DependencyService.Get<INetworkConnection>();
                networkConnection.CheckNetworkConnection();
                return networkConnection.IsConnected;
            }
            catch (Exception ex)
            {
                Tools.PostError(ex);
                return false;
            }
        }

        /// <summary>
        /// Returns the stored push token only when notifications are enabled in settings.
        /// Otherwise, or if reading the settings throws, it returns an empty string rather than
        /// null.
        /// </summary>
        public string GetNotificationToken()
        {
            string notificationToken = "";

            try
            {
                if (App.Context.Settings.lEnableNotification)
                {
                    notificationToken = App.Context.NotificationToken;
                }
            }
            catch (Exception ex)
            {
                PostError(ex);
            }
            return notificationToken;
        }

        /// <summary>
        /// Device.OnPlatform selects one of the three enum values for the running platform, and the
        /// switch passes that value through unchanged. Unknown is returned only when the selected
        /// value matches none of the three cases.
        /// </summary>
        public DeviceOSType GetDeviceOSType()
        {
            switch (Device.OnPlatform(DeviceOSType.iOS, DeviceOSType.Android, DeviceOSType.UWP))
            {
                case DeviceOSType.Android:
                    return DeviceOSType.Android;
                case DeviceOSType.iOS:
                    return DeviceOSType.iOS;
                case DeviceOSType.UWP:
                    return DeviceOSType.UWP;
            }
            return DeviceOSType.Unknown;
        }

        /// <summary>
        /// Treats a device as valid unless IPhoneSecurity reports it as compromised. Even then, a
        /// virtual device from Xamarin.Essentials (an emulator or simulator) is accepted, so only a
        /// compromised physical device returns false.
        /// </summary>
        public bool IsDeviceValid()
        {
            if (DependencyService.Get<IPhoneSecurity>().IsPhoneHacked())
            {
                if (Xamarin.Essentials.DeviceInfo.DeviceType == Xamarin.Essentials.DeviceType.Virtual)
                    return true;
                else
                    return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Counts the timesheet rows with an unconfirmed in or out exception, but only when the
        /// current profile is not allowed to approve with unconfirmed punches. Otherwise it returns
        /// 0 without looking at the list.
        /// </summary>
        protected int GetUnconfirmedPunchExceptionCount(List<TimesheetDetail> timesheetList, bool isUser)
        {
            bool result = false;
            if (isUser) //user
            {
                // The lifted ! yields null when User is null, and ?? turns that into false. So
                // result is true only when the user exists and its flag is false. For example, a
                // user with flag false gives true; a missing user gives false, and the method
                // returns 0.
                result = !App.Context.Access.User?.lAllowApproveWithUnconfirmedPunch ?? false;
            }
            else //employee
            {
                result = !App.Context.Access.Employee?.lAllowApproveWithUnconfirmedPunch ?? false;
            }

            if (result == false) return 0;
            // A row with both an in and an out exception counts once. For example, rows flagged
            // (in), (out), (in and out) give 3.
            return timesheetList.Count(t => t.lUnconfirmedInException || t.lUnconfirmedOutException);
        }

        /// <summary>
        /// The view binds to this to show a busy state. The setter raises PropertyChanged on every
        /// assignment, even when the value is unchanged.
        /// </summary>
        public bool IsBusy
        {
            get
            {
                return _isBusy;
            }
            set
            {
                _isBusy = value;
                OnPropertyChanged("IsBusy");
            }
        }
        public bool IsUser
        {
            get
            {
                if (App.Context.CurrentProfileType != ProfileType.User)  //User
                    return false;
                return true;
            }
        }
        public bool IsEmployee
        {
            get
            {
                if (App.Context.CurrentProfileType != ProfileType.Employee)
                    return false;
                return true;
            }
        }
        /// <summary>
        /// The app type comes from the stored registration as an int, so it is compared against the
        /// AppType enum cast to int.
        /// </summary>
        public bool IsClock
        {
            get
            {
                if (App.Context.Registration.nAppType != (int)AppType.Clock)
                    return false;
                return true;
            }
        }
        /// <summary>
        /// True only for an employee profile running in the mobile app type. A clock install never
        /// uses the employee mobile view, whatever the profile.
        /// </summary>
        public bool ShowEmployeeMobileView
        {
            get
            {
                return !IsClock && IsEmployee;
            }
        }

        /// <summary>
        /// This is async void, so callers cannot await the pop. A failed pop is posted and the
        /// screen stays open.
        /// </summary>
        protected async void CloseScreen()
        {
            try
            {
                await _navigation.PopAsync();
            }
            catch (Exception ex)
            {
                PostError(ex);
            }
        }

        /// <summary>
        /// Same as CloseScreen but awaitable. It returns the page that was popped, or null when the
        /// pop threw.
        /// </summary>
        protected async Task<object> CloseScreen4Clock()
        {
            object removedObj = null;
            try
            {

                removedObj = await _navigation.PopAsync();
            }
            catch (Exception ex)
            {
                PostError(ex);
            }
            return removedObj;
        }

        /// <summary>
        /// Derived view models call this to create the menu commands. Until they do,
        /// HamburgerCommand and MenuItemSelectedCommand are null.
        /// </summary>
        protected void InitiateMenuCommands()
        {
            this.HamburgerCommand = new Command(() =>
            {
                // The hamburger button toggles the side menu open or closed.
                IsMasterMode = !IsMasterMode;
            });
            this.MenuItemSelectedCommand = new Command(() =>
            {
                // Choosing a menu item closes the menu and shows the busy state while the chosen
                // page loads. Resetting IsBusy is left to the code that finishes loading.
                IsBusy = true;
                IsMasterMode = false;
            });
        }

        /// <summary>
        /// To set whether to show hamburger or back button
        /// </summary>
        /// <param name="pPage">Current page</param>
        public void SetHamburgerOrBackVisibility(Page pPage)
        {
            // Only the root page of the navigation stack shows the hamburger. Any pushed page
            // shows a back button.
            ShowBackButton = (_navigation.NavigationStack.FirstOrDefault() == pPage) ? false : true;
        }

        /// <summary>
        /// Counts the punches waiting to be uploaded. Each stored punch counts once per employee
        /// sequence in its comma-separated cEmployeeSeqs list, so "12,15,18" adds 3. With no auth
        /// token it returns 0 and leaves App.OfflinePunchCount untouched.
        /// </summary>
        public async Task<int> GetOfflinePunchCount(bool IsIncludeBeaconOfflinePunch)
        {
            int count = 0;

            try
            {
                if (App.Context.Auth.uAuthToken != null)
                {
                    DataResponseList<MobilePunch> punches = await App.Context.GetOfflinePunches();
                    if (punches._errorCode == ErrorCodes.Success)
                    {
                        foreach (var punch in punches.DataList)
                        {
                            if (punch.cEmployeeSeqs != null)
                            {
                                // Split does not drop empty parts, so an empty string still counts
                                // as 1. Only a null list is skipped.
                                count += punch.cEmployeeSeqs.Split(',').Count();
                            }
                        }
                        // The beacon counter kept by the platform ITools service is added only on
                        // request. PostOfflinePunches asks without it so the server-side upload is
                        // decided by the locally stored punches alone.
                        if (IsIncludeBeaconOfflinePunch)
                        {
                            count += DependencyService.Get<ITools>().GetOfflinePunchCounter();
                        }
                        // The cached total is updated only when the local read succeeds.
                        // AutoPostOfflinePunches relies on this value.
                        App.OfflinePunchCount = count;
                    }
                }
            }
            catch (Exception ex)
            {
                DisplayError(AppResources.UnexpectedErrorMsg);
                PostError(ex);
            }
            return count;
        }

        /// <summary>
        /// Uploads offline punches in two stages and reports the combined number. Punches stored in
        /// the app context are posted first, but only when a token exists; punches counted by the
        /// platform ITools service are posted next, whatever the token state. The total is
        /// announced through PostOfflinePunchSuccess or PostOfflinePunchError.
        /// </summary>
        public async Task<int> PostOfflinePunches()
        {
            int punchCount = 0;

            try
            {
                IsBusy = true;
                if (!CheckNetworkConnection())
                {
                    // Clearing the token offline makes GetOfflinePunchCount return 0 on the next
                    // line, so the context upload is skipped while the ITools stage below still
                    // runs.
                    App.Context.Auth.uAuthToken = null;
                }

                if (await GetOfflinePunchCount(false) > 0)
                {
                    // The location mode and the time zone offset are refreshed just before
                    // posting, so the upload carries the device's current settings.
                    App.Context.LocationMode = DependencyService.Get<ITools>().GetLocationMode();

                    var mTimeZone = DependencyService.Get<ITools>().GetLocalTimeZone();

                    // A null time zone result leaves the previous TimeZoneOffset in place.
                    if (mTimeZone != null)
                        App.Context.TimeZoneOffset = mTimeZone.Item1;

                    DataResponse<int> response = await App.Context.PostOfflinePunches();
                    if (response._errorCode == ErrorCodes.Success)
                    {
                        punchCount = response.Data;
                    }
                    else
                    {
                        // A failed context upload shows the mapped error but does not stop the
                        // ITools stage below.
                        DisplayError(response._errorCode);
                    }
                }

                if (DependencyService.Get<ITools>().GetOfflinePunchCounter() > 0) //check storage cloud count
                {
                    // The ITools call returns only its own count, so the context count is kept and
                    // added back. For example, 4 context punches plus 2 ITools punches gives 6,
                    // and the success message starts with "6 ".
                    int onlineCount = punchCount;
                    punchCount = await DependencyService.Get<ITools>().PostOfflinePunches();
                    punchCount += onlineCount;
                }

                if (punchCount > 0)
                {
                    // Any successful upload resets the cached pending count to 0, whichever stage
                    // the punches came from.
                    App.OfflinePunchCount = 0;

                    string successMsg = punchCount.ToString() + " " + AppResources.PunchesUploadedMsg;
                    MessagingCenter.Send<BaseViewModel, string>(this, "PostOfflinePunchSuccess", successMsg);
                }
                else
                {
                    // The error message is also sent when there was nothing to upload, because
                    // punchCount stays 0 in that case.
                    MessagingCenter.Send<BaseViewModel>(this, "PostOfflinePunchError");
                }

                IsBusy = false;
            }
            catch (Exception ex)
            {
                IsBusy = false;
                DisplayError(AppResources.UnexpectedErrorMsg);
                Tools.PostError(ex);
            }

            return punchCount;
        }

        /// <summary>
        /// Runs the upload only when punches are known to be pending. A null cache means nothing
        /// has been counted yet, so it counts first, this time including the beacon counter. A
        /// count that stays null or 0 makes the comparison false and nothing is posted. This method
        /// is async void, so callers cannot await the upload.
        /// </summary>
        public async void AutoPostOfflinePunches()
        {
            if (App.OfflinePunchCount == null)
            {
                await GetOfflinePunchCount(true);
            }

            if (App.OfflinePunchCount > 0)
            {
                await PostOfflinePunches();
            }
        }

        /// <summary>
        /// Signals the unconfirmed-punch page when the logged-in employee may add missing punches
        /// and has, in the current pay period, a saved timesheet row before today that is missing
        /// its in or out punch. It needs an auth token, an employee profile and employee access,
        /// and any failure is only posted.
        /// </summary>
        public async Task CheckMissedPunch()
        {
            try
            {
                if (App.Context.Auth.uAuthToken != null)
                {
                    if (App.Context.Profile.Employee != null && App.Context.Access.Employee != null)
                    {
                        //Check Missed Punch
                        if (App.Context.Access.Employee.lAllowAddEmpMissingPunch)
                        {
                            DataResponseList<TimesheetDetail> timesheetListObj = await App.Context.GetTimesheetDetailWithoutGroup<TimesheetDetail>(App.Context.Profile.Employee.iSeq, PayPeriod.Current);
                            if (timesheetListObj._errorCode == ErrorCodes.Success)
                            {
                                var dataList = timesheetListObj.DataList;
                                if (dataList != null && dataList.Count > 0)
                                {
                                    // iTimeSeq > 0 keeps only rows with a stored time record, and
                                    // the date test leaves out today, whose punches may still be
                                    // pending. For example, a row from yesterday missing only its
                                    // out punch is enough to send the message.
                                    var missedPunchList = dataList.Where(x => x.iTimeSeq > 0 && (x.lMissingInPunch || x.lMissingOutPunch) && x.dWorkDate.Date < DateTime.Now.Date).ToList();
                                    if (missedPunchList.Count > 0)
                                    {
                                        // A single message is sent however many rows match. The
                                        // list is used only for its count.
                                        MessagingCenter.Send<BaseViewModel>(this, "UnConfirmPunchPage");
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                PostError(ex);
            }
        }

        /// <summary>
        /// Opens the store page that matches the app type and the runtime platform: the iOS App
        /// Store for iOS and Google Play for Android. Any other combination leaves url empty, so
        /// nothing is opened.
        /// </summary>
        public void LaunchAppStore()
        {
            try
            {
                string url = "";
                string id = "";

                if (App.AppType == AppType.Mobile && Device.RuntimePlatform == "iOS")
                {
                    id = "MOBILE_IOS_APP_ID";
                    url = "itms-apps://itunes.apple.com/app/id" + id;
                }
                else if (App.AppType == AppType.Mobile && Device.RuntimePlatform == "Android")
                {
                    id = "MOBILE_ANDROID_APP_ID";
                    url = "http://play.google.com/store/apps/details?id=" + id;
                }
                else if (App.AppType == AppType.Clock && Device.RuntimePlatform == "iOS")
                {
                    id = "CLOCK_IOS_APP_ID";
                    url = "itms-apps://itunes.apple.com/app/id" + id;
                }
                else if (App.AppType == AppType.Clock && Device.RuntimePlatform == "Android")
                {
                    id = "CLOCK_ANDROID_APP_ID";
                    url = "http://play.google.com/store/apps/details?id=" + id;
                }

                if (url != "")
                    Device.OpenUri(new Uri(url));
            }
            catch (Exception ex)
            {
                PostError(ex);
            }
        }

        /// <summary>
        /// Builds the page for a function key from its nCode and pushes it on _navigation. Most
        /// pages take their title from cDescription. The codes routed to loginManager get their
        /// page from it, and an unlisted code pushes nothing.
        /// </summary>
        public async Task NavigateToWFMPage(FunctionKey functionKey)
        {
            Page page = null;
            switch (functionKey.nCode)
            {
                case (int)FunctionKeyCode.MobilePunch:
                case (int)FunctionKeyCode.WorkOrderTracking:
                case (int)FunctionKeyCode.MyInfo:
                case (int)FunctionKeyCode.CompanyInfo:
                case (int)FunctionKeyCode.WorkSummary:
                case (int)FunctionKeyCode.MyLobby:
                case (int)FunctionKeyCode.TeamPoint:
                    // These codes share one loginManager lookup that receives the whole key. The
                    // beacon and dashboard cases below look up their pages by view name instead.
                    page = App.loginManager.GetFenteRioPage(functionKey);
                    break;
                case (int)FunctionKeyCode.RequestTimeOff:
                    page = new RequestTimeOffView()
                    { Title = functionKey.cDescription };
                    break;
                case (int)FunctionKeyCode.TimeSheet:
                    page = new TimesheetView(functionKey);
                    break;
                case (int)FunctionKeyCode.ViewAccrual:
                    // An employee sees their own accruals. Any other profile first gets an
                    // employee search. ViewPoint below is split the same way.
                    if (IsEmployee)
                    {
                        page = new ViewAccrualView()
                        { Title = functionKey.cDescription };
                    }
                    else
                    {
                        page = new ViewAccrualEmployeeSearchView()
                        { Title = functionKey.cDescription };
                    }
                    break;
                case (int)FunctionKeyCode.ViewSchedules:
                    page = new ViewSchedulesView()
                    { Title = functionKey.cDescription };
                    break;
                case (int)FunctionKeyCode.ViewTimeOffRequest:
                    page = new ViewTimeOffRequestView()
                    { Title = functionKey.cDescription };
                    break;
                case (int)FunctionKeyCode.ManageTimesheets:
                    page = new ManageTimeSheetView(functionKey)
                    { Title = functionKey.cDescription };
                    break;
                case (int)FunctionKeyCode.TimesheetDailyPunchApproval:
                    page = new TimesheetDailyApprovalView(functionKey)
                    { Title = functionKey.cDescription };
                    break;
                case (int)FunctionKeyCode.ManageTimeOffRequest:
                    // This view is opened with the localized MyTeam label as its argument.
                    page = new ManageTimeOffRequestsDualView(AppResources.MyTeam)
                    { Title = functionKey.cDescription };
                    break;
                case (int)FunctionKeyCode.Expense:
                    page = new ExpenseView()
                    { Title = functionKey.cDescription };
                    break;
                case (int)FunctionKeyCode.Fmla:
                    page = new FmlaView(functionKey)
                    { Title = functionKey.cDescription };
                    break;
                case (int)FunctionKeyCode.ViewPoint:
                    if (IsEmployee)
                    {
                        page = new ViewPointView()
                        { Title = functionKey.cDescription };
                    }
                    else
                    {
                        page = new ViewPointEmployeeSearchView()
                        { Title = functionKey.cDescription };
                    }
                    break;
                case (int)FunctionKeyCode.BeaconPunch:
                    page = App.loginManager.GetFenteRioPage("PunchwithBeaconsView");
                    break;
                case (int)FunctionKeyCode.Dashboard:
                    page = App.loginManager.GetFenteRioPage("DashboardView");
                    break;
                default:
                    break;
            }

            // A null page means the code had no case above, and nothing is pushed.
            if (page != null)
                await _navigation.PushAsync(page);
        }

        /// <summary>
        /// Opens the first employee function key that has the given code, in the order the list
        /// method returns them. If the code is not configured, nothing happens.
        /// </summary>
        public async Task NavigateToFirstWFMPage(FunctionKeyCode functionKeyCode)
        {
            List<FunctionKey> functionKeyItems = GetFunctionKeyListByCode(functionKeyCode, ProfileType.Employee);

            if (functionKeyItems.Count > 0)
                await NavigateToWFMPage(functionKeyItems[0]);
        }

        public List<FunctionKey> GetFunctionKeyListByCode(FunctionKeyCode nCode, ProfileType profileType)
        {
            List<int> nCodeList = new List<int> { (int)nCode };
            return GetFunctionKeyListByCodeList(nCodeList, profileType);
        }

        /// <summary>
        /// Returns the configured function keys whose nCode is in the list, picking one language
        /// version of each key. Keys are read only when the provisioning flag is on or the app is a
        /// clock. Otherwise the result is always empty. The result is mapped into the FunctionKey
        /// type used by navigation.
        /// </summary>
        public List<FunctionKey> GetFunctionKeyListByCodeList(List<int> nCodeList, ProfileType profileType)
        {
            var funckeyTemp = new List<FenteRio.Data.Models.Base.FunctionKeyModel.FunctionKey>();

            if (App.Context.Provisioning.dorneniaEnabled || App.AppType == AppType.Clock)
            {
                if (profileType == ProfileType.Employee && DataContext.Auth.MobileFunctionKey.Employee != null)
                {
                    funckeyTemp = DataContext.Auth.MobileFunctionKey.Employee.ToList();
                }
                else if (profileType == ProfileType.User && DataContext.Auth.MobileFunctionKey.User != null)
                {
                    funckeyTemp = DataContext.Auth.MobileFunctionKey.User.ToList();
                }
            }

            // The filtered list still holds every language copy of each matching key, and the
            // steps below choose among them.
            var funckeyList = funckeyTemp.Where((x) =>
            {
                return nCodeList.Contains(x.nCode);
            }).ToList();

            // Language selection runs only when every matching key has a language. If any key has
            // a null language, all copies in every language are returned unfiltered.
            if (funckeyList.Count(x => x.FunckeyLanguage == null) == 0)
            {
                if (funckeyList.Where(x => x.FunckeyLanguage.Trim() == this.FunckeyLangConvert(App.Context.Settings.cLanguage).Trim()).ToList().Count > 0)
                {
                    // Different counts mean the user's language does not cover every key. For
                    // example, en-US keys with sequences 1, 2 and 3 and es-MX keys 1 and 2 for a
                    // user set to "es" give es-MX 1 and 2 plus en-US 3. Equal counts keep only the
                    // user's language.
                    if (funckeyList.Where(x => x.FunckeyLanguage.Trim() == this.FunckeyLangConvert(App.Context.Settings.cLanguage).Trim()).ToList().Count !=
                        funckeyList.Where(x => x.FunckeyLanguage.Trim() == this.FunckeyLangConvert("en-US").Trim()).ToList().Count)
                    {
                        var FunckeyList_en_USTemp = funckeyList.Where(x => x.FunckeyLanguage.Trim() == this.FunckeyLangConvert("en-US").Trim()).ToList();
                        var FunckeyList_Language = funckeyList.Where(x => x.FunckeyLanguage.Trim() == this.FunckeyLangConvert(App.Context.Settings.cLanguage).Trim()).ToList();
                        // noLang holds the en-US keys whose iFunctionKeySeq has no copy in the
                        // user's language. These are added after the translated keys.
                        var noLang = FunckeyList_en_USTemp.Where
                            (p => !FunckeyList_Language.Any
                                (p2 => p2.iFunctionKeySeq == p.iFunctionKeySeq)
                            );
                        funckeyList = FunckeyList_Language;
                        foreach (var item in noLang)
                        {
                            funckeyList.Add(item);
                        }
                    }
                    else
                    {
                        funckeyList = funckeyList.Where(x => x.FunckeyLanguage.Trim() == this.FunckeyLangConvert(App.Context.Settings.cLanguage).Trim()).ToList();
                    }
                }
                else
                {
                    // When nothing matches the user's language, only the en-US keys are returned.
                    // Keys in other languages are dropped.
                    funckeyList = funckeyList.Where(x => x.FunckeyLanguage.Trim() == this.FunckeyLangConvert("en-US").Trim()).ToList();
                }
            }

            return funckeyList.Select(wfm => new FunctionKey
            {
                cDescription = wfm.cDescription,
                cGroupNumbers = wfm.cGroupNumbers,
                cOrder = wfm.cOrder,
                iAccessSeq = wfm.iAccessSeq,
                iFunctionKeySeq = wfm.iFunctionKeySeq,
                iFunctionKeyTemplateID = wfm.iFunctionKeyTemplateID,
                nCode = wfm.nCode,
                nTemplateType = wfm.nTemplateType,
                nEmployeeKeyType = wfm.nEmployeeKeyType,
                IsBaseOnPayCodeSchedule = wfm.IsBaseOnPayCodeSchedule,
                IsEnableNote = wfm.IsEnableNote,
                IsSubmitRule = wfm.IsSubmitRule,
                FunckeyLanguage = wfm.FunckeyLanguage,
                lReasonCode = wfm.lReasonCode,
                nPayCode = wfm.nPayCode
            }).ToList();
        }
        /// <summary>
        /// Maps the app's language setting to the locale tag stored on function keys. For example,
        /// "zh-hant" becomes "zh-TW". Unlisted values and null fall through to "en-US", so the
        /// en-US lookups above always have a target.
        /// </summary>
        private string FunckeyLangConvert(string SelectedLanguage)
        {
            string App_Lang_Code = "";
            switch (SelectedLanguage)
            {
                case "en":
                    App_Lang_Code = "en-US";
                    break;
                case "es":
                    App_Lang_Code = "es-MX";
                    break;
                case "zh-hans":
                    App_Lang_Code = "zh-CN";
                    break;
                case "zh-hant":
                    App_Lang_Code = "zh-TW";
                    break;
                case "fr":
                    App_Lang_Code = "fr-CA";
                    break;
                default:
                    App_Lang_Code = "en-US";
                    break;
            }
            return App_Lang_Code;
        }

        #region "INotifyPropertyChanged"
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Called by the property setters with explicit names. Omitting the name picks up the
        /// calling member through CallerMemberName.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        private bool _IsMasterMode;
        /// <summary>
        /// Bound to the side menu's open state. The hamburger command toggles it, and selecting a
        /// menu item sets it to false.
        /// </summary>
        public bool IsMasterMode
        {
            get { return _IsMasterMode; }
            set
            {
                _IsMasterMode = value;
                OnPropertyChanged("IsMasterMode");
            }
        }

        private bool _showBackButton;
        /// <summary>
        /// Set by SetHamburgerOrBackVisibility. A true value means the page is not the root of the
        /// navigation stack.
        /// </summary>
        public bool ShowBackButton
        {
            get { return _showBackButton; }
            set
            {
                _showBackButton = value;
                OnPropertyChanged("ShowBackButton");
            }
        }

        /// <summary>
        /// Both commands are created by InitiateMenuCommands. The protected setter lets derived
        /// view models replace them.
        /// </summary>
        public ICommand HamburgerCommand { protected set; get; }
        public ICommand MenuItemSelectedCommand { protected set; get; }
        #endregion
    }
}
