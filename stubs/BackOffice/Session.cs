// Stand-in for the customer's back office: a signed-in device or user, known by its token.
using System.Text.Json.Nodes;

namespace BackOffice
{
    /// <summary>
    /// What a token stands for: the connector flavour it was given on, and the user once signed
    /// in (an MM device gets a token before any user signs in).
    /// </summary>
    public sealed class Session
    {
        /// <summary>
        /// The bearer token the app sends back on every call.
        /// </summary>
        public string Token { get; set; }

        /// <summary>
        /// The connector flavour: "mx", "om" or "mm".
        /// </summary>
        public string Flavour { get; set; }

        /// <summary>
        /// The signed-in user, or null for a device that has not signed a user in yet.
        /// </summary>
        public JsonObject User { get; set; }

        /// <summary>
        /// The company the user signed in to (OM).
        /// </summary>
        public string Society { get; set; }
    }
}
