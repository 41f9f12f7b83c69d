// Stand-in for Android.Views.MenuInflater: fills a menu from a menu XML resource.
using System.Xml.Linq;
using Android.Content;
using Android.Host;

namespace Android.Views
{
    /// <summary>
    /// Turns menu resources into menu items.
    /// </summary>
    public class MenuInflater : Java.Lang.Object
    {
        /// <summary>
        /// A menu inflater of the context.
        /// </summary>
        public MenuInflater(Context context)
        {
            Context = context;
        }

        /// <summary>
        /// Context of the menus.
        /// </summary>
        public Context Context { get; }

        /// <summary>
        /// Adds the items of the menu resource (with their id, title, order, visibility, action mode) to the menu.
        /// </summary>
        public virtual void Inflate(int menuRes, IMenu menu)
        {
            if (!ResourceTable.TryGetName(menuRes, out string kind, out string name) || kind != "menu")
                throw new Android.Content.Res.Resources.NotFoundException(menuRes);
            string file = ResourceTable.FindFile("menu", name) ?? throw new Android.Content.Res.Resources.NotFoundException(menuRes);
            AddItems(XDocument.Load(file).Root, menu, 0);
        }

        private static void AddItems(XElement parent, IMenu menu, int groupId)
        {
            foreach (XElement element in parent.Elements())
            {
                if (element.Name.LocalName == "group")
                {
                    string group = XmlAttributeSet.Android(element, "id");
                    AddItems(element, menu, group == null ? 0 : ResourceTable.ResolveId(group));
                    continue;
                }
                if (element.Name.LocalName != "item")
                    continue;
                string id = XmlAttributeSet.Android(element, "id");
                string order = XmlAttributeSet.Android(element, "orderInCategory");
                string title = ResourceTable.Resolve(XmlAttributeSet.Android(element, "title")) ?? string.Empty;
                IMenuItem item = menu.Add(groupId, id == null ? 0 : ResourceTable.ResolveId(id), order == null ? 0 : int.Parse(order), new Java.Lang.String(title));
                item.SetVisible(XmlAttributeSet.Android(element, "visible") != "false");
                item.SetEnabled(XmlAttributeSet.Android(element, "enabled") != "false");
                string show = element.Attribute(XName.Get("showAsAction", XmlAttributeSet.AppNamespace))?.Value ?? XmlAttributeSet.Android(element, "showAsAction");
                if (show != null)
                    item.SetShowAsAction(show.Contains("always") ? ShowAsAction.Always : show.Contains("ifRoom") ? ShowAsAction.IfRoom : ShowAsAction.Never);
            }
        }
    }
}
