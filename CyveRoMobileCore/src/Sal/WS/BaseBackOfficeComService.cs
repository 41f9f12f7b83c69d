/*
 * Provides the shared client for a back-office web service: it builds authenticated,
 * language-tagged request envelopes, sends them through IBackOfficeWS and turns failures into
 * logged GMException errors. Generic GetItem/GetItems/SendItem(s) calls resolve their endpoint
 * from the item type via TypeToUrlService and the current Config. The batch senders for app work
 * orders, work requests, work reports and inventory reports loop over items, post each one, upload
 * its attached files or signatures, and then call the caller-supplied save or delete delegates
 * depending on the result. Config must be set before any method that reads it is called, and every
 * request built here also consumes the pending quick-action origin through SetAppContext. Derived
 * classes supply connection, configuration download and file download.
 */
using DMA.Common;
using DMA.Common.Enums;
using DMA.Common.Errors;
using DMA.Common.Federation;
using DMA.Common.Format;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Exceptions;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using MvvmCross.Base;
using MvvmCross.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.Sal.WS
{
    /// <summary>
    /// Abstract base for back-office communication; subclasses implement ConnectUserAsync,
    /// DownloadFileAsync and GetConfigAsync and may override the virtual send and error hooks.
    /// </summary>
    public abstract class BaseBackOfficeComService : IBackOfficeComService
    {

        /// <summary>
        /// Active back-office configuration; GetFullUrl, GetVersionInfo, TestCurrentConfigAsync and
        /// UpdatePushToken read it directly, so it must be assigned before they run or they fail on
        /// a null reference.
        /// </summary>
        public Config Config { get; set; }

        protected IAppGMPath AppGMPath { get; private set; }

        #region Properties

        protected IBackOfficeReachability BackOfficeReachability { get; private set; }

        protected IBackOfficeWS BackOfficeWS { get; private set; }

        protected ICultureAndGlobalizationService CultureAndGlobalizationService { get; private set; }

        protected IDBService DBService { get; private set; }

        protected IDeviceInfo DeviceInfo { get; private set; }

        protected ILoadAndSaveFile LoadAndSaveFile { get; private set; }

        protected ILogsService LogsService { get; private set; }

        protected IMainSettings Settings { get; private set; }

        protected ITranslationsService TranslationService { get; private set; }

        protected ITypeToUrlService TypeToUrlService { get; private set; }

        protected IWOSyncWantedService WOSyncWantedService { get; private set; }
        /// <summary>
        /// Comparison services used by SendWorkReportAndLogAsync to drop tasks and job tasks that
        /// are equal to what the work order already holds, so only changed entries are sent.
        /// </summary>
        protected IBackOfficeComparisonService<WorkOrderJobTask> jobTaskTaskComparisonService { get; private set; }
        protected IBackOfficeComparisonService<WorkOrderJob> jobTaskComparisonService { get; private set; }
        protected IBackOfficeComparisonService<TaskMobileAbstract> TaskComparisonService { get; private set; }
        protected IMessageDialog MessDial { get; private set; }

        protected IXamarinEssentialsService XamarinEssentialsService { get; private set; }

        protected IMvxMainThreadAsyncDispatcher MainThreadDispatcher { get; private set; }
        protected IMvxLog MvxLog { get; private set; }
        #endregion Properties


        /// <summary>
        /// Stores every injected dependency; none is checked for null here, so a missing dependency
        /// surfaces only when the first method that uses it runs.
        /// </summary>
        protected BaseBackOfficeComService(
        IBackOfficeReachability backOfficeReachability,
        IBackOfficeWS backOfficeWS,
        IDeviceInfo deviceInfo,
        ILogsService logsService,
        ITypeToUrlService typeToUrlService,
        IMainSettings settings,
        ILoadAndSaveFile loadAndSaveFile, IAppGMPath appGMPath,
        ICultureAndGlobalizationService cultureAndGlobalizationService,
        ITranslationsService translationService,
        IWOSyncWantedService woSyncWantedService,
        IDBService dBService,
        IMvxLogProvider mvxLogProvider,
        IBackOfficeComparisonService<DMA.Common.Models.WorkOrderJob> jobTaskComparisonService,
        IBackOfficeComparisonService<WorkOrderJobTask> jobTaskTaskComparisonService,
        IBackOfficeComparisonService<TaskMobileAbstract> taskComparisonService,
        IMessageDialog messDial,
        IXamarinEssentialsService xamarinEssentialsService,
        IMvxMainThreadAsyncDispatcher mvxMainThreadAsyncDispatcher)
        {
            this.BackOfficeReachability = backOfficeReachability;
            this.BackOfficeWS = backOfficeWS;
            this.DeviceInfo = deviceInfo;
            this.LogsService = logsService;
            this.TypeToUrlService = typeToUrlService;
            this.Settings = settings;
            this.AppGMPath = appGMPath;
            this.LoadAndSaveFile = loadAndSaveFile;
            this.CultureAndGlobalizationService = cultureAndGlobalizationService;
            this.TranslationService = translationService;
            this.WOSyncWantedService = woSyncWantedService;
            this.DBService = dBService;
            // The logger is named after the runtime type, so traces from a derived service carry
            // the derived class name rather than this base name.
            this.MvxLog = mvxLogProvider.GetLogFor(this.GetType().Name);
            this.jobTaskComparisonService = jobTaskComparisonService;
            this.jobTaskTaskComparisonService = jobTaskTaskComparisonService;
            this.TaskComparisonService = taskComparisonService;
            this.MessDial = messDial;
            this.XamarinEssentialsService = xamarinEssentialsService;
            this.MainThreadDispatcher = mvxMainThreadAsyncDispatcher;
        }

        #region Methods

        public abstract Task<List<Config>> ConnectUserAsync(AuthenticationContext authenticationContext);

        public abstract Task<byte[]> DownloadFileAsync(DownloadedFileMobileAbstract fToDownload);

        /// <summary>
        /// Federation is opt-in: unless a subclass overrides this, any call fails with
        /// NotImplementedException.
        /// </summary>
        public virtual Task<GetConfigResult> GetConfigWithFederationAsync(FederationInfo federationInfo, int index)
        {
            throw new NotImplementedException("Federation not implemented");
        }

        public abstract Task<GetConfigResult> GetConfigAsync(QRCodeUrl url, string codeApi);

        /// <summary>
        /// Records the error through LogsService and then always throws it wrapped in a
        /// GMException; callers rely on control not returning, so an override that returns instead
        /// would let them carry on with empty results.
        /// </summary>
        protected virtual async Task LogAndThrowError(IGmError gmError)
        {
            await LogsService.AddLogAsync(gmError);
            throw new GMException(gmError);
        }

        /// <summary>
        /// Resolves the endpoint for type T from the current Config and converts the URL-building
        /// failures caught below into a single fatal, translated error that is logged and thrown as
        /// GMException; exceptions of other types propagate unchanged.
        /// </summary>
        protected async Task<Uri> GetFullUrl<T>()
        {
            Uri url = null;
            IGmError err = null;

            try
            {
                url = TypeToUrlService.GetFullUrl<T>(this.Config);

                // A null URL is turned into a NullReferenceException on purpose so it is handled
                // by the same catch block as a malformed URL.
                if (url == null)
                    throw new NullReferenceException("url is null");
                MvxLog.Trace("Url for type {0}: {1}", typeof(T).Name, url.AbsoluteUri);
            }
            catch (FormatException e)
            {
                err = new GmSimpleError
                {
                    Message = TranslationService.GetLabel(Label.ws_url_error),
                    StackTrace = e.Message,
                    ErrorType = GmErrorType.Fatal
                };
            }
            catch (ArgumentNullException e)
            {
                err = new GmSimpleError
                {
                    Message = TranslationService.GetLabel(Label.ws_url_error),
                    StackTrace = e.Message,
                    ErrorType = GmErrorType.Fatal,
                };
            }
            catch (NullReferenceException e)
            {
                err = new GmSimpleError
                {
                    Message = TranslationService.GetLabel(Label.ws_url_error),
                    StackTrace = e.Message,
                    ErrorType = GmErrorType.Fatal,
                };
            }

            // Logging and throwing happen after the try/catch so the GMException raised here is
            // not caught by the handlers above.
            if (err != null)
                await LogAndThrowError(err);

            return url;
        }

        /// <summary>
        /// Sends a disconnect request carrying the current token and language; the returned result
        /// is not inspected, so a server-side failure is only reported if IBackOfficeWS throws.
        /// </summary>
        public async Task DisconnectUserAsync()
        {
            var url = TypeToUrlService.WSDisconnect();

            var request = new RequestMessage()
            {
                Auth = TypeToUrlService.BackOfficeToken(),
                Language = Settings.CurrentLang
            };

            RequestResult res = await BackOfficeWS.GetAsync<RequestResult>(url, request);

        }

        /// <summary>
        /// Convenience overload that resolves the URL for T first and sends the request without
        /// cancellation.
        /// </summary>
        public async Task<T> GetItemAsync<T>()
        {
            Uri url = await GetFullUrl<T>();
            return await GetItemAsync<T>(url, CancellationToken.None);
        }
        /// <summary>
        /// Fetches one item wrapped in a ResponseEnvelope; a non-null envelope Error is logged and
        /// thrown as GMException instead of being returned.
        /// </summary>
        public async Task<T> GetItemAsync<T>(Uri url, CancellationToken cancellationToken)
        {
            var request = new RequestMessage()
            {
                Auth = TypeToUrlService.BackOfficeToken(),
                Language = Settings.CurrentLang
            };

            var res = await BackOfficeWS.GetAsync<ResponseEnvelope<T>>(url, request, cancellationToken);
            if (res.Error == null)
                return res.Result;
            await LogAndThrowError(res.Error);
            // Reached only if an override of LogAndThrowError returns without throwing.
            return default(T);
        }

        /// <summary>
        /// Convenience overload that resolves the URL for T before fetching the list.
        /// </summary>
        public async Task<List<T>> GetItemsAsync<T>()
        {
            Uri url = await GetFullUrl<T>();
            return await GetItemsAsync<T>(url);
        }
        /// <summary>
        /// Same envelope handling as GetItemAsync, but for a list; this overload always passes
        /// CancellationToken.None, so the request cannot be cancelled.
        /// </summary>
        public async Task<List<T>> GetItemsAsync<T>(Uri url)
        {
            var request = new RequestMessage()
            {
                Auth = TypeToUrlService.BackOfficeToken(),
                Language = Settings.CurrentLang
            };

            var res = await BackOfficeWS.GetAsync<ResponseEnvelope<List<T>>>(url, request, CancellationToken.None);
            if (res.Error == null)
                return res.Result;
            await LogAndThrowError(res.Error);
            return null;
        }

        /// <summary>
        /// Fetches the back-office version list and replaces the locally stored version with the
        /// first entry; any failure, including the error raised when nothing comes back, is traced
        /// and rethrown to the caller.
        /// </summary>
        public async Task GetVersionInfo()
        {
            MvxLog.Trace("GetVersionInfo start on {0}", Config.Name);

            BackOfficeVersion version = null;
            try
            {
                List<BackOfficeVersion> versions = await GetItemsAsync<BackOfficeVersion>();


                // Only the first returned version is kept; with an empty list version stays null
                // and the error branch below runs.
                if (versions.Any())
                    version = versions.FirstOrDefault();

                bool testResult = version != null;

                if (testResult)
                {
                    MvxLog.Trace("Testing {0} => OK", Config.Name);

                    // Existing rows are deleted before saving so the table holds exactly one
                    // version record afterwards.
                    await DBService.DeleteAllAsync<BackOfficeVersion>();
                    await DBService.SaveItemAsync(version);
                }
                else
                {
                    // The GMException thrown here is also caught by the catch block below, traced
                    // there and rethrown.
                    await LogAndThrowError(new GmSimpleError
                    {
                        Message = $@"Can't get version info",
                        ErrorType = GmErrorType.Error
                    });
                }
            }
            catch (Exception exception)
            {
                // The trace and the inner exception message are logged before the rethrow, which
                // keeps the original exception for the caller.
                MvxLog.Trace("Testing {0} => Failed", Config.Name);

                MvxLog.Trace(exception.Message);
                if (exception.InnerException != null)
                    MvxLog.Trace(exception.InnerException.Message);

                throw;
            }
        }

        /// <summary>
        /// Sends each app work order in turn and, per order, either calls deleteWOFunc on success
        /// or flags, saves and cleans up sent files on error; responses are written into errorsByWO
        /// keyed by the order. Any delegate or the dictionary may be null, in which case that step
        /// is skipped.
        /// </summary>
        public async Task SendAppWorkOrderAsync(List<AppWorkOrder> workOrders, Func<AppWorkOrder, Task> saveWOFunc, Func<AppWorkOrder, Task> deleteWOFunc, Func<IList<AppWOFile>, Task> deleteWOrderFilesFunc, Dictionary<AppWorkOrder, AppWorkOrderResponseResult> errorsByWO)
        {
            // A null or empty list returns at once without touching any delegate.
            if (workOrders == null || workOrders.Count == 0)
                return;

            foreach (AppWorkOrder wOrder in workOrders)
            {
                // The single-order overload posts the order if needed and uploads its photos; it
                // returns null only for a null order.
                AppWorkOrderSyncResult syncResult = await SendAppWorkOrderAsync(wOrder);

                // Orders with no response, for example when the POST returned nothing, are left
                // untouched and not added to errorsByWO.
                if (syncResult?.Response != null)
                {
                    // An empty or missing error list counts as success, and the order is handed to
                    // deleteWOFunc.
                    if (syncResult.Response.Errors == null || !syncResult.Response.Errors.Any())
                    {
                        if (deleteWOFunc != null)
                            await deleteWOFunc(wOrder);
                    }
                    else
                    {
                        // On error the sync-wanted flag is recomputed from the order's previous
                        // value through WOSyncWantedService, overriding the false value set when
                        // the server reported errors.
                        wOrder.SyncWanted = WOSyncWantedService.ValidateValue(WOSyncWantedSituation.OnSyncError, true, wOrder.OldSyncWanted);
                        wOrder.HasSyncError = true;
                        if (saveWOFunc != null)
                            await saveWOFunc(wOrder);

                        // Files that did upload before the failure are handed to
                        // deleteWOrderFilesFunc, and this happens only when at least one was sent.
                        if (deleteWOrderFilesFunc != null && syncResult.SendedFiles.Count > 0)
                            await deleteWOrderFilesFunc(syncResult.SendedFiles);
                    }

                    // The response is recorded for every order that got one, successful or not; an
                    // existing entry for the same order is overwritten.
                    if (errorsByWO != null)
                        errorsByWO[wOrder] = syncResult.Response;
                }
            }
        }

        /// <summary>
        /// Sends each inventory report in turn and records every non-null result in
        /// errorsByBackOfficeInventory, overwriting any earlier entry; a null or empty list does
        /// nothing.
        /// </summary>
        public async Task SendInventoryReportsAsync(IList<BackOfficeInventory> backOfficeInventories, Func<InventoryReport, Task> saveReportFunc, Func<BackOfficeInventory, Task> deleteReportFunc, Dictionary<BackOfficeInventory, InventoryReportResponseResult> errorsByBackOfficeInventory)
        {
            if (backOfficeInventories == null || !backOfficeInventories.Any())
                return;

            foreach (BackOfficeInventory backOfficeInventory in backOfficeInventories)
            {
                // The per-report method itself calls saveReportFunc on error or deleteReportFunc
                // on success.
                InventoryReportResponseResult retSend = await SendInventoryReportAsync(backOfficeInventory, saveReportFunc, deleteReportFunc);

                if (retSend != null)
                    if (errorsByBackOfficeInventory != null)
                        errorsByBackOfficeInventory[backOfficeInventory] = retSend;
            }
        }

        /// <summary>
        /// Convenience overload that resolves the URL from TItem and posts the item.
        /// </summary>
        public async Task<TResult> SendItemAsync<TItem, TResult>(TItem toSend)
            where TItem : class, new()
            where TResult : class, new()
        {
            Uri uri = await GetFullUrl<TItem>();
            return await SendItemAsync<TItem, TResult>(toSend, uri);
        }


        /// <summary>
        /// Wraps a single item in a RequestEnvelope with the current token and language and posts
        /// it; unlike the batch senders, no AppContext is attached and errors in the result are not
        /// inspected here.
        /// </summary>
        public async Task<TResult> SendItemAsync<TItem, TResult>(TItem toSend, Uri uri)
            where TItem : class, new()
            where TResult : class, new()
        {
            var request = new RequestEnvelope<TItem>()
            {
                Auth = TypeToUrlService.BackOfficeToken(),
                Language = Settings.CurrentLang,
                Item = toSend
            };

            // The product name is passed with each POST.
            return await BackOfficeWS.PostAsync<TItem, TResult>(uri, request, TypeToUrlService.ProductName());
        }

        /// <summary>
        /// Convenience overload that resolves the URL from TItem and posts the whole list in one
        /// request.
        /// </summary>
        public async Task<TResult> SendItemsAsync<TItem, TResult>(IList<TItem> toSend)
            where TItem : class, new()
            where TResult : class, new()
        {
            Uri uri = await GetFullUrl<TItem>();
            return await SendItemsAsync<TItem, TResult>(toSend, uri);
        }
        /// <summary>
        /// Same as SendItemAsync, but the envelope's Item is the whole list, so all items travel in
        /// a single request.
        /// </summary>
        public async Task<TResult> SendItemsAsync<TItem, TResult>(IList<TItem> toSend, Uri uri)
            where TItem : class, new()
            where TResult : class, new()
        {
            var request = new RequestEnvelope<IList<TItem>>()
            {
                Auth = TypeToUrlService.BackOfficeToken(),
                Language = Settings.CurrentLang,
                Item = toSend
            };

            return await BackOfficeWS.PostAsync<TItem, TResult>(uri, request, TypeToUrlService.ProductName());
        }

        /// <summary>
        /// Sends the work report of each work order in turn and records every non-null result in
        /// errorsByWO; a null or empty list does nothing.
        /// </summary>
        public async Task SendWorkReportsAsync(IList<WorkOrder> workOrders, Func<WorkReport, System.Threading.Tasks.Task> saveWRFunc, Func<WorkReport, WRFile, System.Threading.Tasks.Task> deletePhotoFunc, Func<WRSignature, System.Threading.Tasks.Task> saveSignFunc, Func<WorkOrder, System.Threading.Tasks.Task> deleteWRFunc, Dictionary<WorkOrder, AppWorkReportResponseResult> errorsByWO)
        {
            if (workOrders == null || !workOrders.Any())
                return;

            foreach (var wo in workOrders)
            {
                // Orders without a report, or whose report is not flagged SyncWanted, come back as
                // null and are not recorded.
                AppWorkReportResponseResult retSend = await SendWorkReportAsync(wo, saveWRFunc, deletePhotoFunc, saveSignFunc, deleteWRFunc);

                if (retSend != null)
                    if (errorsByWO != null)
                        errorsByWO[wo] = retSend;
            }
        }
        /// <summary>
        /// Same flow as SendAppWorkOrderAsync, for work requests: success goes to delWReqFunc,
        /// errors lead to saveWReqFunc and removal of files already sent, and each response is
        /// stored in errorsByWR.
        /// </summary>
        public async Task SendWorkRequestsAsync(List<AppWorkRequest> workRequests, Func<AppWorkRequest, Task> delWReqFunc, Func<AppWorkRequest, Task> saveWReqFunc, Func<IList<WReqFile>, System.Threading.Tasks.Task> deleteWReqFilesFunc, Dictionary<AppWorkRequest, AppWorkRequestResponseResult> errorsByWR)
        {
            if (workRequests == null || workRequests.Count == 0)
                return;

            foreach (AppWorkRequest wr in workRequests)
            {
                AppWorkRequestSyncResult syncResult = await SendWorkRequestAsync(wr);

                // The per-request method returns null only for a null request, so the list is
                // expected to hold no null entries here.
                if (syncResult.Response != null)
                {
                    if (syncResult.Response.Errors == null || !syncResult.Response.Errors.Any())
                    {
                        if (delWReqFunc != null)
                            await delWReqFunc(wr);
                    }
                    else
                    {

                        // Unlike work orders, the request's flags are not recomputed here; only
                        // the values set by SendWorkRequestAsync are saved.
                        if (saveWReqFunc != null)
                            await saveWReqFunc(wr);

                        if (deleteWReqFilesFunc != null && syncResult.SendedFiles.Count > 0)
                            await deleteWReqFilesFunc(syncResult.SendedFiles);
                    }
                    if (errorsByWR != null)
                        errorsByWR[wr] = syncResult.Response;
                }
            }
        }

        /// <summary>
        /// Builds the context attached to outgoing reports and consumes the stored quick-action
        /// origin: it is read once and the setting is reset to None, so only the first request
        /// after a quick action carries it.
        /// </summary>
        public DMA.Common.Format.AppContext SetAppContext()
        {
            // If the stored text does not parse, TryParse leaves the enum's zero value in
            // actionOrigin and that is what gets sent.
            _ = Enum.TryParse<AppQuickActionOrigin>(Settings.QuickActionOrigin, out AppQuickActionOrigin actionOrigin);

            // Resetting before returning means the next request built, even within the same batch,
            // reports None.
            Settings.QuickActionOrigin = AppQuickActionOrigin.None.ToString();

            return new DMA.Common.Format.AppContext() { QuickActionOrigin = actionOrigin };
        }

        /// <summary>
        /// Tests the current configuration without a cancellation token.
        /// </summary>
        public async Task<bool> TestCurrentConfigAsync()
        {
            return await TestCurrentConfigAsync(CancellationToken.None);
        }

        /// <summary>
        /// Reachability check on Config.UrlRoot; only logs and returns the result, so a false value
        /// does not raise an error.
        /// </summary>
        public async Task<bool> TestCurrentConfigAsync(CancellationToken cancellationToken)
        {
            MvxLog.Trace("Testing {0}", Config.Name);

            bool isAvailable = await BackOfficeReachability.IsServerAvailableAsync
                (Config.UrlRoot, cancellationToken);

            MvxLog.Trace("Testing {0} => {1}", Config.Name, (isAvailable) ? "OK" : "Failed");

            return isAvailable;
        }

        /// <summary>
        /// Checks whether the server behind a scanned URL answers; a null argument returns false
        /// without any network call.
        /// </summary>
        public async Task<bool> TestUrlAsync(QRCodeUrl qrCodeUrl)
        {
            if (qrCodeUrl != null)
            {
                // The fallback name is used only in the result trace; the start trace logs the raw
                // Name.
                string qrCodeName = string.IsNullOrEmpty(qrCodeUrl.Name) ? "Unkmown" : qrCodeUrl.Name;
                MvxLog.Trace("Testing {0}", qrCodeUrl.Name);

                bool test = await BackOfficeReachability.IsServerAvailableAsync(qrCodeUrl.Url, CancellationToken.None);

                MvxLog.Trace("Testing {0} => {1}", qrCodeName, (test) ? "OK" : "Failed");

                return test;
            }

            return false;
        }

        /// <summary>
        /// Same reachability check for a plain Uri; a null Uri returns false.
        /// </summary>
        public async Task<bool> TestUrlAsync(Uri url)
        {
            if (url != null)
            {
                MvxLog.Trace("Testing {0}", url);

                bool test = await BackOfficeReachability.IsServerAvailableAsync(url, CancellationToken.None);

                MvxLog.Trace("Testing {0} => {1}", url, (test) ? "OK" : "Failed");

                return test;
            }

            return false;
        }

        /// <summary>
        /// Posts the new push token to its dedicated endpoint; the product name comes from Config
        /// here rather than from TypeToUrlService, and the returned result is not checked.
        /// </summary>
        public virtual async Task UpdatePushToken(string pushToken)
        {
            var url = TypeToUrlService.WSUpdatePushToken();

            var request = new RequestEnvelope<string>()
            {
                Auth = TypeToUrlService.BackOfficeToken(),
                Language = Settings.CurrentLang,
                Item = pushToken
            };

            RequestResult res = await BackOfficeWS.PostAsync<RequestEnvelope<string>, RequestResult>(url, request
                , Config.ProductName);
        }

        /// <summary>
        /// Writes every error of a work report response to the log; a null result or an empty error
        /// list writes nothing.
        /// </summary>
        private async Task LogErrorsFrom(AppWorkReportResponseResult res)
        {
            if (res != null)
            {
                if (res.Errors != null && res.Errors.Any())
                {
                    foreach (var err in res.Errors)
                        await LogsService.AddLogAsync(err);
                }
            }
        }

        /// <summary>
        /// Prepares the work report of a work order, keeping only changed tasks and job tasks,
        /// fills missing dates, posts it and returns the raw envelope. A null envelope from the
        /// POST is returned as is; an envelope error or a null result is logged and thrown as
        /// GMException.
        /// </summary>
        private async Task<ResponseEnvelope<List<AppWorkReportResponseResult>>> SendWorkReportAndLogAsync(WorkOrder wo)
        {
            // Nothing is sent for a missing report or one not flagged SyncWanted.
            if (wo == null || wo.WR == null || !wo.WR.SyncWanted)
                return null;

            // TasksToSend keeps only report tasks that differ from the work order's task with the
            // same Id; when no such task exists the comparison receives null for it.
            wo.WR.Tasks = wo.WR.Tasks ?? new List<WRTask>();
            wo.WR.TasksToSend = wo.WR.Tasks.Where(wt => !TaskComparisonService.IsEqual(wo.Tasks.Where(x => x.Id == wt.Id).FirstOrDefault(), wt)).ToList();

            wo.WR.JobTasks = wo.WR.JobTasks ?? new List<WRJobTask>();
            // The work order's own job tasks lose their file lists before the comparisons below
            // run, which changes the work order object itself.
            if (wo.JobTasks != null)
            {
                foreach (var item in wo.JobTasks)
                {
                    if (item.Files != null)
                        item.Files.Clear();
                }
            }
            // Job tasks are rebuilt as fresh copies, so the pruning below removes tasks from the
            // copies and leaves wo.WR.JobTasks complete.
            List<WRJobTask> jobTasks = new List<WRJobTask>();


            foreach (var job in wo.WR.JobTasks)
            {
                List<WRJobTaskTask> tasks = new List<WRJobTaskTask>();

                // A job with a null task list yields a copy with an empty list rather than null.
                foreach (var task in job.Tasks ?? new List<WRJobTaskTask>())
                {
                    tasks.Add(new WRJobTaskTask
                    {
                        ChoiceValue = task.ChoiceValue,
                        Comment = task.Comment,
                        Description = task.Description,
                        DisplayablePosition = task.DisplayablePosition,
                        Duration = task.Duration,
                        Id = task.Id,
                        JobId = task.JobId,
                        Position = task.Position,
                        RefWR = task.RefWR,
                        TaskType = task.TaskType,
                        Title = task.Title,
                        MeasureId = task.MeasureId,
                        MeasureValue = task.MeasureValue,
                        MeterId = task.MeterId,
                        MeterValue = task.MeterValue,
                        NotFeasible = task.NotFeasible,
                        ReadingDateTime = task.ReadingDateTime
                    });
                }

                // Nested JobTasks is set to null in the copy, so only the two-level job and task
                // structure is sent.
                jobTasks.Add(new WRJobTask
                {
                    Code = job.Code,
                    Description = job.Description,
                    Id = job.Id,
                    JobTasks = null,
                    RefWR = job.RefWR,
                    Tasks = tasks,
                });
            }
            // JobTasksToSend holds references to the copied jobs, so the per-task removals in the
            // next loop also change the lists it sends.
            wo.WR.JobTasksToSend = jobTasks.Where(job => !jobTaskComparisonService.IsEqual(wo.JobTasks?.Where(x => x.Id == job.Id).FirstOrDefault(), job)).ToList();


            // Within each job, tasks equal to the work order's matching task are removed; for
            // example a job with tasks A, B and C where only B changed keeps only B.
            foreach (var job in jobTasks)
            {
                try
                {
                    List<WRJobTaskTask> taskToRemove = new List<WRJobTaskTask>();
                    foreach (var task in job.Tasks)
                    {
                        // The lookup goes by the task's JobId and then by its Id; a missing job
                        // yields null and the task is kept.
                        var woTask = wo.JobTasks?.Where(j => j.Id == task.JobId).FirstOrDefault()?.Tasks.Where(t => t.Id == task.Id).FirstOrDefault();

                        if (woTask != null
                            && jobTaskTaskComparisonService.IsEqual(woTask, task))
                        {
                            taskToRemove.Add(task);
                        }
                    }

                    // Removal is deferred to a second list because job.Tasks cannot be modified
                    // while it is being enumerated.
                    foreach (var task in taskToRemove)
                        job.Tasks.Remove(task);
                    taskToRemove.Clear();

                }
                catch (Exception ex)
                {
                    // An exception for one job is logged and skipped; that job then keeps all its
                    // tasks and the other jobs are still processed.
                    MvxLog.Error(ex.Message);
                }
            }


            // Called after task selection and before the date defaults below are applied.
            wo.WR.FromDB(CultureAndGlobalizationService);

            // An unset downtime start is filled with the current time rounded to the minute.
            if (wo.WR.BeginDowntimeDate == default(DateTimeOffset))
            {
                wo.WR.BeginDowntimeDate = CultureAndGlobalizationService.GetDateTimeOffsetNowRoundToMinute();
            }

            // An unset begin date is filled with the current time, not rounded.
            if (wo.WR.BeginDate == default(DateTimeOffset))
            {
                wo.WR.BeginDate = CultureAndGlobalizationService.GetDateTimeOffsetNow();
            }

            // The report is sent as a one-item list, and building the context here consumes the
            // pending quick-action origin.
            var reqMess = new RequestEnvelope<List<WorkReport>>()
            {
                Item = new List<WorkReport>() { wo.WR },
                Auth = TypeToUrlService.BackOfficeToken(),
                Language = Settings.CurrentLang,
                Context = SetAppContext()
            };

            ResponseEnvelope<List<AppWorkReportResponseResult>> resReq = null;
            IGmError err = null;

            try
            {
                var url = TypeToUrlService.WSWorkReport();

                // A null endpoint goes through the NullReferenceException handler and is reported
                // as a fatal URL error.
                if (url == null)
                    throw new NullReferenceException("url is null");
                resReq = await BackOfficeWS.PostAsync<WorkReport, ResponseEnvelope<List<AppWorkReportResponseResult>>>(url, reqMess, TypeToUrlService.ProductName());


                if (resReq != null)
                {
                    // Errors thrown from inside this try are GMExceptions and pass through the
                    // dedicated catch below unchanged, so they are not logged twice or rewrapped
                    // as an unknown error.
                    if (resReq.Error != null)
                    {
                        await LogAndThrowError(resReq.Error);
                    }
                    else if (resReq == null || resReq.Result == null)
                    {
                        // A response with neither error nor result is treated as an error and
                        // raised with a translated message.
                        await LogAndThrowError(new GmSimpleError
                        {
                            Message = TranslationService.GetLabel(Label.ws_respnull_errmess),
                            StackTrace = "null reponse in BaseBackOfficeComService.SendWorkReportAndLogAsync",
                            ErrorType = GmErrorType.Error,
                            ErrorSubtype = GmErrorSubtype.O365_TooComplicated
                        });
                    }
                }
            }
            catch (FormatException e)
            {
                // Each caught failure becomes a fatal GmSimpleError with a translated message,
                // logged and thrown after the try block.
                err = new GmSimpleError
                {
                    Message = TranslationService.GetLabel(Label.ws_url_error),
                    StackTrace = e.Message,
                    ErrorType = GmErrorType.Fatal,
                };
            }
            catch (NullReferenceException e)
            {
                err = new GmSimpleError
                {
                    Message = TranslationService.GetLabel(Label.ws_url_error),
                    StackTrace = e.Message,
                    ErrorType = GmErrorType.Fatal,
                };
            }
            catch (ArgumentNullException e)
            {
                err = new GmSimpleError
                {
                    Message = TranslationService.GetLabel(Label.ws_url_error),
                    StackTrace = e.Message,
                    ErrorType = GmErrorType.Fatal,
                };
            }
            catch (GMException e)
            {
                // The GMException handler must stay ahead of the general Exception handler;
                // otherwise errors already logged would be logged again under the unknown-error
                // label.
                throw e;
            }
            catch (Exception e)
            {
                // Any other exception, including transport failures from PostAsync, is reported
                // with the unknown-error label.
                err = new GmSimpleError
                {
                    Message = TranslationService.GetLabel(Label.ws_url_ukno),
                    StackTrace = e.Message,
                    ErrorType = GmErrorType.Fatal,
                };
            }

            if (err != null)
            {
                await LogsService.AddLogAsync(err);
                throw new GMException(err);
            }

            // Only a null envelope from PostAsync or an envelope with a result gets here.
            return resReq;
        }

        /// <summary>
        /// Posts one work report, then either records a sync error or uploads its files and
        /// signatures, and finally deletes the report through deleteWRFunc when everything
        /// succeeded. It returns the server's entry for this order, or null when nothing matched or
        /// nothing was sent.
        /// </summary>
        private async Task<AppWorkReportResponseResult> SendWorkReportAsync(WorkOrder wo, Func<WorkReport, System.Threading.Tasks.Task> saveWRFunc, Func<WorkReport, WRFile, System.Threading.Tasks.Task> deletePhotoFunc, Func<WRSignature, System.Threading.Tasks.Task> saveSignFunc, Func<WorkOrder, System.Threading.Tasks.Task> deleteWRFunc)
        {
            if (wo == null || wo.WR == null || !wo.WR.SyncWanted)
                return null;

            // Exceptions from the send propagate to the caller, so one failing order stops the
            // remaining orders in the batch.
            ResponseEnvelope<List<AppWorkReportResponseResult>> resReq = await SendWorkReportAndLogAsync(wo);

            if (resReq == null || resReq.Result == null)
                return null;

            bool hasError = false;

            // The server's entry is matched on RefWo equal to either the order's Id or its Code;
            // without a match, null is returned and local state is left as is.
            var match = resReq.Result.FirstOrDefault(x => x.RefWo == wo.Id || x.RefWo == wo.Code);

            if (match == null)
                return null;

            // A server-side error marks the report for a later retry, saves it, logs the errors
            // and returns before any file or signature is uploaded.
            if (match.Errors != null && match.Errors.Any())
            {
                wo.WR.SyncWanted = WOSyncWantedService.ValidateValue(WOSyncWantedSituation.OnSyncError, true, wo.WR.OldSyncWanted);
                wo.WR.HasSyncError = true;
                if (saveWRFunc != null)
                    await saveWRFunc(wo.WR);
                hasError = true;
                await LogErrorsFrom(match);

                return match;
            }

            // The upload stage runs only when there are report files or signatures not yet sent.
            if ((wo.WR.Files != null && wo.WR.Files.Count > 0)
               || (wo.TakenSignatures != null && wo.TakenSignatures.Any(x => !x.IsSended)))
            {
                // Time and text are cleared and saved before the uploads, so if the uploads fail
                // and the report stays stored it no longer holds either value.
                wo.WR.SpentTimeSpan = TimeSpan.FromSeconds(0);
                wo.WR.Report = "";

                if (saveWRFunc != null)
                    await saveWRFunc(wo.WR);

                List<WRFile> okFiles = new List<WRFile>();
                List<WRSignature> okSigns = new List<WRSignature>();

                // Files and signatures are attached to the report reference returned by the
                // server, not to the local report.
                string refWr = match.RefWr;

                // Both uploads always run, even if the first fails, because the results are
                // OR-combined after each call.
                hasError |= !await SendWorkOrderFilesAsync(wo, okFiles, refWr);
                hasError |= !await SendWorkOrderSignaturesAsync(wo, okSigns, refWr);

                // On any failure the files that did upload are passed to deletePhotoFunc; for
                // example with three photos where two upload and one fails, deletePhotoFunc is
                // called twice and the report is kept.
                if (hasError)
                {
                    // revert
                    foreach (WRFile file in okFiles)
                    {
                        if (deletePhotoFunc != null)
                            await deletePhotoFunc(wo.WR, file);
                    }
                }

                // Uploaded signatures are saved whether or not something else failed, which stores
                // the IsSended and BOName values set during upload.
                foreach (WRSignature sign in okSigns)
                {
                    if (saveSignFunc != null)
                        await saveSignFunc(sign);
                }
            }
            // Only a fully successful send deletes the report and detaches it from the work order.
            if (!hasError)
            {
                if (deleteWRFunc != null)
                    await deleteWRFunc(wo);

                wo.WR = null;
            }

            return match;
        }

        /// <summary>
        /// Writes every error of an inventory report response to the log; nothing is written when
        /// the result or its error list is empty.
        /// </summary>
        private async Task LogErrorsFrom(InventoryReportResponseResult res)
        {
            if (res != null)
            {
                if (res.Errors != null && res.Errors.Any())
                {
                    foreach (var err in res.Errors)
                        await LogsService.AddLogAsync(err);
                }
            }
        }

        /// <summary>
        /// Posts one inventory report with a default begin date filled in and returns the raw
        /// envelope, using the same error handling as the work report sender.
        /// </summary>
        private async Task<ResponseEnvelope<InventoryReportResponseResult>> SendInventoryReportAndLogAsync(BackOfficeInventory backOfficeInventory)
        {
            if (backOfficeInventory == null || backOfficeInventory.Report == null)
                return null;

            // An unset begin date is replaced by the current time before sending, which modifies
            // the stored report object.
            if (backOfficeInventory.Report.BeginDate == default)
            {
                backOfficeInventory.Report.BeginDate = CultureAndGlobalizationService.GetDateTimeOffsetNow();
            }

            var reqMess = new RequestEnvelope<InventoryReport>()
            {
                Item = backOfficeInventory.Report,
                Auth = TypeToUrlService.BackOfficeToken(),
                Language = Settings.CurrentLang,
                Context = SetAppContext()
            };

            ResponseEnvelope<InventoryReportResponseResult> resReq = null;
            IGmError err = null;

            try
            {
                var url = TypeToUrlService.WSInventoryReport();

                if (url == null)
                    throw new NullReferenceException("url is null");

                // A null endpoint, an envelope error or a null result all end in a logged
                // GMException; a null envelope is returned as null.
                resReq = await BackOfficeWS.PostAsync<InventoryReport, ResponseEnvelope<InventoryReportResponseResult>>(url, reqMess, TypeToUrlService.ProductName());

                if (resReq != null)
                {
                    if (resReq.Error != null)
                    {
                        await LogAndThrowError(resReq.Error);
                    }
                    else if (resReq == null || resReq.Result == null)
                    {
                        await LogAndThrowError(new GmSimpleError
                        {
                            Message = TranslationService.GetLabel(Label.ws_respnull_errmess),
                            StackTrace = "null reponse in BaseBackOfficeComService.SendInventoryReportAndLogAsync",
                            ErrorType = GmErrorType.Error,
                            ErrorSubtype = GmErrorSubtype.O365_TooComplicated
                        });
                    }
                }
            }
            catch (FormatException e)
            {
                err = new GmSimpleError
                {
                    Message = TranslationService.GetLabel(Label.ws_url_error),
                    StackTrace = e.Message,
                    ErrorType = GmErrorType.Fatal,
                };
            }
            catch (NullReferenceException e)
            {
                err = new GmSimpleError
                {
                    Message = TranslationService.GetLabel(Label.ws_url_error),
                    StackTrace = e.Message,
                    ErrorType = GmErrorType.Fatal,
                };
            }
            catch (ArgumentNullException e)
            {
                err = new GmSimpleError
                {
                    Message = TranslationService.GetLabel(Label.ws_url_error),
                    StackTrace = e.Message,
                    ErrorType = GmErrorType.Fatal,
                };
            }
            catch (GMException e)
            {
                // GMExceptions raised above are rethrown unchanged instead of being reported again
                // as unknown errors.
                throw e;
            }
            catch (Exception e)
            {
                err = new GmSimpleError
                {
                    Message = TranslationService.GetLabel(Label.ws_url_ukno),
                    StackTrace = e.Message,
                    ErrorType = GmErrorType.Fatal,
                };
            }

            // Errors captured by the handlers above are logged once and thrown as GMException.
            if (err != null)
            {
                await LogsService.AddLogAsync(err);
                throw new GMException(err);
            }

            return resReq;
        }

        /// <summary>
        /// Posts one inventory report and on success deletes it through deleteReportFunc and clears
        /// it from the inventory; on server errors it flags and saves the report instead.
        /// </summary>
        private async Task<InventoryReportResponseResult> SendInventoryReportAsync(BackOfficeInventory backOfficeInventory, Func<InventoryReport, Task> saveReportFunc, Func<BackOfficeInventory, Task> deleteReportFunc)
        {
            if (backOfficeInventory == null || backOfficeInventory.Report == null)
                return null;

            // Exceptions from the send propagate to the caller and stop the batch.
            ResponseEnvelope<InventoryReportResponseResult> resReq = await SendInventoryReportAndLogAsync(backOfficeInventory);

            if (resReq == null || resReq.Result == null)
                return null;

            bool hasError = false;

            InventoryReportResponseResult result = resReq.Result;

            if (result == null)
                return null;

            // With server errors the report is flagged, saved, logged and returned, and it stays
            // attached to the inventory.
            if (result.Errors != null && result.Errors.Any())
            {
                backOfficeInventory.Report.HasSyncError = true;
                if (saveReportFunc != null)
                    await saveReportFunc(backOfficeInventory.Report);
                hasError = true;
                await LogErrorsFrom(result);

                return result;
            }

            // Only reached without server errors, so the report is removed locally and detached.
            if (!hasError)
            {
                if (deleteReportFunc != null)
                    await deleteReportFunc(backOfficeInventory);

                backOfficeInventory.Report = null;
            }

            return result;
        }

        /// <summary>
        /// Logs a work order response: every server error if there are any, otherwise a translated
        /// message filled with the order's code, or its Id when the code is empty, and the given
        /// title.
        /// </summary>
        private async Task LogErrorsFrom(AppWorkOrderResponseResult res, string title)
        {
            if (res != null)
            {
                if (res.Errors != null && res.Errors.Any())
                {
                    foreach (var err in res.Errors)
                        await LogsService.AddLogAsync(err);
                }
                else if (!string.IsNullOrEmpty(res.AppWorkOrderCode))
                    await LogsService.AddLogAsync(string.Format(TranslationService.GetLabel(Label.ws_error_sendingWO), res.AppWorkOrderCode, title));
                else if (!string.IsNullOrEmpty(res.AppWorkOrderId))
                    await LogsService.AddLogAsync(string.Format(TranslationService.GetLabel(Label.ws_error_sendingWO), res.AppWorkOrderId, title));
            }

        }

        /// <summary>
        /// Posts an app work order once, remembering the back-office Id, and then uploads its
        /// photos, folding an upload failure into the response errors. A previously sent order
        /// skips the POST and only retries the photos.
        /// </summary>
        private async Task<AppWorkOrderSyncResult> SendAppWorkOrderAsync(AppWorkOrder wOrder)
        {
            if (wOrder == null)
                return null;

            // Always returns a result object, but Response stays null if the POST returned
            // nothing.
            AppWorkOrderSyncResult ret = new AppWorkOrderSyncResult();

            // The POST happens only for orders not yet marked as sent, so a retry does not create
            // the order again.
            if (!wOrder.IsSended)
            {
                ret.Response = await SendAppWorkOrderToBOAsync(wOrder);

                if (ret.Response != null)
                {
                    await LogErrorsFrom(ret.Response, wOrder.Title);

                    // The order counts as sent only when the response has no errors and carries a
                    // non-empty Id; without an Id it stays unsent and photos are skipped.
                    if (ret.Response.Errors == null || !ret.Response.Errors.Any())
                    {
                        if (!string.IsNullOrEmpty(ret.Response.AppWorkOrderId))
                        {
                            wOrder.IsSended = true;
                            wOrder.BackOfficeId = ret.Response.AppWorkOrderId;
                        }
                    }
                    else
                    {
                        // On server errors SyncWanted is cleared here; the batch caller recomputes
                        // it afterwards.
                        wOrder.HasSyncError = true;
                        wOrder.SyncWanted = false;
                    }
                }
            }
            else
                ret.Response = new AppWorkOrderResponseResult { AppWorkOrderId = wOrder.BackOfficeId };

            // send files
            if (wOrder.IsSended && (wOrder.Photos?.Count > 0))
            {
                // Photos are only uploaded once the order has a back-office Id; files that upload
                // are collected in ret.SendedFiles.
                bool ok = await SendAppWorkOrderFilesAsync(wOrder, ret.SendedFiles);
                if (!ok)
                {
                    // An upload failure is reported as a file error added to the response, which
                    // makes the caller treat the whole order as failed.
                    ret.Response.Errors = ret.Response.Errors ?? new List<GmPushObjectError>();
                    ret.Response.Errors.Add(new GmPushObjectError
                    {
                        ErrorType = GmErrorType.File,
                        ErrorSubtype = GmErrorSubtype.FileNotSent,
                        Message = TranslationService.GetLabel(Label.ws_file_error),
                    });
                }
            }

            return ret;
        }

        /// <summary>
        /// Posts the order inside a request envelope with the app context and returns the server
        /// result, or null when PostAsync returns null.
        /// </summary>
        private async Task<AppWorkOrderResponseResult> SendAppWorkOrderToBOAsync(AppWorkOrder wOrder)
        {
            if (wOrder == null)
                return null;

            AppWorkOrderResponseResult ret = null;

            var reqMess = new RequestEnvelope<AppWorkOrder>()
            {
                Item = wOrder,
                Auth = TypeToUrlService.BackOfficeToken(),
                Language = Settings.CurrentLang,
                Context = SetAppContext()
            };

            IGmError err = null;
            try
            {
                var url = TypeToUrlService.WSPutWorkOrder();

                if (url == null)
                    throw new NullReferenceException("url is null");

                var resReq = await BackOfficeWS.PostAsync<AppWorkOrder, ResponseEnvelope<AppWorkOrderResponseResult>>(url, reqMess, TypeToUrlService.ProductName());

                if (resReq != null)
                {

                    // An envelope error is logged and thrown here, then passed through unchanged
                    // by the GMException handler below.
                    if (resReq.Error == null)
                        ret = resReq.Result;
                    else
                    {
                        await LogsService.AddLogAsync(resReq.Error);
                        throw new GMException(resReq.Error);
                    }
                }
                else
                    ret = null;
            }
            catch (FormatException e)
            {
                err = new GmSimpleError
                {
                    Message = TranslationService.GetLabel(Label.ws_url_error),
                    StackTrace = e.Message,
                    ErrorType = GmErrorType.Fatal,
                };
            }
            catch (NullReferenceException e)
            {
                err = new GmSimpleError
                {
                    Message = TranslationService.GetLabel(Label.ws_url_error),
                    StackTrace = e.Message,
                    ErrorType = GmErrorType.Fatal,
                };
            }
            catch (ArgumentNullException e)
            {
                err = new GmSimpleError
                {
                    Message = TranslationService.GetLabel(Label.ws_url_error),
                    StackTrace = e.Message,
                    ErrorType = GmErrorType.Fatal,
                };
            }
            catch (GMException e)
            {
                // GMExceptions are rethrown as they are so they are not logged twice.
                throw e;
            }
            catch (Exception e)
            {
                err = new GmSimpleError
                {
                    Message = TranslationService.GetLabel(Label.ws_url_ukno),
                    StackTrace = e.Message,
                    ErrorType = GmErrorType.Fatal,
                };
            }

            if (err != null)
            {
                await LogsService.AddLogAsync(err);
                throw new GMException(err);
            }

            // Null when the POST returned no envelope or the envelope had no result.
            return ret;
        }

        /// <summary>
        /// Logs a work request response: every server error if there are any, otherwise a
        /// translated message with the request's code, or its Id when the code is empty, and the
        /// given title.
        /// </summary>
        private async Task LogErrorsFrom(AppWorkRequestResponseResult res, string title)
        {
            if (res != null)
            {
                if (res.Errors != null && res.Errors.Any())
                {
                    foreach (var err in res.Errors)
                        await LogsService.AddLogAsync(err);
                }
                else if (!string.IsNullOrEmpty(res.AppWorkRequestCode))
                    await LogsService.AddLogAsync(string.Format(TranslationService.GetLabel(Label.ws_error_sending_wr), res.AppWorkRequestCode, title));
                else if (!string.IsNullOrEmpty(res.AppWorkRequestId))
                    await LogsService.AddLogAsync(string.Format(TranslationService.GetLabel(Label.ws_error_sending_wr), res.AppWorkRequestId, title));
            }

        }

        /// <summary>
        /// Posts a work request inside a request envelope with the app context and returns the
        /// server result; failures become a logged GMException in the same way as for work orders.
        /// </summary>
        private async Task<AppWorkRequestResponseResult> SendRequestToBOAsync(AppWorkRequest wr)
        {
            if (wr == null)
                return null;

            AppWorkRequestResponseResult ret = null;

            var reqMess = new RequestEnvelope<AppWorkRequest>()
            {
                Item = wr,
                Auth = TypeToUrlService.BackOfficeToken(),
                Language = Settings.CurrentLang,
                Context = SetAppContext()
            };

            IGmError err = null;
            try
            {
                var url = TypeToUrlService.WSPutWorkRequest();

                if (url == null)
                    throw new NullReferenceException("url is null");

                var resReq = await BackOfficeWS.PostAsync<AppWorkRequest, ResponseEnvelope<AppWorkRequestResponseResult>>(url, reqMess, TypeToUrlService.ProductName());

                if (resReq != null)
                {

                    if (resReq.Error == null)
                        ret = resReq.Result;
                    else
                    {
                        await LogsService.AddLogAsync(resReq.Error);
                        throw new GMException(resReq.Error);
                    }
                }
                else
                    ret = null;
            }
            catch (FormatException e)
            {
                err = new GmSimpleError
                {
                    Message = TranslationService.GetLabel(Label.ws_url_error),
                    StackTrace = e.Message,
                    ErrorType = GmErrorType.Fatal,
                };
            }
            
            catch (NullReferenceException e)
            {
                err = new GmSimpleError
                {
                    Message = TranslationService.GetLabel(Label.ws_url_error),
                    StackTrace = e.Message,
                    ErrorType = GmErrorType.Fatal,
                };
            }
            catch (ArgumentNullException e)
            {
                err = new GmSimpleError
                {
                    Message = TranslationService.GetLabel(Label.ws_url_error),
                    StackTrace = e.Message,
                    ErrorType = GmErrorType.Fatal,
                };
            }
            catch (GMException e)
            {
                throw e;
            }
            catch (Exception e)
            {
                err = new GmSimpleError
                {
                    Message = TranslationService.GetLabel(Label.ws_url_ukno),
                    StackTrace = e.Message,
                    ErrorType = GmErrorType.Fatal,
                };
            }

            if (err != null)
            {
                await LogsService.AddLogAsync(err);
                throw new GMException(err);
            }

            return ret;
        }

        /// <summary>
        /// Same two-stage flow as SendAppWorkOrderAsync, for work requests: post once and store the
        /// back-office Id, then upload the foreign files and record an upload failure as a file
        /// error.
        /// </summary>
        private async Task<AppWorkRequestSyncResult> SendWorkRequestAsync(AppWorkRequest wr)
        {
            if (wr == null)
                return null;

            AppWorkRequestSyncResult ret = new AppWorkRequestSyncResult();

            // Already sent requests skip the POST and get a synthetic response carrying the stored
            // back-office Id.
            if (!wr.IsSended)
            {
                ret.Response = await SendRequestToBOAsync(wr);

                if (ret.Response != null)
                {
                    await LogErrorsFrom(ret.Response, wr.Title);

                    if (ret.Response.Errors == null || !ret.Response.Errors.Any())
                    {
                        if (!string.IsNullOrEmpty(ret.Response.AppWorkRequestId))
                        {
                            wr.IsSended = true;
                            wr.BackOfficeId = ret.Response.AppWorkRequestId;
                        }
                    }
                    else
                    {
                        wr.HasSyncError = true;
                        wr.SyncWanted = false;
                    }
                }
            }
            else
                ret.Response = new AppWorkRequestResponseResult { AppWorkRequestId = wr.BackOfficeId };

            // send files
            if (wr.IsSended && (wr.ForeignFiles?.Count > 0))
            {
                // Files that upload are collected in ret.SendedFiles for the caller to clean up if
                // the request ends in error.
                bool ok = await SendWorkRequestFilesAsync(wr, ret.SendedFiles);
                if (!ok)
                {
                    ret.Response.Errors = ret.Response.Errors ?? new List<GmPushObjectError>();
                    ret.Response.Errors.Add(new GmPushObjectError
                    {
                        ErrorType = GmErrorType.File,
                        ErrorSubtype = GmErrorSubtype.FileNotSent,
                        Message = TranslationService.GetLabel(Label.ws_file_error),
                    });
                }
            }

            return ret;
        }

        /// <summary>
        /// Uploads each photo of an app work order against its back-office Id and adds the
        /// successful ones to okFiles; it returns false if any photo failed, while still trying the
        /// others.
        /// </summary>
        protected virtual async Task<bool> SendAppWorkOrderFilesAsync(AppWorkOrder wOrder, IList<AppWOFile> okFiles)
        {
            if (wOrder == null)
                throw new ArgumentNullException(nameof(wOrder));

            if (okFiles == null)
                throw new ArgumentNullException(nameof(okFiles));

            bool ret = true;

            if (wOrder.Photos != null && wOrder.Photos.Count > 0)
            {
                Uri url = TypeToUrlService.WSWorkReportFile();

                foreach (var file in wOrder.Photos)
                {
                    // Photos use the same work report file endpoint and form field names as work
                    // report files, with the order's back-office Id as the reference.
                    bool sendFileOk = await SendFileAsync(url, file, "RefWr", wOrder.BackOfficeId, "PhotoWr", "image/jpeg");

                    if (sendFileOk)
                        okFiles.Add(file);
                    else
                        ret = false;
                }
            }

            return ret;
        }

        /// <summary>
        /// Uploads one stored file as a form post tied to a reference object; it returns false and
        /// logs the error when the server reports one or a GMException is thrown.
        /// </summary>
        protected virtual async Task<bool> SendFileAsync(Uri url, FileMobileAbstract f, string nameRefObject, string nameObject, string nameForm, string contentType)
        {
            bool ret = true;
            var sendFile = new SendFileRequest()
            {
                NameRefObject = nameRefObject,
                NameFile = f.FileName,
                RefObject = nameObject,
                ContentType = contentType,
                FormFileName = nameForm,
                Auth = TypeToUrlService.BackOfficeToken()
            };
            // The file is read from the back-office file folder by name before the try, so a read
            // failure propagates to the caller instead of yielding false.
            sendFile.SetFile(await this.LoadAndSaveFile.LoadFileAsync(Path.Combine(this.AppGMPath.BackOfficeFilePath, f.FileName)));

            try
            {
                SendFileResult sendFileResult = await BackOfficeWS.SendFileAsync(url, sendFile, TypeToUrlService.ProductName());

                if (sendFileResult.Error != null)
                {
                    await LogsService.AddLogAsync(sendFileResult.Error);
                    ret = false;
                }
            }
            catch (GMException ex)
            {
                // Only GMExceptions are turned into false; other exceptions from the upload
                // propagate.
                ret = false;
                await LogsService.AddLogAsync(ex.Error);
            }

            return ret;
        }

        /// <summary>
        /// Uploads one signature with its creation date in an extra form field; on success the
        /// signature is marked sent and takes the name returned by the server.
        /// </summary>
        protected virtual async Task<bool> SendSignatureAsync(Uri url, WRSignature f, string nameRefObject, string nameObject, string nameForm, string nameDate, string contentType)
        {
            bool ret = true;

            var sendFile = new SendFileRequest()
            {
                NameRefObject = nameRefObject,
                NameFile = f.FileName,
                RefObject = nameObject,
                ContentType = contentType,
                FormFileName = nameForm,
                FileDateName = nameDate,
                FileDate = f.CreationDate,
                Auth = TypeToUrlService.BackOfficeToken()
            };
            // As in SendFileAsync, a failure to read the file happens outside the try and
            // propagates.
            sendFile.SetFile(await this.LoadAndSaveFile.LoadFileAsync(Path.Combine(this.AppGMPath.BackOfficeFilePath, f.FileName)));

            try
            {
                SendFileResult res = await BackOfficeWS.SendFileAsync(url, sendFile, TypeToUrlService.ProductName());

                // Only a success changes the signature, so a failed upload is retried the next
                // time unsent signatures are selected.
                if (res.Error == null)
                {
                    f.BOName = res.FileName;
                    f.IsSended = true;
                }
                else
                    ret = false;
            }
            catch (GMException)
            {
                // Failures here return false without writing to the log, unlike SendFileAsync.
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Uploads each work report file against the server-side report reference and collects the
        /// successful ones in okFiles.
        /// </summary>
        protected virtual async Task<bool> SendWorkOrderFilesAsync(WorkOrder workOrder, List<WRFile> okFiles, string refWR)
        {
            // Missing arguments or an empty reference return false, which the caller treats as an
            // upload failure even when there are no files.
            if (workOrder == null || workOrder.WR == null || okFiles == null || string.IsNullOrEmpty(refWR))
                return false;

            bool ret = true;

            if (workOrder.WR.Files != null && workOrder.WR.Files.Count > 0)
            {
                Uri url = TypeToUrlService.WSWorkReportFile();

                foreach (WRFile file in workOrder.WR.Files)
                {
                    bool retSend = await SendFileAsync(url, file, "RefWr", refWR, "PhotoWr", "image/jpeg");

                    if (retSend)
                        okFiles.Add(file);
                    else
                        ret = false;
                }
            }

            return ret;
        }

        /// <summary>
        /// Uploads every signature not yet sent against the server-side report reference and
        /// collects the successful ones in okSigns.
        /// </summary>
        protected virtual async Task<bool> SendWorkOrderSignaturesAsync(WorkOrder workOrder, List<WRSignature> okSigns, string refWR)
        {
            if (workOrder == null || workOrder.WR == null || okSigns == null || string.IsNullOrEmpty(refWR))
                return false;

            bool ret = true;

            // Signatures already marked as sent are skipped, so retries only upload the remaining
            // ones.
            if (workOrder.TakenSignatures != null && workOrder.TakenSignatures.Any(x => !x.IsSended))
            {
                Uri url = TypeToUrlService.WSWorkReportSignature();

                foreach (WRSignature sign in workOrder.TakenSignatures.Where(x => !x.IsSended))
                {
                    bool retSend = await SendSignatureAsync(url, sign, "RefWr", refWR, "SignatureWr", "signatoryDateTime",
                        "image/jpeg");

                    if (retSend)
                        okSigns.Add(sign);
                    else
                        ret = false;
                }
            }

            return ret;
        }

        /// <summary>
        /// Uploads each foreign file of a work request against its back-office Id and collects the
        /// successful ones; null arguments throw ArgumentNullException.
        /// </summary>
        protected virtual async Task<bool> SendWorkRequestFilesAsync(AppWorkRequest wr, IList<WReqFile> okFiles)
        {
            if (wr == null)
                throw new ArgumentNullException(nameof(wr));

            if (okFiles == null)
                throw new ArgumentNullException(nameof(okFiles));

            bool ret = true;

            if (wr.ForeignFiles != null && wr.ForeignFiles.Count > 0)
            {
                Uri url = TypeToUrlService.WSPutWorkRequestFile();

                foreach (var file in wr.ForeignFiles)
                {
                    bool sendFileOk = await SendFileAsync(url, file, "RefWRequest", wr.BackOfficeId, "PhotoWRequest", "image/jpeg");

                    if (sendFileOk)
                        okFiles.Add(file);
                    else
                        ret = false;
                }
            }

            return ret;
        }

        /// <summary>
        /// Builds the login request from the entered credentials and device data; with null
        /// credentials the login and password are null while the device fields are still filled.
        /// </summary>
        protected WebApiAuthRequestMessage CreateAuthRequestMessage(LogOnPwdResult logPwdRes)
        {
            var reqMess = new WebApiAuthRequestMessage()
            {
                Login = logPwdRes?.LogOn,
                Password = logPwdRes?.Passwd,
                DeviceId = DeviceInfo.PhoneId,
                DeviceType = DeviceInfo.Platform.ToLowerInvariant(),
                DeviceName = DeviceInfo.DeviceName,
                PushToken = Settings.PushToken,
            };

            return reqMess;
        }

        /// <summary>
        /// Variant of the login request that also carries the society and the app name, sending an
        /// empty string when the app name is null.
        /// </summary>
        protected WebApiAuthRequestMessageSociety CreateAuthRequestMessage(LogOnPwdSocietyResult logPwdRes)
        {
            var reqMess = new WebApiAuthRequestMessageSociety()
            {
                Login = logPwdRes?.LogOn,
                Password = logPwdRes?.Passwd,
                DeviceId = DeviceInfo.PhoneId,
                DeviceType = DeviceInfo.Platform.ToLowerInvariant(),
                DeviceName = DeviceInfo.DeviceName,
                PushToken = Settings.PushToken,
                AppId = DeviceInfo.AppName ?? string.Empty,
                Society = logPwdRes?.Society,
            };

            return reqMess;
        }
        /// <summary>
        /// Same login request with the data-protection consent flag set, for use once the user has
        /// accepted it.
        /// </summary>
        protected WebApiAuthRequestMessage CreateAuthRequestMessageWithRgpdValidated(LogOnPwdResult logPwdRes)
        {
            var msg = CreateAuthRequestMessage(logPwdRes);
            msg.RgpdValidated = true;
            return msg;
        }
        /// <summary>
        /// Society variant with the data-protection consent flag set.
        /// </summary>
        protected WebApiAuthRequestMessageSociety CreateAuthRequestMessageWithRgpdValidated(LogOnPwdSocietyResult logPwdRes)
        {
            var msg = CreateAuthRequestMessage(logPwdRes);
            msg.RgpdValidated = true;
            return msg;
        }

        /// <summary>
        /// Shows the data-protection consent dialog until the user gives a non-zero answer or
        /// dismisses it, and returns false only when the dialog was cancelled.
        /// </summary>
        protected async Task<bool> GetRgpdDialogResult()
        {
            bool rgpdRead = false;
            int result = 0;
            bool cancelled = false;
            // The loop keeps asking while the answer is 0, which opens the document and shows the
            // dialog again.
            while (result == 0 && !cancelled)
            {
                try
                {
                    var items = new List<KeyValuePair<string, bool>>()
                        {
                            new KeyValuePair<string, bool>(TranslationService.GetLabel(Label.rgpd_title) + ".pdf", true),
                        };
                    // The OK entry is offered only after the document has been opened once, so the
                    // first dialog contains the document entry alone.
                    if (rgpdRead)
                        items.Add(new KeyValuePair<string, bool>(TranslationService.GetLabel(Label.global_ok), true));
                    result = await MessDial.ChooseAsync(TranslationService.GetLabel(Label.rgpd), TranslationService.GetLabel(Label.rgpd_dialog), items);

                    // An answer of 0 opens the document and marks it as read; for example 0 on the
                    // first round, then 1 on the second, ends the loop and returns true.
                    if (result == 0)
                    {
                        ViewRgpd();
                        rgpdRead = true;
                    }
                }
                catch (TaskCanceledException)
                {
                    // Cancelling the dialog ends the loop and makes the method return false.
                    cancelled = true;
                }
            }

            return !cancelled;
        }

        /// <summary>
        /// Opens the data-protection document in the browser on the main thread; the dispatch is
        /// started without being awaited, so the method returns before the browser opens.
        /// </summary>
        protected virtual void ViewRgpd()
        {
            MainThreadDispatcher.ExecuteOnMainThreadAsync(async () =>
            {
                await XamarinEssentialsService.OpenBrowserAsync(@"https://cmms.example/Shared/MX_TOU_en.pdf");

            }, true);
        }
        #endregion Methods
    }
}
