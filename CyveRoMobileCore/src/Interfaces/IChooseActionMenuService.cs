/*
 * Async contract to load, and to build an action-choice menu for a T view model, given a function
 * to execute.
 */
using DMA.Common.Interfaces;
using System;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.Interfaces
{
    public interface IChooseActionMenuService<T> where T : IMobileViewModelProperties
    {
        Task LoadAsync();

        Task CreateChooseActionMenu(T vm, Func<Task> executeFunction);
    }
}
