/*
 * Generic yes-or-no dirty check on a single instance.
 */
namespace CyveRo.Mobile.Core.Sal
{
    public interface IIsDirtyService<T>
    {
        bool IsDirty(T instanceToCheck);
    }
}
