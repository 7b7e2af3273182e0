using System.Globalization;
using Xamarin.Forms;

namespace CommonUI.Interface
{
    /// <summary>
    /// Localize interface.
    /// </summary>
    public interface ILocalize
    {
        /// <summary>
        /// Gets the current culture info.
        /// </summary>
        /// <returns>Returns culture info.</returns>
        CultureInfo GetCurrentCultureInfo();

        /// <summary>
        /// Sets the current culture info.
        /// </summary>
        void SetCurrentCultureInfo();

        string GetCurrent();

        void SetLocale();
    }
}
