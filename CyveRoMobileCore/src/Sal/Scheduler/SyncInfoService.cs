/*
 * Tracks the latest sync status for each AsyncWorkType from messenger events, so it can be shown
 * to the user. The constructor fills a dictionary with placeholder entries that carry the last
 * sync dates from settings, then subscribes five handlers on the main thread. Each handler turns
 * its event into a SyncInfoServiceMessage, stores it under its work type and republishes it.
 * Scheduler log events instead update the Unknown entry in place and add to its capped history.
 * Disposing removes all subscriptions.
 */
using System;
using System.Collections.Generic;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Sal.Scheduler.AsyncWork;
using MvvmCross.Plugin.Messenger;

namespace CyveRo.Mobile.Core.Sal.Scheduler
{
    public class SyncInfoService : ISyncInfoService
    {
        private readonly ICultureAndGlobalizationService cultureAndGlobalizationService;
        private readonly IMvxMessenger mvxMessenger;
        private readonly IMainSettings settings;

        /// <summary>
        /// The shared state read by the UI through GetCurrentSyncInfo. Handlers overwrite its
        /// entries, and ClearSchedulerLogHistory replaces the whole dictionary.
        /// </summary>
        private Dictionary<AsyncWorkType, SyncInfoServiceMessage> lastSyncInfoBySyncTypeDictionary;

        /// <summary>
        /// Subscription tokens are kept in fields so UnsubscribeMessages can release each one.
        /// </summary>
        protected MvxSubscriptionToken tokenSyncEnd;
        protected MvxSubscriptionToken tokenSyncProgress;
        protected MvxSubscriptionToken tokenSyncStart;

        private MvxSubscriptionToken tokenInventorySyncEnd;
        private MvxSubscriptionToken tokenSchedulerLog;

        private bool disposedValue = false;

        #region PROTECTED ENUM

        /// <summary>
        /// Mapped to the user-visible state text in the OnReceiveSyncEndMessage overload that takes
        /// a date.
        /// </summary>
        protected enum ErrorType
        {
            None = 0,
            CanceledByScheduler,
            DoneWithError,
            Error
        }

        #endregion PROTECTED ENUM

        #region CTOR

        public SyncInfoService(ICultureAndGlobalizationService cultureAndGlobalizationService, IMvxMessenger mvxMessenger,
            IMainSettings settings)
        {
            this.cultureAndGlobalizationService = cultureAndGlobalizationService;
            this.mvxMessenger = mvxMessenger;
            this.settings = settings;
            // The dictionary must exist before subscribing. The scheduler log handler reads the
            // Unknown entry and its ValueHistory list, which only LoadDictionary creates.
            lastSyncInfoBySyncTypeDictionary = LoadDictionary();
            SubscribeMessages();
        }

        #endregion CTOR

        #region PUBLIC METHOD

        /// <summary>
        /// Rebuilds every entry, not just the log history. All states go back to "-", dates are
        /// reread from settings, and the Unknown history starts empty. A caller still holding the
        /// old dictionary keeps the old instance.
        /// </summary>
        public void ClearSchedulerLogHistory() => lastSyncInfoBySyncTypeDictionary = LoadDictionary();

        /// <summary>
        /// Returns the live dictionary, not a copy, so the caller sees later handler updates.
        /// </summary>
        public Dictionary<AsyncWorkType, SyncInfoServiceMessage> GetCurrentSyncInfo() => lastSyncInfoBySyncTypeDictionary;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion PUBLIC METHOD

        #region PRIVATE METHOD

        /// <summary>
        /// Current local time with seconds, used as the prefix of each scheduler log line.
        /// </summary>
        private string DisplayTime() => cultureAndGlobalizationService.DisplayTimeWithSeconds(cultureAndGlobalizationService.GetDateTimeOffsetNow().LocalDateTime);

