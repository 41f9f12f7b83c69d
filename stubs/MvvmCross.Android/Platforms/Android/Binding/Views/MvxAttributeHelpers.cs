// Stand-in for MvvmCross.Platforms.Android.Binding.Views.MvxAttributeHelpers (MvvmCross Android binding): reads the
// MvvmCross attributes of a layout element (declared in Resources/values/attrs.xml of this stand-in).
using System.Globalization;
using Android.Content;
using Android.Host;
using Android.Util;

namespace MvvmCross.Platforms.Android.Binding.Views
{
    /// <summary>
    /// Values of MvxBind, MvxItemTemplate, MvxGroupItemTemplate, MvxDropDownItemTemplate and
    /// MvxTemplateSelector on a layout element; a template is a layout reference ("@layout/name").
    /// </summary>
    public static class MvxAttributeHelpers
    {
        /// <summary>The MvxBind text; null when absent.</summary>
        public static string ReadBindingText(IAttributeSet attrs)
        {
            return Read(attrs, "MvxBind");
        }

        /// <summary>The layout id of MvxItemTemplate; 0 when absent.</summary>
        public static int ReadListItemTemplateId(Context context, IAttributeSet attrs)
        {
            return ReadLayoutId(attrs, "MvxItemTemplate");
        }

        /// <summary>The layout id of MvxGroupItemTemplate; 0 when absent.</summary>
        public static int ReadGroupItemTemplateId(Context context, IAttributeSet attrs)
        {
            return ReadLayoutId(attrs, "MvxGroupItemTemplate");
        }

        /// <summary>The layout id of MvxDropDownItemTemplate; 0 when absent.</summary>
        public static int ReadDropDownListItemTemplateId(Context context, IAttributeSet attrs)
        {
            return ReadLayoutId(attrs, "MvxDropDownItemTemplate");
        }

        /// <summary>The class name of MvxTemplateSelector; null when absent.</summary>
        public static string ReadTemplateSelectorClassName(Context context, IAttributeSet attrs)
        {
            return Read(attrs, "MvxTemplateSelector");
        }

        private static int ReadLayoutId(IAttributeSet attrs, string name)
        {
            var value = Read(attrs, name);
            if (string.IsNullOrEmpty(value))
            {
                return 0;
            }
            return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var id) ? id : ResourceTable.ResolveId(value);
        }

        private static string Read(IAttributeSet attrs, string name)
        {
            for (var i = 0; attrs != null && i < attrs.AttributeCount; i++)
            {
                if (attrs.GetAttributeName(i) == name)
                {
                    return attrs.GetAttributeValue(i);
                }
            }
            return null;
        }
    }
}
