// Stand-in for Android.Content.PM.PackageInfoFlags.
using System;

namespace Android.Content.PM
{
    /// <summary>
    /// What a package query returns.
    /// </summary>
    [Flags]
    public enum PackageInfoFlags
    {
        /// <summary>The activities.</summary>
        Activities = 1,

        /// <summary>Only the default handlers.</summary>
        MatchDefaultOnly = 65536
    }
}