        /// <summary>
        /// Only the Unknown entry gets a ValueHistory list, because only the scheduler log handler
        /// appends to one. Send types have no stored settings date, so their date text is empty.
        /// Sync types show "-" when the settings date is DateTime.MinValue.
        /// </summary>
        private Dictionary<AsyncWorkType, SyncInfoServiceMessage> LoadDictionary()
            => new Dictionary<AsyncWorkType, SyncInfoServiceMessage>
            {
                { AsyncWorkType.Unknown, new SyncInfoServiceMessage(this, AsyncWorkType.Unknown, "-", string.Empty, 0) {ValueHistory = new List<string>() } },
                { AsyncWorkType.AssetSync, new SyncInfoServiceMessage(this, AsyncWorkType.AssetSync, "-", PrepareDate(settings.LastAssetSyncDate), 0) },
                { AsyncWorkType.InventorySend, new SyncInfoServiceMessage(this, AsyncWorkType.InventorySend, "-", string.Empty, 0) },
                { AsyncWorkType.InventorySync, new SyncInfoServiceMessage(this, AsyncWorkType.InventorySync, "-", PrepareDate(settings.LastBackOfficeInventorySyncDate), 0) },
                { AsyncWorkType.PartSync, new SyncInfoServiceMessage(this, AsyncWorkType.PartSync, "-", PrepareDate(settings.LastPartSyncDate), 0) },
                { AsyncWorkType.StorageLocationSync, new SyncInfoServiceMessage(this, AsyncWorkType.StorageLocationSync, "-", PrepareDate(settings.LastStorageLocationSyncDate), 0) },
                { AsyncWorkType.StoreSync, new SyncInfoServiceMessage(this, AsyncWorkType.StoreSync, "-", PrepareDate(settings.LastStoreSyncDate), 0) },
                { AsyncWorkType.WorkOrderSend, new SyncInfoServiceMessage(this, AsyncWorkType.WorkOrderSend, "-", string.Empty, 0) },
                { AsyncWorkType.WorkOrderSync, new SyncInfoServiceMessage(this, AsyncWorkType.WorkOrderSync, "-", PrepareDate(settings.LastWorkOrderSyncDate), 0) },
                { AsyncWorkType.WorkRequestSend, new SyncInfoServiceMessage(this, AsyncWorkType.WorkRequestSend, "-", string.Empty, 0) },
                { AsyncWorkType.WorkRequestSync, new SyncInfoServiceMessage(this, AsyncWorkType.WorkRequestSync, "-", PrepareDate(settings.LastWorkRequestSyncDate), 0) }
            };

        /// <summary>
        /// The disposing flag is not checked, so finalization also unsubscribes.
        /// </summary>
        ~SyncInfoService() => Dispose(false);

        protected virtual void Dispose(bool disposing)
        {
            // Makes repeated Dispose calls do nothing after the first.
            if (!disposedValue)
            {
                UnsubscribeMessages();
                disposedValue = true;
            }
        }

        /// <summary>
        /// DateTime.MinValue means the sync never ran, so it shows "-" instead of a formatted date.
        /// </summary>
        private string PrepareDate(DateTime date) => date == DateTime.MinValue
                    ? "-"
                    : cultureAndGlobalizationService.DisplayDateAndTime(date);

        /// <summary>
        /// Inventory sync completion arrives as its own message type. It is always recorded as
        /// "Done" with progress 0 and the back-office inventory date from settings.
        /// </summary>
        protected void OnReceiveInventorySyncEndMessage(BackOfficeInventorySyncEnd message)
        {
            SyncInfoServiceMessage syncInfo =
                new SyncInfoServiceMessage(this, AsyncWorkType.InventorySync, "Done", PrepareDate(settings.LastBackOfficeInventorySyncDate), 0);
            lastSyncInfoBySyncTypeDictionary[syncInfo.WorkType] = syncInfo;
            mvxMessenger.Publish(syncInfo);
        }

        protected void OnReceiveSchedulerLogMessage(SchedulerLogMessage message)
        {
            // Maps the log text to a progress value. Text containing "Start" gives 0.5, "End"
            // gives 1, and anything else gives 0. Because "Start" is checked first, "Start ...
            // End" yields 0.5.
            float progress = 0;

            if (message.Progression.Contains("Start"))
            {
                progress = 0.5f;
            }
            else if (message.Progression.Contains("End"))
            {
                progress = 1;
            }

            // The date is passed as null because log lines carry no sync date.
            SyncInfoServiceMessage syncInfo =
                new SyncInfoServiceMessage(this, AsyncWorkType.Unknown, DisplayTime()+" : "+ message.Progression, null, progress);
            // The stored Unknown entry is changed in place rather than replaced, so its
            // ValueHistory survives across log messages. The published object is the new syncInfo,
            // which has no history.
            SyncInfoServiceMessage previousUnknown = lastSyncInfoBySyncTypeDictionary[AsyncWorkType.Unknown];
            previousUnknown.Value = syncInfo.Value;
            previousUnknown.PercentProgress = syncInfo.PercentProgress;
            previousUnknown.ValueHistory.Add(previousUnknown.Value);
            // Caps the history at 100 lines. The 101st addition drops the oldest line at index 0.
            if (previousUnknown.ValueHistory.Count > 100) previousUnknown.ValueHistory.RemoveAt(0);
            mvxMessenger.Publish(syncInfo);
        }

