/*
 * A list line with a settable delete command and a CanDelete check.
 */
using System.Windows.Input;

namespace CyveRo.Mobile.Core.ViewModels.Common
{
    public interface ISwipeToDeleteVMLine : IBaseVMLine
    {
        ICommand DeleteCommand { get; set; }
        bool CanDelete();
    }
}
