// Stand-in for Android.Views.Animations.AnimationUtils: loads animation resources.
using System;
using System.Globalization;
using System.Xml.Linq;
using Android.Content;
using Android.Host;

namespace Android.Views.Animations
{
    /// <summary>
    /// Loads animations.
    /// </summary>
    public class AnimationUtils : Java.Lang.Object
    {
        /// <summary>
        /// The animation of the resource (an alpha animation file).
        /// </summary>
        public static Animation LoadAnimation(Context context, int id)
        {
            if (!ResourceTable.TryGetName(id, out string kind, out string name) || kind != "anim")
                throw new Android.Content.Res.Resources.NotFoundException(id);
            string file = ResourceTable.FindFile("anim", name) ?? throw new Android.Content.Res.Resources.NotFoundException(id);
            XElement root = XDocument.Load(file).Root;
            // Other roots throw here; Android also loads <set>, <scale>, <translate> and <rotate>.
            if (root.Name.LocalName != "alpha")
                throw new NotSupportedException("Animation '" + name + "' is a <" + root.Name.LocalName + ">, which the stand-in does not load.");
            // Unlike Android, interpolator, startOffset and repeatCount are ignored.
            return new AlphaAnimation(Number(root, "fromAlpha", 1f), Number(root, "toAlpha", 1f))
            {
                Duration = (long)Number(root, "duration", 0f)
            };
        }

        private static float Number(XElement element, string name, float defaultValue)
        {
            string value = ResourceTable.Resolve(XmlAttributeSet.Android(element, name));
            return value == null ? defaultValue : float.Parse(value, CultureInfo.InvariantCulture);
        }
    }
}