        protected void OnReceiveSyncEndMessage(PaginatedSyncEndMessage message)
        {
            // Unknown is ignored here. InventorySend and InventorySync have no case either, so
            // their end messages change nothing.
            if (message.WorkType != AsyncWorkType.Unknown)
            {
                switch (message.WorkType)
                {
                    case AsyncWorkType.AssetSync:
                        // Only some cases derive an error from SendRes. PartSync,
                        // StorageLocationSync and StoreSync always report "Done".
                        ErrorType res = ErrorType.None;
                        if (message.SendRes != null) res = ErrorFromSendResult(message.SendRes);
                        OnReceiveSyncEndMessage(message, settings.LastAssetSyncDate, res);
                        break;

                    case AsyncWorkType.PartSync:
                        OnReceiveSyncEndMessage(message, settings.LastPartSyncDate);
                        break;

                    case AsyncWorkType.StorageLocationSync:
                        OnReceiveSyncEndMessage(message, settings.LastStorageLocationSyncDate);
                        break;

                    case AsyncWorkType.StoreSync:
                        OnReceiveSyncEndMessage(message, settings.LastStoreSyncDate);
                        break;

                    case AsyncWorkType.WorkOrderSend:
                        ErrorType woSendError = ErrorType.None;
                        if (message.SendRes != null) woSendError = ErrorFromSendResult(message.SendRes);
                        // Send work has no settings date, so null makes the stored date text
                        // empty.
                        OnReceiveSyncEndMessage(message, null, woSendError);
                        break;

                    case AsyncWorkType.WorkOrderSync:
                        ErrorType woSyncError = ErrorType.None;
                        if (message.SendRes != null) woSyncError = ErrorFromSendResult(message.SendRes);
                        OnReceiveSyncEndMessage(message, settings.LastWorkOrderSyncDate, woSyncError);
                        break;

                    case AsyncWorkType.WorkRequestSend:
                        ErrorType error = ErrorType.None;
                        if (message.SendRes != null) error = ErrorFromSendResult(message.SendRes);
                        OnReceiveSyncEndMessage(message, null, error);
                        break;

                    case AsyncWorkType.WorkRequestSync:
                        ErrorType wrSyncError = ErrorType.None;
                        if (message.SendRes != null) wrSyncError = ErrorFromSendResult(message.SendRes);
                        OnReceiveSyncEndMessage(message, settings.LastWorkRequestSyncDate, wrSyncError);
                        break;
                }
            }
        }

        /// <summary>
        /// Turns the error kind into a state label and always records progress as 1, meaning
        /// complete. ErrorType.None keeps "Done".
        /// </summary>
        protected void OnReceiveSyncEndMessage(PaginatedSyncEndMessage message, DateTime? date, ErrorType errorType = ErrorType.None)
        {
            string state = "Done";
            switch (errorType)
            {
                case ErrorType.CanceledByScheduler:
                    state = "Canceled by the scheduler";
                    break;

                case ErrorType.DoneWithError:
                    state = "Done with error";
                    break;

                case ErrorType.Error:
                    state = "Error";
                    break;
            }
            SyncInfoServiceMessage syncInfo =
                new SyncInfoServiceMessage(this, message.WorkType, state, date.HasValue ? PrepareDate(date.Value) : string.Empty, 1);

            // Replaces the whole entry for this work type, so the date text is re-derived on every
            // end message.
            lastSyncInfoBySyncTypeDictionary[syncInfo.WorkType] = syncInfo;
            mvxMessenger.Publish(syncInfo);
        }

        protected void OnReceiveSyncProgressMessage(PaginatedSyncProgressMessage message)
        {
            if (message.WorkType != AsyncWorkType.Unknown)
            {
                float pc = 0;
                // Progress stays 0 unless both counts are present and Max is nonzero. For example,
                // Count 25 and Max 100 give 0.25. The 1f factor forces float division; integer
                // division would give 0.
                if (message.Count != null && message.Max != null && message.Max != 0)
                {
                    pc = (1f * message.Count.Value) / message.Max.Value;
                }

                // FormatProgress gives text such as "25 / 100". The date is null because progress
                // messages carry none.
                SyncInfoServiceMessage syncInfo =
                    new SyncInfoServiceMessage(this, message.WorkType, FormatProgress(message), null, pc);
                lastSyncInfoBySyncTypeDictionary[syncInfo.WorkType] = syncInfo;
                mvxMessenger.Publish(syncInfo);
            }
        }

