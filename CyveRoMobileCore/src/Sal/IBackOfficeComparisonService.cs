/*
 * Generic equality check between a local instance and its back-office counterpart.
 */
namespace CyveRo.Mobile.Core.Sal
{
    public interface IBackOfficeComparisonService<T>
    {
        bool IsEqual(T currentInstance, T backOfficeInstance);
    }
}
