// Stand-in for MvvmCross.ViewModels.IMvxBundle (MvvmCross core).
using System.Collections.Generic;

namespace MvvmCross.ViewModels
{
    /// <summary>
    /// Values handed along with a navigation.
    /// </summary>
    public interface IMvxBundle
    {
        /// <summary>The values by name.</summary>
        IDictionary<string, string> Data { get; }
    }
}
