using FenteRio.DataAccess;
using FenteRio.Data.Enumerations;
using FenteRio.Data.Models.AuthenticationModel;
using FenteRio.DataAccess.Utils;

namespace CommonUI
{
    public class Tools
    {
        /// <summary>
        /// Check whether the user holds an authentication token, always online when the time feature is off
        /// </summary>
        /// <returns>return true if online</returns>
        public static bool IsOnline()
        {
            bool result = true;
            if (App.AppType == AppType.Jalvotro)
            {
                if (App.Context.Provisioning.dorneniaEnabled)
                {
                    result =  App.Context.Auth.uAuthToken.HasValue;
                }
                else
                {
                    result = true;
                }

            }
            else
            {
                result = App.Context.Auth.uAuthToken.HasValue;
            }
            return result;
        }

        public static bool IsTimeManager()
        {
            if (App.Context.Auth.MobileFunctionKey?.User!=null)
            {
                bool IsClient = (App.Context.Auth.MobileFunctionKey?.User.Count > 0 && App.Context.Access.User != null);
                return IsClient && (App.Context.Provisioning.dorneniaEnabled || App.AppType == AppType.NOVA);
            }

            return false;
        }



        public static bool IsHRManager()
        {
            if (App.Context.HRAuth?.userIdentity?.isManager == true)
            {
                return App.Context.HRConfig?.myTeamEnabled == true;
            }
            return false;
        }
    }
}
