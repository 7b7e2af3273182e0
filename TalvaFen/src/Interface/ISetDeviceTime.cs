/*
 * Contract for setting the device clock from separate hour, minute and second values, and for
 * setting its time zone.
 */
using System;

namespace TalvaFen.Interface
{
    /// <summary>
    /// Interface for setting the device time
    /// </summary>
    public interface ISetDeviceTime
    {
        /// <summary>
        /// Sets the device time
        /// </summary>
        /// <param name="iHour">Int</param>
        /// <param name="iMinute">Int</param>
        /// <param name="iSecond">Int</param>
        void SetTime(int iHour, int iMinute, int iSecond);
        /// <summary>
        /// The zone is passed as plain text.
        /// </summary>
        void SetTimeZone(string TimeZone);
    }
}
