/*
 * Static helpers the screens use to judge the session: whether it counts as online, whether the
 * user is a time manager or an HR manager, plus one-line pass-throughs to
 * FenteRio.DataAccess.Tools. Each check reads App.Context and App.AppType at the moment it is
 * called, so its answer follows any change to login or provisioning data.
 */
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
            // For the Jalvotro app type, the token matters only when dorneniaEnabled is set;
            // otherwise that app always counts as online.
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
                // Every other app type needs a token: uAuthToken having a value means online.
                result = App.Context.Auth.uAuthToken.HasValue;
            }
            return result;
        }

        public static bool IsTimeManager()
        {
            // The null-conditional guards against a missing MobileFunctionKey; without a User list
            // the user is never a time manager.
            if (App.Context.Auth.MobileFunctionKey?.User!=null)
            {
                bool IsClient = (App.Context.Auth.MobileFunctionKey?.User.Count > 0 && App.Context.Access.User != null);
                // Needs at least one function-key user and a non-null Access.User, and then either
                // dorneniaEnabled or the NOVA app type.
                return IsClient && (App.Context.Provisioning.dorneniaEnabled || App.AppType == AppType.NOVA);
            }

            return false;
        }



        public static bool IsHRManager()
        {
            // Both flags must be true: a manager identity alone gives false unless myTeamEnabled
            // is set, and a null anywhere along either chain also gives false.
            if (App.Context.HRAuth?.userIdentity?.isManager == true)
            {
                return App.Context.HRConfig?.myTeamEnabled == true;
            }
            return false;
        }

        /// <summary>
        /// The screens call the data library's helpers through this class: these hand each call on to FenteRio.DataAccess.Tools.
        /// </summary>
        public static void PostError(System.Exception pException, string pInfo = "") => FenteRio.DataAccess.Tools.PostError(pException, pInfo);
        public static System.Threading.Tasks.Task<FenteRio.Data.Models.EmployeeModel.Employee> GetEmployeeByEmpSeq(DataContext pContext, int pEmployeeSeq) => FenteRio.DataAccess.Tools.GetEmployeeByEmpSeq(pContext, pEmployeeSeq);
        public static System.Threading.Tasks.Task<System.Collections.Generic.List<FenteRio.Data.Models.PayPeriodModel.PayPeriod>> GetEmployeePayPeriodByEmpSeq(DataContext pContext, int pEmployeeSeq) => FenteRio.DataAccess.Tools.GetEmployeePayPeriodByEmpSeq(pContext, pEmployeeSeq);
        public static string GetEmployeeNameDisplayString(string pFirstName, string pLastName, string pLanguage) => FenteRio.DataAccess.Tools.GetEmployeeNameDisplayString(pFirstName, pLastName, pLanguage);
        public static bool IsThereExpenseFunctionKey(DataContext pContext) => FenteRio.DataAccess.Tools.IsThereExpenseFunctionKey(pContext);
        public static bool GroupExisted(System.Collections.Generic.IEnumerable<FenteRio.Data.Models.GroupModel.GroupValue> pGroupValues, int pGroupNumber) => FenteRio.DataAccess.Tools.GroupExisted(pGroupValues, pGroupNumber);
    }
}
