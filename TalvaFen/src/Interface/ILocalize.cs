using System.Globalization;

namespace TalvaFen.Interface
{
    /// <summary>
    /// Interface functions - ILocalize
    /// </summary>
    public interface ILocalize
    {
        /// <summary>
        /// Gets the device culture information
        /// </summary>
        /// <returns>CultureInfo</returns>
        CultureInfo GetCurrentCultureInfo();

        /// <summary>
        /// Gets the device current locale
        /// </summary>
        /// <returns>String</returns>
        string GetCurrent();

        /// <summary>
        /// Loaded Local Dictionary
        /// </summary>
        void SetLocale();
    }
}
