/*
 * Turns incoming Firebase data messages into a local notification. Only the alert entry is used,
 * and only when its text does not contain FenteRio Punch; if nothing qualifies, no notification is
 * shown. Accepted text is saved as last_msg in private preferences named after the package and
 * then shown through createNotification.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Firebase.Messaging;
using Android.Util;
using System;
using System.Text;
using FenteRio.DataAccess;

namespace TalvaFen.Droid
{
    [Service(Exported = true), IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class NOVAFirebaseMessagingService : FirebaseMessagingService
    {
        const string TAG = "NOVAFirebaseMessagingService";
        public override void OnMessageReceived(RemoteMessage message)
        {
            try
            {
                string time = DateTime.Now.ToString("h:mm:ss");
                StringBuilder body = new StringBuilder();
                Bundle bundle = new Bundle();
                var intent = new Intent(this, typeof(MainActivity));
                if (message != null && message.Data != null && message.Data.Keys != null)
                {
                    foreach (var key in message.Data.Keys)
                    {
                        // Keys are compared exactly, so only alert matches; each accepted value
                        // becomes one line of the body.
                        if (key != null && key.CompareTo("alert") == 0 && message.Data[key].IndexOf("FenteRio Punch") < 0)
                        {

                            body.AppendLine(message.Data[key]);
                            bundle.PutString("Page", ((int)0).ToString());
                        }
                    }
                }

                if (bundle != null)
                {
                    intent.PutExtras(bundle);
                    intent.SetFlags(ActivityFlags.SingleTop);
                    var pendingIntent = PendingIntent.GetActivity(this, 0, intent, PendingIntentFlags.CancelCurrent);
                }
                // Nothing is stored or shown when no alert text was accepted, e.g. an alert that
                // contains FenteRio Punch.
                if (body.Length == 0)
                    return;
                ISharedPreferencesEditor editor = GetSharedPreferences(PackageName, FileCreationMode.Private).Edit();
                editor.PutString("last_msg", body.ToString());
                // Commit writes synchronously, before the notification is posted.
                editor.Commit();
                createNotification(PortableResources.Resources.AppResources.Message, body.ToString());
            }
            catch (System.Exception e)
            {
                Tool.PostError(e);
            }
        }
        // Builds an auto-cancelling, publicly visible notification that shows the body in big-text
        // style and opens MainActivity when tapped.
        private void createNotification(string title, string desc)
        {
            NotificationManager manager = GetSystemService(Context.NotificationService) as NotificationManager;
                  
            var intent = new Intent(this, typeof(MainActivity));
            Notification.BigTextStyle s = new Notification.BigTextStyle();
            s.BigText(desc);
            Notification.Builder builder = null;
            // API 26 and later need a channel id, here Second; older versions build without one.
            if ((int)Build.VERSION.SdkInt >= 26 /*Oreo Version*/)
            {
                 builder = new Notification.Builder(this, "Second");
            }
            else
            {   
                builder = new Notification.Builder(this);
            }
            builder.SetContentTitle(title)
                         .SetAutoCancel(true)
                         .SetSmallIcon(17301647)
                         .SetVisibility(NotificationVisibility.Public)
                         .SetContentIntent(PendingIntent.GetActivity(this, 0, intent, 0))
                         .SetStyle(s);
            // The id is always 1, so each new message replaces the previous notification instead
            // of adding another.
            manager.Notify(1, builder.Build());
        }
    }
}
