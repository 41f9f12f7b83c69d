// Stand-in for Android.Content.Res.Resources: the app's resources, read through the resource table (the app's
// generated Resource class and its Resources/ folder).
using System;
using System.Globalization;
using System.Xml.Linq;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Host;
using Android.Util;

namespace Android.Content.Res
{
    /// <summary>
    /// Looks up the app's resources by id.
    /// </summary>
    public class Resources : Java.Lang.Object
    {
        /// <summary>
        /// Size and density of the screen.
        /// </summary>
        public virtual DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();

        /// <summary>
        /// A string resource.
        /// </summary>
        public virtual string GetString(int id)
        {
            return ResourceTable.GetValue(id, "string") ?? throw new NotFoundException(id);
        }

        /// <summary>
        /// A colour resource.
        /// </summary>
        public virtual Color GetColor(int id)
        {
            string text = ResourceTable.GetValue(id, "color") ?? throw new NotFoundException(id);
            return new Color(ParseColor(text));
        }

        /// <summary>
        /// A drawable resource: a shape gives a GradientDrawable, a colour a ColorDrawable.
        /// </summary>
        public virtual Drawable GetDrawable(int id)
        {
            if (!ResourceTable.TryGetName(id, out string kind, out string name) || kind != "drawable")
                throw new NotFoundException(id);
            string file = ResourceTable.FindFile(kind, name) ?? throw new NotFoundException(id);
            XElement root = XDocument.Load(file).Root;
            Drawable drawable;
            switch (root.Name.LocalName)
            {
                case "shape":
                    drawable = new GradientDrawable();
                    break;
                case "color":
                    drawable = new ColorDrawable(new Color(ParseColor(ResourceTable.Resolve(XmlAttributeSet.Android(root, "color")))));
                    break;
                default:
                    throw new NotSupportedException("Drawable '" + name + "' is a <" + root.Name.LocalName + ">, which the stand-in does not draw.");
            }
            drawable.ResourceId = id;
            return drawable;
        }

        /// <summary>
        /// Id of the named resource ("name", "type/name" or "package:type/name"), or 0.
        /// </summary>
        public virtual int GetIdentifier(string name, string defType, string defPackage)
        {
            string kind = defType;
            int colon = name.IndexOf(':');
            if (colon >= 0)
                name = name.Substring(colon + 1);
            int slash = name.IndexOf('/');
            if (slash >= 0)
            {
                kind = name.Substring(0, slash);
                name = name.Substring(slash + 1);
            }
            return ResourceTable.GetId(kind, name);
        }

        /// <summary>
        /// Name of the resource with the id.
        /// </summary>
        public virtual string GetResourceEntryName(int id)
        {
            return ResourceTable.TryGetName(id, out string kind, out string name) ? name : throw new NotFoundException(id);
        }

        /// <summary>
        /// Parses "#RGB", "#ARGB", "#RRGGBB" or "#AARRGGBB" into an ARGB int.
        /// </summary>
        internal static int ParseColor(string text)
        {
            string hex = text.TrimStart('#');
            if (hex.Length == 3 || hex.Length == 4)
            {
                string doubled = string.Empty;
                foreach (char c in hex)
                    doubled += new string(c, 2);
                hex = doubled;
            }
            uint value = uint.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            if (hex.Length == 6)
                value |= 0xFF000000;
            return unchecked((int)value);
        }

        /// <summary>
        /// Thrown when no resource has the id.
        /// </summary>
        public class NotFoundException : Exception
        {
            /// <summary>
            /// Creates the error for the id.
            /// </summary>
            public NotFoundException(int id)
                : base("Resource ID #0x" + id.ToString("x", CultureInfo.InvariantCulture))
            {
            }
        }
    }
}
