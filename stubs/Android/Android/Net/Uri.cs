// Stand-in for Android.Net.Uri: an immutable URI split into its encoded parts (RFC 3986).
using System.Text.RegularExpressions;
using Android.OS;

namespace Android.Net
{
    /// <summary>
    /// A URI reference.
    /// </summary>
    public abstract class Uri : Java.Lang.Object, IParcelable
    {
        private static readonly Regex Parts = new Regex(@"^(([^:/?#]+):)?(//([^/?#]*))?([^?#]*)(\?([^#]*))?(#(.*))?$");

        /// <summary>
        /// Scheme, e.g. "https", or null.
        /// </summary>
        public abstract string Scheme { get; }

        /// <summary>
        /// Encoded authority (host and port), or null.
        /// </summary>
        public abstract string EncodedAuthority { get; }

        /// <summary>
        /// Encoded path.
        /// </summary>
        public abstract string EncodedPath { get; }

        /// <summary>
        /// Encoded query (without '?'), or null.
        /// </summary>
        public abstract string EncodedQuery { get; }

        /// <summary>
        /// Decoded authority, or null.
        /// </summary>
        public string Authority
        {
            get
            {
                return EncodedAuthority == null ? null : System.Uri.UnescapeDataString(EncodedAuthority);
            }
        }

        /// <summary>
        /// Decoded query, or null.
        /// </summary>
        public string Query
        {
            get
            {
                return EncodedQuery == null ? null : System.Uri.UnescapeDataString(EncodedQuery);
            }
        }

        /// <summary>
        /// Parses the text as a URI.
        /// </summary>
        public static Uri Parse(string uriString)
        {
            return uriString == null ? null : new StringUri(uriString);
        }

        /// <summary>
        /// A file URI of the file.
        /// </summary>
        public static Uri FromFile(Java.IO.File file)
        {
            return new StringUri(new System.Uri(file.AbsolutePath).AbsoluteUri);
        }

        private sealed class StringUri : Uri
        {
            private readonly string text;
            private readonly Match match;

            public StringUri(string text)
            {
                this.text = text;
                match = Parts.Match(text);
            }

            public override string Scheme
            {
                get
                {
                    return Part(2);
                }
            }

            public override string EncodedAuthority
            {
                get
                {
                    return Part(4);
                }
            }

            public override string EncodedPath
            {
                get
                {
                    return match.Groups[5].Value;
                }
            }

            public override string EncodedQuery
            {
                get
                {
                    return Part(7);
                }
            }

            public override string ToString()
            {
                return text;
            }

            private string Part(int group)
            {
                return match.Groups[group].Success ? match.Groups[group].Value : null;
            }
        }
    }
}
