// Stand-in for MvvmCross' binding text parser (MvvmCross.Binding.Parse, the "Swiss" syntax, with the "Tibet"
// converter-call shorthand): reads the MvxBind attribute of layouts and the text of AddBindings.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using MvvmCross.Binding.Bindings;
using MvvmCross.Converters;

namespace MvvmCross.Binding.Parse
{
    /// <summary>
    /// Parses "Target Source.Path, Converter=Name, ConverterParameter=Value, FallbackValue=Value, Mode=TwoWay"
    /// bindings separated by ';'. The source may also be written "Converter(Source.Path[, parameter])". Values
    /// are quoted texts ('..' or ".."), numbers, true, false, null or plain words (texts).
    /// </summary>
    public static class MvxBindingParser
    {
        private static readonly Regex ConverterCall = new Regex(@"^([A-Za-z_][A-Za-z0-9_]*)\s*\((.*)\)$", RegexOptions.Singleline);

        /// <summary>The bindings of the text; converters are looked up in the registry (unknown ones are logged and left out).</summary>
        public static IList<MvxBindingDescription> Parse(string text, MvxValueConverterRegistry converters)
        {
            var descriptions = new List<MvxBindingDescription>();
            foreach (var part in SplitTopLevel(text ?? string.Empty, ';'))
            {
                var segments = SplitTopLevel(part, ',');
                if (segments.Count == 0 || segments[0].Trim().Length == 0)
                {
                    continue;
                }
                var head = segments[0].Trim();
                var space = IndexOfWhiteSpace(head);
                var description = new MvxBindingDescription
                {
                    TargetName = space < 0 ? head : head.Substring(0, space),
                    SourcePath = space < 0 ? string.Empty : head.Substring(space + 1).Trim(),
                };
                // Only one converter call wrapping the whole source is recognized here, and its
                // first argument is kept as plain path text: "Not(IsHidden)" gives converter Not
                // and path IsHidden, but "ToUpper(Trim(Name))" leaves "Trim(Name)" as the path,
                // and "FirstName + ' ' + LastName" stays one path. MvvmCross' Tibet parser instead
                // reads nested converter calls and operator expressions into combined source
                // steps.
                var call = ConverterCall.Match(description.SourcePath);
                if (call.Success)
                {
                    var arguments = SplitTopLevel(call.Groups[2].Value, ',');
                    description.Converter = FindConverter(converters, call.Groups[1].Value, text);
                    description.SourcePath = arguments.Count > 0 ? arguments[0].Trim() : string.Empty;
                    if (arguments.Count > 1)
                    {
                        description.ConverterParameter = ParseValue(arguments[1]);
                    }
                }
                for (var i = 1; i < segments.Count; i++)
                {
                    var equals = segments[i].IndexOf('=');
                    if (equals < 0)
                    {
                        throw new FormatException($"'{segments[i].Trim()}' is no Key=Value in binding '{text}'");
                    }
                    var key = segments[i].Substring(0, equals).Trim();
                    var value = segments[i].Substring(equals + 1);
                    switch (key.ToLowerInvariant())
                    {
                        case "converter":
                            description.Converter = FindConverter(converters, ParseValue(value)?.ToString(), text);
                            break;
                        case "converterparameter":
                            description.ConverterParameter = ParseValue(value);
                            break;
                        case "fallbackvalue":
                            description.FallbackValue = ParseValue(value);
                            break;
                        case "mode":
                            description.Mode = (MvxBindingMode)Enum.Parse(typeof(MvxBindingMode), value.Trim(), true);
                            break;
                        case "path":
                            description.SourcePath = ParseValue(value)?.ToString() ?? string.Empty;
                            break;
                        default:
                            throw new FormatException($"Unknown key '{key}' in binding '{text}'");
                    }
                }
                descriptions.Add(description);
            }
            return descriptions;
        }

        private static IMvxValueConverter FindConverter(MvxValueConverterRegistry converters, string name, string text)
        {
            var converter = converters?.Find(name);
            if (converter == null)
            {
                MvxBindingLog.Warning($"Converter '{name}' not found (binding '{text}')");
            }
            return converter;
        }

        private static object ParseValue(string text)
        {
            var value = text.Trim();
            if (value.Length >= 2 && (value[0] == '\'' || value[0] == '"') && value[value.Length - 1] == value[0])
            {
                return Regex.Unescape(value.Substring(1, value.Length - 2));
            }
            switch (value)
            {
                case "true":
                    return true;
                case "false":
                    return false;
                case "null":
                    return null;
            }
            if (long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var whole))
            {
                return whole;
            }
            if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var number))
            {
                return number;
            }
            return value;
        }

        private static int IndexOfWhiteSpace(string text)
        {
            for (var i = 0; i < text.Length; i++)
            {
                if (char.IsWhiteSpace(text[i]))
                {
                    return i;
                }
            }
            return -1;
        }

        private static List<string> SplitTopLevel(string text, char separator)
        {
            var parts = new List<string>();
            var current = new StringBuilder();
            var depth = 0;
            char quote = '\0';
            for (var i = 0; i < text.Length; i++)
            {
                var c = text[i];
                if (quote != '\0')
                {
                    if (c == '\\' && i + 1 < text.Length)
                    {
                        current.Append(c);
                        c = text[++i];
                    }
                    else if (c == quote)
                    {
                        quote = '\0';
                    }
                }
                else if (c == '\'' || c == '"')
                {
                    quote = c;
                }
                else if (c == '(' || c == '[')
                {
                    depth++;
                }
                else if (c == ')' || c == ']')
                {
                    depth--;
                }
                else if (c == separator && depth == 0)
                {
                    parts.Add(current.ToString());
                    current.Clear();
                    continue;
                }
                current.Append(c);
            }
            if (current.ToString().Trim().Length > 0)
            {
                parts.Add(current.ToString());
            }
            return parts;
        }
    }
}
