using System;
using System.Threading.Tasks;

namespace TalvaFen.Interface
{
    /// <summary>
    /// Interface functions - ISaveAndLoad
    /// </summary>
    public interface ISaveAndLoad
    {
        /// <summary>
        /// Saves a text to a local file
        /// </summary>
        /// <param name="filename">String</param>
        /// <param name="text">String</param>
        Task SaveTextAsync(string filename, string text);

        /// <summary>
        /// Loads a text from a local file
        /// </summary>
        /// <param name="filename">String</param>
        /// <returns>String</returns>
        Task<string> LoadTextAsync(string filename);

        /// <summary>
        /// Checks if a file exists
        /// </summary>
        /// <param name="filename"></param>
        /// <returns>Boolean</returns>
        bool FileExists(string filename);
    }
}
