/*
 * Builds the technician list for the current work order and handles adding, deleting and editing
 * technician time in the report. The Technicians getter rebuilds every row on each read: first the
 * planned technicians that have a matching report entry, then the technicians added in the report.
 * Row editing therefore works by changing the model and calling RaiseTechniciansChanged, which
 * re-raises Technicians and flags a sync. Adding goes through a technician search screen, and
 * deleting asks for confirmation before delegating to the work-order service. Both edit dialogs
 * follow the same pattern: reset the dialog's completion source, show the prompt, then await the
 * result.
 */
using DMA.Common;
using DMA.Common.Enums;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.ViewModels.Common;
using CyveRo.Mobile.Core.ViewModels.Technicians;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace CyveRo.Mobile.Core.ViewModels.WorkOrders
{
    public class WorkOrderTechniciansViewModel : WorkOrderChildViewModel
    {
        private readonly IBackOfficeParametersService backOfficeParametersService;
        private readonly ICultureAndGlobalizationService cultureAndGlobalizationService;
        private readonly IMessageDialog messDial;
        private readonly IMvxNavigationService navigationservice;
        private readonly ITechniciansService technicanService;
        private readonly ITranslationsService transService;
        private readonly IWorkOrderService workOrderService;
        private MvxAsyncCommand<NewTechnicianVM<WRNewTechnician>> deleteNewTechnicianCommand;
        private IMvxAsyncCommand searchTechnicianCommand;

        /// <summary>
        /// Loaded on the first Technicians read that has a work order and reused afterwards.
        /// GetNameFromTechnicianRef relies on it already being loaded.
        /// </summary>
        private IList<BackOfficeTechnician> backOfficeTechnicians = null;
        /// <summary>
        /// Holds the most recently built list, which is replaced on every getter call.
        /// </summary>
        private List<TechnicianVM> technicians = null;

        public WorkOrderTechniciansViewModel(ICheckAuthService checkAuthService, ICurrentEditingDocument currentEditingDocument, ITranslationsService transService,
            IMessageDialog messDial, IMvxNavigationService navigationservice, IWorkOrderService workOrderService, IBackOfficeParametersService backOfficeParametersService,
            IMvxLogProvider mvxLogProvider, ICultureAndGlobalizationService cultureAndGlobalizationService, ITechniciansService technicanService, INewControlService newControlService) :
            base(checkAuthService, currentEditingDocument, mvxLogProvider, newControlService)
        {
            this.transService = transService;
            this.messDial = messDial;
            this.navigationservice = navigationservice;
            this.backOfficeParametersService = backOfficeParametersService;
            this.workOrderService = workOrderService;
            this.cultureAndGlobalizationService = cultureAndGlobalizationService;
            this.technicanService = technicanService;

            // Read once at construction. When true, technicians already added in the report are
            // excluded from the search screen.
            ChooseNoDoubleNewTechnician = this.backOfficeParametersService.GetWorkOrderTechniciansParameters().ChooseNoDoubleNewTechnician;
        }

        public IMvxAsyncCommand SelectTechnicianCommand => searchTechnicianCommand ?? (searchTechnicianCommand = new MvxAsyncCommand(ChooseTechnician));

        /// <summary>
        /// Created lazily, and this single instance is handed to every added-technician row.
        /// </summary>
        private ICommand DeleteNewTechnicianCommand => deleteNewTechnicianCommand = deleteNewTechnicianCommand ??
            new MvxAsyncCommand<NewTechnicianVM<WRNewTechnician>>(ExecuteDeleteTechnician);

        public string AddTechnicianLabel => transService.GetLabel(Label.l8_add_technician).ToUpper();
        public override string ViewTitle => transService.GetLabel(Label.l273_title_technicians).ToUpper();
        public bool AddTechnicianEnabled => ViewIsEnabled;
        public bool ChooseNoDoubleNewTechnician { get; set; }

        public List<TechnicianVM> Technicians
        {
            // Each read recreates all row view models from the model. Any state held only in a
            // row, rather than in the model objects, is lost on the next change notification.
            get
            {
                if (WOrder == null)
                    return technicians = new List<TechnicianVM>();

                ControlInfo ciInterventionTime = NewControlService.GetControlInfoForBody(ControlIdentifier.INTERVENTION_TIME, WOrder.RefBody);

                ControlInfo ciRealInterv = NewControlService.GetControlInfoForBody(ControlIdentifier.SITES_REAL_INTERVENTION_TIME, WOrder.RefBody);

                if (backOfficeTechnicians == null)
                {
                    backOfficeTechnicians = technicanService.GetTechniciansLight();
                }

                WorkOrderTechniciansParameters workOrderTechniciansParameters = backOfficeParametersService.GetWorkOrderTechniciansParameters();

                // The due-time label is blank when the parameters hide intervention time, whereas
                // the real-time label is always filled.
                string labelDueInterventionTime = workOrderTechniciansParameters.DisplayInterventionTime ? transService.GetLabel(Label.l201_intervention_time) : string.Empty;
                string labelRealInterventionTime = transService.GetLabel(Label.l201_intervention_time);
                string labelAchieved = workOrderTechniciansParameters.DisplayAchieved ? transService.GetLabel(Label.l4_achieved) : string.Empty;

                technicians = new List<TechnicianVM>();
                if (WOrder != null)
                {
                    // Shared by both loops, so striping continues from planned rows into added
                    // rows. With two planned rows marked true then false, the first added row is
                    // true.
                    bool isEven = true;
                    string name;
                    WRTechnician wRTechnician;
                    string nameNew;
                    if (WOrder.Technicians != null)
                    {
                        foreach (WOTechnician woTechnician in WOrder.Technicians)
                        {
                            name = GetNameFromTechnicianRef(woTechnician.RefTechnician);
                            // Report entries are matched by Id. A planned technician with no
                            // report entry produces no row and does not toggle the striping.
                            wRTechnician = WReport.Technicians.FirstOrDefault(x => x.Id == woTechnician.Id);
                            if (wRTechnician != null)
                            {
                                technicians.Add(new WOTechnicianVM(woTechnician, wRTechnician, RaiseTechniciansChanged, EditDifferenceAsync, ViewIsEnabled, cultureAndGlobalizationService)
                                {
                                    IsEven = isEven,
                                    DueInterventionTimeLabel = labelDueInterventionTime,
                                    RealInterventionTimeLabel = labelRealInterventionTime,
                                    AchievedLabel = labelAchieved,
                                    DisplayAchieved = workOrderTechniciansParameters.DisplayAchieved && ciInterventionTime.Visible,
                                    DisplayRealInterventionTime = ciRealInterv.Visible,
                                    DisplayDueInterventionTime = workOrderTechniciansParameters.DisplayInterventionTime,
                                    Name = name
                                });
                                isEven = !isEven;
                            }
                        }
                    }
                    if (WReport.NewTechnicians != null)
                    {
                        foreach (WRNewTechnician newTechnician in WReport.NewTechnicians)
                        {
                            nameNew = GetNameFromTechnicianRef(newTechnician.RefTechnician);
                            // Added rows get the single-argument EditDifferenceAsync overload, the
                            // flash-code callback and the shared delete command. They have no
                            // due-time label.
                            technicians.Add(new NewTechnicianVM<WRNewTechnician>(RaiseTechniciansChanged, newTechnician, EditDifferenceAsync, ExecuteFlashCodeAsync, ViewIsEnabled, cultureAndGlobalizationService)
                            {
                                IsEven = isEven,
                                RealInterventionTimeLabel = labelRealInterventionTime,
                                AchievedLabel = labelAchieved,
                                DisplayAchieved = workOrderTechniciansParameters.DisplayAchieved && ciInterventionTime.Visible,
                                DisplayRealInterventionTime = ciRealInterv.Visible,
                                DeleteCommand = DeleteNewTechnicianCommand,
                                Name = nameNew
                            });
                            isEven = !isEven;
                        }
                    }
                    // Only the final row is flagged, and an empty list gets no flag.
                    if (technicians.Count > 0)
                        technicians.Last().IsLast = true;
                }
                return technicians;
            }
        }

        /// <summary>
        /// The entered number is treated as the desired total real time, clamped at zero, and
        /// stored as an offset from the planned time. For example, planned 3 and entered 5 store 2,
        /// while entered -1 becomes 0 and stores -3. Cancelling the dialog leaves the difference
        /// unchanged because the TaskCanceledException is swallowed.
        /// </summary>
        private async Task EditDifferenceAsync(WOTechnician woTechnician, WRTechnician wrTechnician)
        {
            if (woTechnician != null && wrTechnician != null)
            {
                messDial.SetNewTcsDecimal();
                messDial.AskDecimal(string.Empty, transService.GetLabel(Label.l43_difference), transService.GetLabel(Label.l172_valid),
                   (d) => messDial.TcsDecimal.TrySetResult(d),
                   () => messDial.TcsDecimal.TrySetCanceled());
                try
                {
                    decimal diff = await messDial.GetTcsDecimalResult();
                    if (diff < default(decimal))
                        diff = default;

                    wrTechnician.InterventionTimeDifferenceQuantity = diff - woTechnician.RealInterventionTime;
                    RaiseTechniciansChanged();
                }
                catch (TaskCanceledException) { }
            }
        }

        /// <summary>
        /// For added technicians there is no planned time, so the entered value, clamped at zero,
        /// becomes the difference itself. Cancelling leaves the value unchanged.
        /// </summary>
        private async Task EditDifferenceAsync(AppResourceTechnicianMobile newTechnician)
        {
            if (newTechnician != null)
            {
                messDial.SetNewTcsDecimal();
                messDial.AskDecimal(string.Empty, transService.GetLabel(Label.l43_difference), transService.GetLabel(Label.l172_valid),
                   (d) => messDial.TcsDecimal.TrySetResult(d),
                   () => messDial.TcsDecimal.TrySetCanceled());
                try
                {
                    decimal diff = await messDial.GetTcsDecimalResult();

                    newTechnician.InterventionTimeDifferenceQuantity = diff < default(decimal) ? default : diff;
                    RaiseTechniciansChanged();
                }
                catch (TaskCanceledException) { }
            }
        }

        /// <summary>
        /// Requires WOrder to be set. The new entry gets a fresh GUID as its Id and starts with a
        /// difference of one.
        /// </summary>
        private void ExecuteAddTechnician(BackOfficeTechnician technician)
        {
            if (WOrder.WR.NewTechnicians == null)
                WOrder.WR.NewTechnicians = new List<WRNewTechnician>();

            WOrder.WR.NewTechnicians.Add(new WRNewTechnician()
            {
                Id = Guid.NewGuid().ToString(),
                RefTechnician = technician.Id,
                InterventionTimeDifferenceQuantity = decimal.One
            });
            RaiseTechniciansChanged();
        }

        /// <summary>
        /// The pattern match serves as a null check. The list is refreshed and a sync is flagged
        /// even when the user declines the deletion.
        /// </summary>
        private async Task ExecuteDeleteTechnician(NewTechnicianVM<WRNewTechnician> newTechnicianVM)
        {
            if (newTechnicianVM is NewTechnicianVM<WRNewTechnician> newTechVM)
            {
                messDial.SetNewTcsBool();
                messDial.Ask(transService.GetLabel(Label.l82_delete_tech), transService.GetLabel(Label.l43_difference), string.Empty, transService.GetLabel(Label.l64_delete),
                    () => messDial.TcsBool.TrySetResult(true),
                    () => messDial.TcsBool.TrySetResult(false));

                bool delete = await messDial.GetTcsBoolResult();

                if (delete)
                    await workOrderService.DeleteTechnicianAsync(WOrder, newTechVM.Id);
                RaiseTechniciansChanged();
                SetSyncWanted();
            }
        }

        private Task ExecuteFlashCodeAsync(AppResourceTechnicianMobile technician)
        {
            messDial.SendLightMessage("Not implemented");
            return Task.CompletedTask;
        }

        /// <summary>
        /// Returns an empty string when the reference matches no cached technician.
        /// </summary>
        private string GetNameFromTechnicianRef(string refTechnician)
        {
            string name = string.Empty;
            BackOfficeTechnician technician = backOfficeTechnicians.FirstOrDefault(x => x.Id == refTechnician);
            if (technician != null)
            {
                name = cultureAndGlobalizationService.GetNameFromBackOfficeTechnician(technician);
            }
            return name;
        }

        /// <summary>
        /// Because Technicians rebuilds on every read, raising this change makes the view recreate
        /// all rows from the updated model. The change is also marked for synchronisation.
        /// </summary>
        private void RaiseTechniciansChanged()
        {
            RaisePropertyChanged(() => Technicians);
            SetSyncWanted();
        }

        private async Task ChooseTechnician()
        {
            await ChooseTechnicianWithList();
        }

        private async Task ChooseTechnicianWithList()
        {
            try
            {
                List<string> NotIn = null;

                // Only technicians added in the report are excluded; planned technicians can still
                // be chosen. When the option is off, NotIn stays null.
                if (ChooseNoDoubleNewTechnician)
                {
                    NotIn = new List<string>();
                    if (WOrder.WR.NewTechnicians != null)
                        NotIn.AddRange(WOrder.WR.NewTechnicians.Select(t => t.RefTechnician).ToList());
                }

                ItemSearchViewModelResult<BackOfficeTechnician> ret = await navigationservice.Navigate<TechnicianSearchViewModel, ItemSearchViewModelParameters, ItemSearchViewModelResult<BackOfficeTechnician>>(
                    new ItemSearchViewModelParameters()
                    {
                        SearchText = string.Empty,
                        RefBody = WOrder.RefBody,
                        IsVerifyItemExist = true,
                        NotIn = NotIn
                    });

                // Nothing is added if the search returns no result or its item is not a
                // BackOfficeTechnician.
                if (ret?.Item is BackOfficeTechnician backOfficeTechnician)
                {
                    ExecuteAddTechnician(backOfficeTechnician);
                }
            }
            catch (TaskCanceledException tce)
            {
                // A cancelled navigation is only logged at trace level and adds nothing.
                MvxLogExtensions.Trace(MvxLog, tce.Message);
            }
        }
    }
}
