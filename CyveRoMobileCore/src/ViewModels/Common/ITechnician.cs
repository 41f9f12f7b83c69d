/*
 * A technician line with an id and an achieved flag, the same shape as IPart.
 */
namespace CyveRo.Mobile.Core.ViewModels.Common
{
    public interface ITechnician
    {
        bool Achieved { get; set; }
        string Id { get; }
    }
}
