// Stand-in for Android.Views.LayoutInflater: builds view trees from the app's layout XML files (found through the
// resource table). Each element becomes the view class it names, built with its (Context, IAttributeSet)
// constructor; a Factory set on the inflater may build or wrap the views first (e.g. for data binding).
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Host;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace Android.Views
{
    /// <summary>
    /// Turns layout resources into views.
    /// </summary>
    public class LayoutInflater : Java.Lang.Object
    {
        private static readonly string[] Prefixes = { "Android.Widget.", "Android.Views.", "Android.Webkit." };
        private static readonly ConcurrentDictionary<string, Type> types = new ConcurrentDictionary<string, Type>();

        /// <summary>
        /// An inflater for the context.
        /// </summary>
        public LayoutInflater(Context context)
        {
            Context = context;
        }

        /// <summary>
        /// Builds views for element names; returns null to let the inflater build the view itself.
        /// </summary>
        public interface IFactory
        {
            /// <summary>
            /// The view for the element, or null.
            /// </summary>
            View OnCreateView(string name, Context context, IAttributeSet attrs);
        }

        /// <summary>
        /// Context the views are built in.
        /// </summary>
        public Context Context { get; }

        /// <summary>
        /// Hook asked first for each element's view, or null.
        /// </summary>
        public IFactory Factory { get; set; }

        /// <summary>
        /// The inflater of the context.
        /// </summary>
        public static LayoutInflater FromContext(Context context)
        {
            return context.GetSystemService(Context.LayoutInflaterService) as LayoutInflater ?? new LayoutInflater(context);
        }

        /// <summary>
        /// A copy of this inflater (with its factory) for another context.
        /// </summary>
        public virtual LayoutInflater CloneInContext(Context newContext)
        {
            return new LayoutInflater(newContext) { Factory = Factory };
        }

        /// <summary>
        /// Builds the layout and, when a root is given, adds the result to it.
        /// </summary>
        public virtual View Inflate(int resource, ViewGroup root)
        {
            return Inflate(resource, root, root != null);
        }

        /// <summary>
        /// Builds the layout; with a root, the top view gets the root's layout parameters and, when attachToRoot,
        /// is added to the root (which is then returned).
        /// </summary>
        public virtual View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            if (resource == Android.Resource.Layout.SimpleExpandableListItem1)
                return Finish(new TextView(Context) { Id = Android.Resource.Id.Text1 }, null, root, attachToRoot);
            if (!ResourceTable.TryGetName(resource, out string kind, out string name) || kind != "layout")
                throw new Android.Content.Res.Resources.NotFoundException(resource);
            string file = ResourceTable.FindFile("layout", name) ?? throw new Android.Content.Res.Resources.NotFoundException(resource);
            XElement element = XDocument.Load(file).Root;
            if (element.Name.LocalName == "merge")
            {
                if (root == null || !attachToRoot)
                    throw new InvalidOperationException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
                AddChildren(element, root);
                return root;
            }
            XmlAttributeSet attrs = new XmlAttributeSet(element);
            View view = CreateViewFromTag(element.Name.LocalName, attrs);
            if (view is ViewGroup group)
                AddChildren(element, group);
            return Finish(view, attrs, root, attachToRoot);
        }

        /// <summary>
        /// Builds the view of an element name: a simple name is a class of Android.Widget, Android.Views or
        /// Android.Webkit; a dotted name is a class's full name (any case) or Java name ([Register]).
        /// </summary>
        public View CreateView(string name, IAttributeSet attrs)
        {
            Type type = FindViewType(name) ?? throw new InvalidOperationException("Binary XML: error inflating class " + name);
            ConstructorInfo withAttrs = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
            if (withAttrs != null)
                return (View)Invoke(withAttrs, Context, attrs);
            ConstructorInfo plain = type.GetConstructor(new[] { typeof(Context) }) ?? throw new InvalidOperationException("Binary XML: class " + name + " has no (Context, IAttributeSet) constructor");
            return (View)Invoke(plain, Context);
        }

        /// <summary>
        /// The view class an element name stands for, or null.
        /// </summary>
        public static Type FindViewType(string name)
        {
            if (types.TryGetValue(name, out Type type))
                return type;
            type = Lookup(name);
            if (type != null)
                types[name] = type;
            return type;
        }

        private View CreateViewFromTag(string name, IAttributeSet attrs)
        {
            return Factory?.OnCreateView(name, Context, attrs) ?? CreateView(name, attrs);
        }

        private void AddChildren(XElement parentElement, ViewGroup parent)
        {
            foreach (XElement element in parentElement.Elements())
            {
                if (element.Name.LocalName == "include")
                {
                    int layout = ResourceTable.ResolveId((string)element.Attribute("layout"));
                    Inflate(layout, parent, true);
                    continue;
                }
                if (element.Name.LocalName == "requestFocus")
                    continue;
                XmlAttributeSet attrs = new XmlAttributeSet(element);
                View view = CreateViewFromTag(element.Name.LocalName, attrs);
                if (view is ViewGroup group)
                    AddChildren(element, group);
                parent.AddView(view, parent.GenerateLayoutParams(attrs));
            }
        }

        private static View Finish(View view, IAttributeSet attrs, ViewGroup root, bool attachToRoot)
        {
            if (root == null)
                return view;
            ViewGroup.LayoutParams @params = attrs == null ? null : root.GenerateLayoutParams(attrs);
            if (!attachToRoot)
            {
                if (@params != null)
                    view.LayoutParameters = @params;
                return view;
            }
            if (@params == null)
                root.AddView(view);
            else
                root.AddView(view, @params);
            return root;
        }

        private static object Invoke(ConstructorInfo constructor, params object[] arguments)
        {
            try
            {
                return constructor.Invoke(arguments);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        private static Type Lookup(string name)
        {
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            string[] candidates = name.Contains('.') ? new[] { name } : Prefixes.Select(p => p + name).ToArray();
            foreach (string candidate in candidates)
            {
                foreach (Assembly assembly in assemblies)
                {
                    Type exact = assembly.GetType(candidate, false);
                    if (exact != null && typeof(View).IsAssignableFrom(exact))
                        return exact;
                }
            }
            foreach (Assembly assembly in assemblies.Where(a => !a.IsDynamic))
            {
                Type[] all;
                try
                {
                    all = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    all = e.Types.Where(t => t != null).ToArray();
                }
                Type found = all.FirstOrDefault(t => typeof(View).IsAssignableFrom(t)
                    && (candidates.Any(c => string.Equals(t.FullName, c, StringComparison.OrdinalIgnoreCase))
                        || t.GetCustomAttribute<RegisterAttribute>()?.Name.Replace('/', '.') == name));
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}
