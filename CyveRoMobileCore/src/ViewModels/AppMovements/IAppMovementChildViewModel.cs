using CyveRo.Mobile.Core.ViewModels.Common;

namespace CyveRo.Mobile.Core.ViewModels.AppMovements
{
    /// <summary>
    /// A tab of the part movement screen.
    /// </summary>
    public interface IAppMovementChildViewModel : IChildViewModel
    {
    }
}
