/*
 * Contract for platform sounds played after passcode checks, one for success and one for failure.
 */
namespace TalvaFen.Interface
{
    public interface IPlayAudio
    {
        /// <summary>
        /// Audio played on passcode verification success
        /// </summary>
        void SuccessSound();

        /// <summary>
        /// Audio played on invalid passcode
        /// </summary>
        void FailSound();
    }
}
