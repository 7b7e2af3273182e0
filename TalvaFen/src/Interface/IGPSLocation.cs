using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace TalvaFen.Interface
{
    /// <summary>
    /// Interface functions - IGPSLocation
    /// </summary>
    public interface IGPSLocation
    {
        /// <summary>
        /// Gets the current position of the device
        /// </summary>
        /// <returns>Position</returns>
        Position  GetCurrentPosition();

        /// <summary>
        /// Starts the position tracking service
        /// </summary>
        void InitLocationService();

        /// <summary>
        /// Stops the position tracking service
        /// </summary>
        void StopLocationService();
    }
}
