// Stand-in for the customer's back office: the JSON shapes of its wire format (envelopes, errors, field reads).
using System;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace BackOffice
{
    /// <summary>
    /// Reads and builds the JSON the app exchanges with its back office: every answer is an
    /// envelope {"Result", "Error"}, every error carries Message, ErrorType, ErrorSubtype and
    /// ShowMessage, names are PascalCase and enums travel as their member names.
    /// </summary>
    public static class Wire
    {
        /// <summary>
        /// Languages are keyed like "en-US"; an object whose keys are all languages is a
        /// translated value.
        /// </summary>
        private static bool IsLanguageMap(JsonObject o)
            => o.Count > 0 && o.All(p => p.Key.Length == 5 && p.Key[2] == '-' && p.Value is JsonValue);

        /// <summary>
        /// Reads a property by name, ignoring case, since the app's serializer settings decide the
        /// casing.
        /// </summary>
        public static JsonNode Get(JsonNode node, string name)
        {
            if (node is not JsonObject o)
                return null;
            if (o.TryGetPropertyValue(name, out var value))
                return value;
            return o.FirstOrDefault(p => string.Equals(p.Key, name, StringComparison.OrdinalIgnoreCase)).Value;
        }

        /// <summary>
        /// Reads a property as text; numbers and booleans give their invariant text, null or
        /// missing gives null.
        /// </summary>
        public static string Str(JsonNode node, string name)
        {
            var value = Get(node, name) as JsonValue;
            if (value == null)
                return null;
            return value.TryGetValue<string>(out var s) ? s : value.ToJsonString();
        }

        /// <summary>
        /// Reads a property as a number; text holding a number is accepted, anything else gives
        /// 0.
        /// </summary>
        public static decimal Num(JsonNode node, string name)
        {
            var value = Get(node, name) as JsonValue;
            if (value == null)
                return 0;
            if (value.TryGetValue<decimal>(out var d))
                return d;
            return decimal.TryParse(Str(node, name), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
        }

        /// <summary>
        /// Reads a property as a boolean; only true or "true" count as true.
        /// </summary>
        public static bool Bool(JsonNode node, string name)
            => string.Equals(Str(node, name), "true", StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Reads a property as a date; a missing or unreadable date gives null.
        /// </summary>
        public static DateTimeOffset? Date(JsonNode node, string name)
            => DateTimeOffset.TryParse(Str(node, name), CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out var d) ? d : null;

        /// <summary>
        /// Reads a property as an array; a missing one gives an empty array that is not attached
        /// to the object.
        /// </summary>
        public static JsonArray Arr(JsonNode node, string name)
            => Get(node, name) as JsonArray ?? new JsonArray();

        /// <summary>
        /// Writes a date the way the back office sends dates: ISO 8601 with its offset.
        /// </summary>
        public static string Iso(DateTimeOffset date)
            => date.ToString("o", CultureInfo.InvariantCulture);

        /// <summary>
        /// A copy of a stored node as it goes to the app: translated values are resolved to the
        /// language (the first one stored when the language has none), and the back office's own
        /// fields, whose names start with '_', are left out.
        /// </summary>
        public static JsonNode Localize(JsonNode node, string language)
        {
            if (node is JsonArray array)
                return new JsonArray(array.Select(x => Localize(x, language)).ToArray());
            if (node is not JsonObject o)
                return node?.DeepClone();
            if (IsLanguageMap(o))
                return (Get(o, language) ?? o.First().Value).DeepClone();
            var result = new JsonObject();
            foreach (var property in o.Where(p => !p.Key.StartsWith('_')))
                result[property.Key] = Localize(property.Value, language);
            return result;
        }

        /// <summary>
        /// An error as the app reads it (IGmError); ShowMessage is set so that the app shows it.
        /// </summary>
        public static JsonObject Error(string errorType, string errorSubtype, string message)
            => new JsonObject
            {
                ["Message"] = message,
                ["StackTrace"] = null,
                ["ErrorType"] = errorType,
                ["ErrorSubtype"] = errorSubtype,
                ["ShowMessage"] = true
            };

        /// <summary>
        /// A response envelope: the result, or the error that failed the call.
        /// </summary>
        public static JsonObject Envelope(JsonNode result, JsonObject error = null)
            => new JsonObject { ["Result"] = result, ["Error"] = error };
    }
}
