// Stand-in for Android.Text.SpanTypes: how a span grows when text is inserted at its ends.
using System;

namespace Android.Text
{
    /// <summary>
    /// Flags of a span.
    /// </summary>
    [Flags]
    public enum SpanTypes
    {
        /// <summary>Grows at the end only.</summary>
        InclusiveExclusive = 17,

        /// <summary>Grows at both ends.</summary>
        InclusiveInclusive = 18,

        /// <summary>Never grows.</summary>
        ExclusiveExclusive = 33,

        /// <summary>Grows at the start only.</summary>
        ExclusiveInclusive = 34
    }
}
