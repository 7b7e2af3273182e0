namespace CommonUI.Interface
{
    using FenteRio.Data.Enumerations;

    /// <summary>
    /// IAppType defines behvaiors in the app based on which it's hosted (PribeDex or DorneNiaPunch)
    /// </summary>
    public interface IAppType
    {
        AppType GetAppType();

        /// <summary>
        /// Returns the name of folder that is used on multiple platforms to store user credentials and the most recent AppServerURL.
        /// </summary>
        /// <remarks>
        /// <para>The folder name is based on the AppType</para>
        /// </remarks>
        string GetApplicationFolder();
    }
}
