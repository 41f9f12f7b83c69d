// Stand-in for Xamarin.Essentials' FeatureNotSupportedException.
using System;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Thrown when the device lacks the feature that was asked for.
    /// </summary>
    public class FeatureNotSupportedException : NotSupportedException
    {
        /// <summary>
        /// Creates the exception with its message.
        /// </summary>
        public FeatureNotSupportedException(string message)
            : base(message)
        {
        }
    }
}
