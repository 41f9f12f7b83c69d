// Stand-in for Android.Content.ComponentName: names an activity of a package.
namespace Android.Content
{
    /// <summary>
    /// Package and class of a component.
    /// </summary>
    public sealed class ComponentName : Java.Lang.Object
    {
        /// <summary>
        /// Names the class of the package.
        /// </summary>
        public ComponentName(string packageName, string className)
        {
            PackageName = packageName;
            ClassName = className;
        }

        /// <summary>
        /// Package of the component.
        /// </summary>
        public string PackageName { get; }

        /// <summary>
        /// Class of the component.
        /// </summary>
        public string ClassName { get; }
    }
}
