/*
 * Drives the work order diagnosis screen, where a cause, an effect and a remedy are each picked
 * from a list. Each list is rebuilt from the work order service on every read, with a static
 * sentinel placed first to mean no selection. Picked items are stored on WOrder as string ids, and
 * an empty string stands for the sentinel. Each setter raises change notices for the picked value
 * and its Required flag, then calls SetSyncWanted. NewControlService decides, per body and state,
 * whether each picker is enabled, visible or required.
 */
using System.Linq;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using DMA.Common.Enums;
using Microsoft.Extensions.Logging;
using MvvmCross.IoC;

namespace CyveRo.Mobile.Core.ViewModels.AppWorkOrders
{
    public class AppWorkOrderDiagnosisesViewModel : AppWorkOrderChildViewModel, Common.WorkOrders.IWorkOrderBaseDiagnosisesViewModel, Common.IChildViewModel
    {
        /// <summary>
        /// These sentinels have the shared Empty id. The Required properties compare against them
        /// by reference, so the getters must return these exact instances.
        /// </summary>
        private static readonly Cause noneCause = new Cause { Id = Constants.Guids.Empty };
        private static readonly Effect noneEffect = new Effect { Id = Constants.Guids.Empty };
        private static readonly Remedy noneRemedy = new Remedy { Id = Constants.Guids.Empty };
        private readonly IAppWorkOrderService appWorkOrderService;
        private readonly ITranslationsService translationsService;


        public AppWorkOrderDiagnosisesViewModel(
            ICheckAuthService checkAuthService,
            ICurrentEditingDocument currentEditingDocument,
            ITranslationsService transService,
            ILoggerProvider loggerProvider,
            INewControlService newControlService,
            IAppWorkOrderService appWorkOrderService,
            IMvxIoCProvider mvxIoCProvider)
            : base(checkAuthService, currentEditingDocument, loggerProvider, newControlService, mvxIoCProvider)
        {
            translationsService = transService;
            this.appWorkOrderService = appWorkOrderService;
        }

        public string CauseLabel => translationsService.GetLabel(Label.cause);
        public string EffectLabel => translationsService.GetLabel(Label.effet);
        public string RemedyLabel => translationsService.GetLabel(Label.remedy);
        public override string ViewTitle => translationsService.GetLabel(Label.titleDiagnostic).ToUpper();
        /// <summary>
        /// Enabled needs both the view-level flag and the body-specific control info. These
        /// properties and the Visible ones read WOrder.RefBody directly, so WOrder must be set.
        /// </summary>
        public bool CauseEnabled => ViewIsEnabled && NewControlService.GetControlInfoForBody(ControlIdentifier.CodCause, WOrder.RefBody).Enabled;
        public bool EffectEnabled => ViewIsEnabled && NewControlService.GetControlInfoForBody(ControlIdentifier.CodEffet, WOrder.RefBody).Enabled;
        public bool RemedyEnabled => ViewIsEnabled && NewControlService.GetControlInfoForBody(ControlIdentifier.CodRemede, WOrder.RefBody).Enabled;

        public Cause Cause
        {
            // The stored id is looked up in a freshly built Causes list. A null WOrder, an empty
            // id, or an id missing from the service list all give noneCause. For example, CauseId
            // "X" with no cause "X" returns noneCause.
            get => WOrder == null || string.IsNullOrEmpty(WOrder.CauseId)
                ? noneCause
                : Causes.FirstOrDefault(c => c.Id == WOrder.CauseId) ?? noneCause;
            set
            {
                if (WOrder == null)
                    return;
                // Choosing the sentinel or null stores an empty string, not the sentinel's id. The
                // getter's IsNullOrEmpty branch then maps it back to noneCause.
                if (value != null)
                    WOrder.CauseId = value.Id != noneCause.Id ? value.Id : string.Empty;
                else
                    WOrder.CauseId = string.Empty;

                // CauseRequired depends on Cause, so both are notified. SetSyncWanted runs on
                // every assignment, even when the id is unchanged.
                RaisePropertyChanged(() => Cause);
                RaisePropertyChanged(() => CauseRequired);
                SetSyncWanted();
            }
        }

