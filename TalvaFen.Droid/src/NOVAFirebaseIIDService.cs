/*
 * Stores the current Firebase push token in the default shared preferences under PushDeviceToken,
 * where MainActivity.GetDeviceNotificationToken reads it; each refresh overwrites the earlier
 * token.
 */
using System;
using Android.App;
using Firebase.Iid;
using Android.Preferences;
using Android.Util;
using FenteRio.DataAccess;
namespace TalvaFen.Droid
{
    [Service(Exported = true), IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    public class NOVAFirebaseIIDService : FirebaseInstanceIdService
    {
        const string TAG = "NOVAFirebaseIIDService";
        public override void OnTokenRefresh()
        {
            try
            {
                var instanceId = FirebaseInstanceId.Instance;
                var refreshedToken = instanceId.Token;
                Log.Debug(TAG, "Refreshed token: " + refreshedToken);

                var editor = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context).Edit();
                editor.PutString("PushDeviceToken", refreshedToken);
                // Apply updates the in-memory preferences at once and writes to disk in the
                // background.
                editor.Apply();
            }
            catch (System.Exception e)
            {
                Tool.PostError(e);
            }
        }
    }

}
