/*
 * Supplies the Android answers for IAppType: the app's external files directory as a string, and
 * the Droid platform value.
 */
using System;
using System.Net;
using Android.Content;
using Android.OS;
using Java.IO;
using TalvaFen.Droid.Interface;
using TalvaFen.Interface;
using IOFile = System.IO.File;

namespace TalvaFen.Droid.Interface
{
    public class AppUpdate : Android.App.Activity, IAppUpdate
    {
        /// <summary>
        /// Returns the device's Build.Serial value as it is.
        /// </summary>
        public string SerialNumGen()
        {
            return Build.Serial;
        }

        private string DownloadUri = "https://updates.example/Setup_NT55M-Aligned.apk";
        /// <summary>
        /// GetResponse is synchronous, so this blocks the calling thread until the server answers.
        /// The response only confirms that the file is reachable and is disposed straight away, so
        /// nothing is read from it here.
        /// </summary>
        public void Update()
        {
            var request = (HttpWebRequest)WebRequest.Create(DownloadUri);
            try
            {
                using (var response = request.GetResponse())
                {
                    try
                    {
                        // The dialog is built on MainActivity.activity, not on this Activity
                        // instance, so it appears over the app's running screen.
                        Android.App.AlertDialog alert = new Android.App.AlertDialog.Builder(MainActivity.activity).Create();
                        alert.SetTitle("Update App");
                        alert.SetMessage("Update Found. Continue?");
                        // Continue starts the download. If an ActivityNotFoundException reaches
                        // this point, it is turned into an error dialog that includes the
                        // exception text.
                        alert.SetButton("Continue", (ee, q) =>
                        {
                            try
                            {
                                DownloadFile(DownloadUri);
                            }
                            catch (ActivityNotFoundException uEx)
                            {
                                alert = new Android.App.AlertDialog.Builder(MainActivity.activity).Create();
                                alert.SetTitle("Error");
                                alert.SetMessage("Error Installing App. Please try again later." + uEx);
                                alert.SetCanceledOnTouchOutside(true);
                                alert.Show();
                            }

                            return;
                        }
                                     );
                        alert.SetButton2("Cancel", (ee, q) =>
                            {
                                return;
                            }
                                     );
                        alert.SetCanceledOnTouchOutside(true);
                        alert.Show();

                    }
                    catch (Exception ex)
                    {
                        Android.Util.Log.Error("AppUpdate", ex.ToString());
                    }
                }
            }
            catch (WebException ex)
            {
            }
        }
        /// <summary>
        /// Static and shared by every AppUpdate instance and every download. It is created during
        /// type initialization, which is why MainActivity.activity must exist before first use.
        /// </summary>
        static Android.App.ProgressDialog ProDialog = new Android.App.ProgressDialog(MainActivity.activity);
        /// <summary>
        /// Holds the one cancel handler attached to the shared dialog. The next DownloadFile
        /// detaches it before attaching its own, so repeated downloads do not stack handlers.
        /// </summary>
        private static EventHandler cancelHandler;

