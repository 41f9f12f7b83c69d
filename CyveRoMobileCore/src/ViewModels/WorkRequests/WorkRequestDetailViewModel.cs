/*
 * Exposes the lookup fields of a work request as a view model for bound pickers: priority,
 * recipient, requester, technology, work type and working-request type. Each field has a list
 * property that puts a placeholder entry first, then appends the synced items from
 * wreqSyncService. Each field also has a selected-item property that reads and writes a reference
 * id on the current WRequest. Visibility, enabled and required flags combine per-body control
 * settings from NewControlService with the current selection. Every setter raises change
 * notifications for its own flags and for Required, then calls ParentNeedUpdate.
 */
using DMA.Common.Enums;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using MvvmCross.Commands;
using MvvmCross.Logging;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyveRo.Mobile.Core.ViewModels.WorkRequests
{
    /// <summary>
    /// Each picker field shares one pattern: a static placeholder object stands for "nothing
    /// selected" and is always the first list item. The stored reference on WRequest is an empty
    /// string whenever the placeholder is chosen.
    /// </summary>
    public sealed class WorkRequestDetailViewModel : WorkRequestChildViewModel
    {
        static WorkRequestDetailViewModel()
        {
            // All six placeholders carry the same Id. The properties below recognise them only by
            // comparing Ids, never by reference.
            EmptyPriority = new WorkPriority() { Id = "ABCD" };
            EmptyRecipient = new BackOfficeRecipient() { Id = "ABCD" };
            EmptyRequester = new Requester() { Id = "ABCD" };
            EmptyTechno = new WorkTechno() { Id = "ABCD" };
            EmptyType = new WorkType() { Id = "ABCD" };
            EmptyWReqType = new BackOfficeWorkingRequestType() { Id = "ABCD" };
        }

        /// <summary>
        /// Sync, translation, parameter, essentials and device services are kept here. The
        /// check-auth, editing-document, logging and control services go to the base class, which
        /// exposes NewControlService and WRequest.
        /// </summary>
        public WorkRequestDetailViewModel(ICheckAuthService checkAuthService,
                                          ICurrentEditingDocument currentEditingDocument,
                                          IWReqSyncService wreqSyncService,
                                          ITranslationsService transService,
                                          IMvxLogProvider mvxLogProvider,
                                          IBackOfficeParametersService backOfficeParametersService,
                                          INewControlService newControlService,
                                          IXamarinEssentialsService xamarinEssentialsService,
                                          IDeviceInfo deviceInfo) : base(checkAuthService, currentEditingDocument, mvxLogProvider, newControlService)
        {
            this.wreqSyncService = wreqSyncService;
            this.transService = transService;
            this.backOfficeParametersService = backOfficeParametersService;
            this.xamarinEssentialsService = xamarinEssentialsService;
            this.deviceInfo = deviceInfo;

            // Overrides the false field initialiser. WReqTypeVisible then depends only on the
            // control settings for the body.
            this.wReqTypeVisible = true;
        }

        #region Lists
        /// <summary>
        /// A new list is built on every read, so bindings always see current sync data. The
        /// placeholder is at index 0 even when the service has no priorities.
        /// </summary>
        public List<WorkPriority> Priorities
        {
            get
            {
                List<WorkPriority> list = new List<WorkPriority>();
                list.Add(EmptyPriority);
                // Archived priorities are dropped, and the rest are sorted by their Priority
                // value, lowest first.
                if (wreqSyncService.Priorities != null) list.AddRange(wreqSyncService.Priorities.Where(x => x.Archived == false).OrderBy(o => o.Priority));
                return list;
            }
        }
        /// <summary>
        /// Resolves WRequest.RefPriority against the synced priorities. The placeholder is returned
        /// when there is no request, the reference is empty or null, or the id is not found in the
        /// list. For example, a stale id left after a resync shows as the placeholder.
        /// </summary>
        public WorkPriority Priority
        {
            get
            {
                if (WRequest == null || String.IsNullOrEmpty(WRequest.RefPriority)) return EmptyPriority;
                var value = wreqSyncService.Priorities?.FirstOrDefault(x => x.Id == WRequest.RefPriority);
                return value != null ? value : EmptyPriority;
            }
            // Does nothing when no request is loaded, so no notifications are raised in that case
            // either.
            set
            {
                if (WRequest != null)
                {
                    // A null item, an item with an empty Id, or the placeholder itself all clear
                    // the reference to String.Empty. The getter then returns the placeholder
                    // again.
                    if (value != null && !String.IsNullOrEmpty(value.Id) && value.Id != EmptyPriority.Id) WRequest.RefPriority = value.Id;
                    else WRequest.RefPriority = String.Empty;

                    // PriorityRequired and Required are derived from the selection, so they must
                    // be re-raised here for the UI to refresh its required markers.
                    RaisePropertyChanged(() => Priority);
                    RaisePropertyChanged(() => PriorityRequired);
                    RaisePropertyChanged(() => Required);

                    // Called after the notifications, so the parent works with the value that was
                    // just stored.
                    ParentNeedUpdate();
                }
            }
        }
        /// <summary>
        /// Same lookup rules as Priority, applied to WRequest.RefRecipient and the synced
        /// recipients.
        /// </summary>
        public BackOfficeRecipient Recipient
        {
            get
            {
                if (WRequest == null || String.IsNullOrEmpty(WRequest.RefRecipient)) return EmptyRecipient;
                var value = wreqSyncService.Recipients?.FirstOrDefault(x => x.Id == WRequest.RefRecipient);
                return value != null ? value : EmptyRecipient;
            }
            set
            {
                if (WRequest != null)
                {
                    if (value != null && !String.IsNullOrEmpty(value.Id) && value.Id != EmptyRecipient.Id) WRequest.RefRecipient = value.Id;
                    else WRequest.RefRecipient = String.Empty;

                    RaisePropertyChanged(() => Recipient);
                    RaisePropertyChanged(() => RecipientRequired);
                    RaisePropertyChanged(() => Required);

                    ParentNeedUpdate();
                }
            }
        }
        /// <summary>
        /// Recipients are not filtered; only the placeholder is added in front of them.
        /// </summary>
        public List<BackOfficeRecipient> Recipients
        {
            get
            {
                List<BackOfficeRecipient> list = new List<BackOfficeRecipient>();
                list.Add(EmptyRecipient);
                // Sorted by last name, then by first name, so two recipients with the same surname
                // appear in first-name order.
                if (wreqSyncService.Recipients != null) list.AddRange(wreqSyncService.Recipients.OrderBy(o => o.LastName).ThenBy(o => o.FirstName));
                return list;
            }
        }
        /// <summary>
        /// Resolves WRequest.RefRequester. PhoneCommand reads this getter, so an unresolved id also
        /// disables calling.
        /// </summary>
        public Requester Requester
        {
            get
            {
                if (WRequest == null || String.IsNullOrEmpty(WRequest.RefRequester)) return EmptyRequester;
                var value = wreqSyncService.Requesters?.FirstOrDefault(x => x.Id == WRequest.RefRequester);
                return value != null ? value : EmptyRequester;
            }
            set
            {
                if (WRequest != null)
                {
                    if (value != null && !String.IsNullOrEmpty(value.Id) && value.Id != EmptyRequester.Id) WRequest.RefRequester = value.Id;
                    else WRequest.RefRequester = String.Empty;

                    RaisePropertyChanged(() => Requester);
                    RaisePropertyChanged(() => RequesterRequired);
                    RaisePropertyChanged(() => Required);

                    // The phone number comes from the selected requester. The command re-evaluates
                    // CanExecutePhone here, or the call button would keep its old state after a
                    // selection change.
                    PhoneCommand.RaiseCanExecuteChanged();

                    ParentNeedUpdate();
                }
            }
        }
        /// <summary>
        /// Requesters are sorted like recipients, with the placeholder kept at index 0.
        /// </summary>
        public List<Requester> Requesters
        {
            get
            {
                List<Requester> list = new List<Requester>();
                list.Add(EmptyRequester);
                if (wreqSyncService.Requesters != null) list.AddRange(wreqSyncService.Requesters.OrderBy(o => o.LastName).ThenBy(o => o.FirstName));
                return list;
            }
        }
        /// <summary>
        /// Stores the selection in WRequest.RefTechnology. An id that is not among the synced
        /// technologies, including one the list below filters out as unauthorised, still resolves
        /// only if it exists in wreqSyncService.Technos.
        /// </summary>
        public WorkTechno Techno
        {
            get
            {
                if (WRequest == null || String.IsNullOrEmpty(WRequest.RefTechnology)) return EmptyTechno;
                var value = wreqSyncService.Technos?.FirstOrDefault(x => x.Id == WRequest.RefTechnology);
                return value != null ? value : EmptyTechno;
            }
            set
            {
                if (WRequest != null)
                {
                    if (value != null && !String.IsNullOrEmpty(value.Id) && value.Id != EmptyTechno.Id) WRequest.RefTechnology = value.Id;
                    else WRequest.RefTechnology = String.Empty;

                    RaisePropertyChanged(() => Techno);
                    RaisePropertyChanged(() => TechnologyRequired);
                    RaisePropertyChanged(() => Required);

                    ParentNeedUpdate();
                }
            }
        }
        public List<WorkTechno> Technos
        {
            get
            {
                List<WorkTechno> list = new List<WorkTechno>();
                list.Add(EmptyTechno);
                // Only technologies with IsAuthorized are offered, sorted by Value.
                if (wreqSyncService.Technos != null) list.AddRange(wreqSyncService.Technos.Where(x => x.IsAuthorized).OrderBy(o => o.Value));
                return list;
            }
        }

        /// <summary>
        /// Work types also keep only IsAuthorized items, sorted by Value. WOType is the matching
        /// selected-item property.
        /// </summary>
        public List<WorkType> Types
        {
            get
            {
                List<WorkType> list = new List<WorkType>();
                list.Add(EmptyType);
                if (wreqSyncService.Types != null) list.AddRange(wreqSyncService.Types.Where(x => x.IsAuthorized).OrderBy(o => o.Value));
                return list;
            }
        }

        #region Override
        /// <summary>
        /// The translated title is upper-cased for display.
        /// </summary>
        public override string ViewTitle => transService.GetLabel(Label.InterventionRequest).ToUpper();

        /// <summary>
        /// Working-request types are not filtered and are sorted by Code.
        /// </summary>
        public List<BackOfficeWorkingRequestType> WorkingRequestTypes
        {
            get
            {
                List<BackOfficeWorkingRequestType> list = new List<BackOfficeWorkingRequestType>();
                list.Add(EmptyWReqType);
                if (wreqSyncService.WorkingRequestTypes != null) list.AddRange(wreqSyncService.WorkingRequestTypes.OrderBy(o => o.Code));
                return list;
            }
        }
        #endregion

        /// <summary>
        /// Resolves WRequest.RefType against all synced types, with the same placeholder fallbacks
        /// as the other fields.
        /// </summary>
        public WorkType WOType
        {
            get
            {
                if (WRequest == null || String.IsNullOrEmpty(WRequest.RefType)) return EmptyType;
                var value = wreqSyncService.Types?.FirstOrDefault(x => x.Id == WRequest.RefType);
                return value != null ? value : EmptyType;
            }
            set
            {
                if (WRequest != null)
                {
                    if (value != null && !String.IsNullOrEmpty(value.Id) && value.Id != EmptyType.Id) WRequest.RefType = value.Id;
                    else WRequest.RefType = String.Empty;

                    RaisePropertyChanged(() => WOType);
                    RaisePropertyChanged(() => WorkTypeRequired);
                    RaisePropertyChanged(() => Required);

                    ParentNeedUpdate();
                }
            }
        }

        /// <summary>
        /// Resolves WRequest.RefWReqType. A cleared selection stores String.Empty and raises
        /// WReqTypeRequired.
        /// </summary>
        public BackOfficeWorkingRequestType WReqType
        {
            get
            {
                if (WRequest == null || String.IsNullOrEmpty(WRequest.RefWReqType)) return EmptyWReqType;
                var value = wreqSyncService.WorkingRequestTypes?.FirstOrDefault(x => x.Id == WRequest.RefWReqType);
                return value != null ? value : EmptyWReqType;
            }
            set
            {
                if (WRequest != null)
                {
                    if (value != null && !String.IsNullOrEmpty(value.Id) && value.Id != EmptyWReqType.Id) WRequest.RefWReqType = value.Id;
                    else WRequest.RefWReqType = String.Empty;

                    RaisePropertyChanged(() => WReqType);
                    RaisePropertyChanged(() => WReqTypeRequired);
                    RaisePropertyChanged(() => Required);

                    ParentNeedUpdate();
                }
            }
        }
        #endregion

        #region Labels
        public string PriorityLabel => transService.GetLabel(Label.Priority);
        public string RecipientLabel => transService.GetLabel(Label.Recipient);
        public string RequesterLabel => transService.GetLabel(Label.Requester);
        public string TechnoLabel => transService.GetLabel(Label.Techno);
        public string TypeLabel => transService.GetLabel(Label.TypeHintLib);
        public string WReqTypeLabel => transService.GetLabel(Label.WReqType);
        #endregion

        #region Enable - Disable
        /// <summary>
        /// Editable only when the whole view is enabled and the control settings for the request's
        /// RefBody enable the recipient control. WRequest is dereferenced directly here, unlike in
        /// the selected-item getters.
        /// </summary>
        public bool CanEnableRecipientSpinner
        {
            get
            {
                return ViewIsEnabled && NewControlService.GetControlInfoForBody(ControlIdentifier.Recipient, WRequest.RefBody).Enabled;
            }
        }
        public bool CanEnableRequesterSpinner
        {
            get
            {
                return ViewIsEnabled && NewControlService.GetControlInfoForBody(ControlIdentifier.Requester, WRequest.RefBody).Enabled;
            }
        }

        /// <summary>
        /// Enables the phone command only when the selected requester has a non-empty Phone. The
        /// placeholder requester has none set here, so it keeps the command disabled.
        /// </summary>
        private bool CanExecutePhone()
        {
            return !String.IsNullOrEmpty(Requester.Phone);
        }
        /// <summary>
        /// The remaining enabled flags follow the same rule: ViewIsEnabled and the per-body Enabled
        /// setting for that control.
        /// </summary>
        public bool PriorityEnabled => ViewIsEnabled && NewControlService.GetControlInfoForBody(ControlIdentifier.Priority, WRequest.RefBody).Enabled;

        public bool TechnologyEnabled => ViewIsEnabled && NewControlService.GetControlInfoForBody(ControlIdentifier.Techno, WRequest.RefBody).Enabled;

        public bool WorkTypeEnabled => ViewIsEnabled && NewControlService.GetControlInfoForBody(ControlIdentifier.WorkType, WRequest.RefBody).Enabled;
        public bool WReqTypeEnabled => ViewIsEnabled && NewControlService.GetControlInfoForBody(ControlIdentifier.WorkingRequestType, WRequest.RefBody).Enabled;
        #endregion

        #region Visible
        /// <summary>
        /// Reports whether the device can place phone calls, independent of the selected requester.
        /// </summary>
        public bool PhoneVisible => deviceInfo.HasPhoneSupported();
        public bool PriorityVisible => NewControlService.GetControlInfoForBody(ControlIdentifier.Priority, WRequest.RefBody).Visible;
        /// <summary>
        /// The recipient needs both the body's control setting and the back-office DisplayRecipient
        /// parameter to be shown.
        /// </summary>
        public bool RecipientVisible => NewControlService.GetControlInfoForBody(ControlIdentifier.Recipient, WRequest.RefBody).Visible && backOfficeParametersService.GetWorkRequestsParameters().DisplayRecipient;
        public bool RequesterVisible => NewControlService.GetControlInfoForBody(ControlIdentifier.Requester, WRequest.RefBody).Visible;
        public bool TechnologyVisible => NewControlService.GetControlInfoForBody(ControlIdentifier.Techno, WRequest.RefBody).Visible;
        public bool WorkTypeVisible => NewControlService.GetControlInfoForBody(ControlIdentifier.WorkType, WRequest.RefBody).Visible;
        /// <summary>
        /// Read only by WReqTypeVisible; the constructor sets it to true.
        /// </summary>
        private bool wReqTypeVisible = false;
        public bool WReqTypeVisible => NewControlService.GetControlInfoForBody(ControlIdentifier.WorkingRequestType, WRequest.RefBody).Visible && wReqTypeVisible;
        #endregion

        #region Required
        /// <summary>
        /// True when no priority is chosen and the control service marks priority as mandatory. A
        /// chosen priority makes it false whatever the setting.
        /// </summary>
        public bool PriorityRequired
        {
            get
            {
                return Priority.Id == EmptyPriority.Id && NewControlService.IsRequired(ControlIdentifier.Priority);
            }
        }
        public bool RecipientRequired
        {
            get
            {
                return Recipient.Id == EmptyRecipient.Id && NewControlService.IsRequired(ControlIdentifier.Recipient);
            }
        }
        public bool RequesterRequired
        {
            get
            {
                return Requester.Id == EmptyRequester.Id && NewControlService.IsRequired(ControlIdentifier.Requester);
            }
        }
        /// <summary>
        /// True if any one of the six fields is mandatory and still unset. Every setter re-raises
        /// it because any field can change the result.
        /// </summary>
        public override bool Required
        {
            get
            {
                return RequesterRequired || RecipientRequired || PriorityRequired || WorkTypeRequired || TechnologyRequired || WReqTypeRequired;
            }
        }
        public bool TechnologyRequired
        {
            get
            {
                return Techno.Id == EmptyTechno.Id && NewControlService.IsRequired(ControlIdentifier.Techno);
            }
        }
        public bool WorkTypeRequired
        {
            get
            {
                return WOType.Id == EmptyType.Id && NewControlService.IsRequired(ControlIdentifier.WorkType);
            }
        }
        public bool WReqTypeRequired
        {
            get
            {
                return WReqType.Id == EmptyWReqType.Id && NewControlService.IsRequired(ControlIdentifier.WorkingRequestType);
            }
        }
        #endregion

        #region ICommand
        /// <summary>
        /// Created once, on first access, and then reused. This keeps the instance that the
        /// Requester setter notifies the same as the one bound in the view.
        /// </summary>
        public IMvxCommand PhoneCommand
        {
            get
            {
                // CallRequester is the action and CanExecutePhone is the guard, which MvvmCross
                // checks before execution.
                phoneCommand = phoneCommand ?? new MvxCommand(CallRequester, CanExecutePhone);
                return phoneCommand;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Reads Requester.Phone at the moment of the call, so it dials whichever requester is
        /// currently selected.
        /// </summary>
        private void CallRequester()
        {
            xamarinEssentialsService.OpenPhoneDialer(Requester.Phone);
        }
        #endregion

        #region Attributes
 
        /// <summary>
        /// Assigned once by the static constructor and shared by all instances as the "nothing
        /// selected" entries.
        /// </summary>
        private static readonly WorkPriority EmptyPriority;
        private static readonly BackOfficeRecipient EmptyRecipient;
        private static readonly Requester EmptyRequester;
        private static readonly WorkTechno EmptyTechno;
        private static readonly WorkType EmptyType;
        private static readonly BackOfficeWorkingRequestType EmptyWReqType;

        private readonly IBackOfficeParametersService backOfficeParametersService;
        private readonly IDeviceInfo deviceInfo;
        private readonly ITranslationsService transService;
        private readonly IWReqSyncService wreqSyncService;
        private readonly IXamarinEssentialsService xamarinEssentialsService;

        /// <summary>
        /// Backing field for the lazily created PhoneCommand; it stays null until the command is
        /// first read.
        /// </summary>
        private IMvxCommand phoneCommand;
        #endregion
    }
}
