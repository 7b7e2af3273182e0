namespace TalvaFen.Interface
{
    /// <summary>
    /// Interface functions - IAppUpdate
    /// <para>Interface that contains operations for update functionality of the application.</para>
    /// </summary>
    public interface IAppUpdate
    {
        /// <summary>
        /// Interface function - IAppUpdate - Update
        /// <para>Function that updates the application.</para>
        /// </summary>
        void Update();

        /// <summary>
        /// Interface function - IAppUpdate - RemoveUpdateFile.
        /// <para>Function that removes the application update file.</para>
        /// </summary>
        void RemoveUpdateFile();
    }
}
