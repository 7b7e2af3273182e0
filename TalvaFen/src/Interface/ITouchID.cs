using System;
using System.Threading.Tasks;

namespace TalvaFen.Interface
{
    /// <summary>
    /// Interface functions - ITouchID
    /// </summary>
    public interface ITouchID
    {
        /// <summary>
        /// Checks if the device supports touch ID. (As of now, only iOS)
        /// </summary>
        /// <returns>Boolean</returns>
        bool HasTouchDevice();

        /// <summary>
        /// Authenticate a user.
        /// </summary>
        /// <returns>Boolean</returns>
        Task<bool> AuthenticateUser();
    }
}
