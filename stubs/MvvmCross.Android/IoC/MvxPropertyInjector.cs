// Stand-in for MvvmCross.IoC.MvxPropertyInjector (MvvmCross core). Only its construction is used (the droid's
// LinkerPleaseInclude keeps it for the linker).
namespace MvvmCross.IoC
{
    /// <summary>
    /// Fills properties of objects from the container; built by the linker keep-alive list.
    /// </summary>
    public class MvxPropertyInjector
    {
    }
}
