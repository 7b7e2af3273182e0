namespace TalvaFen.Interface
{
    /// <summary>
    /// Interface functions - IDeviceInfo
    /// <para>Interface that contains operations for getting device info.</para>
    /// </summary>
    public interface IDeviceInfo
    {
        /// <summary>
        /// Interface function - IDeviceInfo - SerialNumber.
        /// <para>Function that returns the device serial number.</para>
        /// </summary>
        /// <returns></returns>
        string SerialNumber();

        /// <summary>
        /// Interface function - IDeviceInfo - Model.
        /// <para>Function that returns the device model.</para>
        /// </summary>
        /// <returns></returns>
        string Model();

        /// <summary>
        /// Interface function - IDeviceInfo - Manufacturer.
        /// <para>Function that returns the device manufacturer.</para>
        /// </summary>
        /// <returns></returns>
        string Manufacturer();
    }
}
