// Part of the stand-in device: the attributes of a layout (or menu) XML element, as Android's compiled XML parser
// gives them to views, plus helpers that read android: values.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Util;

namespace Android.Host
{
    /// <summary>
    /// Attributes of one XML element.
    /// </summary>
    public sealed class XmlAttributeSet : IAttributeSet
    {
        /// <summary>Namespace of the android: attributes.</summary>
        public const string AndroidNamespace = "http://schemas.android.com/apk/res/android";

        /// <summary>Namespace of the app's own attributes (local:, app:).</summary>
        public const string AppNamespace = "http://schemas.android.com/apk/res-auto";

        private readonly List<XAttribute> attributes;

        /// <summary>
        /// The attributes of the element (namespace declarations left out).
        /// </summary>
        public XmlAttributeSet(XElement element)
        {
            attributes = element.Attributes().Where(a => !a.IsNamespaceDeclaration).ToList();
        }

        /// <summary>
        /// Number of attributes.
        /// </summary>
        public int AttributeCount
        {
            get
            {
                return attributes.Count;
            }
        }

        /// <summary>
        /// Local name of the attribute at the index.
        /// </summary>
        public string GetAttributeName(int index)
        {
            return attributes[index].Name.LocalName;
        }

        /// <summary>
        /// Namespace URI of the attribute at the index.
        /// </summary>
        public string GetAttributeNamespace(int index)
        {
            return attributes[index].Name.NamespaceName;
        }

        /// <summary>
        /// Raw value of the attribute at the index.
        /// </summary>
        public string GetAttributeValue(int index)
        {
            return attributes[index].Value;
        }

        /// <summary>
        /// Raw value of the attribute, or null.
        /// </summary>
        public string GetAttributeValue(string namespaceUri, string name)
        {
            return attributes.FirstOrDefault(a => a.Name.LocalName == name && a.Name.NamespaceName == (namespaceUri ?? string.Empty))?.Value;
        }

        /// <summary>
        /// Raw value of an android: attribute of the set, or null.
        /// </summary>
        public static string AndroidValue(IAttributeSet attrs, string name)
        {
            return attrs?.GetAttributeValue(AndroidNamespace, name);
        }

        /// <summary>
        /// Raw value of an android: attribute of the element, or null.
        /// </summary>
        public static string Android(XElement element, string name)
        {
            return element.Attribute(XName.Get(name, AndroidNamespace))?.Value;
        }

        /// <summary>
        /// An android: boolean attribute, or the default.
        /// </summary>
        public static bool AndroidBool(IAttributeSet attrs, string name, bool defaultValue)
        {
            string value = AndroidValue(attrs, name);
            return value == null ? defaultValue : ResourceTable.Resolve(value) == "true";
        }

        /// <summary>
        /// Raw value of the attribute of that local name in any namespace (the app's first), or null.
        /// </summary>
        public static string ValueOf(IAttributeSet attrs, string name)
        {
            string value = attrs.GetAttributeValue(AppNamespace, name);
            for (int i = 0; value == null && i < attrs.AttributeCount; i++)
            {
                if (attrs.GetAttributeName(i) == name)
                    value = attrs.GetAttributeValue(i);
            }
            return value;
        }

        /// <summary>
        /// A layout size: match_parent, wrap_content or a dimension ("240dp"); the default when absent.
        /// </summary>
        public static int Size(Context context, string text, int defaultValue = -2)
        {
            if (text == null)
                return defaultValue;
            text = ResourceTable.Resolve(text);
            if (text == "match_parent" || text == "fill_parent")
                return -1;
            if (text == "wrap_content")
                return -2;
            string number = new string(text.TakeWhile(c => char.IsDigit(c) || c == '.' || c == '-').ToArray());
            string unit = text.Substring(number.Length);
            float value = float.Parse(number, CultureInfo.InvariantCulture);
            ComplexUnitType type = unit == "dp" || unit == "dip" ? ComplexUnitType.Dip : unit == "sp" ? ComplexUnitType.Sp : unit == "pt" ? ComplexUnitType.Pt : ComplexUnitType.Px;
            return (int)(TypedValue.ApplyDimension(type, value, context.Resources.DisplayMetrics) + 0.5f);
        }
    }
}
