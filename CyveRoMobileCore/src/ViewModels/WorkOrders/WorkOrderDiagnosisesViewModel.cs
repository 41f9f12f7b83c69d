/*
 * Presents a work order report's cause, effect and remedy as three pick lists for a diagnosis
 * view. Each list holds the work order service's authorized items for the current work order,
 * which are kept in a field after the first non-null fetch, with a placeholder entry whose Id is
 * "-1" placed in front. Selections are read from and written to WReport as ids. Each setter raises
 * change notifications for the value and its Required flag, then calls SetSyncWanted. The control
 * service supplies visibility and enabled state from the work order's body, and required state
 * from the report's state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using DMA.Common.Enums;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.ViewModels.Common;
using CyveRo.Mobile.Core.ViewModels.Common.WorkOrders;
using Microsoft.Extensions.Logging;
using MvvmCross.ViewModels;

namespace CyveRo.Mobile.Core.ViewModels.WorkOrders
{
    public class WorkOrderDiagnosisesViewModel : WorkOrderChildViewModel, IWorkOrderBaseDiagnosisesViewModel
    {
        private readonly ITranslationsService translationsService;

        private readonly IWorkOrderService workOrderService;


        public WorkOrderDiagnosisesViewModel(ICheckAuthService checkAuthService, ICurrentEditingDocument currentEditingDocument, ITranslationsService transService, ILoggerProvider loggerProvider, INewControlService newControlService, IWorkOrderService workOrderService, MvvmCross.IoC.IMvxIoCProvider mvxIoCProvider) : base(checkAuthService, currentEditingDocument, loggerProvider, newControlService, mvxIoCProvider)
        {
            this.translationsService = transService;
            this.workOrderService = workOrderService;
        }

        #region « Private fields »
        
        /// <summary>
        /// Shared placeholder meaning nothing is chosen. The setters match its "-1" id so that
        /// choosing it clears the stored id instead of saving "-1". The Required properties compare
        /// against this exact instance, which works because the getter returns it whenever no item
        /// matches.
        /// </summary>
        private static readonly Models.Cause emptyCause = new Models.Cause()
        {
            Id = "-1"
        };

        private static readonly Models.Effect emptyEffect = new Models.Effect()
        {
            Id = "-1"
        };

        private static readonly Models.Remedy emptyRemedy = new Models.Remedy()
        {
            Id = "-1"
        };

        /// <summary>
        /// Null until the matching list property is first read. After that the cached list is
        /// reused, so a later change to WOrder does not refresh the choices.
        /// </summary>
        private List<Models.Cause> authorizedCauses;
        private List<Models.Effect> authorizedEffects;
        private List<Models.Remedy> authorizedRemedies;
        #endregion

        #region « Public class »

        public string CauseLabel => translationsService.GetLabel(Label.label_cause_todo);
        public string EffectLabel => translationsService.GetLabel(Label.label_effect_todo);
        public string RemedyLabel => translationsService.GetLabel(Label.label_remedy_todo);

        #endregion

        #region « Public Overrides »

        public override string ViewTitle => translationsService.GetLabel(Label.label_diagnostic_todo).ToUpper();

        /// <summary>
        /// Requires both the whole view to be enabled and the cause control to be enabled for this
        /// work order's body.
        /// </summary>
        public bool CauseEnabled => ViewIsEnabled && NewControlService.GetControlInfoForBody(ControlIdentifier.wPin00wrCause, WOrder.RefBody).Enabled;
        public bool EffectEnabled => ViewIsEnabled && NewControlService.GetControlInfoForBody(ControlIdentifier.wPin02wrEffect, WOrder.RefBody).Enabled;
        public bool RemedyEnabled => ViewIsEnabled && NewControlService.GetControlInfoForBody(ControlIdentifier.wPin02wrRemedy, WOrder.RefBody).Enabled;

        public Models.Cause Cause
        {
            get
            {
                // A missing report or an empty id maps to the placeholder, so the picker always
                // has a selected item.
                if (WReport == null || string.IsNullOrEmpty(WReport.CauseId)) return emptyCause;

                // An id that is not among the authorized causes also yields the placeholder, while
                // WReport.CauseId keeps that id until a new choice is made.
                return Causes.FirstOrDefault(c => c.Id == WReport.CauseId) ?? emptyCause;
            }

            set
            {
                // With no report there is nowhere to store the choice, so the assignment is
                // dropped with no notification and no sync.
                if (WReport == null) return;

                // For example, picking the placeholder (Id "-1") or assigning null stores "", and
                // the getter then returns the placeholder again.
                WReport.CauseId = value == null || value.Id == emptyCause.Id
                    ? string.Empty
                    : value.Id;

                RaisePropertyChanged(() => Cause);
                // CauseRequired depends on whether a cause is chosen, so it is refreshed together
                // with Cause.
                RaisePropertyChanged(() => CauseRequired);

                SetSyncWanted();
            }
        }

        public List<Models.Cause> Causes
        {
            get
            {
                // A new list is built on every read, always with the placeholder first and the
                // authorized causes after it in service order.
                var toReturn = new List<Models.Cause>();

                authorizedCauses = authorizedCauses ?? workOrderService.GetAuthorizedCauses(WOrder);

                toReturn.Add(emptyCause);
                toReturn.AddRange(authorizedCauses);

                return toReturn;
            }
        }

        public Models.Effect Effect
        {
            get
            {
                if (WReport == null || string.IsNullOrEmpty(WReport.EffectId))
                    return emptyEffect;

                // Same fallback as for causes: an unknown or unauthorized effect id shows as the
                // placeholder.
                return Effects.FirstOrDefault(c => c.Id == WReport.EffectId) ?? emptyEffect;
            }

            set
            {
                if (WReport == null) return;

                WReport.EffectId = value == null || value.Id == emptyEffect.Id
                    ? string.Empty
                    : value.Id;

                RaisePropertyChanged(() => Effect);
                RaisePropertyChanged(() => EffectRequired);

                SetSyncWanted();
            }
        }

        public List<Models.Effect> Effects
        {
            get
            {
                var toReturn = new List<Models.Effect>();

                authorizedEffects = authorizedEffects ?? workOrderService.GetAuthorizedEffects(WOrder);

                toReturn.Add(emptyEffect);
                toReturn.AddRange(authorizedEffects);

                return toReturn;
            }
        }

        public List<Models.Remedy> Remedies
        {
            get
            {
                var toReturn = new List<Models.Remedy>();

                // Remedies follow the same cache-and-prepend pattern as causes and effects.
                authorizedRemedies = authorizedRemedies ?? workOrderService.GetAuthorizedRemedies(WOrder);

                toReturn.Add(emptyRemedy);
                toReturn.AddRange(authorizedRemedies);

                return toReturn;
            }
        }

        public Models.Remedy Remedy
        {
            get
            {
                if (WReport == null || string.IsNullOrEmpty(WReport.RemedyId)) return emptyRemedy;

                // Remedies is rebuilt here on every read of Remedy, but the cached list means the
                // service is not called again.
                return Remedies.FirstOrDefault(c => c.Id == WReport.RemedyId) ?? emptyRemedy;
            }

            set
            {
                if (WReport == null) return;

                WReport.RemedyId = value == null || value.Id == emptyRemedy.Id
                    ? string.Empty
                    : value.Id;

                RaisePropertyChanged(() => Remedy);
                RaisePropertyChanged(() => RemedyRequired);

                SetSyncWanted();
            }
        }

        public bool CauseVisible => NewControlService.GetControlInfoForBody(ControlIdentifier.wPin00wrCause, WOrder.RefBody).Visible;

        public bool EffectVisible => NewControlService.GetControlInfoForBody(ControlIdentifier.wPin02wrEffect, WOrder.RefBody).Visible;

        public bool RemedyVisible => NewControlService.GetControlInfoForBody(ControlIdentifier.wPin02wrRemedy, WOrder.RefBody).Visible;

        /// <summary>
        /// True only while no cause is chosen, a report exists, and the control service marks the
        /// cause control required for the report's current state. Once a cause is picked, it is
        /// false in every state.
        /// </summary>
        public bool CauseRequired => Cause == emptyCause && WReport != null && NewControlService.IsRequired(ControlIdentifier.wPin00wrCause, WReport.RefState);
        public bool EffectRequired => Effect == emptyEffect && WReport != null && NewControlService.IsRequired(ControlIdentifier.wPin02wrEffect, WReport.RefState);
        public bool RemedyRequired => Remedy == emptyRemedy && WReport != null && NewControlService.IsRequired(ControlIdentifier.wPin02wrRemedy, WReport.RefState);

        /// <summary>
        /// The view counts as required if any one of the three values is still missing where its
        /// control requires it.
        /// </summary>
        public override bool Required => CauseRequired || EffectRequired || RemedyRequired;

        #endregion
    }
}
