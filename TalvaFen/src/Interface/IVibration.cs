namespace TalvaFen.Interface
{
    /// <summary>
    /// Vibration Interface 
    /// </summary>
    public interface IVibration
    {
        /// <summary>
        /// Vibrate duration in milliseconds
        /// <para>Vibrates the device.</para>
        /// </summary>
        /// <param name="IDurationInMilliSecond"></param>
        void Vibrate(int IDurationInMilliSecond);
    }
}
