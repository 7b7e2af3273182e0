namespace CommonUI.Interface
{
    /// <summary>
    /// IFileAccess interface.
    /// </summary>
    public interface IFileAccess
    {
        /// <summary>
        /// Gets file path.
        /// </summary>
        /// <param name="fileName">File name.</param>
        /// <returns>Returns file path.</returns>
        string GetFilePath(string fileName);

        /// <summary>
        /// Checks file exists or not.
        /// </summary>
        /// <param name="Filename">File path.</param>
        /// <returns>Returns file exists or not.</returns>
        bool FileExist(string Filename);
    }
}
