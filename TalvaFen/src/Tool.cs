/*
 * Checks the device's position before a punch and starts App Center crash and usage reporting.
 * ValidateCurrentLocation refreshes GPS through App.Context when allowed. It then either explains
 * a missing fix or looks up the nearest location group, and packs the outcome into a four-item
 * list.
 */
namespace TalvaFen
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using PortableResources.Resources;
    using Plugin.DeviceInfo;
    using Microsoft.AppCenter;
    using Microsoft.AppCenter.Analytics;
    using Microsoft.AppCenter.Crashes;
    using Xamarin.Forms;
    using CommonUI.Interface;
    using FenteRio.Data.Models.EmployeeModel;
    using FenteRio.DataAccess;
    using FenteRio.Data.Models.AuthenticationModel;
    using TalvaFen.Interface;
    using FenteRio.Data.Enumerations;
    using TalvaFen.Views;
    using FenteRio.Data.Models.SettingModel;
    using FenteRio.Data.Models.Base.ProfileModel;
    using FenteRio.Data.Models.SessionModel;
    using FenteRio.Data.Models.GroupModel;
    using TalvaFen.ViewModels;

    public partial class Tool
    {

        /// <summary>
        /// Returns [error title, error message, group number, group value]. Both messages stay
        /// empty when nothing blocks the punch, and the group defaults to "1" with an empty value.
        /// Example: tracking on, no fix, lockout off and auto group transfer on gives [Error,
        /// AutoGroupTransfer text, "1", ""].
        /// </summary>
        public static async Task<List<String>> ValidateCurrentLocation(DataContext dataContex, String gpsString)
        {
            var ReturnList = new List<String>();
            String cMessage1 = "";
            String cMessage2 = "";
            String NearGroupNumber = "1";
            string NearGroupValue = "";


            try
            {
                // When a fresh fix can be taken, it replaces the gpsString that was passed in.
                if (App.Context.ClockProfile.lGPSLocationTracking && App.Context.LocationMode)
                {
                    await App.Context.SetGPSLocationInContext();
                    gpsString = App.Context.Session.GPSLastLocation;
                }

                if (App.Context.ClockProfile.lGPSLocationTracking)
                {
                    if (String.IsNullOrWhiteSpace(gpsString))
                    {
                        // Only the first enabled flag picks the message, in the order lockout,
                        // auto group transfer, record location. The title is set only when one of
                        // them matched.
                        if (dataContex.ClockProfile.lLocationLockout == true)
                            cMessage2 = AppResources.GPSTrackingErrorMessage_LocationLockout;
                        else if (dataContex.ClockProfile.lAutoGrpXOnLocation == true)
                            cMessage2 = AppResources.GPSTrackingErrorMessage_AutoGroupTransfer;
                        else if (dataContex.ClockProfile.lLocationDataForPunch == true)
                            cMessage2 = AppResources.GPSTrackingErrorMessage_RecordLocation;
                        if (!String.Equals(cMessage2, ""))
                            cMessage1 = AppResources.Error;
                    }
                    else
                    {
                        var groupValue = await App.Context.GetNearestLocationGroup(Tool.CheckNetworkConnection());
                        if(groupValue != null)
                        {
                            NearGroupValue = groupValue.cGroupValue;
                            NearGroupNumber = Convert.ToString(groupValue.iGroupNumber);
                        }
                        else
                        {
                            // Being outside every group is an error only under lockout; otherwise
                            // the default group is returned.
                            if (dataContex.ClockProfile.lLocationLockout)
                            {
                                cMessage1 = AppResources.Error;
                                cMessage2 = AppResources.GPSTrackingErrorMessage_LocationOutArea;
                            }
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                Tool.PostError(ex);
                if (dataContex?.ClockProfile?.lLocationLockout == true)
                {
                    cMessage1 = AppResources.Error;
                    cMessage2 = AppResources.GPSTrackingErrorMessage_LocationLockout;
                }
            }
            ReturnList.Add(cMessage1);
            ReturnList.Add(cMessage2);
            ReturnList.Add(NearGroupNumber);
            ReturnList.Add(NearGroupValue);
            return ReturnList;
        }

        public static void StartAppCenter()
        {
            App.AppCenterKeyNT55M = App.Context?.ClockProfile?.AppCenterKeyNT55M;
            // The stored key is Base64-decoded and passed through OnKeystoreDecryptionEvent to get
            // the secret that starts Analytics and Crashes. A null or non-Base64 key throws to the
            // caller.
            AppCenter.Start(App.Context?.OnKeystoreDecryptionEvent(Convert.FromBase64String(App.Context?.ClockProfile?.AppCenterKeyNT55M), EventArgs.Empty),
                        typeof(Analytics), typeof(Crashes));
        }

    }
}
