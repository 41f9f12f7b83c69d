/*
 * Finds resources embedded in an assembly's manifest. It can open one stream, chosen because its
 * name ends with a given file name, or list the resource names that match a regular expression, in
 * sorted order.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using CyveRo.Mobile.Core.Interfaces;

namespace CyveRo.Mobile.Core.Sal
{
    public class EmbeddedContentReader : IEmbeddedContentReader
    {
        #region IEmbeddedContentReader implementation

        /// <summary>
        /// Throws ArgumentNullException for a null assembly or a null or empty name. The suffix
        /// match is ordinal and so case-sensitive. When several names match, the first in manifest
        /// order is opened.
        /// </summary>
        public Stream GetEmbeddedResourceStream(Assembly assembly, string resourceFileName)
        {
            if (assembly == null)
            {
                throw new System.ArgumentNullException("assembly");
            }

            if (string.IsNullOrEmpty(resourceFileName))
            {
                throw new System.ArgumentNullException("resourceFileName");
            }

            var resourceNames = assembly.GetManifestResourceNames();
            // Any name ending with the given file name is accepted, as the error message
            // below states.
            var fileCollection = resourceNames
                .Where(x => x.EndsWith(resourceFileName, System.StringComparison.Ordinal));

            // When no resource name matches, a plain Exception is thrown instead of returning
            // null.
            if (!fileCollection.Any())
            {
                throw new System.Exception(string.Format("Resource ending with {0} not found.", resourceFileName));
            }

            return assembly.GetManifestResourceStream(fileCollection.First());
        }

        /// <summary>
        /// The names are sorted with the default string comparer, so the order does not depend on
        /// manifest order.
        /// </summary>
        public List<string> GetFilesFromAssembly(Assembly assembly, Regex matchName)
        {
            var resourceNames = assembly.GetManifestResourceNames();
            var retFileCollection = resourceNames
                .Where(x => matchName.IsMatch(x))
                .OrderBy(x => x)
                .ToList();
            return retFileCollection;
        }
        
        #endregion IEmbeddedContentReader implementation


    }
}
