using System.Collections.Generic;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.Interfaces
{
	/// <summary>
	/// Interface for the load and save of a file
	/// </summary>
	public interface ILoadAndSaveFile
	{
		/// <summary>
		/// Deletes the file at the given path.
		/// </summary>
		Task DeleteFile(string filePath);

		/// <summary>
		/// Deletes each file in the list.
		/// </summary>
		Task DeleteFiles(List<string> listFilePath);

		/// <summary>
		/// Returns the entries of the given directory.
		/// </summary>
		string[] ListDirectory(string path);

		/// <summary>
		/// Reads the whole file into memory.
		/// </summary>
		Task<byte[]> LoadFileAsync(string filePath);

		/// <summary>
		/// Writes the bytes to the given file name.
		/// </summary>
		Task SaveFileAsync(string filename, byte[] byteArray);
	}
}
