using CyveRo.Mobile.Core.Interfaces;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Shared
{
    /// <summary>
    /// Reads the resources embedded in the core assembly, found by the end of their manifest name
    /// (the file name, without the folders that prefix it).
    /// </summary>
    public class ResourceLoader : IResourcesLoader
    {
        private readonly Assembly assembly = typeof(IResourcesLoader).Assembly;

        /// <summary>
        /// Returns the whole resource as bytes.
        /// </summary>
        public async Task<byte[]> GetEmbeddedResourceBytesAsync(string resourceFileName)
        {
            using (var stream = GetEmbeddedResourceStream(resourceFileName))
            using (var memoryStream = new MemoryStream())
            {
                await stream.CopyToAsync(memoryStream);
                return memoryStream.ToArray();
            }
        }

        /// <summary>
        /// Returns the whole resource as text.
        /// </summary>
        public async Task<string> GetEmbeddedResourceStringAsync(string resourceFileName)
        {
            using (var stream = GetEmbeddedResourceStream(resourceFileName))
            using (var reader = new StreamReader(stream))
            {
                return await reader.ReadToEndAsync();
            }
        }

        /// <summary>
        /// The name must match exactly one resource, ignoring case; none or several throw.
        /// </summary>
        private Stream GetEmbeddedResourceStream(string resourceFileName)
        {
            var resourcePaths = assembly.GetManifestResourceNames()
                .Where(x => x.EndsWith(resourceFileName, StringComparison.OrdinalIgnoreCase))
                .ToArray();

            if (resourcePaths.Length == 0)
            {
                throw new Exception(string.Format("Resource ending with {0} not found.", resourceFileName));
            }

            if (resourcePaths.Length > 1)
            {
                throw new Exception(string.Format("Multiple resources ending with {0} found: {1}", resourceFileName, string.Join(", ", resourcePaths)));
            }

            return assembly.GetManifestResourceStream(resourcePaths[0]);
        }
    }
}