        public void DownloadFile(string m_uri)
        {
            WebClient webClient = null;
            try
            {
                webClient = new WebClient();
                if (cancelHandler != null) ProDialog.CancelEvent -= cancelHandler;
                // Captures this call's webClient, so cancelling stops the current transfer and
                // deletes whatever part of the file was written.
                cancelHandler = (sender, e) =>
                {
                    if (webClient != null)
                    {
                        webClient.CancelAsync();
                    }
                    RemoveUpdateFile();
                };
                ProDialog.CancelEvent += cancelHandler;
                ProDialog.SetMessage("Downloading. Please wait...");
                ProDialog.SetProgressStyle(Android.App.ProgressDialogStyle.Horizontal);
                ProDialog.SetCancelable(true);
                // The dialog's Cancel button does the same as its CancelEvent: it stops the client
                // and removes the file.
                ProDialog.SetButton("Cancel", (ee, q) =>
                    {
                        if (webClient != null)
                        {
                            webClient.CancelAsync();
                        }
                        RemoveUpdateFile();
                    }

                                  );
                ProDialog.Show();

                // There are three outcomes: cancelled, where the client is disposed and the file
                // removed; file present, where the installer is launched; or file missing, where
                // an error is shown. Transfer errors are not checked directly and end up in one of
                // these cases.
                webClient.DownloadFileCompleted += (s, e) =>
                    {
                        if (e.Cancelled)
                        {
                            webClient.Dispose();
                            RemoveUpdateFile();
                        }
                        else if (FileExists())
                        {
                            // Opens the saved file through a file Uri with the package-archive
                            // MIME type, so Android hands it to its package installer. NewTask is
                            // needed because the intent is started from outside an activity flow.
                            var intent = new Intent(Intent.ActionView)
                            .SetDataAndType(Android.Net.Uri.FromFile(new Java.IO.File(Android.OS.Environment.ExternalStorageDirectory + "/download/NT55M_Update.apk")), "application/vnd.android.package-archive");
                            intent.AddFlags(ActivityFlags.NewTask);
                            ProDialog.Hide();
                            MainActivity.activity.StartActivity(intent);
                        }
                        else
                        {
                            ProDialog.Hide();
                            Android.App.AlertDialog alert = new Android.App.AlertDialog.Builder(MainActivity.activity).Create();
                            alert.SetTitle("Error");
                            alert.SetMessage("File download unsuccessful. Please try again.");
                            alert.SetButton("OK", (x, q) =>
                                {
                                    return;
                                }
                                          );
                            alert.SetCanceledOnTouchOutside(true);
                            alert.Show();
                        }
                    };

                var uri = new Uri(m_uri);

                webClient.DownloadProgressChanged += new System.Net.DownloadProgressChangedEventHandler(DownloadProgressCallback);

                // Returns at once. Progress and completion arrive through the handlers attached
                // above, and they must be in place before this call. The target path must match
                // the literal used in FileExists, RemoveUpdateFile and the install intent.
                webClient.DownloadFileAsync(uri, Android.OS.Environment.ExternalStorageDirectory + "/download/NT55M_Update.apk");
                //put the file to download location path
            }
            catch (WebException e)
            {
                // Only covers failures that happen while starting the download. Failures during
                // the transfer reach the completion handler instead.
                ProDialog.Hide();
                Android.App.AlertDialog alert = new Android.App.AlertDialog.Builder(MainActivity.activity).Create();
                alert.SetTitle("Error");
                alert.SetMessage("File download unsuccessful. Please try again.");
                alert.SetCanceledOnTouchOutside(true);
                alert.Show();
            }
        }

        /// <summary>
        /// Sets Max to the total byte count and Progress to the bytes received, so the bar works in
        /// bytes. For example, with 2,000,000 total and 500,000 received, the bar is a quarter
        /// full.
        /// </summary>
        private static void DownloadProgressCallback(object sender, DownloadProgressChangedEventArgs e)
        {
            int totalBytes = Convert.ToInt32((e.TotalBytesToReceive).ToString());
            int bytesIn = Convert.ToInt32((e.BytesReceived).ToString());
            int percentage = Convert.ToInt32((e.ProgressPercentage).ToString());
            ProDialog.Max = totalBytes;
            ProDialog.Progress = bytesIn;
        }

        public bool FileExists()
        {
            // Combines the download folder and file name into the same file path that the other
            // members spell out in full.
            return IOFile.Exists(System.IO.Path.Combine(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath + "/download/", "NT55M_Update.apk"));
        }

        /// <summary>
        /// Deletes the file only if it exists and absorbs any exception, so cancel and cleanup
        /// paths do not throw from here.
        /// </summary>
        public void RemoveUpdateFile()
        {
            try
            {
                if (FileExists())
                {
                    IOFile.Delete(Android.OS.Environment.ExternalStorageDirectory + "/download/NT55M_Update.apk");
                }
            }
            catch (Exception ex)
            {
            }
        }
    }
}
