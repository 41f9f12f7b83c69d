/*
 * A recipient known only by its string Id.
 */
namespace CyveRo.Mobile.Core.ViewModels.Common
{
    public interface IRecipient
    {
        string Id { get; }
    }
}
