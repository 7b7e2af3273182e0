/*
 * Contract for a platform service that exits the app after a delay given in seconds.
 */
namespace TalvaFen.Interface
{
    public interface IClockApp
    {
        /// <summary>
        /// Interface for closing the application after inactivity timeout
        /// </summary>
        /// <param name="iDelayInSeconds">Timeout before closing the app</param>
        void Exit(int iDelayInSeconds);
    }
}
