namespace CommonUI.Interface
{
    public interface IPhoneSecurity
    {
        /// <summary>
        /// Determines if phone has been Hacked.
        /// </summary>
        /// <returns>Returns true if IOS device has been hacked</returns>
        bool IsPhoneHacked();

    }
}
