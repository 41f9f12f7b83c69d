/*
 * Declares the shared shapes for the mobile core's exchange with the back office. These are flag
 * groups gathered under BackOfficeParameters, request and result types sent to the server,
 * MvvmCross messages for sync and connection events, and a dialog base that turns callback prompts
 * into awaitable tasks. Paginated sync messages work out their WorkTicket and WorkType from the
 * runtime type name of their sender. SendResult gathers accepted and refused ids across several
 * sends through MergeIt. The dialog base also keeps three shared completion sources, and each must
 * be created with its SetNewTcs method before its GetTcs method awaits it.
 */
using DMA.Common.Enums;
using DMA.Common.Format;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.Sal;
using MvvmCross.Plugin.Messenger;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.Interfaces
{
    /// <summary>
    /// Pairs the measure inputs and meter inputs that went through; nothing here creates the lists,
    /// so both stay null until a caller assigns them.
    /// </summary>
    public class SuccessfullAssetReadableInput
    {
        public IList<BackOfficeAssetMeasureInput> SuccessfullMeasureInputs { get; set; }

        public IList<BackOfficeAssetMeterInput> SuccessfullMeterInputs { get; set; }
    }


}

//************************************************
// This class concern the multi database synchro
//************************************************

namespace CyveRo.Mobile.Core.Interfaces
{
    /// <summary>
    /// Nothing initializes Configs, so it is null until set.
    /// </summary>
    public class GetConfigResult
    {
        public List<Config> Configs { get; set; }

        public string LogOn { get; set; }
    }

    /// <summary>
    /// Carries nothing but the sender, so subscribers react only to its arrival.
    /// </summary>
    public class UserConnectedMessage : MvxMessage
    {
        public UserConnectedMessage(object sender) : base(sender)
        {
        }
    }
}

//************************************************
// This class concern the BackOfficeParameters
// Those parameters are interrogable from back office
// and from App configuration
//************************************************
namespace CyveRo.Mobile.Core.Interfaces
{
    public class AssetHistoryParameters
    {
        public bool IsDisplayQrCode { get; set; }
    }

    public class AssetMetersParameters
    {
        public bool DisplayAssetDiffenrential { get; set; }
    }

    public class AssetParameters
    {
        public bool DocumentRightPerBody { get; set; }

        public bool IsAssetOrComponent { get; set; }

        public bool IsVerifyItemExist { get; set; }
    }

    public class AssetSafetyNotesParameters
    {
        public bool DisplayAssetSafetyNotes { get; set; }
    }

    public class AuthenticationParameters
    {
        public AuthenticationContext Context { get; set; }

        /// <summary>
        /// Virtual so a subclass can compute it; its value alone decides which context type
        /// GetAuthenticationContext builds.
        /// </summary>
        public virtual bool DisplaySociety { get; set; }

        /// <summary>
        /// Writes its result to Context instead of returning it, so read Context after the call;
        /// when DisplaySociety is false the society argument is ignored and the context has no
        /// society.
        /// </summary>
        public void GetAuthenticationContext(string username, string password, string society)
        {
            if (!DisplaySociety)
            {
                Context = new UserNamePwdAuthenticationContext { UserName = username, Password = password };
            }
            else
            {
                Context = new UserNamePwdSocietyAuthenticationContext { UserName = username, Password = password, Society = society };
            }
        }
    }

    /// <summary>
    /// Groups the feature sections; none is created here, so each is null until assigned and
    /// readers must allow for a missing section.
    /// </summary>
    public class BackOfficeParameters
    {
        public AssetParameters AssetParameters { get; set; }

        public AssetSafetyNotesParameters AssetSafetyNotesParameters { get; set; }

        public AuthenticationParameters AuthenticationParameters { get; set; }

        public DateTimeParameters DateTimeParameters { get; set; }

        public DeepLinkingParameters DeepLinkingParameters { get; set; }

        public DefaultValuesParameters DefaultValuesParameters { get; set; }

        public InventoriesParameters InventoriesParameters { get; set; }

        public PartMovementsParameters PartMovementsParameters { get; set; }

        public PartParameters PartParameters { get; set; }

        public StoreParameters StoreParameters { get; set; }

        public WebServicesParameters WebServicesParameters { get; set; }

        public WorkOrderCreationParameters WorkOrderCreationParameters { get; set; }

        public WorkOrderPartsParameters WorkOrderPartsParameters { get; set; }
    }

