/*
 * Tracks one running timer for time spent on a single work item, either a WorkReport or an
 * AppWorkOrder, and persists it as one record with Id "1" through the DB service so it can be
 * restored later. Starting an item first stops any other running item, then stores the start
 * instant. Stopping adds the elapsed seconds to the item's SpentTimeSpan, caps the total,
 * recomputes the begin date, saves the item if it was loaded from the database, then persists an
 * idle state. The running item is matched by runtime type name and Id, not by reference. Events
 * announce start, stop and externally signalled time changes.
 */
using DMA.Common.Enums;
using System;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using System.Threading.Tasks;
using CyveRo.Mobile.Core.Models;
using System.Linq;

namespace CyveRo.Mobile.Core.Sal
{
    public class WorkOrderSpentTimeService : IWorkOrderSpentTimeService
    {
        #region les services
        private readonly IAppWorkOrderService appWorkOrderService;
        private readonly ICultureAndGlobalizationService cultureAndGlobalizationService;
        private readonly ICurrentEditingDocument currentEditingDocument;
        private readonly IDBService dbService;
        private readonly IMessageDialog messDial;
        private readonly ITranslationsService transService;
        private readonly IWorkOrderService workOrderService;
        #endregion les services

        public WorkOrderSpentTimeService(IMessageDialog messDial,
                                         IWorkOrderService workOrderService,
                                         IAppWorkOrderService appWorkOrderService,
                                         IDBService dbService,
                                         ICultureAndGlobalizationService cultureAndGlobalizationService,
                                         ICurrentEditingDocument currentEditingDocument,
                                         ITranslationsService transService)
        {
            this.messDial = messDial;
            this.workOrderService = workOrderService;
            this.appWorkOrderService = appWorkOrderService;
            this.dbService = dbService;
            this.cultureAndGlobalizationService = cultureAndGlobalizationService;
            this.transService = transService;
            this.currentEditingDocument = currentEditingDocument;
        }

        #region les propriétés 
        /// <summary>
        /// Shared idle state used at startup, after a failed load and after each stop. Because it
        /// is the same instance every time, spentTimeState may only be mutated while a timer is
        /// started, as UpdateCurrentWorkOrderSpentTimeAsync does; otherwise this shared idle value
        /// would change.
        /// </summary>
        private static SpentTimeServiceState EmptySpentTimeSpent = new SpentTimeServiceState { Id = "1", Begin = default, IsStarted = false, RefWO = string.Empty, TypeName = string.Empty };
        /// <summary>
        /// Upper bound on an item's SpentTimeSpan, in hours taken from
        /// NumericHelper.MaxTimeSpanInteger; it is applied only when a timer is stopped.
        /// </summary>
        private TimeSpan maxTimeSpan = new TimeSpan(NumericHelper.MaxTimeSpanInteger, 0, 0);
        /// <summary>
        /// The single timer state. It is replaced as a whole on load, start and stop, so at most
        /// one item runs at a time.
        /// </summary>
        private SpentTimeServiceState spentTimeState = EmptySpentTimeSpent;
        #endregion les propriétés

        #region les events
        public event EventHandler<SpentTimeChangedEventArgs> PlayStarted;
        public event EventHandler<SpentTimeChangedEventArgs> PlayStopped;
        public event EventHandler<SpentTimeChangedEventArgs> SpentTimeChanged;
        #endregion les events

        #region les publics
        /// <summary>
        /// Restores the saved timer only if the record has a non-blank RefWO and TypeName, is
        /// started, and its item is either the one being edited or still exists in the database. In
        /// every other case the service starts idle. TypeName must equal typeof(...).Name, which is
        /// what DoStartWorkOrderAsync stored from model.GetType().Name.
        /// </summary>
        public async Task LoadStateAsync()
        {
            var found = false;
            var state = await dbService.GetItemAsync<SpentTimeServiceState>("1");
            if (state != null &&
                !string.IsNullOrWhiteSpace(state.RefWO) &&
                !string.IsNullOrWhiteSpace(state.TypeName))
            {
                if (state.IsStarted)
                {
                    if (state.TypeName == typeof(WorkReport).Name)
                    {
                        // The null-conditional chain makes a missing work order or WR fall through
                        // to the database count.
                        if (currentEditingDocument.WorkOrder?.WR?.Id == state.RefWO)
                        {
                            found = true;
                        }
                        else
                        {
                            // on vérifie si l'ordre est enregistré 
                            var nb = dbService.GetItemsCountWhere<WorkReport>(x => x.Id == state.RefWO);
                            if (nb > 0)
                            {
                                found = true;
                            }
                        }
                    }
                    else if (state.TypeName == typeof(AppWorkOrder).Name)
                    {
                        // AppWorkOrders is keyed by reference, and the entry's own Id must also
                        // match before the in-memory copy counts as found.
                        if (currentEditingDocument.AppWorkOrders.Any() &&
                            currentEditingDocument.AppWorkOrders.ContainsKey(state.RefWO) &&
                            currentEditingDocument.AppWorkOrders[state.RefWO].Id == state.RefWO)
                        {
                            found = true;
                        }
                        else
                        {
                            // on vérifie si l'ordre est enregistré 
                            var nb = dbService.GetItemsCountWhere<AppWorkOrder>(x => x.Id == state.RefWO);
                            if (nb > 0)
                            {
                                found = true;
                            }
                        }
                    }
                }
            }
            // S'il n'a pas été trouvé ou que le temps passé n'était pas démarré, on repart d'un état vide.
            if (!found)
            {
                spentTimeState = EmptySpentTimeSpent;
            }
            else
            {
                spentTimeState = state;
            }
        }

