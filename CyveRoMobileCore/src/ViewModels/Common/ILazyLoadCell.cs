/*
 * A list cell that loads lazily, identified by its string Id.
 */
namespace CyveRo.Mobile.Core.ViewModels.Common
{
    public interface ILazyLoadCell
    {
        string Id { get; }
    }
}