    public class CustomFieldsParameters
    {
        public bool HasAssetDependency { get; set; }
    }

    public class DateTimeParameters
    {
        public bool DisplayTime { get; set; }
    }

    public class DeepLinkingParameters
    {
        public bool EnableDeepLinking { get; set; }
    }

    public class DefaultValuesParameters
    {
        public bool IdOnly { get; set; }
    }

    public class GlobalSyncParameters
    {
        public bool IsSyncParts { get; set; }
    }

    public class HttpClientParameters
    {
        public bool IsAddLocaleCookieInRequestHeader { get; set; }
    }

    public class InventoriesParameters
    {
        public bool DisplayState { get; set; }
    }

    /// <summary>
    /// Every flag defaults to false until it is set.
    /// </summary>
    public class MovementsParameters
    {
        public bool AssetReadOnly { get; set; }

        public bool BTReadOnly { get; set; }

        public bool ComponentReadOnly { get; set; }

        public bool CostCenterReadOnly { get; set; }

        public bool DisplayAsset { get; set; }

        public bool DisplayBT { get; set; }

        public bool DisplayComponent { get; set; }

        public bool DisplayContextTuple { get; set; }

        public bool DisplayCostCenter { get; set; }

        public bool DisplayDate { get; set; }

        public bool DisplayPrice { get; set; }

        public bool DisplayRecalculateVac { get; set; }

        public bool DisplayWorkType { get; set; }

        public bool InitOnlyWithLastStore { get; set; }
    }

    public class PartMovementsParameters
    {
        public bool AskForNullPrice { get; set; }

        public bool FilterOnStockManagement { get; set; }

        public bool PartMovementRightPerBody { get; set; }

        public bool ShowOMTitle { get; set; }
    }

    public class PartParameters
    {
        public bool DisplayPartSyncDiff { get; set; }

        public bool SmallPageSizePaginatedSync { get; set; }
    }

    public class SchedulerParameters
    {
        public bool RightsByButton { get; set; }
    }

    public class StoreParameters
    {
        public bool HasSyncDiff { get; set; }
    }

    public class WebServicesParameters
    {
        public bool DownloadAssetBrandAndModel { get; set; }

        public bool DownloadInventoryState { get; set; }

        public bool DownloadJobTaskParameters { get; set; }

        public bool DownloadOperatingStatus { get; set; }

        public bool DownloadUnits { get; set; }

        public bool DownloadWorkingRequestTypes { get; set; }

        public bool DownloadWorkRequestTitle { get; set; }
    }

    public class WorkingRequestTypeParameters
    {
        public bool HasSyncDiff { get; set; }
    }

    public class WorkOrderCreationParameters
    {
        public bool CodeVisible { get; set; }
    }

    public class WorkOrderJobTaskParameters
    {
        public bool DisplayComment { get; set; }

        public bool DisplayDuration { get; set; }

        public bool SearchAssetReadable { get; set; }
    }

    public class WorkOrderMeterParameters
    {
        public bool ConfirmMeterValueGreater { get; set; }

        public bool ConfirmMeterValueSmaller { get; set; }

        public bool DenyMeterValueSmaller { get; set; }
    }

    public class WorkOrderPartsParameters
    {
        public bool CanEditStoreIfReal { get; set; }

        public bool DisplayAchieved { get; set; }

        public bool DisplayDueQuantity { get; set; }

        public bool DisplayStore { get; set; }

        public bool IsFilterOnEntity { get; set; }

        public bool IsFilterOnStoreManagment { get; set; }
    }

    public class WorkOrderTechniciansParameters
    {
        public bool ChooseNoDoubleNewTechnician { get; set; }

        public bool DisplayAchieved { get; set; }

        public bool DisplayInterventionTime { get; set; }
    }

    public class WorkRequestRecipientsParameters
    {
        public bool DisplayAchieved { get; set; }
    }

    public class WorkRequestsParameters
    {
        public bool ClosureIsAllowedForActivity { get; set; }

        public bool DisplayRecipient { get; set; }

        public bool HasWorkRequestToWorkOrderAndHasToCheckCreateWORight { get; set; }

        public bool HasWorkRequestToWorkOrderAndHasToCheckWRToWORight { get; set; }

        public bool HasWorkRequestToWorkOrderAndUseCustomField { get; set; }

        public bool LocalisationVisible { get; set; }
    }

