/*
 * Manages the recipients of the work request being edited. The Recipients property builds one row
 * view model per entry in WRequest.Recipients and takes each display name from a back-office
 * recipient list that is fetched once and then cached. Adding a recipient opens a recipient search
 * screen and appends the chosen item to WRequest.Recipients in memory. Deleting a recipient asks
 * for confirmation and then goes through the sync service. After an add or a delete attempt,
 * RaiseRecipientsChanged rebuilds the rows, updates the parent and re-evaluates Required;
 * WReqRecipientVM is a small row type whose Enabled follows RightEnabled.
 */
using System;
using System.Windows.Input;
using System.Collections.Generic;
using CyveRo.Mobile.Core.Interfaces;
using DMA.Common.Enums;
using CyveRo.Mobile.Core.ViewModels.Common;
using CyveRo.Mobile.Core.Models;
using MvvmCross.Commands;
using System.Linq;
using System.Windows;
using System.Threading.Tasks;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using CyveRo.Mobile.Core.ViewModels.Recipients;
using DMA.Common.Models;

namespace CyveRo.Mobile.Core.ViewModels.WorkRequests
{
    public class WorkRequestRecipientsViewModel : WorkRequestChildViewModel
    {
        ITranslationsService transService;
        IWReqSyncService wreqSyncService;
        IMessageDialog messDial;
        IMvxNavigationService navigationservice;
        ICultureAndGlobalizationService cultureAndGlobalizationService;
        IRecipientsService recipientService;

        MvxAsyncCommand<NewRecipientVM<WRNewWorkRequestRecipient>> deleteNewRecipientCommand;
        IMvxAsyncCommand searchRecipientCommand;

        /// <summary>
        /// Cache of back-office recipients used for name lookups; it stays null until the
        /// Recipients getter first runs and is never reloaded after that.
        /// </summary>
        IList<BackOfficeRecipient> backOfficeRecipients = null;

        public WorkRequestRecipientsViewModel(ICheckAuthService checkAuthService, ICurrentEditingDocument currentEditingDocument,
                                            IWReqSyncService wreqSyncService, ITranslationsService transService,
                                            IMessageDialog messDial, IMvxLogProvider mvxLogProvider, IMvxNavigationService navigationservice,
                                            ICultureAndGlobalizationService cultureAndGlobalizationService,
                                            IRecipientsService recipientService,
                                            INewControlService newControlService) : base(checkAuthService, currentEditingDocument, mvxLogProvider, newControlService)
        {
            this.transService = transService;
            this.wreqSyncService = wreqSyncService;
            this.messDial = messDial;
            this.navigationservice = navigationservice;
            this.cultureAndGlobalizationService = cultureAndGlobalizationService;
            this.recipientService = recipientService;
        }
        /// <summary>
        /// True only when the request has no recipients and the Recipients control is marked
        /// required; for example, an empty list with the control required gives true, while one
        /// recipient gives false whatever the control setting.
        /// </summary>
        public bool RecipientsRequired { get { return (WRequest.Recipients == null || WRequest.Recipients.Count == 0) && NewControlService.IsRequired(ControlIdentifier.Recipients); } }

        public override bool Required => RecipientsRequired;

        public string AddRecipientLabel => transService.GetLabel(Label.Add).ToUpper();
        public override string ViewTitle => transService.GetLabel(Label.LbWrone).ToUpper();
        /// <summary>
        /// The command is created on first access and the same instance is returned afterwards.
        /// </summary>
        public IMvxAsyncCommand SelectRecipientCommand => searchRecipientCommand = searchRecipientCommand ??
                    new MvxAsyncCommand(ChooseRecipient);

        private ICommand DeleteNewRecipientCommand => deleteNewRecipientCommand = deleteNewRecipientCommand ??
                            new MvxAsyncCommand<NewRecipientVM<WRNewWorkRequestRecipient>>(ExecuteDeleteRecipient);


