using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;

namespace CyveRo.Mobile.Core.Interfaces
{
    /// <summary>
    /// Embedded content reader
    /// </summary>
    public interface IEmbeddedContentReader
    {
        /// <summary>
        /// Get embedded file stream from assembly
        /// </summary>
        /// <param name="assembly">The source assembly</param>
        /// <param name="resourceFileName">The resource file name</param>
        /// <returns></returns>
        Stream GetEmbeddedResourceStream(Assembly assembly, string resourceFileName);

        /// <summary>
        /// List all embedded file name that match the search name for specified assembly
        /// </summary>
        /// <param name="assembly">The source assembly</param>
        /// <param name="matchName">Search name</param>
        /// <returns></returns>
        List<string> GetFilesFromAssembly(Assembly assembly, Regex matchName);
    }
}