    public class WorkRequestToWorkOrderParameters
    {
        public bool CanConvertWRequestToWOrkOrder { get; set; }
    }

    /// <summary>
    /// Every flag defaults to false until it is set.
    /// </summary>
    public class WorksParameters
    {
        public bool AssetReadOnly { get; set; }

        public bool ComponentReadOnly { get; set; }

        public bool CostCenterReadOnly { get; set; }

        public bool DisplayAssetOperatingStatus { get; set; }

        public bool DisplayCodeCustomCell { get; set; }

        public bool DisplayComponent { get; set; }

        public bool DisplayCostCenter { get; set; }

        public bool DisplayDueStartDate { get; set; }

        public bool DisplayIncidentStartDate { get; set; }

        public bool DisplayStatesList { get; set; }

        public bool UseAssetIdForAssetTree { get; set; }

        // Temporarily disable modifications when a reporting is created because if we change the Work department
        // the machine state is false so the call is refused
        public bool IsReportCreated { get; set; }
    }
}

//************************************************
// This class concerns updates with the servers
//************************************************

namespace CyveRo.Mobile.Core.Interfaces
{
    public class AvailabilityResponse
    {
        public bool Available { get; set; }

        public string Response { get; set; }
    }

    // Message exchanged between Mobile and BackOffice during authentication
    public class AMAuthRequestMessage : BaseAuthRequestMessage
    {
        public string AppId { get; set; }

        public string Passwd { get; set; }

        public string UserId { get; set; }
    }

    /// <summary>
    /// The class and new() constraint requires TItem to be a reference type with a public
    /// parameterless constructor; the result pairs items with the string ids of deleted items, both
    /// null until assigned.
    /// </summary>
    public class ResultGetItem<TItem>
    where TItem : class, new()
    {
        public IList<TItem> BackOfficeItems { get; set; }

        public IList<string> DeletedItems { get; set; }
    }

    [TypeToUrl("WSWorkOrder")]
    public class ResultGetWorkOrder
    {
        public IList<string> DeletedWorkOrders { get; set; }

        /// <summary>
        /// Both lists stay null until assigned.
        /// </summary>
        public IList<WorkOrder> WorkOrders { get; set; }
    }

    // This object will be serialized in Json to be send to the server
    public class SendFileRequest : RequestMessage
    {
        /// <summary>
        /// Kept in a private field behind GetFile and SetFile rather than a public property, so a
        /// serializer that writes only public properties leaves the raw bytes out of the JSON.
        /// </summary>
        private byte[] file;

        public string ContentType { get; set; }

        public DateTimeOffset FileDate { get; set; }

        public string FileDateName { get; set; }

        public string FormFileName { get; set; }

        public string NameFile { get; set; }

        public string NameRefObject { get; set; }

        public string RefObject { get; set; }

        public byte[] GetFile()
        {
            return file;
        }

        /// <summary>
        /// Stores the array reference as given with no copy, so later changes to that array show
        /// through GetFile.
        /// </summary>
        public void SetFile(byte[] f)
        {
            file = f;
        }
    }

    // This is the result for sending a file
    public class SendFileResult : RequestResult
    {
        public string FileName { get; set; }
    }

    // This object will be serialized in Json to be send to the server
    [TypeToUrl("WSWorkRequestToWorkOrder")]
    public class WorkRequestToWorkOrderRequest : RequestMessage
    {
        public IList<AppCustomField> AppCustomsFields { get; set; }

        /// <summary>
        /// AppCustomsFields is null unless the caller fills it.
        /// </summary>
        public string WorkRequestId { get; set; }
    }
}

//************************************************
// This class concern the common messages
//************************************************
namespace CyveRo.Mobile.Core.Interfaces
{
    public class BackOfficeInventorySyncBegin : MvxMessage
    {
        public BackOfficeInventorySyncBegin(object sender) : base(sender)
        {
        }
    }

    public class BackOfficeInventorySyncEnd : MvxMessage
    {
        public BackOfficeInventorySyncEnd(object sender) : base(sender)
        {
        }
    }

    public class BackOfficeChangeMessage : MvxMessage
    {
        public BackOfficeChangeMessage(object sender) : base(sender)
        {
        }
    }

    public class DisconnectionMessage : MvxMessage
    {
        public DisconnectionMessage(object sender) : base(sender)
        {
        }
    }

