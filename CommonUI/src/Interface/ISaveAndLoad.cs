/*
 * Contract for platform text file storage: asynchronous save and load by file name, plus an
 * existence check.
 */
namespace CommonUI.Interface
{
	using System.Threading.Tasks;

	public interface ISaveAndLoad
	{
		Task SaveTextAsync(string filename, string text);

		Task<string> LoadTextAsync(string filename);

		bool FileExists(string filename);
	}
}