        /// <summary>
        /// Reads the live total without changing the model. For the running item it adds the time
        /// since Begin, so 1h stored plus 10 min running returns 1h10m. For other items it returns
        /// the stored span, and for null it returns zero. No cap is applied here.
        /// </summary>
        public TimeSpan GetTotalDuration(IWorkOrderSpentTimeModel model)
        {
            if (model != null)
            {
                if (IsStarted(model))
                {
                    var intermediate = UtcNow() - spentTimeState.Begin;
                    TimeSpan spSpan = TimeSpan.FromSeconds(intermediate.TotalSeconds);
                    return spSpan.Add(model.SpentTimeSpan);
                }
                else
                {
                    return model.SpentTimeSpan;
                }
            }
            else
            {
                return TimeSpan.Zero;
            }
        }

        /// <summary>
        /// True only when the stored timer is started and refers to this model's runtime type name
        /// and Id.
        /// </summary>
        public bool IsStarted(IWorkOrderSpentTimeModel model)
        {
            return
                model != null &&
                spentTimeState != null &&
                !string.IsNullOrEmpty(spentTimeState.RefWO) &&
                !string.IsNullOrEmpty(spentTimeState.TypeName) &&
                spentTimeState.TypeName == model.GetType().Name &&
                spentTimeState.RefWO == model.Id &&
                spentTimeState.IsStarted;
        }

        /// <summary>
        /// True when any item is running, whatever its type.
        /// </summary>
        public bool IsStarted()
        {
            return
                spentTimeState != null &&
                spentTimeState.IsStarted &&
                !string.IsNullOrEmpty(spentTimeState.RefWO) &&
                !string.IsNullOrEmpty(spentTimeState.TypeName);
        }

        /// <summary>
        /// Persists the current state under Id "1". A null state is written as an idle record
        /// instead.
        /// </summary>
        public async Task SaveStateAsync()
        {

            if (spentTimeState != null)
            {
                await dbService.SaveItemAsync(spentTimeState);
            }
            else
            {
                await dbService.SaveItemAsync(new SpentTimeServiceState
                {
                    Id = "1",
                    Begin = default,
                    IsStarted = false,
                    RefWO = string.Empty,
                    TypeName = string.Empty,
                });
            }
        }

        /// <summary>
        /// Does nothing for null or for a model that is already running. Any other running item is
        /// stopped first with the message shown, so its time is credited before the new start
        /// instant is recorded.
        /// </summary>
        public async Task StartWorkOrderAsync(IWorkOrderSpentTimeModel model)
        {
            if (model != null && !IsStarted(model))
            {
                if (spentTimeState != null && spentTimeState.IsStarted)
                {
                    await StopCurrentWorkOrderAsync(true);
                }

                await DoStartWorkOrderAsync(model);
            }
        }

        /// <summary>
        /// Public stop path, which shows no message to the user.
        /// </summary>
        public async Task StopCurrentWorkOrderAsync()
        {
            await StopCurrentWorkOrderAsync(false);
        }

        /// <summary>
        /// Blank references are ignored; this only raises the event and changes no state.
        /// </summary>
        public void ThrowSpentTimeChanged(string refWO)
        {
            if (!string.IsNullOrWhiteSpace(refWO))
            {
                this.SpentTimeChanged?.Invoke(this, new SpentTimeChangedEventArgs { RefWO = refWO });
            }
        }

        /// <summary>
        /// Back-computes BeginDate as now minus the spent time unless the begin date is forced. For
        /// example, at 10:30 with 1h30 spent, BeginDate becomes 9:00.
        /// </summary>
        public void UpdateCurrentWorkOrderBeginDate(IWorkOrderSpentTimeModel model)
        {
            if (model != null && !model.IsForceBeginDate)
            {
                model.BeginDate = cultureAndGlobalizationService.GetDateTimeOffsetNow() -
                    model.SpentTimeSpan;
            }
        }