    /// <summary>
    /// Pairs an asset with a counter that starts at 0; nothing here changes the counter, so callers
    /// keep it up to date themselves.
    /// </summary>
    public class EditingBackOfficeAsset
    {
        public BackOfficeAsset BackOfficeAsset { get; set; }

        public int InstancesCount { get; set; } = 0;
    }
}

//************************************************
// This class concern the dialogs handlers
//************************************************
namespace CyveRo.Mobile.Core.Interfaces
{
    public class AskDecimalParameters
    {
        /// <summary>
        /// Builds a new instance on every read, so a caller that changes the returned object never
        /// changes the defaults seen by others: empty input refused, negatives allowed.
        /// </summary>
        public static AskDecimalParameters Default { get => new AskDecimalParameters { AllowEmpty = false, AllowNegative = true }; }

        public bool AllowEmpty { get; set; }

        public bool AllowNegative { get; set; }
    }

    public class LogOnPwdResult
    {
        public string LogOn { get; set; }

        public string Passwd { get; set; }
    }

    public class LogOnPwdSocietyResult : LogOnPwdResult
    {
        public string Society { get; set; }
    }

    /// <summary>
    /// Each async method makes its own TaskCompletionSource, passes its completion into the
    /// matching abstract callback method, and awaits it, so platform subclasses only implement the
    /// callback forms. The TcsBool, TcsDecimal and TcsString properties are a separate shared
    /// channel.
    /// </summary>
    public abstract class MessageDialogBase : IMessageDialog
    {
        public TaskCompletionSource<bool> TcsBool { get; private set; }

        public TaskCompletionSource<decimal> TcsDecimal { get; private set; }

        public TaskCompletionSource<string> TcsString { get; private set; }

        public async Task<bool> AskAsync(string yes, string no, string title, string mess)
        {
            TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
            // TrySetResult ignores any call after the first, so a platform dialog that fires a
            // callback twice, or fires both, still completes the task once.
            Ask(yes, no, title, mess, () => tcs.TrySetResult(true), () => tcs.TrySetResult(false));
            return await tcs.Task;
        }

        public abstract void Ask(string yes, string no, string title, string mess, Action yesAction, Action noAction);

        public async Task<DateTime> AskDateAsync(DateTime utcDate, string text, string validText)
        {
            TaskCompletionSource<DateTime> tcs = new TaskCompletionSource<DateTime>();
            // Cancel does not throw here; it yields DateTime.MinValue, so callers must check for
            // that value.
            AskDate(utcDate, text, validText, d => tcs.TrySetResult(d), () => tcs.TrySetResult(DateTime.MinValue));
            return await tcs.Task;
        }

        public abstract void AskDate(DateTime utcDate, string text, string validText, Action<DateTime> okAction, Action cancelAction);

        public abstract void AskDateTime(DateTime utcDate, string text, string validText, Action<DateTime> okAction);

        public async Task<decimal> AskDecimalAsync(string text, string cancelText, string validText)
        {
            TaskCompletionSource<decimal> tcs = new TaskCompletionSource<decimal>();
            // Cancel marks the task canceled, so the await throws TaskCanceledException, unlike
            // the date and time prompts.
            AskDecimal(text, cancelText, validText, d => tcs.TrySetResult(d), () => tcs.TrySetCanceled());
            return await tcs.Task;
        }

        public abstract void AskDecimal(string text, string cancelText, string validText, Action<decimal> okAction, Action cancelAction);

        public async Task<decimal?> AskDecimalAsync(string text, string cancelText, string validText, AskDecimalParameters parameters)
        {
            TaskCompletionSource<decimal?> tcs = new TaskCompletionSource<decimal?>();
            // A null parameters argument is replaced by AskDecimalParameters.Default; the callback
            // takes decimal?, so a null from the dialog comes back as the result, and cancel
            // throws TaskCanceledException.
            AskDecimal(text, cancelText, validText, parameters ?? AskDecimalParameters.Default, d => tcs.TrySetResult(d), () => tcs.TrySetCanceled());
            return await tcs.Task;
        }

        public abstract void AskDecimal(string text, string cancelText, string validText, AskDecimalParameters parameters, Action<decimal?> okAction, Action cancelAction);

