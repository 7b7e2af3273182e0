/*
 * Runs two endless background loops that keep the local store and the web server in step through a
 * shared DataContext. The download loop runs a full SyncAllData on a fixed cadence and recovers
 * failed items every three minutes in between. The upload loop pushes pending punches on an
 * interval, or when a punch count is reached, or every minute when interval pushing is off. Both
 * wait while offline and keep going after errors, because the active flags are never cleared.
 */
namespace TalvaFen
{
	using System;
	using System.Threading.Tasks;
	using FenteRio.Data.Models.AuthenticationModel;
    using FenteRio.Data.Models.SettingModel;
    using FenteRio.Data.Models.Base.ProfileModel;
    using FenteRio.DataAccess;

    public class DataSyncBetweenWebServerAndLocalDB
    {

        /// <summary>
        /// Replaced on each pass by ClockProfile.iSyncTimeInterval × 60 when that value is
        /// positive; otherwise the last value stays.
        /// </summary>
        static long iSyncTimeIntervalInSecond = 1*60*60*24; // default one day
        static long iUploadingTimeIntervalInSecond = 1 * 60 *30; // default thirty minutes
        static bool IsDownloadingActive = true;
        static bool IsUploadingActive = true;

        public DataSyncBetweenWebServerAndLocalDB()
        {
        }

        /// <summary>
        /// Both loops run at once: each call hands back its Task at its first await and neither is
        /// awaited. The catch blocks therefore only see errors thrown before those awaits.
        /// </summary>
        public static void DataSync(DataContext oDataContext)
        {
            try
            {
                Task.Run(() =>
                {
                    try
                    {
                        UploadingToWeServer(oDataContext);
                        DowloadingFromWebServer(oDataContext);
                    }
                    catch (Exception exc)
                    {
                        Tool.PostError(exc);
                    }
                });
            }
            catch (Exception ex)
            {
                Tool.PostError(ex);
            }
        }

        public  static async Task DowloadingFromWebServer(DataContext oDataContext)
        {
            DateTime NextDataSyncTime = DateTime.Now;
            while (IsDownloadingActive)
            {
                try
                {
                    if (Tool.CheckNetworkConnection())
                    {
                        if(oDataContext.ClockProfile.iSyncTimeInterval >0)
                        {
                            iSyncTimeIntervalInSecond =oDataContext.ClockProfile.iSyncTimeInterval*60;
                        }                       
                        // The target moves on from the previous target, not from now, and only
                        // while online. Example: daily interval with three days offline from the
                        // start. On reconnect the targets are start+1 to start+4 days, so four
                        // full syncs run about 30 s apart before the waits resume.
                        NextDataSyncTime = NextDataSyncTime.AddSeconds(iSyncTimeIntervalInSecond);
                        await oDataContext.SyncAllData();
                     
                        while (IsDownloadingActive && DateTime.Now < NextDataSyncTime)
                        {
                            // A sync can start up to three minutes after its target, since the
                            // target is only checked between delays.
                            await Task.Delay(3 * 60 *1000);
                            await oDataContext.RecoveringFailSyncData();
                        }

                        await Task.Delay(30000);
                    }
                    else
                    {
                        await Task.Delay(30000);
                    }
                }
                catch (Exception e)
                {
                    Tools.PostError(e);
                }
            }
        }


        public static async Task UploadingToWeServer(DataContext oDataContext)
        {
            DateTime NextDataSyncTime = DateTime.Now;
            while (IsUploadingActive)
            {
                try
                {
                    if (Tool.CheckNetworkConnection())
                    {                      
                        if (oDataContext.ClockProfile.lPushType)
                        {
                            if(oDataContext.ClockProfile.iPushTimeInterval > 0)
                            {
                                iUploadingTimeIntervalInSecond = oDataContext.ClockProfile.iPushTimeInterval * 60;
                            }
                            NextDataSyncTime = NextDataSyncTime.AddSeconds(iUploadingTimeIntervalInSecond);

                            if (oDataContext.PendingUploadPunchCount > 0)
                                await oDataContext.UploadAllData();

                            // The wait ends at the next interval or, checked once a minute, when
                            // pending punches reach iMaxPunchCountForPush. Example: a 10-minute
                            // interval with a max of 5 uploads at least every 10 minutes, and
                            // sooner once five punches wait. A max of 0 or less skips the wait.
                            while (IsUploadingActive && DateTime.Now < NextDataSyncTime && oDataContext.PendingUploadPunchCount< oDataContext.ClockProfile.iMaxPunchCountForPush)
                            {
                                await Task.Delay(60000);
                            }
                            await Task.Delay(30000);
                        }
                        else
                        {
                            if (oDataContext.PendingUploadPunchCount > 0)
                                await oDataContext.UploadAllData();

                            await Task.Delay(60000);
                        }

                    }
                    else
                    {
                        await Task.Delay(60000);
                    }
                }
                catch (Exception e)
                {
                    Tools.PostError(e);
                }
            }
        }
    }




}
