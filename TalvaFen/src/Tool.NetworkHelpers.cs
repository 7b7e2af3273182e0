/*
 * Static helpers shared by the pages and sync loops. They cover network checks through the
 * platform INetworkConnection service, the push-notification token, the employee-ID prompt text,
 * and the error hook that the other files' catch blocks call.
 */
namespace TalvaFen
{
    using System;
    using PortableResources.Resources;
    using Xamarin.Forms;
    using FenteRio.DataAccess;
    using FenteRio.Data.Enumerations;
    using TalvaFen.Interface;
    using FenteRio.Data.Models.Base.ProfileModel;

    public partial class Tool
    {
        public Tool()
        {
        }
        /// <summary>
        /// Asks the platform service to refresh its state before reading IsConnected; any failure
        /// counts as offline.
        /// </summary>
        public static bool CheckNetworkConnection()
        {
            try
            {
                var _networkConnection = DependencyService.Get<INetworkConnection>();
                _networkConnection.CheckNetworkConnection();
                return _networkConnection.IsConnected;
            }
            catch (Exception e)
            {
                PostError(e);
                return false;
            }
        }

        /// <summary>
        /// True only when the device is connected and the service also reports a change; errors
        /// give false.
        /// </summary>
        public static bool IsNetworkChanged()
        {
            bool isOnline = false;
            try
            {
                var _networkConnection = DependencyService.Get<INetworkConnection>();
                _networkConnection.CheckNetworkConnection();
                if (_networkConnection.IsConnected == true)
                {
                    if (_networkConnection.IsNetworkChanged())
                    {
                        isOnline = true;
                    }
                }
            }
            catch (Exception e)
            {
                PostError(e);
            }
            return isOnline;
        }


        /// <summary>
        /// Empty unless Settings enables notifications, so Settings must be loaded before this is
        /// called.
        /// </summary>
        public static String GetNotificationToken()
        {
            var token = "";
            if (App.Context.Settings.lEnableNotification)
            {
                var _notificationService = DependencyService.Get<INotification>();
                token = _notificationService.GetDeviceNotificationToken();
            }
            return token;
        }

        public static void PostError(Exception pException)
        {
            var userID = App.Context.Registration.cRegisterUserID;
            var clientNum = App.Context.Registration.cClientID;
            var userandClient = userID + " / " + clientNum;
        }

        /// <summary>
        /// Asks for a card number when the resolved entry type is MagneticStripe, and for an
        /// employee ID otherwise. If resolving the type throws, the employee-ID prompt stays.
        /// </summary>
        public static String GetEnterEmployeeIDPrompt(DataContext dataContext, EmployeeKeyType ForcedKeyType = EmployeeKeyType.Numeric)
        {
           String pPrompt = AppResources.EnterEmpID;

            try
            {
                if (Tools.GetEmployeeEntryType(dataContext, ForcedKeyType) == EmployeeKeyType.MagneticStripe)
                    pPrompt = AppResources.EnterCardNumber;
            }
            catch (Exception ex)
            {
                Tool.PostError(ex);
            }

            return pPrompt;
        }

    }
}