        public async Task<LogOnPwdResult> AskLogOnPwdAsync(string logOnText, string pwdText, string validText, string cancelText, string text)
        {
            TaskCompletionSource<LogOnPwdResult> tcs = new TaskCompletionSource<LogOnPwdResult>();
            // Each null label becomes an empty string before the abstract call, so implementations
            // never receive a null text; cancel throws TaskCanceledException on await.
            AskLogOnPwd(logOnText ?? string.Empty, pwdText ?? string.Empty, validText ?? string.Empty, cancelText ?? string.Empty, text ?? string.Empty, res => tcs.TrySetResult(res), () => tcs.TrySetCanceled());
            return await tcs.Task;
        }

        public abstract void AskLogOnPwd(string logOnText, string pwdText, string validText, string cancelText, string text, Action<LogOnPwdResult> validAction, Action cancelAction);

        public abstract void AskLogOnPwdSociety(string logOnText, string pwdText, string societyText, string validText, string cancelText, string text, Action<LogOnPwdSocietyResult> validAction, Action cancelAction);

        public abstract void AskText(string title, string text, string cancelText, string validText, Action<string> okAction, Action cancelAction);

        public abstract void AskTextForScan(string title, string cancelText, Action<string> okAction, Action cancelAction);

        public async Task<DateTime> AskTimeAsync(DateTime utcDate, string text, string validText)
        {
            TaskCompletionSource<DateTime> tcs = new TaskCompletionSource<DateTime>();
            // Like AskDateAsync, cancel yields DateTime.MinValue instead of throwing.
            AskTime(utcDate, text, validText, d => tcs.TrySetResult(d), () => tcs.TrySetResult(DateTime.MinValue));
            return await tcs.Task;
        }

        public abstract void AskTime(DateTime utcDate, string text, string validText, Action<DateTime> okAction, Action cancelAction);

        public async Task<int> ChooseAsync(string cancelText, string title, List<KeyValuePair<string, bool>> items)
        {
            TaskCompletionSource<int> tcs = new TaskCompletionSource<int>();
            // The int handed to the callback becomes the result unchanged; cancel throws
            // TaskCanceledException on await.
            Choose(cancelText, title, items, i => tcs.TrySetResult(i), () => tcs.TrySetCanceled());
            return await tcs.Task;
        }

        public abstract void Choose(string cancelText, string title, List<KeyValuePair<string, bool>> items, Action<int> chooseAction, Action cancelAction);

        /// <summary>
        /// Awaits the shared TcsBool, which other code must complete through the TcsBool property;
        /// SetNewTcsBool must run first, or TcsBool is null and this throws NullReferenceException.
        /// </summary>
        public async Task<bool> GetTcsBoolResult()
        {
            bool res = await TcsBool.Task;
            return res;
        }

        /// <summary>
        /// Same rule as GetTcsBoolResult: SetNewTcsDecimal must run first.
        /// </summary>
        public async Task<decimal> GetTcsDecimalResult()
        {
            decimal res = await TcsDecimal.Task;
            return res;
        }

        /// <summary>
        /// Same rule as GetTcsBoolResult: SetNewTcsString must run first.
        /// </summary>
        public async Task<string> GetTcsStringResult()
        {
            string res = await TcsString.Task;
            return res;
        }

        public abstract void SendLightMessage(string message);

        public abstract void SendMessage(string message, string title);

        public abstract void SendMessage(string message);

        /// <summary>
        /// Replaces the source; anyone already awaiting the old TcsBool.Task keeps waiting on the
        /// old one, which no longer has a public handle.
        /// </summary>
        public void SetNewTcsBool()
        {
            TcsBool = new TaskCompletionSource<bool>();
        }

        public void SetNewTcsDecimal()
        {
            TcsDecimal = new TaskCompletionSource<decimal>();
        }

        public void SetNewTcsString()
        {
            TcsString = new TaskCompletionSource<string>();
        }
    }

    public class Migration
    {
        public string Id { get; set; }

        public string OriginalText { get; set; }

        public string Sha512 { get; set; }
    }

    public class ControlInfo
    {
        public bool Enabled { get; set; }

        public ControlIdentifier Id { get; set; }

        /// <summary>
        /// Derived, not stored: always the opposite of Enabled, so setting Enabled is the only way
        /// to change it.
        /// </summary>
        public bool ReadOnly
        {
            get { return !Enabled; }
        }

        public bool Visible { get; set; }

        public override string ToString()
        {
            // Uses the current culture; with Visible true and Enabled false it gives "ControlInfo:
            // Id=…, Visible=True, Enabled=False", where Id is written by ControlIdentifier's own
            // ToString.
            return string.Format(CultureInfo.CurrentCulture, "ControlInfo: Id={0}, Visible={1}, Enabled={2}", Id, Visible, Enabled);
        }
    }