        protected void OnReceiveSyncStartMessage(PaginatedSyncStartMessage message)
        {
            if (message.WorkType != AsyncWorkType.Unknown)
            {
                // A start resets the entry to "Starting" with progress 0 and no date, dropping the
                // previous date text.
                SyncInfoServiceMessage syncInfo = new SyncInfoServiceMessage(this, message.WorkType, "Starting", null, 0);
                lastSyncInfoBySyncTypeDictionary[syncInfo.WorkType] = syncInfo;
                mvxMessenger.Publish(syncInfo);
            }
        }

        /// <summary>
        /// Network and unknown errors take priority over refusals. A network error whose display
        /// text is exactly "Canceled by the scheduler" counts as a cancellation, and any other such
        /// error is Error. Otherwise any refused item gives DoneWithError. A null Refused compares
        /// false through the null-conditional, giving None.
        /// </summary>
        private ErrorType ErrorFromSendResult(SendResult sendResult)
        {
            if (sendResult.IsNetworkError || sendResult.IsUnknownError)
            {
                if (sendResult.IsNetworkError && !string.IsNullOrEmpty(sendResult.MessageToDisplay) && sendResult.MessageToDisplay.Equals("Canceled by the scheduler"))
                    return ErrorType.CanceledByScheduler;
                else return ErrorType.Error;
            }
            else if (sendResult.Refused?.Count > 0) return ErrorType.DoneWithError;
            else return ErrorType.None;
        }

        private string FormatProgress(PaginatedSyncProgressMessage message) => FormatProgress(message.Count, message.Max);

        private string FormatProgress(int? count, int? max)
        {
            // A null count or max formats as an empty string. For example, count 5 and max null
            // give "5 / ".
            return string.Format("{0} / {1}", count, max);
        }

        /// <summary>
        /// SubscribeOnMainThread runs every handler on the main thread, so dictionary updates
        /// happen there.
        /// </summary>
        private void SubscribeMessages()
        {
            tokenSchedulerLog = mvxMessenger.SubscribeOnMainThread<SchedulerLogMessage>(OnReceiveSchedulerLogMessage);

            tokenSyncStart = mvxMessenger.SubscribeOnMainThread<PaginatedSyncStartMessage>(OnReceiveSyncStartMessage);

            tokenSyncProgress = mvxMessenger.SubscribeOnMainThread<PaginatedSyncProgressMessage>(OnReceiveSyncProgressMessage);

            tokenSyncEnd = mvxMessenger.SubscribeOnMainThread<PaginatedSyncEndMessage>(OnReceiveSyncEndMessage);

            tokenInventorySyncEnd = mvxMessenger.SubscribeOnMainThread<BackOfficeInventorySyncEnd>(OnReceiveInventorySyncEndMessage);
        }

        private void UnsubscribeMessages()
        {
            // Each token is unsubscribed, disposed and set to null. A second call skips every
            // block.
            if (tokenSchedulerLog != null)
            {
                mvxMessenger.Unsubscribe<SchedulerLogMessage>(tokenSchedulerLog);
                tokenSchedulerLog.Dispose();
                tokenSchedulerLog = null;
            }

            if (tokenSyncStart != null)
            {
                mvxMessenger.Unsubscribe<PaginatedSyncStartMessage>(tokenSyncStart);
                tokenSyncStart.Dispose();
                tokenSyncStart = null;
            }

            if (tokenSyncProgress != null)
            {
                mvxMessenger.Unsubscribe<PaginatedSyncProgressMessage>(tokenSyncProgress);
                tokenSyncProgress.Dispose();
                tokenSyncProgress = null;
            }

            if (tokenSyncEnd != null)
            {
                mvxMessenger.Unsubscribe<PaginatedSyncEndMessage>(tokenSyncEnd);
                tokenSyncEnd.Dispose();
                tokenSyncEnd = null;
            }

            if (tokenInventorySyncEnd != null)
            {
                mvxMessenger.Unsubscribe<BackOfficeInventorySyncEnd>(tokenInventorySyncEnd);
                tokenInventorySyncEnd.Dispose();
                tokenInventorySyncEnd = null;
            }
        }

        #endregion PRIVATE METHOD
    }
}
