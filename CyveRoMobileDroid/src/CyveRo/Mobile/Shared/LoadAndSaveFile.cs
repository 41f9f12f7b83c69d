/*
 * Wraps synchronous System.IO file calls in Task.Run so callers can await them off the calling
 * thread. The delete methods skip paths that do not exist. Loading, saving and listing let IO
 * exceptions reach the caller.
 */
using CyveRo.Mobile.Core.Interfaces;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Shared
{
    public class LoadAndSaveFile : ILoadAndSaveFile
    {
        public async Task DeleteFile(string filePath)
        {
            await Task.Run(() =>
            {
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
            });
        }

        public async Task DeleteFiles(List<string> listFilePath)
        {
            await Task.Run(() =>
            {
                // Paths are deleted in list order. A failing delete ends the loop, so later paths
                // are left in place.
                foreach (string filePath in listFilePath)
                {
                    if (File.Exists(filePath))
                    {
                        File.Delete(filePath);
                    }
                }
            });
        }

        public string[] ListDirectory(string path)
        {
            return Directory.GetFiles(path);
        }

        public async Task<byte[]> LoadFileAsync(string filePath)
        {
            return await Task.Run(() => File.ReadAllBytes(filePath));
        }

        /// <summary>
        /// WriteAllBytes creates the file or overwrites an existing one.
        /// </summary>
        public async Task SaveFileAsync(string filename, byte[] byteArray)
        {
            await Task.Run(() =>
                File.WriteAllBytes(filename, byteArray)
            );
        }
    }
}