    public abstract class PaginatedSyncMessage : MvxMessage
    {
        /// <summary>
        /// The sender is required: a null sender throws NullReferenceException at GetType before
        /// any property is set.
        /// </summary>
        protected PaginatedSyncMessage(object sender) : base(sender)
        {
            // The match is on the exact runtime type name, not on inheritance, so a subclass with
            // a different name falls to the default branch. For example, a
            // PartPaginatedSyncService sender gives WorkType PartSync and that service's Ticket.
            switch (sender.GetType().Name)
            {
                case "AssetPaginatedSyncService":
                    WorkTicket = (sender as Sal.PaginatedSync.Assets.AssetPaginatedSyncService).Ticket;
                    WorkType = Sal.Scheduler.AsyncWork.AsyncWorkType.AssetSync;
                    break;
                case "PartPaginatedSyncService":
                    WorkTicket = (sender as Sal.PaginatedSync.Parts.PartPaginatedSyncService).Ticket;
                    WorkType = Sal.Scheduler.AsyncWork.AsyncWorkType.PartSync;
                    break;
                case "StorageLocationPaginatedSyncService":
                    WorkTicket = (sender as Sal.PaginatedSync.StorageLocations.StorageLocationPaginatedSyncService).Ticket;
                    WorkType = Sal.Scheduler.AsyncWork.AsyncWorkType.StorageLocationSync;
                    break;
                case "StorePaginatedSyncService":
                    WorkTicket = (sender as Sal.PaginatedSync.Stores.StorePaginatedSyncService).Ticket;
                    WorkType = Sal.Scheduler.AsyncWork.AsyncWorkType.StoreSync;
                    break;
                // The two send-work cases read Ticket through the AsyncWorkBase base type rather
                // than their own type.
                case "WorkOrderSendWork":
                    WorkTicket = (sender as Sal.Scheduler.AsyncWork.AsyncWorkBase).Ticket;
                    WorkType = Sal.Scheduler.AsyncWork.AsyncWorkType.WorkOrderSend;
                    break;
                case "WorkOrderPaginatedSyncService":
                    WorkTicket = (sender as Sal.PaginatedSync.WorkOrders.WorkOrderPaginatedSyncService).Ticket;
                    WorkType = Sal.Scheduler.AsyncWork.AsyncWorkType.WorkOrderSync;
                    break;
                case "WorkRequestSendWork":
                    WorkTicket = (sender as Sal.Scheduler.AsyncWork.AsyncWorkBase).Ticket;
                    WorkType = Sal.Scheduler.AsyncWork.AsyncWorkType.WorkRequestSend;
                    break;
                case "WorkRequestPaginatedSyncService":
                    WorkTicket = (sender as Sal.PaginatedSync.WorkRequests.WorkRequestPaginatedSyncService).Ticket;
                    WorkType = Sal.Scheduler.AsyncWork.AsyncWorkType.WorkRequestSync;
                    break;
                // Only WorkType is set here, so WorkTicket keeps its default Guid.Empty for
                // unrecognized senders.
                default:
                    WorkType = Sal.Scheduler.AsyncWork.AsyncWorkType.Unknown;
                    break;
            }
        }

        /// <summary>
        /// Stays null until a sender sets Max, so subscribers must treat null as not given.
        /// </summary>
        private int? max = null;

        public int? Max
        {
            get { return max; }
            set { max = value; }
        }

        public Guid WorkTicket { get; set; }

        public Sal.Scheduler.AsyncWork.AsyncWorkType WorkType { get; set; }
    }

    public class PaginatedSyncStartMessage : PaginatedSyncMessage
    {
        public PaginatedSyncStartMessage(object sender) : base(sender)
        {
        }
    }

    public class PaginatedSyncProgressMessage : PaginatedSyncMessage
    {
        /// <summary>
        /// Like Max, null until set, so readers must handle a missing count.
        /// </summary>
        private int? count = null;

        public PaginatedSyncProgressMessage(object sender) : base(sender)
        {
        }

        public int? Count
        {
            get { return count; }
            set { count = value; }
        }
    }

    public class PaginatedSyncEndMessage : PaginatedSyncMessage
    {
        public PaginatedSyncEndMessage(object sender) : base(sender)
        {
        }

        /// <summary>
        /// Null unless the sender sets it before publishing.
        /// </summary>
        public SendResult SendRes { get; set; }
    }

