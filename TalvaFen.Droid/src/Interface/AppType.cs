/*
 * Supplies Android-specific application details: the folder under the app's external files
 * directory, and a platform tag of Droid.
 */
using CommonUI.Interface;
using FenteRio.Data.Enumerations;

namespace TalvaFen.Droid.Interface
{
    public class AppType : IAppType
    {
        public string GetApplicationFolder()
        {
            // Formatting the Java File through "{0}" turns it into its path text.
            return string.Format("{0}", Android.App.Application.Context.GetExternalFilesDir("").AbsoluteFile);
        }

        public FenteRio.Data.Enumerations.AppType GetAppType()
        {
            return FenteRio.Data.Enumerations.AppType.Droid;
        }
    }
}
