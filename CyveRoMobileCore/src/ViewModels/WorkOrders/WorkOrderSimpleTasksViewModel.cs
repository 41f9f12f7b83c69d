/*
 * Turns the work report's tasks into row view models, sorted by Order and given alternating
 * parity. Tasks builds new rows on every read, so all state lives on the WReport.Tasks items.
 * Checking a row, through its own command or this page's command, flips that task's state. It then
 * raises a change for Tasks so the view fetches fresh rows, and calls SetSyncWanted.
 */
using DMA.Common.Enums;
using MvvmCross.Logging;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System;
using CyveRo.Mobile.Core.Interfaces;
using MvvmCross.Commands;

namespace CyveRo.Mobile.Core.ViewModels.WorkOrders
{
    public class WorkOrderSimpleTasksViewModel : WorkOrderChildViewModel
    {
        #region Constructor
        private readonly ITranslationsService transService;
        public WorkOrderSimpleTasksViewModel(ICheckAuthService checkAuthService, ICurrentEditingDocument currentEditingDocument, ITranslationsService transService, IMvxLogProvider mvxLogProvider, INewControlService newControlService) : base(checkAuthService, currentEditingDocument, mvxLogProvider, newControlService)
        {
            this.transService = transService;
        }
        #endregion
        #region Properties
        #region Commands
        private MvxCommand<WOSimpleTaskVM> checkCommand;
        public IMvxCommand CheckCommand
        {
            get
            {
                // The parameter is the row to toggle; CanExecute ignores it and follows only
                // ViewIsEnabled.
                checkCommand = checkCommand ?? new MvxCommand<WOSimpleTaskVM>(ExecuteCheck, x => ViewIsEnabled);
                return checkCommand;
            }
        }
        #endregion
        #region Lists
        /// <summary>
        /// Liste des operations avec la pair qui indique s'il la ligne doit etre paire ou pas
        /// </summary>
        public List<WOSimpleTaskVM> Tasks
        {
            get
            {
                var res = new List<WOSimpleTaskVM>();
                // A null or empty task list gives an empty list, never null.
                if (WReport.Tasks?.Any() == true)
                {
                    // The first row is even. Example: tasks with Order 3, 1, 2 give rows 1 even, 2
                    // odd, 3 even.
                    var even = true;
                    foreach (var item in WReport.Tasks.OrderBy(o => o.Order))
                    {
                        // ViewIsEnabled is copied now into the row's RightEnabled, so rows only
                        // see a change after Tasks is read again.
                        res.Add(new WOSimpleTaskVM(item, even, ExecuteCheck, ViewIsEnabled));
                        even = !even;
                    }
                }
                return res;
            }
        }
        #endregion
        #region Labels
        public override string ViewTitle => transService.GetLabel(Label.Task).ToUpper();
        public string TaskLabel => transService.GetLabel(Label.Task);
        #endregion
        #endregion
        #region Methodes
        private void ExecuteCheck(WOSimpleTaskVM taskVM)
        {
            // Flips the task's State between 1 and 0; any State other than 1 becomes 1.
            taskVM.Checked = !taskVM.Checked;
            // The getter builds new rows, so this change notice makes the view pick up the new
            // state.
            RaisePropertyChanged(() => Tasks);
            SetSyncWanted();
        }
        #endregion
    }
}
