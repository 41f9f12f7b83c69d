/*
 * Shows a menu of the quick actions defined for the view model's current screen, then runs a
 * function supplied by the caller. LoadAsync must run first to fill the cached quick-action list.
 * CreateChooseActionMenu checks each action's visible and read-only predicates through the
 * statement service and passes the labels, each with an enabled flag, to the dialog. The picked
 * position is mapped back to an Order value by skipping hidden actions, and the matching action's
 * origin is written to settings before the function runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DMA.Common.Enums;
using DMA.Common.Interfaces;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal
{
    public class ChooseActionMenuService<T> : IChooseActionMenuService<T> where T : IMobileViewModelProperties
    {
        private readonly IMessageDialog messageDialog;
        private readonly INewControlService newControlService;
        private readonly ITemplateService<QuickAction> quickActionService;
        private readonly IMainSettings settings;
        private readonly IStatementService<T> statementService;
        private readonly ITranslationsService transService;
        /// <summary>
        /// Every quick action from the template service. It is assigned only by InitCollections and
        /// stays null until LoadAsync has run, so CreateChooseActionMenu must not be called before
        /// that.
        /// </summary>
        private List<QuickAction> quickActions;

        #region Construct

        public ChooseActionMenuService(
            IMainSettings imainsettings,
            IMessageDialog messageDialog,
            ITranslationsService transService,
            ITemplateService<QuickAction> quickActionService,
            IStatementService<T> statementService,
            INewControlService newControlService)
        {
            settings = imainsettings;
            this.messageDialog = messageDialog;
            this.transService = transService;
            this.newControlService = newControlService;
            this.quickActionService = quickActionService;
            this.statementService = statementService;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Holds the callback for the current menu call. Each call to CreateChooseActionMenu
        /// replaces it just before using it.
        /// </summary>
        private Func<Task> ExecuteFunction { get; set; }

        #endregion

        public async Task CreateChooseActionMenu(T vm, Func<Task> executeFunction)
        {
            ExecuteFunction = executeFunction;
            var actions = new List<KeyValuePair<string, bool>>();
            var currentAppScreen = vm.GetScreen();
            // Sorting by Order makes the dialog list follow Order, which RetrieveOrder relies on
            // when it turns a picked position back into an Order value.
            var temp = quickActions.Where(o => o.Screen == currentAppScreen).OrderBy(x => x.Order).ToList();
            // Collects the Order of every action left out of the dialog, either because its Id is
            // not a ControlIdentifier or because it resolves to hidden.
            var InvisibleActionsOrder = new List<int>();
            if (temp.Count > 0)
            {
                foreach (var item in temp)
                    if (Enum.TryParse(item.Id, out ControlIdentifier controlIdentifier))
                    {
                        var ric = newControlService.GetControlInfoGeneral(controlIdentifier);
                        // With these defaults, an action whose Visible flag is false is never
                        // shown, and one whose ReadOnly flag is true stays disabled without its
                        // predicate being evaluated.
                        var isVisibleForDatabinding = false;
                        var isReadOnlyForDatabinding = true;
                        if (item.Visible)
                        {
                            await statementService.ParseStatements(vm, true, item.VisiblePredicate,
                                item.VisibleArguments);
                            // PredicateResult holds the outcome of the latest ParseStatements
                            // call, so it must be read here, before the read-only parse below
                            // overwrites it.
                            isVisibleForDatabinding = ric.Visible && statementService.PredicateResult;
                        }

                        if (!item.ReadOnly)
                        {
                            await statementService.ParseStatements(vm, false, item.ReadOnlyPredicate,
                                item.ReadOnlyArguments);
                            isReadOnlyForDatabinding = ric.ReadOnly || statementService.PredicateResult;
                        }

                        if (isVisibleForDatabinding && !isReadOnlyForDatabinding)
                        {
                            actions.Add(new KeyValuePair<string, bool>(item.Label, true));
                        }
                        else if (isVisibleForDatabinding && isReadOnlyForDatabinding)
                        {
                            actions.Add(new KeyValuePair<string, bool>(item.Label, false));
                        }
                        else
                        {
                            InvisibleActionsOrder.Add(item.Order);
                        }
                    }
                    else
                    {
                        InvisibleActionsOrder.Add(item.Order);
                    }
            }

            var choice = await messageDialog.ChooseAsync(transService.GetLabel(Label.ACTION), string.Empty, actions);

            var orderToQuery = RetrieveOrder(InvisibleActionsOrder, choice);

            // If no action on this screen has that Order, QuickActionOrigin keeps its previous
            // value.
            var action = quickActions.Where(o => o.Order == orderToQuery && o.Screen == currentAppScreen).FirstOrDefault();
            if (action != null)
                settings.QuickActionOrigin = action.ActionOrigin.ToString();
            try
            {
                // The callback runs whatever was picked. Any exception is reported as a short
                // error message and is not rethrown.
                await ExecuteFunction();
            }
            catch (Exception)
            {
                messageDialog.SendLightMessage(transService.GetLabel(Label.ERROR));
            }
        }

        public async Task LoadAsync()
        {
            await InitCollections().ConfigureAwait(true);
        }

        protected async Task InitCollections()
        {
            quickActions = await quickActionService.GetItemsAsync().ConfigureAwait(true);
        }

        private int RetrieveOrder(List<int> invisibleActionsOrder, int choice)
        {
            // Walks the hidden orders in ascending order and shifts the choice up by one for each
            // hidden order at or below the running value. Example: hidden [1, 3] and choice 2
            // gives 3 after the 1, then 4 after the 3. With hidden [5] and choice 2, no hidden
            // order is at or below, so 2 is returned.
            if (invisibleActionsOrder.Any() && invisibleActionsOrder.Any(o => o <= choice))
            {
                var newChoice = choice;
                foreach (var o in invisibleActionsOrder.OrderBy(x => x))
                    if (o <= newChoice) newChoice++;

                return newChoice;
            }

            return choice;
        }
    }
}
