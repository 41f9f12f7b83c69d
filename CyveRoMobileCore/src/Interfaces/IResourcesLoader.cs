/*
 * Contract for reading an embedded resource by file name, either as raw bytes or as a string.
 */
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.Interfaces
{
    public interface IResourcesLoader
    {
        Task<byte[]> GetEmbeddedResourceBytesAsync(string resourceFileName);
        Task<string> GetEmbeddedResourceStringAsync(string resourceFileName);
    }
}