        public bool AddRecipientEnabled => ViewIsEnabled;
        /// <summary>
        /// Each read builds a new list of row view models, so every Recipients property change
        /// hands the view new instances. Rows alternate IsEven starting with true (true, false,
        /// true…) and the final row gets IsLast; with a null or empty recipient list the result is
        /// empty and Last() is never reached.
        /// </summary>
        public List<NewRecipientVM<WRNewWorkRequestRecipient>> Recipients
        {
            get
            {
                if (backOfficeRecipients == null)
                {
                    backOfficeRecipients = recipientService.GetRecipientsLight();
                }
                List<NewRecipientVM<WRNewWorkRequestRecipient>> ret = new List<NewRecipientVM<WRNewWorkRequestRecipient>>();
                if (WRequest.Recipients != null && WRequest.Recipients.Count > 0)
                {
                    var isEven = true;
                    foreach (var aWreqRecipient in WRequest.Recipients)
                    {
                        var reqName = string.Empty;
                        // A recipient with no matching back-office entry keeps an empty name
                        // instead of being dropped.
                        var backOfficeRecipient = backOfficeRecipients.FirstOrDefault(x => x.Id == aWreqRecipient.RefRecipient);
                        if (backOfficeRecipient != null)
                        {
                            reqName = GetNameFromRecipientRef(backOfficeRecipient.Id);
                        }
                        var recipientVM = new NewRecipientVM<WRNewWorkRequestRecipient>(
                            RaiseRecipientsChanged, aWreqRecipient, ExecuteFlashCodeAsync, ViewIsEnabled)
                        {
                            IsEven = isEven,
                            DeleteCommand = DeleteNewRecipientCommand,
                            Name = reqName
                        };
                        ret.Add(recipientVM);
                        isEven = !isEven;
                    }
                    ret.Last().IsLast = true;
                }
                return ret;
            }
        }
        /// <summary>
        /// Returns an empty string when no cached back-office recipient has the given Id; otherwise
        /// the culture service formats the name.
        /// </summary>
        string GetNameFromRecipientRef(string refRecipient)
        {
            string ret = string.Empty;

            var recipient = backOfficeRecipients.FirstOrDefault(x => x.Id == refRecipient);
            if (recipient != null)
            {
                ret = cultureAndGlobalizationService.GetNameFromBackOfficeRecipient(recipient);
            }

            return ret;
        }
        /// <summary>
        /// Creates the recipient list when it is missing, then adds an entry whose own Id and
        /// RefRecipient are both the chosen recipient's Id and whose RefWR is the request Id. No
        /// duplicate check happens here, because the search screen excludes existing recipients.
        /// </summary>
        void ExecuteAddRecipient(BackOfficeRecipient Recipient)
        {
            if (WRequest.Recipients == null)
                WRequest.Recipients = new List<WRNewWorkRequestRecipient>();

            WRequest.Recipients.Add(new WRNewWorkRequestRecipient
            {
                Id = Recipient.Id,
                RefWR = WRequest.Id,
                RefRecipient = Recipient.Id
            });
            RaiseRecipientsChanged();
        }

        /// <summary>
        /// A null row is ignored. The rows are refreshed whether or not the user confirms, and only
        /// a confirmed delete reaches the sync service for the current AppWRequest.
        /// </summary>
        private async Task ExecuteDeleteRecipient(NewRecipientVM<WRNewWorkRequestRecipient> appWORecipientVM)
        {
            if (appWORecipientVM != null)
            {
                bool delete = await messDial.AskAsync(transService.GetLabel(Label.MessageDelete), transService.GetLabel(Label.LbRecipients), string.Empty, transService.GetLabel(Label.Remove));
                if (delete)
                    await wreqSyncService.DeleteRecipientAsync(this.AppWRequest, appWORecipientVM.Id);
                RaiseRecipientsChanged();
            }
        }

        private Task ExecuteFlashCodeAsync(AppWorkRequestResourceRecipientMobile Recipient)
        {
            messDial.SendLightMessage("Not implemented");
            return Task.CompletedTask;
        }

        /// <summary>
        /// Recipients is raised first so the rows rebuild, and Required is raised last because it
        /// depends on the updated recipient count.
        /// </summary>
        void RaiseRecipientsChanged()
        {
            RaisePropertyChanged(() => Recipients);
            ParentNeedUpdate();
            RaisePropertyChanged(() => Required);
        }

        async Task ChooseRecipient()
        {
            await ChooseRecipientWithList();
        }

        /// <summary>
        /// Cancelling navigation throws TaskCanceledException, which is logged at trace level and
        /// swallowed, so a closed search screen adds nothing and raises no error.
        /// </summary>
        async Task ChooseRecipientWithList()
        {
            try
            {
                var param = new ItemSearchViewModelParameters();
                param.SearchText = string.Empty;
                param.RefBody = WRequest.RefBody;
                param.IsVerifyItemExist = true;
                // Excludes recipients already on the request so the search list cannot offer a
                // duplicate; a missing list is treated as empty.
                param.NotIn = (WRequest.Recipients ?? new List<WRNewWorkRequestRecipient>()).Select(x => x.Id).ToList();
                // Waits until the search screen closes; a null result or a null Item means nothing
                // was picked and the request is left unchanged.
                var ret = await navigationservice.Navigate<RecipientSearchViewModel, ItemSearchViewModelParameters, ItemSearchViewModelResult<BackOfficeRecipient>>(param);
                if (ret?.Item != null)
                {
                    ExecuteAddRecipient(ret.Item);
                }
            }
            catch (TaskCanceledException tce)
            {
                MvxLog.Trace(tce.Message);
            }
        }
    }
    
    /// <summary>
    /// Row type built from a ResourceWorkRequestRecipientMobile that passes its change callback and
    /// enabled flag to RecipientVM.
    /// </summary>
    public class WReqRecipientVM : RecipientVM
    {
        public WReqRecipientVM(ResourceWorkRequestRecipientMobile recipient, Action raisePropertyChanged, bool enabled)
                                : base(raisePropertyChanged, recipient, enabled)
        {
        }

        public bool Enabled
        {
            get
            {
                // Same value as RightEnabled, returned as a read-only property.
                if (!RightEnabled) return false;
                return true;
            }
        }
    }
}
