/*
 * A custom field layout that exposes only its string Id.
 */
namespace CyveRo.Mobile.Core.ViewModels.Common
{
    public interface ICustomFieldLayout
    {
        string Id { get; }
    }
}
