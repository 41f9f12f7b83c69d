using System;

namespace CyveRo.Mobile.Core.Constants
{
    /// <summary>
    /// Identifiers in the text form the back office uses for ids.
    /// </summary>
    public static class Guids
    {
        /// <summary>
        /// The all-zero identifier, the id of "none" entries in pick lists.
        /// </summary>
        public static readonly string Empty = Guid.Empty.ToString();
    }
}
