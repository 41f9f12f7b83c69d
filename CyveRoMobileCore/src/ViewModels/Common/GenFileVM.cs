/*
 * Wraps a file for display in a list row with its name, alternating-row flag and edit and delete
 * permissions. It turns the caller's edit and delete callbacks into commands that pass the wrapped
 * file back to them.
 */
using DMA.Common.Models;
using MvvmCross.Commands;
using System;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.ViewModels.Common
{
    /// <summary>
    /// Generic View Model for GenericFileMobile and PmFileMobile
    /// </summary>
    public class GenFileVM
    {
        private readonly Func<FileMobileAbstract, Task> deleteAction;
        private readonly Action<FileMobileAbstract> editAction;
        private MvxAsyncCommand deleteCommand;
        private MvxCommand editCommand;

        public GenFileVM(FileMobileAbstract genFile, string name, bool isEven, Action<FileMobileAbstract> editAction, bool canEdit, Func<FileMobileAbstract, Task> deleteAction, bool candDelete)
        {
            GenFile = genFile;
            IsEven = isEven;
            CanEdit = canEdit;
            this.editAction = editAction;
            CanDelete = candDelete;
            this.deleteAction = deleteAction;
            Name = name;
        }

        public bool CanDelete { get; private set; }
        public bool CanEdit { get; private set; }
        public IMvxAsyncCommand DeleteCommand
        {
            get
            {
                // Commands are created on first access and then reused. Neither command checks
                // CanDelete or CanEdit itself.
                deleteCommand = deleteCommand ?? new MvxAsyncCommand(ExecuteDelete);
                return deleteCommand;
            }
        }

        public IMvxCommand EditCommand
        {
            get
            {
                // The lambda reads GenFile at run time. editAction must be non-null for the
                // command to execute.
                editCommand = editCommand ?? new MvxCommand(() => editAction.Invoke(GenFile));
                return editCommand;
            }
        }

        public FileMobileAbstract GenFile { get; private set; }
        public bool IsEven { get; private set; }
        public string Name { get; private set; }

        private async Task ExecuteDelete()
        {
            // Awaiting the callback means the async command completes only when the caller's
            // delete task does.
            await deleteAction.Invoke(GenFile);
        }
    }
}
