namespace CyveRo.Mobile.Core.Interfaces
{
    /// <summary>
    /// The returned object's type depends on the platform, so callers must cast it to the platform
    /// type.
    /// </summary>
    public interface IAdfsPlatformParametersService
    {
        /// <summary>
        /// Retourne la ParentActivity sous Android. 
        /// </summary>
        object GetParentActivityOrWindow();
    }
}
