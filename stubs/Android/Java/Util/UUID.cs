// Stand-in for Java.Util.UUID; the app aliases the Java.Util namespace, which needs a type to exist.
using System;

namespace Java.Util
{
    /// <summary>
    /// A universally unique identifier.
    /// </summary>
    public sealed class UUID : Java.Lang.Object
    {
        private readonly Guid value;

        private UUID(Guid value)
        {
            this.value = value;
        }

        /// <summary>
        /// A new random identifier.
        /// </summary>
        public static UUID RandomUUID()
        {
            return new UUID(Guid.NewGuid());
        }

        /// <summary>
        /// The identifier's text.
        /// </summary>
        public override string ToString()
        {
            return value.ToString();
        }
    }
}