        /// <summary>
        /// Folds the elapsed running time into the model. If the timer runs, it then moves Begin to
        /// now and saves, so the same interval is not counted twice. With 1h stored and 20 min
        /// running, SpentTimeSpan becomes 1h20 and counting restarts from now.
        /// </summary>
        public async Task UpdateCurrentWorkOrderSpentTimeAsync(IWorkOrderSpentTimeModel model)
        {
            if (model != null)
            {
                model.SpentTimeSpan = GetTotalDuration(model);
                UpdateCurrentWorkOrderBeginDate(model);
                if (IsStarted(model))
                {
                    // Without this reset, the next GetTotalDuration would add the 20 min again on
                    // top of the updated 1h20.
                    spentTimeState.Begin = UtcNow();
                    await SaveStateAsync();
                }
            }
        }
        #endregion les publics

        #region les privés
        /// <summary>
        /// Builds a new state instead of mutating the shared idle instance, and saves it before
        /// PlayStarted is raised so listeners see persisted state.
        /// </summary>
        private async Task DoStartWorkOrderAsync(IWorkOrderSpentTimeModel wOrder)
        {
            spentTimeState = new SpentTimeServiceState
            {
                Id = "1",
                Begin = UtcNow(),
                IsStarted = true,
                RefWO = wOrder.Id,
                TypeName = wOrder.GetType().Name
            };
            await SaveStateAsync();
            this.PlayStarted?.Invoke(this, new SpentTimeChangedEventArgs { RefWO = wOrder.Id });
        }

        /// <summary>
        /// Single clock source for Begin and elapsed-time arithmetic, so start, update and stop
        /// measure against the same time.
        /// </summary>
        private DateTime UtcNow() => cultureAndGlobalizationService.GetDateTimeNow();

        /// <summary>
        /// Looks for the running item, preferring the in-memory instance of the document being
        /// edited. Otherwise it loads the item with its children from the database and marks that
        /// copy to be saved here. If the item is found nowhere, the state stays running and nothing
        /// is raised.
        /// </summary>
        private async Task StopCurrentWorkOrderAsync(bool displayStoping)
        {
            if (spentTimeState != null && spentTimeState.IsStarted)
            {
                var save = false;
                IWorkOrderSpentTimeModel model = null;
                if (spentTimeState.TypeName == typeof(WorkReport).Name)
                {
                    model = currentEditingDocument?.WorkOrder?.WR;
                    if (model == null || model.Id != spentTimeState.RefWO)
                    {
                        model = await dbService.GetWorkReportWithChilds(spentTimeState.RefWO);
                        save = model != null;
                    }
                }
                else if (spentTimeState.TypeName == typeof(AppWorkOrder).Name)
                {
                    // The null check and ContainsKey avoid a failing dictionary lookup when the
                    // item is not open.
                    if (currentEditingDocument != null && currentEditingDocument.AppWorkOrders.ContainsKey(spentTimeState.RefWO))
                        model = currentEditingDocument.AppWorkOrders[spentTimeState.RefWO];
                    if (model == null || model.Id != spentTimeState.RefWO)
                    {
                        model = await dbService.GetAppWorkOrderWithChilds(spentTimeState.RefWO);
                        save = model != null;
                    }
                }

                if (model != null)
                {
                    var intermediate = UtcNow() - spentTimeState.Begin;
                    TimeSpan spSpan = TimeSpan.FromSeconds(intermediate.TotalSeconds);
                    model.SpentTimeSpan = spSpan.Add(model.SpentTimeSpan);
                    // If the new total exceeds the cap, it is clamped to exactly the cap.
                    if (model.SpentTimeSpan.TotalMilliseconds > maxTimeSpan.TotalMilliseconds)
                    {
                        model.SpentTimeSpan = maxTimeSpan;
                    }
                    UpdateCurrentWorkOrderBeginDate(model);
                    // Only database-loaded copies are saved here; an in-memory document instance
                    // is updated but left for its editor to save.
                    if (save && model is WorkReport) await workOrderService.SaveWorkReportAsync(model as WorkReport);
                    else if (save && model is AppWorkOrder) await appWorkOrderService.SaveWorkOrder(model as AppWorkOrder);
                    // The Id is captured before the state is reset so the event still names the
                    // stopped item.
                    var refWo = model.Id;
                    spentTimeState = EmptySpentTimeSpent;
                    await SaveStateAsync();
                    this.PlayStopped?.Invoke(this, new SpentTimeChangedEventArgs { RefWO = refWo });
                    // The light message names the stopped item by its Code and is shown only when
                    // a start displaced a running timer.
                    if (displayStoping) messDial.SendLightMessage(string.Format(transService.GetLabel(Label.CommonTextStopingWorkOrderWithParams), model.Code));
                }
            }
        }
        #endregion les privés
    }
}
