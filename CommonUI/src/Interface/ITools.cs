namespace CommonUI.Interface
{
    using System;
    using System.Collections.ObjectModel;
    using System.Threading.Tasks;

    using FenteRio.Data.Models.GroupModel;

    using Xamarin.Forms;

    public interface ITools
    {
        void ChangeActionBarTitle(bool MainMenu);

        /// <summary>
        /// Checks if deviece is using HighAccuracy location mode
        /// </summary>
        /// <returns>Returns true also if can't find proper mode.</returns>
        bool GetLocationMode();

        string GetAutoTimeMode();

        Tuple<string, string> GetLocalTimeZone();

        /// <summary>
        /// Gets Gif view path.
        /// </summary>
        /// <returns>Returns string[] - Formate - FileName,Width,Height.</returns>
        string[] GetGifView(int Page);

        void SetOrientation(int Type);

        string[] GetCellTowerData();

        void HideActionBarBack();

        void SetGeofence(ObservableCollection<GroupValue> GroupList, double radius);

        void BeaconNearByStatus();

        void ChangeBeaconRegions(bool IsEmpty);

        void RefreshBeaconNearByStatus(bool IsStop);

        void SetBeaconScan(bool IsAutoPunchEnable, bool IsBeaconEmpTracking, bool IsGPSEmpTracking);

        void ResetBeaconScan();

        void StartRangingBeacons();

        /// <summary>
        /// oSet auto punch information - is auto punched,time punched and error message.
        /// </summary>
        /// <param name="Field">Field to Update.</param>
        /// <param name="value">Value to Update.</param>
        void SetAutoPostPunchInformation(string Field, string value);

        int GetOfflinePunchCounter();

        Task<int> PostOfflinePunches();

        void UpdateBeaconsSetting(bool IsBeaconShuffled, string SN, string UUID, string MajorID, bool IsAutoPunchBeacon, string TransmissionPower, bool IsTransmissionPowerDifferent);

        /// <summary>
        /// Checks for beacons Bluetooth hardware - is device suppored - is turned on - is permission granted.
        /// </summary>
        /// <param name="IsSetDefault">Is variable should be set to default.</param>
        /// <returns>Error code - 0 - Success, 1-  Bluetooth isn't supported, 2 - device is powered off, 3 - Unauthorized(iOS13 or later), 4 - location is disable.</returns>
        int AccessBeaconsStatus(bool IsSetDefault);

        bool CheckMockedLocation();

        void RegionStateExit();

        string GetBeaconResult(int Type);

        string GetCacheInformation(string Field);

        /// <summary>
        /// Clear the SSO cookie.
        /// </summary>
        /// <remarks>
        /// <para>This method signature is required to be async so that it is interoperable with
        /// the Android Webkit.Cookie.RemoveSessionCookieAsync + RemoveSessionCookieAsync.
        /// </para>
        /// </remarks>
        Task ClearSSOCookie();
    }
}