    public class WorkOrderNumberChanged : MvxMessage
    {
        public WorkOrderNumberChanged(object sender) : base(sender)
        {
        }
    }

    public class WorkRequestNumberChanged : MvxMessage
    {
        public WorkRequestNumberChanged(object sender) : base(sender)
        {
        }
    }
}

//************************************************
// This class concern the platforms system
//************************************************
namespace CyveRo.Mobile.Core.Interfaces
{
    public abstract class PlatformServiceBase : IPlatformService
    {
        public abstract Uri AppStoreDmaUrl();

        public abstract Uri PackageUpdateUrl();

        public string TargetVersion { get; set; }

        public virtual bool UseLatestVersionPlugin { get; set; }
    }

    public class SignatureConfig
    {
        public string CancelText { get; set; }

        public string ClearText { get; set; }

        public string EnterSignText { get; set; }

        public string OkText { get; set; }

        public string TitleText { get; set; }

        /// <summary>
        /// When true, the signing screen also asks who signs, above the pad.
        /// </summary>
        public bool IsSignatoryVisible { get; set; }

        /// <summary>
        /// Labels of the signatory field and of the box that fills it with the current user.
        /// </summary>
        public string LabelSignatary { get; set; }

        public string LabelISign { get; set; }

        /// <summary>
        /// Name written in the signatory field when the user signs for themselves.
        /// </summary>
        public string CurrentUserFirstNameAndLastName { get; set; }
    }

    public class SignatureResult
    {
        /// <summary>
        /// Kept as the reference passed in; GetSignatureBytes returns that same array, which may be
        /// null.
        /// </summary>
        private readonly byte[] signArr = null;

        public SignatureResult(bool done, byte[] signature)
        {
            Done = done;
            signArr = signature;
        }

        /// <summary>
        /// Also keeps the signatory's name; null when the user signed for themselves.
        /// </summary>
        public SignatureResult(bool done, byte[] signature, string signatory) : this(done, signature)
        {
            Signatory = signatory;
        }

        public bool Done { get; private set; }

        public string Signatory { get; private set; }

        public byte[] GetSignatureBytes()
        {
            return signArr;
        }
    }
}

//************************************************
// This class concern the work order spentTime
//************************************************
namespace CyveRo.Mobile.Core.Interfaces
{
    public class SpentTimeChangedEventArgs : EventArgs
    {
        public string RefWO { get; set; }
    }
}

//************************************************
// This class concern the results we need to return
// when we send data to back office
//************************************************
namespace CyveRo.Mobile.Core.Interfaces
{
    public class SendResult
    {
        /// <summary>
        /// Both lists exist from construction and have private setters, so MergeIt and callers can
        /// add to them with no null checks; IsUnknownError keeps its default false.
        /// </summary>
        public SendResult()
        {
            IsNetworkError = false;
            MessageToDisplay = null;
            Accepted = new List<string>();
            Refused = new List<string>();
        }

        public List<string> Accepted { get; private set; }

        public bool IsNetworkError { get; set; }

        public bool IsUnknownError { get; set; }

        public string MessageToDisplay { get; set; }

        public List<string> Refused { get; private set; }

        /// <summary>
        /// Folds another result into this one: messages are joined, both flags are taken from the
        /// incoming result, and its ids are appended. A null argument throws
        /// NullReferenceException.
        /// </summary>
        public void MergeIt(SendResult sendResult)
        {
            // The else belongs to the inner if: an empty incoming message leaves this message as
            // it is, and otherwise, with "A" here and "B" incoming, the result is "A", a newline,
            // then "B", or just "B" when this message was empty.
            if (!string.IsNullOrEmpty(sendResult.MessageToDisplay))
                if (!string.IsNullOrEmpty(MessageToDisplay))
                    MessageToDisplay = MessageToDisplay + StringHelper.NewLine + sendResult.MessageToDisplay;
                else
                    MessageToDisplay = sendResult.MessageToDisplay;
            // Both flags are overwritten, not combined, so after several merges they reflect only
            // the last merged result; merging a true then a false leaves false.
            IsUnknownError = sendResult.IsUnknownError;
            IsNetworkError = sendResult.IsNetworkError;
            // AddRange appends without removing duplicates, so an id accepted in two merged
            // results appears twice.
            Accepted.AddRange(sendResult.Accepted);
            Refused.AddRange(sendResult.Refused);
        }
    }
}
