/*
 * Exposes the current user and user code, with an async load and a reset.
 */
using CyveRo.Mobile.Core.Models;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.Interfaces
{
    public interface ICurrentUserService
    {
        System.Threading.Tasks.Task LoadAsync();

        void ResetCurrentUser();

        User CurrentUser { get; }

        string UserCode { get; }
    }
}
