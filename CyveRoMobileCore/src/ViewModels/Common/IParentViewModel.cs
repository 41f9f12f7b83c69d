/*
 * The parent side: it runs an asynchronous function behind a progress message and accepts update
 * requests.
 */
using System;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.ViewModels.Common
{
    public interface IParentViewModel
    {
        Task ExecuteSyncFunctionAsync(string progressMessage, Func<Task> toExec);
        void ParentNeedUpdate();
    }
}
