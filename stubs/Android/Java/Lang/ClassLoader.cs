// Stand-in for Java.Lang.ClassLoader (only named in parameter lists).
namespace Java.Lang
{
    /// <summary>
    /// Loads classes; the managed types are loaded by the runtime here.
    /// </summary>
    public abstract class ClassLoader : Object
    {
    }
}
