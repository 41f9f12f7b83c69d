/*
 * Manages work orders and their work reports on the device. Photos and signatures are attached by
 * writing the image into the back-office file folder and saving a matching record through the
 * database service, and they are removed the same way. The class also builds the lists of allowed
 * states, priorities, types and other choices for a work order, and sends pending work reports to
 * the back office. Many reads and saves go straight to the database service, with null guards,
 * sorting and file bookkeeping added here. Sending passes this class's own save and delete methods
 * as callbacks to a back-office communication service. The constructor subscribes to two messenger
 * messages, and Dispose releases those subscriptions.
 */
namespace CyveRo.Mobile.Core.Sal
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;

    using DMA.Common;
    using DMA.Common.Enums;
    using DMA.Common.Errors;
    using DMA.Common.Format;

    using CyveRo.Mobile.Core.Exceptions;
    using CyveRo.Mobile.Core.Helpers;
    using CyveRo.Mobile.Core.Interfaces;
    using CyveRo.Mobile.Core.Models;

    using MvvmCross.Logging;
    using MvvmCross.Plugin.Messenger;

    /// <summary>
    /// MvvmCross messenger subscriptions are held weakly by default, so the two tokens must stay
    /// referenced for the handlers to keep firing. That is why they live in fields and are released
    /// in Dispose.
    /// </summary>
    public class WorkOrderService : IWorkOrderService, IDisposable
    {
        private readonly IAppGMPath appGmPath;

        private readonly IBackOfficeComFactory backOfficeComFact;

        private readonly ICultureAndGlobalizationService cultureAndGlobalization;

        private readonly IDBService db;

        private readonly ILoadAndSaveFile loadAndSaveFile;

        private readonly IMessageDialog messDial;

        private readonly IMvxLog mvxLog;

        private readonly IMvxMessenger mvxMessenger;

        private readonly IProgressView progressView;

        private readonly ITranslationsService translationsService;

        /// <summary>
        /// Stays null until the first send, which fetches a fresh service from the factory each
        /// time.
        /// </summary>
        private IBackOfficeComService boComService = null;

        private MvxSubscriptionToken tokenDisconnect;

        private MvxSubscriptionToken tokenChangeBO;

        public WorkOrderService(IDBService idbservice,
                                IBackOfficeComFactory backOfficeComFact,
                                ILoadAndSaveFile loadNsaveFile,
                                IAppGMPath appGMPath,
                                IMvxMessenger messenger,
                                ITranslationsService translationsService,
                                IMessageDialog messDial,
                                IMvxLogProvider mvxLogProvider,
                                IProgressView progressView,
                                ICultureAndGlobalizationService cultureAndGlobalization)
        {
            this.db = idbservice;
            this.backOfficeComFact = backOfficeComFact;
            this.loadAndSaveFile = loadNsaveFile;
            this.appGmPath = appGMPath;
            this.mvxMessenger = messenger;
            this.translationsService = translationsService;
            this.messDial = messDial;
            this.progressView = progressView;
            this.cultureAndGlobalization = cultureAndGlobalization;
            // The logger is named after the runtime type, so a subclass logs under its own name
            // rather than this class's.
            this.mvxLog = mvxLogProvider.GetLogFor(this.GetType().Name);
            // Both the disconnection message and the back-office change message are routed to the
            // same handler.
            this.tokenDisconnect = this.mvxMessenger.Subscribe<DisconnectionMessage>(this.DataCleared);
            this.tokenChangeBO = this.mvxMessenger.Subscribe<BackOfficeChangeMessage>(this.DataCleared);
        }

        /// <summary>
        /// Does nothing when the report or the image bytes are null. The image is written to disk
        /// before its record is saved, so a record is only created after its file write has
        /// completed.
        /// </summary>
        public async Task AddJpegAsync(WorkReport wReport, byte[] dataImg)
        {
            if (wReport != null && dataImg != null)
            {
                try
                {
                    DateTimeOffset now = this.cultureAndGlobalization.GetDateTimeOffsetNow();

                    // Time goes to the second, so 21:05:07 gives a name holding _210507, and a unique
                    // suffix keeps two photos of the same second apart.
                    string name = now.ToString("yyyyMMdd_HHmmss") + "_" + Guid.NewGuid().ToString("N") + ".jpeg";

                    string path = System.IO.Path.Combine(this.appGmPath.BackOfficeFilePath, name);
                    await this.loadAndSaveFile.SaveFileAsync(path, dataImg);

                    // RefWR links the file record to the report by id, and
                    // DeleteWorkReportAsync(string) later finds the report's files through this
                    // key.
                    var wrFile = new WRFile { FileName = name, RefWR = wReport.Id, CreationDate = now };
                    await this.db.SaveItemAsync(wrFile);

                    // The list is created lazily, so a report loaded without files can still take
                    // its first photo.
                    if (wReport.Files == null) wReport.Files = new List<WRFile>();
                    wReport.Files.Add(wrFile);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Follows the same steps as AddJpegAsync, but the record is tied to the work order through
        /// RefWO instead of to the report. Photos and signatures share one folder, and the GUID
        /// part of the name keeps them apart.
        /// </summary>
        public async Task AddSignatureAsync(WorkOrder wOrder, byte[] dataImg)
        {
            if (wOrder != null && dataImg != null)
            {
                try
                {
                    DateTimeOffset now = this.cultureAndGlobalization.GetDateTimeOffsetNow();

                    string name = now.ToString("yyyyMMdd_HHmmss") + "_" + Guid.NewGuid().ToString("N") + ".jpeg";

                    string path = System.IO.Path.Combine(this.appGmPath.BackOfficeFilePath, name);
                    await this.loadAndSaveFile.SaveFileAsync(path, dataImg);

                    var wrSign = new WRSignature { FileName = name, RefWO = wOrder.Id, CreationDate = now };
                    await this.db.SaveItemAsync(wrSign);

                    if (wOrder.TakenSignatures == null) wOrder.TakenSignatures = new List<WRSignature>();
                    wOrder.TakenSignatures.Add(wrSign);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Throws for a null report. Otherwise, a report counts as complete when no task is left
        /// without a value.
        /// </summary>
        public bool AllJobTaskCompleted(WorkReport workReport)
        {
            if (workReport == null) throw new ArgumentNullException("workReport");

            // The chain returns true in three cases: there are no job tasks, every Tasks list is
            // null or empty, or every task has its value. Sum over nullable counts skips nulls, so
            // all-null Tasks lists also give 0. Example: a Meter task with MeasureValue 12.5 and a
            // choice task with ChoiceValue 3 give true; ChoiceValue null or 0 gives false.
            if ((workReport.JobTasks?.Count ?? 0) == 0)
            {
                // Their is no JobTask for the WorkOrder
                return true;
            }
            else if (workReport.JobTasks.Sum(x => x.Tasks?.Count) == 0)
            {
                // Their is no Task for the JobTasks of the WorkOrder
                return true;
            }
            else if (workReport.JobTasks.All(x => x.Tasks == null || x.Tasks.All(y => (y.TaskType == DMA.Common.Models.JobTaskType.Meter && y.MeasureValue != null) || (y.TaskType != DMA.Common.Models.JobTaskType.Meter && y.ChoiceValue.GetValueOrDefault(0) != 0))))
            {
                // Meter tasks have a measure, all other tasks have a choice value
                return true;
            }
            // Reached when at least one Meter task lacks a measure or one other task has no
            // non-zero choice.
            return false;
        }

        /// <summary>
        /// Returns true without asking when the tasks are complete or warnings are not configured.
        /// Otherwise it asks only when the move enters a warn state from a state outside that list.
        /// The returned bool is the user's answer.
        /// </summary>
        public async Task<bool> CanChangeWorkOrderToState(WorkReport workReport, WorkState oldState, WorkState newState)
        {
            if (workReport == null) throw new ArgumentNullException("workReport");
            if (oldState == null) throw new ArgumentNullException("oldState");
            if (newState == null) throw new ArgumentNullException("newState");

            if (AllJobTaskCompleted(workReport)) return true;

            // The parameters are read as the single record whose Id is "1", the same lookup
            // HasJobTaskParameters uses.
            var jobTaskParameters = await db.GetItemWhereAsync<JobTaskParameters>(x => x.Id == "1");
            if (jobTaskParameters == null || jobTaskParameters.WarnOnInvalidTask == false || string.IsNullOrEmpty(jobTaskParameters.WorkOrderStatesForWarn))
            {
                return true;
            }

            // The setting is a semicolon-separated list of state ids. For example, "10;20;"
            // becomes ["10", "20"], because empty entries are dropped.
            var splittedStateIds = jobTaskParameters.WorkOrderStatesForWarn.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries).ToList();

            // With warn states "10;20", moving to state "30" needs no confirmation.
            if (!splittedStateIds.Contains(newState.Id))
            {
                return true;
            }

            // Moving from "10" to "20" also skips the question, because the order was already in a
            // warn state.
            if (splittedStateIds.Contains(oldState.Id))
            {
                return true;
            }

            // The localized message is filled with the new state's Value, formatted in the current
            // culture.
            bool response = await messDial.AskAsync(this.translationsService.GetLabel(Label.Warn), this.translationsService.GetLabel(Label.JobTaskOpenedWhenSavingTitle), this.translationsService.GetLabel(Label.YesNo), string.Format(System.Globalization.CultureInfo.CurrentCulture, this.translationsService.GetLabel(Label.JobTaskOpenedWhenSavingMessage), newState.Value));

            return response;
        }

        /// <summary>
        /// Removes only the first part whose Id matches, from both the in-memory list and the
        /// database. Nothing happens when either argument is empty or no part matches.
        /// </summary>
        public async Task DeletePartAsync(WorkOrder wOrder, string refPart)
        {
            if (wOrder != null && !string.IsNullOrEmpty(refPart))
            {
                if (wOrder.WR != null && wOrder.WR.NewParts != null)
                {
                    var part = wOrder.WR.NewParts.FirstOrDefault(x => x.Id == refPart);
                    if (part != null)
                    {
                        wOrder.WR.NewParts.Remove(part);
                        await db.DeleteItemAsync(part);
                    }
                }
            }
        }

        /// <summary>
        /// Takes the photo off the report's list, deletes its record, then deletes the image file.
        /// This method is also passed as a callback when reports are sent.
        /// </summary>
        public async Task DeletePhotoAsync(WorkReport wReport, WRFile file)
        {
            if (wReport != null && file != null)
            {
                try
                {
                    if (wReport.Files != null)
                    {
                        wReport.Files.Remove(file);
                    }

                    await db.DeleteItemAsync(file);

                    string fullPath = Path.Combine(appGmPath.BackOfficeFilePath, file.FileName);
                    await loadAndSaveFile.DeleteFile(fullPath);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Works like DeletePhotoAsync, for a signature held on the work order.
        /// </summary>
        public async Task DeleteSignatureAsync(WorkOrder wOrder, WRSignature sign)
        {
            if (wOrder != null && sign != null)
            {
                try
                {
                    if (wOrder.TakenSignatures != null)
                    {
                        wOrder.TakenSignatures.Remove(sign);
                    }

                    await db.DeleteItemAsync(sign);

                    string fullPath = Path.Combine(appGmPath.BackOfficeFilePath, sign.FileName);
                    await loadAndSaveFile.DeleteFile(fullPath);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Works like DeletePartAsync, for technicians added to the report.
        /// </summary>
        public async Task DeleteTechnicianAsync(WorkOrder wOrder, string refTechnician)
        {
            if (wOrder != null && !string.IsNullOrEmpty(refTechnician))
            {
                if (wOrder.WR != null && wOrder.WR.NewTechnicians != null)
                {
                    var Technician = wOrder.WR.NewTechnicians.FirstOrDefault(x => x.Id == refTechnician);
                    if (Technician != null)
                    {
                        wOrder.WR.NewTechnicians.Remove(Technician);
                        await db.DeleteItemAsync(Technician);
                    }
                }
            }
        }

        /// <summary>
        /// Works from the database rather than from an in-memory work order. File paths are
        /// collected first, the files are deleted, and the records are removed afterwards. Only
        /// signatures not yet sent are touched.
        /// </summary>
        public async Task DeleteWorkReportAsync(string wOrderId)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();

            List<string> filesToDel = new List<string>();

            var notSendedSignature = (await db.GetItemsWhereAsync<WRSignature>(x => !x.IsSended && x.RefWO == wOrderId)).ToList();

            if (notSendedSignature != null)
            {
                foreach (var signature in notSendedSignature)
                {
                    // An entry is skipped when its file name or the folder path is empty, so
                    // Path.Combine never builds a path from an empty part.
                    if (!string.IsNullOrEmpty(signature.FileName) && !string.IsNullOrEmpty(this.appGmPath.BackOfficeFilePath)) filesToDel.Add(Path.Combine(this.appGmPath.BackOfficeFilePath, signature.FileName));
                }
            }

            WorkReport wReport = await db.GetItemWhereAsync<WorkReport>(x => x.RefWo == wOrderId);
            if (wReport != null)
            {
                // Report files are looked up by the report's id, not by the work order id.
                var reportFiles = await db.GetItemsWhereAsync<WRFile>(x => x.RefWR == wReport.Id);
                if (reportFiles != null)
                {
                    foreach (var wrf in reportFiles)
                    {
                        if (!string.IsNullOrEmpty(wrf.FileName) && !string.IsNullOrEmpty(this.appGmPath.BackOfficeFilePath)) filesToDel.Add(Path.Combine(this.appGmPath.BackOfficeFilePath, wrf.FileName));
                    }
                }
            }

            // All collected paths go to one DeleteFiles call, and the call is skipped when nothing
            // was collected.
            if (filesToDel.Any()) await this.loadAndSaveFile.DeleteFiles(filesToDel);

            if (notSendedSignature?.Count > 0) await db.DeleteItemsAsync(notSendedSignature);
            // The report itself is removed through the database service's own DeleteWorkReport,
            // after the signature records.
            if (wReport != null) await db.DeleteWorkReport(wReport.Id);

            sw.Stop();
            mvxLog.Debug("took {0} ms to delete wokreport", sw.ElapsedMilliseconds);
        }

        /// <summary>
        /// Works like the id-based overload but reads the in-memory object graph. It takes every
        /// file on the report and only the unsent signatures. This overload is also passed as a
        /// callback when reports are sent.
        /// </summary>
        public async Task DeleteWorkReportAsync(WorkOrder wOrder)
        {
            if (wOrder != null)
            {
                Stopwatch sw = new Stopwatch();
                sw.Start();

                List<string> filesToDel = new List<string>();

                var notSendedSignature = wOrder.TakenSignatures?.Where(x => !x.IsSended).ToList();

                if (notSendedSignature != null)
                {
                    foreach (var signature in notSendedSignature)
                    {
                        if (!string.IsNullOrEmpty(signature.FileName) && !string.IsNullOrEmpty(this.appGmPath.BackOfficeFilePath)) filesToDel.Add(Path.Combine(this.appGmPath.BackOfficeFilePath, signature.FileName));
                    }
                }

                if (wOrder.WR?.Files != null)
                {
                    foreach (var wrf in wOrder.WR.Files)
                    {
                        if (!string.IsNullOrEmpty(wrf.FileName) && !string.IsNullOrEmpty(this.appGmPath.BackOfficeFilePath)) filesToDel.Add(Path.Combine(this.appGmPath.BackOfficeFilePath, wrf.FileName));
                    }
                }

                if (filesToDel.Any()) await this.loadAndSaveFile.DeleteFiles(filesToDel);

                if (notSendedSignature?.Count > 0) await db.DeleteItemsAsync(notSendedSignature);
                // The report is deleted only when it has a non-empty id.
                if (!string.IsNullOrEmpty(wOrder?.WR?.Id)) await db.DeleteWorkReport(wOrder.WR.Id);

                sw.Stop();
                mvxLog.Debug("took {0} ms to delete wokreport", sw.ElapsedMilliseconds);
            }
        }

        /// <summary>
        /// Standard dispose pattern. No finalizer is declared, so SuppressFinalize only matters for
        /// a subclass that adds one.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// This method and the next one pass their arguments straight to the database service.
        /// </summary>
        public IList<ObjectId> GetAllWorkOrdersId(bool myElements, bool modified, bool inError, bool toSync, bool withFile, string searchText, string userId, bool filterByDate)
        {
            return this.db.GetAllWorkOrdersId(myElements, modified, inError, toSync, withFile, searchText, userId, filterByDate);
        }

        public WorkOrderLine GetAppWorkOrderLine(string id)
        {
            return this.db.GetAppWorkOrderLine(id);
        }

        /// <summary>
        /// Starts from the statuses allowed for the order's body. If the order's current status is
        /// not among them, that status is loaded and added, so the present value can still be
        /// shown. The list is then sorted by Value in the current culture. Example: the body allows
        /// "B" and "A", and the order holds "C", so the result is A, B, C.
        /// </summary>
        public List<OperatingStatus> GetAuthorizedAssetOperatingStatuses(WorkOrder wOrder)
        {
            var result = db.GetPartionnedOperatingStatus(wOrder.RefBody);
            if (!string.IsNullOrEmpty(wOrder?.RefAssetOperatingStatus) && result.All(x => x.Id != wOrder.RefAssetOperatingStatus))
            {
                var os = db.GetItem<OperatingStatus>(wOrder.RefAssetOperatingStatus);
                if (os != null) result.Add(os);
            }

            result.Sort((s1, s2) => string.Compare(s1.Value, s2.Value, StringComparison.CurrentCulture));

            return result;
        }

        /// <summary>
        /// Same steps as the asset variant, keyed on the component operating status.
        /// </summary>
        public List<OperatingStatus> GetAuthorizedComponentOperatingStatuses(WorkOrder wOrder)
        {
            var result = db.GetPartionnedOperatingStatus(wOrder.RefBody);
            if (!string.IsNullOrEmpty(wOrder?.RefComponentOperatingStatus) && result.All(x => x.Id != wOrder.RefComponentOperatingStatus))
            {
                var os = db.GetItem<OperatingStatus>(wOrder.RefComponentOperatingStatus);
                if (os != null) result.Add(os);
            }

            result.Sort((s1, s2) => string.Compare(s1.Value, s2.Value, StringComparison.CurrentCulture));

            return result;
        }

        /// <summary>
        /// Same steps for priorities: the body's list, plus the current priority if missing, sorted
        /// by Value.
        /// </summary>
        public List<WorkPriority> GetAuthorizedPriorities(WorkOrder wOrder)
        {
            var result = db.GetPartionnedPriority(wOrder.RefBody);
            if (!string.IsNullOrEmpty(wOrder?.RefPriority) && result.All(x => x.Id != wOrder.RefPriority))
            {
                var priority = db.GetItem<WorkPriority>(wOrder.RefPriority);
                if (priority != null) result.Add(priority);
            }

            result.Sort((s1, s2) => string.Compare(s1.Value, s2.Value, StringComparison.CurrentCulture));

            return result;
        }

        /// <summary>
        /// Unlike the other lists, this one starts from every state. It is narrowed to the order's
        /// AuthorizedStates entries only when the order has a current state. An order without
        /// RefState therefore gets all states.
        /// </summary>
        public List<WorkState> GetAuthorizedStates(WorkOrder wOrder)
        {
            // We get all states
            var result = this.db.GetItems<WorkState>();

            if (!string.IsNullOrEmpty(wOrder?.RefState))
            {
                // We keep only authorized states
                if (wOrder?.AuthorizedStates != null) result = result.Where(o => wOrder.AuthorizedStates.Any(x => x.RefState == o.Id)).ToList();

                // The current state is added back if the filter removed it, so the order's own
                // state always stays selectable when it exists.
                if (!string.IsNullOrEmpty(wOrder?.RefState) && result.All(x => x.Id != wOrder.RefState))
                {
                    var state = db.GetItem<WorkState>(wOrder.RefState);
                    if (state != null) result.Add(state);
                }
            }

            result.Sort((s1, s2) => string.Compare(s1.Value, s2.Value, StringComparison.CurrentCulture));

            return result;
        }

        /// <summary>
        /// Same steps for technologies: the body's list, plus the order's current technology if
        /// missing, sorted by Value.
        /// </summary>
        public List<WorkTechno> GetAuthorizedTechnos(WorkOrder wOrder)
        {
            var result = db.GetPartionnedTechno(wOrder.RefBody);
            if (!string.IsNullOrEmpty(wOrder?.RefTechnology) && result.All(x => x.Id != wOrder.RefTechnology))
            {
                var techno = db.GetItem<WorkTechno>(wOrder.RefTechnology);
                if (techno != null) result.Add(techno);
            }

            result.Sort((s1, s2) => string.Compare(s1.Value, s2.Value, StringComparison.CurrentCulture));

            return result;
        }

        /// <summary>
        /// Same steps for work types: the body's list, plus the order's current type if missing,
        /// sorted by Value.
        /// </summary>
        public List<WorkType> GetAuthorizedWorkTypes(WorkOrder wOrder)
        {
            var result = db.GetPartionnedWorkType(wOrder.RefBody);
            if (!string.IsNullOrEmpty(wOrder?.RefType) && result.All(x => x.Id != wOrder.RefType))
            {
                var type = db.GetItem<WorkType>(wOrder.RefType);
                if (type != null) result.Add(type);
            }

            result.Sort((s1, s2) => string.Compare(s1.Value, s2.Value, StringComparison.CurrentCulture));

            return result;
        }

        public WorkOrderLine GetBackOfficeWorkOrderLine(string id)
        {
            return this.db.GetBackOfficeWorkOrderLine(id);
        }

        public Task<WorkOrder> GetBackOfficeWorkOrderWithChilds(string id)
        {
            return this.db.GetBackOfficeWorkOrderWithChilds(id);
        }

        /// <summary>
        /// Returns an empty string, never null, when the order, its body reference or the body
        /// record is missing.
        /// </summary>
        public string GetBodyName(WorkOrder workOrder)
        {
            if (string.IsNullOrEmpty(workOrder?.RefBody)) return string.Empty;
            var body = this.db.GetItemWhere<Body>(x => x.Id == workOrder.RefBody);
            return body?.Name ?? string.Empty;
        }

        /// <summary>
        /// Return the default value for the accepted state for a provided Body
        /// </summary>
        /// <param name="bodyId">the body id</param>
        /// <returns>The value of the state </returns>
        public async Task<string> GetDefaultAcceptedState(string bodyId)
        {
            // A null id is turned into an empty string, so the query compares against a value
            // rather than null.
            bodyId = bodyId ?? string.Empty;
            // ValueType is matched against the enum member's name without regard to case. The
            // state's RefValue is returned, or an empty string when no default exists.
            var enumStr = DocumentFieldForDefaultValue.WorkOrderAcceptedState.ToString();
            var defaultValue = await this.db.GetItemWhereAsync<BodyDefaultValue>(
                                   x => x.ValueType.ToLower() == enumStr.ToLower() && x.RefBody == bodyId);
            return defaultValue?.RefValue ?? string.Empty;
        }

        /// <summary>
        /// Return the default value for the closure state for a provided Body
        /// </summary>
        /// <param name="bodyId">the body id</param>
        /// <returns>The value of the state </returns>
        public async Task<string> GetDefaultClosureState(string bodyId)
        {
            // Same lookup as GetDefaultAcceptedState, for the closure-state default.
            bodyId = bodyId ?? string.Empty;
            var enumStr = DocumentFieldForDefaultValue.WorkOrderClosureState.ToString();
            var defaultValue = await this.db.GetItemWhereAsync<BodyDefaultValue>(
                                   x => x.ValueType.ToLower() == enumStr.ToLower() && x.RefBody == bodyId);
            return defaultValue?.RefValue ?? string.Empty;
        }

        public async Task<IList<ObjectId>> GetWorkOrdersLightWhere(string search, IList<string> bodyIds)
        {
            var workOrders = await this.db.GetWorkOrdersLightWhere(search, bodyIds);
            return workOrders;
        }

        public int GetWorkOrderToSyncCount()
        {
            return this.db.GetWorkOrderToSyncCount();
        }

        public async Task<WorkReport> GetWorkReportWithChilds(string id)
        {
            return await this.db.GetWorkReportWithChilds(id);
        }

        /// <summary>
        /// Checks the same three conditions as CanChangeWorkOrderToState, but runs synchronously.
        /// It is true only when warnings are on and at least one warn state is set.
        /// </summary>
        public bool HasJobTaskParameters()
        {
            var jobTaskParameters = db.GetItemWhere<JobTaskParameters>(x => x.Id == "1");
            if (jobTaskParameters == null || jobTaskParameters.WarnOnInvalidTask == false || string.IsNullOrEmpty(jobTaskParameters.WorkOrderStatesForWarn)) return false;
            return true;
        }

        /// <summary>
        /// Null orders are ignored rather than passed to the database.
        /// </summary>
        public async Task SaveWorkOrderAsync(WorkOrder wo)
        {
            if (wo != null) await db.SaveBackOfficeWorkOrder(wo);
        }

        public async Task SaveWorkReportAsync(WorkReport wr)
        {
            if (wr != null) await this.db.SaveWorkReport(wr);
        }

        /// <summary>
        /// Loads every back-office work order flagged for sync and hands them to the private
        /// overload.
        /// </summary>
        public async Task<SendResult> SendWorkReportsAsync()
        {
            var woToSync = await this.db.GetBackOfficeWorkOrdersToSync();
            return await this.SendWorkReportsAsync(woToSync);
        }

        /// <summary>
        /// Nulling each token after disposing it lets Dispose run more than once without disposing
        /// a token twice.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.tokenChangeBO != null)
                {
                    this.tokenChangeBO.Dispose();
                    this.tokenChangeBO = null;
                }

                if (this.tokenDisconnect != null)
                {
                    this.tokenDisconnect.Dispose();
                    this.tokenDisconnect = null;
                }
            }
        }

        /// <summary>
        /// Receives both subscribed message types through their common MvxMessage base.
        /// </summary>
        private void DataCleared(MvxMessage message)
        {
        }

        /// <summary>
        /// A network error takes priority over everything else. Otherwise errors are counted across
        /// all orders: more than one gives a generic label, exactly one gives that error's own
        /// text, and none gives null. Example: order A has 1 error and order B has none, so the
        /// count is 1 and A's message is used.
        /// </summary>
        private string PrepareMessageToDisplay(Dictionary<WorkOrder, AppWorkReportResponseResult> errorsByWo, bool isNetError)
        {
            string msg = null;

            if (isNetError)
            {
                // Network error
                msg = translationsService.GetLabel(Label.NoNetworkInSendWR);
            }
            else if (errorsByWo != null && errorsByWo.Any())
            {
                // Orders whose Errors is null are left out of the count.
                int nbErrors = errorsByWo.Where(x => x.Value.Errors != null)
                               .Sum((x => x.Value.Errors.Count()));

                if (nbErrors > 1)
                {
                    msg = translationsService.GetLabel(Label.TooMuchErrorInWR);
                }
                else if (nbErrors == 1)
                {
                    // la 1ère WorkOrder qui a des erreurs
                    var first = errorsByWo.FirstOrDefault(x => x.Value.Errors != null && x.Value.Errors.Any());
                    IGmError err = first.Value.Errors.First();
                    msg = err.Message;
                }
            }

            return msg;
        }

        /// <summary>
        /// The communication service fills errorsByWo with one result per order. An order whose
        /// result holds no errors counts as accepted; the others count as refused.
        /// </summary>
        private async Task<SendResult> SendWorkReportsAsync(IList<WorkOrder> wOrders)
        {
            SendResult sendResult = new SendResult();
            var errorsByWo = new Dictionary<WorkOrder, AppWorkReportResponseResult>();
            bool isNetError = false;
            // An empty list returns an empty result without creating the communication service.
            if (wOrders != null && !wOrders.Any())
            {
                return sendResult;
            }

            this.boComService = this.backOfficeComFact.GetBOComService();

            try
            {
                // Saving, photo deletion, record saving and report deletion are passed as
                // callbacks, so the service decides what to keep or remove after each order is
                // sent.
                await this.boComService.SendWorkReportsAsync(wOrders, this.SaveWorkReportAsync, this.DeletePhotoAsync, this.db.SaveItemAsync, this.DeleteWorkReportAsync, errorsByWo);

                foreach (var wData in errorsByWo)
                {
                    if (wData.Value.Errors == null || wData.Value.Errors.Any() == false) sendResult.Accepted.Add(wData.Key.Id);
                    else sendResult.Refused.Add(wData.Key.Id);
                }
            }
            catch (GMException gex)
            {
                // Only the network-problem, DNS or internet, and timeout subtypes become a flagged
                // result. Any other error leaves the method as an exception.
                if (gex.Error != null && gex.Error.ErrorType == GmErrorType.Network)
                {
                    if (gex.Error.ErrorSubtype == GmErrorSubtype.NetworkProblem || gex.Error.ErrorSubtype == GmErrorSubtype.DNSOrInternetProblem || gex.Error.ErrorSubtype == GmErrorSubtype.NetworkTimeout)
                    {
                        isNetError = true;
                        sendResult.IsNetworkError = true;
                    }
                    else throw gex;
                }
                else throw gex;
            }

            // The count-change message is published only when at least one order was accepted.
            if (sendResult.Accepted.Count > 0) mvxMessenger.Publish(new WorkOrderNumberChanged(this));
            // The message is prepared even after a network error, in which case the no-network
            // label is used.
            sendResult.MessageToDisplay = this.PrepareMessageToDisplay(errorsByWo, isNetError);

            return sendResult;
        }
    }
}
