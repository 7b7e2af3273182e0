namespace TalvaFen.Interface
{
    /// <summary>
    /// Login Manager Interface
    /// </summary>
    public interface ILoginManager
    {
        /// <summary>
        /// Interface function - ILoginManager - ShowMainPage.
        /// <para>Function that shows the Main Page.</para>
        /// </summary>
        void ShowMainPage();

        /// <summary>
        /// Interface function - ILoginManager - ShowRegisterPage.
        /// <para>Function that displays the Register Page.</para>
        /// </summary>
        void ShowRegisterPage();

        /// <summary>
        /// Interface function - ILoginManager - ShowLoginPage.
        /// <para>Function that displays the Login Page.</para>
        /// </summary>
        /// <param name="pShowPasswordChangedMessage">Boolean type function for displaying page.</param>
        void ShowLoginPage(bool pShowPasswordChangedMessage = false);

        /// <summary>
        /// Interface function - ILoginManager - ShowPasscodePage.
        /// <para>Function that shows the Passcode Page.</para>
        /// </summary>
        void ShowPasscodePage();

        /// <summary>
        /// Interface function - ILoginManager - Logout.
        /// <para>Function that logs out of the Login Manager page.</para>
        /// </summary>
        void Logout();
    }
}