        /// <summary>
        /// A new list is built on each read, with noneCause first and then the service causes
        /// sorted by Value. If the service list is null, only the sentinel is returned.
        /// </summary>
        public System.Collections.Generic.List<Cause> Causes
        {
            get
            {
                var values = new System.Collections.Generic.List<Cause> { noneCause };
                if (appWorkOrderService.Causes != null)
                    values.AddRange(appWorkOrderService.Causes.OrderBy(c => c.Value));
                return values;
            }
        }

        public Effect Effect
        {
            // This follows the same pattern as Cause, using EffectId and noneEffect.
            get => WOrder == null || string.IsNullOrEmpty(WOrder.EffectId)
                ? noneEffect
                : Effects.FirstOrDefault(c => c.Id == WOrder.EffectId) ?? noneEffect;
            set
            {
                if (WOrder == null)
                    return;
                if (value != null)
                    WOrder.EffectId = value.Id != noneEffect.Id ? value.Id : string.Empty;
                else
                    WOrder.EffectId = string.Empty;

                RaisePropertyChanged(() => Effect);
                RaisePropertyChanged(() => EffectRequired);
                SetSyncWanted();
            }
        }

        /// <summary>
        /// The sentinel comes first, then effects sorted by Value. When the service has none, only
        /// the sentinel is returned.
        /// </summary>
        public System.Collections.Generic.List<Effect> Effects
        {
            get
            {
                var values = new System.Collections.Generic.List<Effect> { noneEffect };
                if (appWorkOrderService.Effects != null)
                    values.AddRange(appWorkOrderService.Effects.OrderBy(c => c.Value));
                return values;
            }
        }

        /// <summary>
        /// The sentinel comes first, then remedies sorted by Value. When the service has none, only
        /// the sentinel is returned.
        /// </summary>
        public System.Collections.Generic.List<Remedy> Remedies
        {
            get
            {
                var values = new System.Collections.Generic.List<Remedy> { noneRemedy };
                if (appWorkOrderService.Remedies != null)
                    values.AddRange(appWorkOrderService.Remedies.OrderBy(c => c.Value));
                return values;
            }
        }

        /// <summary>
        /// This follows the same pattern as Cause, using RemedyId and noneRemedy.
        /// </summary>
        public Remedy Remedy
        {
            get => WOrder == null || string.IsNullOrEmpty(WOrder.RemedyId)
                ? noneRemedy
                : Remedies.FirstOrDefault(c => c.Id == WOrder.RemedyId) ?? noneRemedy;
            set
            {
                if (WOrder == null)
                    return;
                if (value != null)
                    WOrder.RemedyId = value.Id != noneRemedy.Id ? value.Id : string.Empty;
                else
                    WOrder.RemedyId = string.Empty;

                RaisePropertyChanged(() => Remedy);
                RaisePropertyChanged(() => RemedyRequired);
                SetSyncWanted();
            }
        }

        /// <summary>
        /// Visibility uses only the control info for the work order's body. Unlike the Enabled
        /// properties, it ignores ViewIsEnabled.
        /// </summary>
        public bool CauseVisible => NewControlService.GetControlInfoForBody(ControlIdentifier.CodCause, WOrder.RefBody).Visible;

        public bool EffectVisible => NewControlService.GetControlInfoForBody(ControlIdentifier.CodEffet, WOrder.RefBody).Visible;

        public bool RemedyVisible => NewControlService.GetControlInfoForBody(ControlIdentifier.CodRemede, WOrder.RefBody).Visible;

        /// <summary>
        /// A field is required only while its sentinel is selected and the control service requires
        /// it for the order's RefState. Once a real item is picked, the flag turns false.
        /// </summary>
        public bool CauseRequired => Cause == noneCause && NewControlService.IsRequired(ControlIdentifier.CodCause, WOrder.RefState);
        public bool EffectRequired => Effect == noneEffect && NewControlService.IsRequired(ControlIdentifier.CodEffet, WOrder.RefState);
        public bool RemedyRequired => Remedy == noneRemedy && NewControlService.IsRequired(ControlIdentifier.CodRemede, WOrder.RefState);
        /// <summary>
        /// This is true while any one of the three fields still lacks a required value.
        /// </summary>
        public override bool Required => CauseRequired || EffectRequired || RemedyRequired;
    }
}
