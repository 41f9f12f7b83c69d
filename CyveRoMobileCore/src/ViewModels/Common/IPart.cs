/*
 * A part line with an id and an achieved flag.
 */
namespace CyveRo.Mobile.Core.ViewModels.Common
{
    public interface IPart
    {
        bool Achieved { get; set; }
        string Id { get; }
    }
}
