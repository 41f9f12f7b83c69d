/*
 * Extends the parent view model contract with one awaitable body-change raise.
 */
using CyveRo.Mobile.Core.ViewModels.Common;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.ViewModels.WorkRequests
{
    public interface IWorkRequestViewModel : IParentViewModel
    {
        Task RaiseBodyChange();
    }
}
