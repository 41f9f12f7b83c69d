/*
 * Keeps one body's lookup lists in memory: technologies, work types, priorities, issuers, states,
 * operating statuses, users, default values and bodies. LoadAsync fills them from the database.
 * The lists are used to build new work orders with their defaults, to decide whether a work order
 * differs from a fresh one, and to re-check a work order's references when its body changes. The
 * class also keeps photo files, part rows and technician rows in step on disk, in the database and
 * on the in-memory order. It sends sync-flagged orders to the back office and turns the per-order
 * results into accepted and refused ids plus a message. LoadAsync must run before creating orders
 * or running the dirty check, because both read the cached lists.
 */
using DMA.Common;
using DMA.Common.Enums;
using CyveRo.Mobile.Core.Exceptions;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;

using MvvmCross.Logging;
using MvvmCross.Plugin.Messenger;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.Sal
{
    /// <summary>
    /// The mutable state is the cached lookup lists plus currentBodyId, which records the body they
    /// were loaded for. Every public method that reads the lists depends on the last LoadAsync
    /// call.
    /// </summary>
    public class AppWorkOrderService : IAppWorkOrderService
    {
        #region Fields
        private readonly IAppGMPath appGMPath;
        private readonly IAssetsService assetsService;
        private readonly IBackOfficeComFactory backOfficeComFactory;
        private readonly ICultureAndGlobalizationService cultureAndGlobalizationService;
        private readonly IDBService dbService;
        private readonly IIssuersService issuersService;
        private readonly ILoadAndSaveFile loadAndSaveFile;
        private readonly IMessageDialog messDial;
        private readonly IMvxLog mvxLog;
        private readonly IMvxMessenger mvxMessenger;
        private readonly INewControlService newControlService;
        private readonly IPartService partService;
        private readonly IMainSettings settings;
        private readonly IStoreService storeService;
        private readonly ITechniciansService techniciansService;
        /// <summary>
        /// The subscription tokens are held in fields because the MvvmCross messenger drops a
        /// subscription once its token is garbage collected.
        /// </summary>
        private readonly MvxSubscriptionToken tokenDisconnect;
        private readonly MvxSubscriptionToken tokenChangeBO;
        private readonly ITranslationsService translationsService;
        private readonly IWOSyncWantedService woSyncWantedService;

        /// <summary>
        /// Every list starts empty, so the getters and DataCleared work before the first LoadAsync.
        /// </summary>
        private List<OperatingStatus> assetOperatingStatus = new List<OperatingStatus>();
        private List<Body> bodies = new List<Body>();
        private List<OperatingStatus> componentOperatingStatus = new List<OperatingStatus>();
        /// <summary>
        /// Stays null until LoadAsync runs. VerifyBodyId treats null as "nothing loaded yet" and
        /// then never reloads.
        /// </summary>
        private string currentBodyId = null;
        private List<BodyDefaultValue> defaultValues = new List<BodyDefaultValue>();
        private List<BackOfficeIssuer> issuers = new List<BackOfficeIssuer>();
        private List<WorkPriority> priorities = new List<WorkPriority>();
        private List<WorkState> states = new List<WorkState>();
        private List<WorkTechno> technos = new List<WorkTechno>();
        private List<User> users = new List<User>();
        private List<WorkType> workTypes = new List<WorkType>();
        #endregion Fields

        #region Constructors

        public AppWorkOrderService(
            IMainSettings imainsettings,
            IDBService dbService,
            ICultureAndGlobalizationService cultureAndGlobalizationService,
            ILoadAndSaveFile loadAndSaveFile,
            IAppGMPath appGMPath,
            IMvxMessenger messenger,
            IBackOfficeComFactory backOfficeComFactory,
            IMessageDialog messDial,
            ITranslationsService translationsService,
            IWOSyncWantedService woSyncWantedService,
            IMvxLogProvider mvxLogProvider,
            INewControlService newControlService,
            IIssuersService issuersService,
            IAssetsService assetsService,
            IPartService partService,
            IStoreService storeService,
            ITechniciansService techniciansService)
        {
            this.settings = imainsettings;
            this.dbService = dbService;
            this.cultureAndGlobalizationService = cultureAndGlobalizationService;
            this.loadAndSaveFile = loadAndSaveFile;
            this.appGMPath = appGMPath;
            this.mvxMessenger = messenger;
            this.backOfficeComFactory = backOfficeComFactory;
            this.messDial = messDial;
            this.translationsService = translationsService;
            this.woSyncWantedService = woSyncWantedService;
            // The logger is named after the runtime type, so a subclass logs under its own name.
            mvxLog = mvxLogProvider.GetLogFor(GetType().Name);
            this.newControlService = newControlService;
            this.issuersService = issuersService;
            this.assetsService = assetsService;
            this.partService = partService;
            this.storeService = storeService;
            this.techniciansService = techniciansService;

            // Both a disconnection and a back-office change route to the same handler, which
            // empties the cached lookup lists.
            tokenDisconnect = mvxMessenger.Subscribe<DisconnectionMessage>(DataCleared);
            tokenChangeBO = mvxMessenger.Subscribe<BackOfficeChangeMessage>(DataCleared);
        }

        #endregion Constructors

        #region Public Methods
        /// <summary>
        /// The public lists return the cached field itself when it is not null, so a caller that
        /// edits the returned list edits the cache. The empty fallback only covers a null returned
        /// by a database call in LoadAsync.
        /// </summary>
        public List<OperatingStatus> AssetOperatingStatus => assetOperatingStatus ?? new List<OperatingStatus>();

        public List<Body> Bodies => bodies ?? new List<Body>();

        public List<OperatingStatus> ComponentOperatingStatus => componentOperatingStatus ?? new List<OperatingStatus>();

        /// <summary>
        /// Set by LoadAsync from the loaded body's default values. It is an empty string when that
        /// body has no accepted-state default.
        /// </summary>
        public string DefaultAcceptedState { get; private set; }

        public string DefaultClosureState { get; private set; }

        public List<BodyDefaultValue> DefaultValues => defaultValues ?? new List<BodyDefaultValue>();

        public List<BackOfficeIssuer> Issuers => issuers ?? new List<BackOfficeIssuer>();

        public List<WorkPriority> Priorities => priorities ?? new List<WorkPriority>();

        public List<WorkState> States => states ?? new List<WorkState>();

        public List<WorkTechno> Technos => technos ?? new List<WorkTechno>();

        public List<User> Users => users ?? new List<User>();

        public List<WorkType> WorkTypes => workTypes ?? new List<WorkType>();

        /// <summary>
        /// The photo is named after the current second plus a unique suffix, so two photos taken in
        /// the same second get different paths. Any failure is swallowed, so
        /// the caller cannot tell whether the photo was added.
        /// </summary>
        public async Task AddJpegAsync(AppWorkOrder wOrder, byte[] dataImg)
        {
            if (wOrder != null && dataImg != null)
            {
                try
                {
                    // The name is the local time as yyyyMMdd_HHmmss, then an underscore, then a
                    // 32-character hex GUID with no hyphens, then .jpeg.
                    string name = DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_" + Guid.NewGuid().ToString("N") + ".jpeg";
                    string path = Path.Combine(this.appGMPath.BackOfficeFilePath, name);
                    // The file is written first, then the database row, then the in-memory list.
                    // If any step throws, wOrder.Photos is not changed.
                    await this.loadAndSaveFile.SaveFileAsync(path, dataImg);
                    var photo = new AppWOFile()
                    {
                        FileName = name,
                        RefWO = wOrder.Id
                    };

                    // The row stores only the file name and the work order id. The full path is
                    // rebuilt from BackOfficeFilePath whenever it is needed.
                    await this.dbService.SaveItemAsync(photo);

                    if (wOrder.Photos == null)
                        wOrder.Photos = new List<AppWOFile>();

                    wOrder.Photos.Add(photo);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// All dates share one clock reading, except DueStartDate, which reads the clock again. The
        /// issuer comes from the current user's requester, but only if that requester is in the
        /// cached issuers. Priority, state and type come from the cached default values, which
        /// belong to the last loaded body. Call LoadAsync(bodyId) first so they match bodyId. The
        /// new order is not saved.
        /// </summary>
        public AppWorkOrder CreateWorkOrder(string bodyId)
        {
            DateTimeOffset currentDate = cultureAndGlobalizationService.GetDateTimeOffsetNow();

            var toreturn = new AppWorkOrder()
            {
                CreationDate = currentDate,
                BeginDate = currentDate,
                BeginDowntimeDate = currentDate,
                DueStartDate = cultureAndGlobalizationService.GetDateTimeOffsetNow(),
                EndDate = currentDate,
                RefBody = bodyId,
                RefIssuer = this.GetDefaultIssuerId(),
                SyncWanted = this.woSyncWantedService.ValidateValue(WOSyncWantedSituation.OnInitValue, true, null),
            };

            // Only default values for priority, state and type change the order; the other kinds
            // are ignored.
            foreach (var item in this.defaultValues)
            {
                this.LoadDefaulValues(item, toreturn);
            }

            return toreturn;
        }

        /// <summary>
        /// Uses the body that newControlService designates for work order creation.
        /// </summary>
        public AppWorkOrder CreateWorkOrder()
        {
            return CreateWorkOrder(newControlService.WorkOrderCreationBodyId);
        }

        /// <summary>
        /// Matches on the work order part row's own Id, not on PartId. The row is removed from the
        /// in-memory list before it is deleted from the database. An unknown id does nothing.
        /// </summary>
        public async Task DeletePartAsync(AppWorkOrder wOrder, string refPart)
        {
            if (wOrder != null && wOrder.Parts != null && !string.IsNullOrEmpty(refPart))
            {
                AppWOPart part = wOrder.Parts.FirstOrDefault(x => x.Id == refPart);
                if (part != null)
                {
                    wOrder.Parts.Remove(part);
                    await this.dbService.DeleteItemAsync(part);
                }
            }
        }

        /// <summary>
        /// Removes the photo in three steps: in-memory list, database row, then file on disk.
        /// Exceptions are swallowed, so a failure at one step skips the later ones without telling
        /// the caller.
        /// </summary>
        public async Task DeletePhotoAsync(AppWorkOrder wOrder, AppWOFile file)
        {
            if (wOrder != null && file != null)
            {
                try
                {
                    // Matches by Id, so an entry is removed even when it is a different instance
                    // from file.
                    wOrder.Photos?.RemoveAll(x => x.Id == file.Id);
                    await this.dbService.DeleteItemAsync(file);

                    string fullPath = Path.Combine(appGMPath.BackOfficeFilePath, file.FileName);
                    await this.loadAndSaveFile.DeleteFile(fullPath);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Same pattern as DeletePartAsync: the match is on the work order technician row's Id, and
        /// memory is updated before the database.
        /// </summary>
        public async Task DeleteTechnicianAsync(AppWorkOrder wOrder, string refTechnician)
        {
            if (wOrder != null && wOrder.Technicians != null && !string.IsNullOrEmpty(refTechnician))
            {
                AppWOTechnician technician = wOrder.Technicians.FirstOrDefault(x => x.Id == refTechnician);
                if (technician != null)
                {
                    wOrder.Technicians.Remove(technician);
                    await this.dbService.DeleteItemAsync(technician);
                }
            }
        }

        /// <summary>
        /// Photo files are deleted before the database delete, using only the photos on the passed
        /// object. Photos not loaded into wOrder.Photos are not reached here.
        /// </summary>
        public async Task DeleteWorkOrder(AppWorkOrder wOrder)
        {
            if (wOrder == null) return;

            if (wOrder.Photos != null)
            {
                var filesToDelete = wOrder.Photos.Select(x => Path.Combine(this.appGMPath.BackOfficeFilePath, x.FileName)).ToList();
                await this.loadAndSaveFile.DeleteFiles(filesToDelete);
            }
            await this.dbService.DeleteAppWorkOrder(wOrder);
        }

        /// <summary>
        /// Reloads the order with its children, so the photo list comes from the database rather
        /// than from a caller's copy.
        /// </summary>
        public async Task DeleteWorkOrder(string wOrderId)
        {
            if (string.IsNullOrEmpty(wOrderId)) return;
            AppWorkOrder wOrder = await this.dbService.GetAppWorkOrderWithChilds(wOrderId);
            if (wOrder == null) return;

            if (wOrder.Photos != null)
            {
                var filesToDelete = wOrder.Photos.Select(x => Path.Combine(this.appGMPath.BackOfficeFilePath, x.FileName)).ToList();
                await this.loadAndSaveFile.DeleteFiles(filesToDelete);
            }
            await this.dbService.DeleteAppWorkOrder(wOrder);
        }

        /// <summary>
        /// An existing order loads the lists for its own body. An empty or unknown id gives a new,
        /// unsaved order instead: on bodyIdByScheme when that is given, otherwise on the creation
        /// body. For example, id "" with bodyIdByScheme "B1" loads B1's lists and returns a new
        /// order on B1.
        /// </summary>
        public async Task<AppWorkOrder> GetAppWorkOrderAsync(string id, string bodyIdByScheme = null)
        {
            AppWorkOrder workOrder = null;
            if (!string.IsNullOrEmpty(id))
                workOrder = await this.dbService.GetAppWorkOrderWithChilds(id);

            if (workOrder == null)
            {
                if (bodyIdByScheme == null)
                {
                    await LoadAsync();
                    workOrder = CreateWorkOrder();
                }
                else
                {
                    await LoadAsyncByScheme(bodyIdByScheme);
                    workOrder = CreateWorkOrder(bodyIdByScheme);
                }
            }
            else
                await LoadAsync(workOrder.RefBody);
            return workOrder;
        }

        /// <summary>
        /// Looks up the current user's RefRequester among the cached users, then accepts it only if
        /// it is a cached issuer id. For example, requester "R1" with no issuer "R1" loaded gives
        /// an empty string, as does an unknown user.
        /// </summary>
        public string GetDefaultIssuerId()
        {
            string issuerId = this.users.FirstOrDefault(x => x.Id == this.settings.UserId)?.RefRequester ?? string.Empty;
            if (!string.IsNullOrEmpty(issuerId) && this.issuers.Any(x => x.Id == issuerId))
                return issuerId;
            else
                return string.Empty;
        }

        public async Task LoadAsync()
        {
            await LoadAsync(newControlService.WorkOrderCreationBodyId);
        }

        /// <summary>
        /// currentBodyId keeps the raw value, null included, while the queries get an empty string
        /// in place of null.
        /// </summary>
        public async Task LoadAsync(string bodyId)
        {
            this.currentBodyId = bodyId;
            bodyId = bodyId ?? string.Empty;

            this.technos = this.dbService.GetPartionnedTechno(bodyId);
            this.workTypes = this.dbService.GetPartionnedWorkType(bodyId);
            this.priorities = this.dbService.GetPartionnedPriority(bodyId);
            this.issuers = this.dbService.GetPartionnedIssuer(bodyId);
            this.states = this.dbService.GetPartionnedWorkState(bodyId);
            this.assetOperatingStatus = this.dbService.GetPartionnedOperatingStatus(bodyId);
            // The asset and component operating-status lists are both filled by the same
            // partitioned query for the body.
            this.componentOperatingStatus = this.dbService.GetPartionnedOperatingStatus(bodyId);
            this.users = await this.dbService.GetItemsAsync<User>();
            // Only default values whose RefBody equals bodyId exactly are kept. With a null
            // bodyId, this compares against the empty string.
            this.defaultValues = (await this.dbService.GetItemsWhereAsync<BodyDefaultValue>(x => x.RefBody == bodyId)).ToList();

            // Bodies do not depend on bodyId. They are all bodies allowed for work-order creation
            // or consultation, sorted by name.
            this.bodies = this.newControlService.GetBodiesFor(RightDocumentCode.WorkOrder, RightDocumentTypes.CreationConsultation).OrderBy(x => x.Name).ToList();

            // Must run after defaultValues is replaced, because GetDefaultValueId reads the
            // freshly loaded defaults.
            DefaultClosureState = this.GetDefaultValueId(DocumentFieldForDefaultValue.WorkOrderClosureState);
            DefaultAcceptedState = this.GetDefaultValueId(DocumentFieldForDefaultValue.WorkOrderAcceptedState);
        }

        public async Task LoadAsyncByScheme(string bodyId)
        {
            await LoadAsync(bodyId);
        }

        public void LoadDefaulValues()
        {
            var templateWorkOrder = new AppWorkOrder();
            foreach (var item in this.defaultValues)
            {
                this.LoadDefaulValues(item, templateWorkOrder);
            }
        }

        /// <summary>
        /// Ignores null. This method is also handed to the back-office send service as its save
        /// callback.
        /// </summary>
        public async Task SaveWorkOrder(AppWorkOrder wOrder)
        {
            if (wOrder != null)
                await this.dbService.SaveAppWorkOrder(wOrder);
        }

        /// <summary>
        /// Picks every stored order with SyncWanted set, including its children, and sends them all
        /// in one batch.
        /// </summary>
        public async Task<SendResult> SendWorkOrderAsync()
        {
            var toSends = await this.dbService.GetAppWorkOrdersWithChildsWhere(x => x.SyncWanted);

            return await SendWorkOrderAsync(toSends);
        }

        /// <summary>
        /// Reloads only when lists are already loaded and the body id differs by an ordinal,
        /// case-sensitive Equals. A null bodyId counts as different and reloads with the
        /// empty-string partition.
        /// </summary>
        public async Task VerifyBodyId(string bodyId)
        {
            if (this.currentBodyId != null && !this.currentBodyId.Equals(bodyId))
            {
                await LoadAsync(bodyId);
            }
        }

        /// <summary>
        /// newBody must not be null; its Id is read before any check. An order already on the body,
        /// by back-office string equality, is returned unchanged.
        /// </summary>
        public async Task<AppWorkOrder> VerifyWorkOrderOnBodyChange(AppWorkOrder workOrder, Body newBody)
        {
            if (workOrder == null) throw new ArgumentNullException(nameof(workOrder));
            if (workOrder.RefBody.StringAreBackOfficeEqual(newBody.Id)) return workOrder;

            // Dirtiness is decided before LoadAsync, because it compares the order against the
            // defaults of the body that is still loaded.
            bool isDirty = this.WorkOrderIsDirty(workOrder);
            if (isDirty)
            {
                bool confirmed = false;
                // A cancelled dialog counts as a refusal.
                try
                {
                    confirmed = await this.messDial.AskAsync(this.translationsService.GetLabel(Label.Information), this.translationsService.GetLabel(Label.WorkOrderSchemeChanged), string.Empty, this.translationsService.GetLabel(Label.Continue));
                }
                catch (TaskCanceledException)
                {
                }

                // On refusal the order and the cached lists both stay on the old body.
                if (!confirmed)
                    return workOrder;
            }

            string oldBodyId = workOrder.RefBody;
            await LoadAsync(newBody.Id);

            // A clean order has no parts, photos or technicians, so a fresh order carrying the old
            // Id replaces it and takes the new body's defaults.
            if (!isDirty)
            {
                AppWorkOrder newWorkOrder = CreateWorkOrder(newBody.Id);
                newWorkOrder.Id = workOrder.Id;
                return newWorkOrder;
            }

            // From here on, each reference is checked against the lists just loaded for the new
            // body.
            workOrder.RefBody = newBody.Id;

            // A technology unknown on the new body is cleared, and no default is put in its place.
            if (!string.IsNullOrEmpty(workOrder.RefTechnology))
            {
                if (!Technos.Any(x => x.Id == workOrder.RefTechnology)) workOrder.RefTechnology = string.Empty;
            }

            // A missing state, or one unknown on the new body, takes the new body's default, which
            // may be an empty string. Type, priority and issuer below follow the same rule.
            if (!string.IsNullOrEmpty(workOrder.RefState))
            {
                if (!States.Any(x => x.Id == workOrder.RefState)) workOrder.RefState = this.GetDefaultValueId(DocumentFieldForDefaultValue.WorkOrderState);
            }
            else
                workOrder.RefState = this.GetDefaultValueId(DocumentFieldForDefaultValue.WorkOrderState);

            if (!string.IsNullOrEmpty(workOrder.RefType))
            {
                if (!WorkTypes.Any(x => x.Id == workOrder.RefType)) workOrder.RefType = this.GetDefaultValueId(DocumentFieldForDefaultValue.WorkOrderType);
            }
            else
                workOrder.RefType = this.GetDefaultValueId(DocumentFieldForDefaultValue.WorkOrderType);

            if (!string.IsNullOrEmpty(workOrder.RefPriority))
            {
                if (!Priorities.Any(x => x.Id == workOrder.RefPriority)) workOrder.RefPriority = this.GetDefaultValueId(DocumentFieldForDefaultValue.WorkOrderPriority);
            }
            else
                workOrder.RefPriority = this.GetDefaultValueId(DocumentFieldForDefaultValue.WorkOrderPriority);

            if (!string.IsNullOrEmpty(workOrder.RefIssuer))
            {
                if (!Issuers.Any(x => x.Id == workOrder.RefIssuer)) workOrder.RefIssuer = this.GetDefaultIssuerId();
            }
            else
                workOrder.RefIssuer = this.GetDefaultIssuerId();

            // With an AssetId, both id and code are kept only if the asset belongs to the new
            // body. With only a code, the code is cleared just when it resolved on the old body
            // but not on the new one. A code that did not resolve on the old body is kept as
            // typed.
            if (!string.IsNullOrEmpty(workOrder.AssetId))
            {
                if (!this.assetsService.IsAssetOnBody(workOrder.AssetId, workOrder.RefBody))
                {
                    workOrder.AssetId = string.Empty;
                    workOrder.AssetCode = string.Empty;
                }
            }
            else if (!string.IsNullOrEmpty(workOrder.AssetCode))
            {
                var assetOldBody = await this.assetsService.GetAssetLightByCode(workOrder.AssetCode, oldBodyId, null);
                if (assetOldBody != null)
                {
                    var assetNewBody = await this.assetsService.GetAssetLightByCode(workOrder.AssetCode, newBody.Id, null);
                    if (assetNewBody == null)
                    {
                        workOrder.AssetCode = string.Empty;
                    }
                }
            }

            // Ids are collected first because DeletePartAsync removes from the same list. Removing
            // inside this foreach would throw InvalidOperationException. A part is dropped if its
            // store or its part is not on the new body.
            if (workOrder.Parts != null)
            {
                var toDelete = new List<string>();
                foreach (var woPart in workOrder.Parts)
                    if (!this.storeService.IsStoreOnBody(woPart.StoreId, workOrder.RefBody) || !this.partService.IsPartOnBody(woPart.PartId, workOrder.RefBody))
                        toDelete.Add(woPart.Id);

                foreach (var woPartId in toDelete)
                    await DeletePartAsync(workOrder, woPartId);
            }

            // Same two-pass removal as for parts, applied to technicians that are not on the new
            // body.
            if (workOrder.Technicians != null)
            {
                var toDelete = new List<string>();
                foreach (var woTech in workOrder.Technicians)
                    if (!this.techniciansService.IsTechnicianOnBody(woTech.RefTechnician, workOrder.RefBody))
                        toDelete.Add(woTech.Id);

                foreach (var woTechnicianId in toDelete)
                    await DeleteTechnicianAsync(workOrder, woTechnicianId);
            }

            return workOrder;
        }

        /// <summary>
        /// Checks existence by counting rows with that Id.
        /// </summary>
        public bool WorkOrderExist(string workOrderId)
        {
            int count = this.dbService.GetItemsCountWhere<AppWorkOrder>(x => x.Id == workOrderId);
            return count > 0;
        }

        public int WorkOrdersCount()
        {
            return this.dbService.GetItemsCount<AppWorkOrder>();
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Clears the seven lookup lists in place, so callers holding a returned list see it empty.
        /// Users, default values, bodies, the default states and currentBodyId are not reset.
        /// VerifyBodyId for the same body therefore does not reload.
        /// </summary>
        private void DataCleared(MvxMessage message)
        {
            this.technos.Clear();
            this.workTypes.Clear();
            this.states.Clear();
            this.priorities.Clear();
            this.issuers.Clear();
            this.assetOperatingStatus.Clear();
            this.componentOperatingStatus.Clear();
        }

        /// <summary>
        /// ValueType is parsed as a DocumentFieldForDefaultValue name or number, and strings that
        /// do not parse are skipped. The default is applied only if its RefValue exists in the
        /// cached list; otherwise the field is set to an empty string. For example, a priority
        /// default "P9" missing from Priorities gives RefPriority "".
        /// </summary>
        private void LoadDefaulValues(BodyDefaultValue item, AppWorkOrder appWorkOrder)
        {
            if (item != null && appWorkOrder != null)
            {
                if (Enum.TryParse(item.ValueType, out DocumentFieldForDefaultValue valueType))
                {
                    switch (valueType)
                    {
                        case DocumentFieldForDefaultValue.WorkOrderPriority:
                            var prio = this.Priorities.FirstOrDefault(x => x.Id == item.RefValue);
                            appWorkOrder.RefPriority = prio?.Id ?? string.Empty;
                            break;
                        case DocumentFieldForDefaultValue.WorkOrderState:
                            var state = this.States.FirstOrDefault(x => x.Id == item.RefValue);
                            appWorkOrder.RefState = state?.Id ?? string.Empty;
                            break;
                        case DocumentFieldForDefaultValue.WorkOrderType:
                            var type = this.WorkTypes.FirstOrDefault(x => x.Id == item.RefValue);
                            appWorkOrder.RefType = type?.Id ?? string.Empty;
                            break;
                        case DocumentFieldForDefaultValue.None:
                            // A None entry changes nothing on the order and is only traced.
                            mvxLog.Trace("App work order : " + appWorkOrder.Id + " - Default value : " + item.Id + " - Enum.Parse returns DocumentFieldForDefaultValue.None");
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// An order is dirty if any field differs from what CreateWorkOrder would give under the
        /// currently cached defaults. For example, setting only Title, or adding one photo, makes
        /// it dirty. A null order counts as clean.
        /// </summary>
        public bool WorkOrderIsDirty(AppWorkOrder appWorkOrder)
        {
            if (appWorkOrder == null)
            {
                return false;
            }

            return !(string.IsNullOrEmpty(appWorkOrder.Code)
                && string.IsNullOrEmpty(appWorkOrder.Title)
                && string.IsNullOrEmpty(appWorkOrder.AssetCode)
                && string.IsNullOrEmpty(appWorkOrder.Comment)
                && string.IsNullOrEmpty(appWorkOrder.Report)
                && appWorkOrder.SpentTimeSpan == TimeSpan.Zero
                && IssuerIsDefault(appWorkOrder)
                && PrioIsDefault(appWorkOrder)
                && TypeIsDefault(appWorkOrder)
                && StateIsDefault(appWorkOrder)
                && string.IsNullOrEmpty(appWorkOrder.RefTechnology)
                && (appWorkOrder.Parts == null || appWorkOrder.Parts.Count <= 0)
                && (appWorkOrder.Photos == null || appWorkOrder.Photos.Count <= 0)
                && (appWorkOrder.Technicians == null || appWorkOrder.Technicians.Count <= 0)
                && DueStartDateIsDefault(appWorkOrder)
                && !appWorkOrder.IsForceBeginDate
                && appWorkOrder.DowntimeTimeSpan == TimeSpan.Zero);
        }

        /// <summary>
        /// Compares only calendar dates. The order's date is taken in its own offset, while now is
        /// converted to local time first.
        /// </summary>
        private bool DueStartDateIsDefault(AppWorkOrder appWorkOrder)
        {
            return appWorkOrder.DueStartDate.Date == this.cultureAndGlobalizationService.GetDateTimeOffsetNow().ToLocalTime().Date;
        }

        /// <summary>
        /// Returns the RefValue of the first cached default whose ValueType parses to the requested
        /// field. Entries that fail to parse are skipped. The result is an empty string when
        /// nothing matches.
        /// </summary>
        private string GetDefaultValueId(DocumentFieldForDefaultValue documentFieldForDefault)
        {
            string refValueOptionnel = this.DefaultValues.FirstOrDefault(x => Enum.TryParse(x.ValueType, out DocumentFieldForDefaultValue documentField) ? documentField == documentFieldForDefault : false)?.RefValue;
            return refValueOptionnel ?? string.Empty;
        }

        /// <summary>
        /// Uses the same issuer rule as CreateWorkOrder, so an order whose issuer was never changed
        /// compares as default.
        /// </summary>
        private bool IssuerIsDefault(AppWorkOrder awo)
        {
            string refIssuer = this.GetDefaultIssuerId();

            bool isDefault = refIssuer.StringAreBackOfficeEqual(awo.RefIssuer);

            return isDefault;
        }

        /// <summary>
        /// Priority, state and type use back-office string equality against the cached default id,
        /// and an empty default matches an empty field.
        /// </summary>
        private bool PrioIsDefault(AppWorkOrder document)
        {
            string refPrio = this.GetDefaultValueId(DocumentFieldForDefaultValue.WorkOrderPriority);
            return refPrio.StringAreBackOfficeEqual(document.RefPriority);
        }

        private bool StateIsDefault(AppWorkOrder document)
        {
            string refState = this.GetDefaultValueId(DocumentFieldForDefaultValue.WorkOrderState);
            return refState.StringAreBackOfficeEqual(document.RefState);
        }

        private bool TypeIsDefault(AppWorkOrder document)
        {
            string refType = this.GetDefaultValueId(DocumentFieldForDefaultValue.WorkOrderType);
            return refType.StringAreBackOfficeEqual(document.RefType);
        }
        #endregion Private Methods

        #region Private Methods Send
        /// <summary>
        /// Used as the delete-files callback during sending. A file is only deleted from disk when
        /// both its name and the base path are non-empty, but the database rows are deleted for
        /// every entry.
        /// </summary>
        private async Task DeleteFilesAsync(IList<AppWOFile> files)
        {
            if (files == null || files.Count == 0) return;

            var filesToDel = new List<string>();
            foreach (AppWOFile file in files)
            {
                if (!string.IsNullOrEmpty(file.FileName) && !string.IsNullOrEmpty(this.appGMPath.BackOfficeFilePath))
                    filesToDel.Add(Path.Combine(appGMPath.BackOfficeFilePath, file.FileName));
            }
            if (filesToDel.Count > 0)
                await this.loadAndSaveFile.DeleteFiles(filesToDel);

            await this.dbService.DeleteItemsAsync(files.ToList());
        }

        /// <summary>
        /// A network error always wins. With several results the message reports sent and failed
        /// counts; for example, three results with one carrying errors give 2 sent and 1 failed. A
        /// single result gives a success text, the lone error's own message, or a many-errors text.
        /// No results and no network error give null.
        /// </summary>
        private string PrepareMessageToDisplay(Dictionary<AppWorkOrder, DMA.Common.Format.AppWorkOrderResponseResult> errorsByWo, bool isNetError)
        {
            string messageToDisplay = null;
            if (isNetError)
            {
                messageToDisplay = this.translationsService.GetLabel(Label.AnErrorOccuredTryAgainLater);
            }
            else if (errorsByWo != null && errorsByWo.Any())
            {
                if (errorsByWo.Count > 1)
                {
                    int nbSent = errorsByWo.Count(x => x.Value.Errors == null || !x.Value.Errors.Any());
                    int nbFail = errorsByWo.Count - nbSent;
                    messageToDisplay = string.Format(CultureInfo.CurrentCulture, this.translationsService.GetLabel(Label.SendWoRefusedBecauseErrorsInIntervention), nbSent, nbFail);
                }
                else
                {
                    DMA.Common.Format.AppWorkOrderResponseResult result = errorsByWo.First().Value;
                    AppWorkOrder wo = errorsByWo.First().Key;
                    if (result.Errors == null || !result.Errors.Any())
                    {
                        messageToDisplay = String.Format(CultureInfo.CurrentCulture, this.translationsService.GetLabel(Label.WoSuccessfullyEnded), result.AppWorkOrderCode, wo.Title);
                    }
                    else if (result.Errors.Count() == 1)
                    {
                        DMA.Common.Errors.IGmError error = result.Errors.First();
                        messageToDisplay = error.Message;
                    }
                    else
                        messageToDisplay = string.Format(CultureInfo.CurrentCulture, this.translationsService.GetLabel(Label.SendWoRefusedBecauseOfErrors), wo.Title);
                }
            }

            return messageToDisplay;
        }

        /// <summary>
        /// The back-office service fills errorsByWo and calls back into SaveWorkOrder,
        /// DeleteWorkOrder and DeleteFilesAsync to persist each outcome. Only orders present in
        /// errorsByWo end up as accepted or refused.
        /// </summary>
        private async Task<SendResult> SendWorkOrderAsync(IEnumerable<AppWorkOrder> wOrders)
        {
            var toSend = new SendResult();
            if (wOrders != null && wOrders.Any())
            {
                var service = backOfficeComFactory.GetBOComService();
                Dictionary<AppWorkOrder, DMA.Common.Format.AppWorkOrderResponseResult> errorsByWo = new Dictionary<AppWorkOrder, DMA.Common.Format.AppWorkOrderResponseResult>();
                bool isNetError = false;
                try
                {
                    await service.SendAppWorkOrderAsync(wOrders.ToList(), this.SaveWorkOrder, this.DeleteWorkOrder, this.DeleteFilesAsync, errorsByWo);
                    foreach (var wOResult in errorsByWo)
                    {
                        if (wOResult.Value.Errors == null || !wOResult.Value.Errors.Any())
                            toSend.Accepted.Add(wOResult.Key.Id);
                        else
                            toSend.Refused.Add(wOResult.Key.Id);
                    }
                }
                catch (GMException exc)
                {
                    // Only network timeouts, access-denied and not-found errors become a flagged
                    // result. Any other GMException, and any other exception type, propagates, and
                    // no message is built.
                    if (exc.Error != null && exc.Error.ErrorType == DMA.Common.Errors.GmErrorType.Network)
                    {
                        if (exc.Error.ErrorSubtype == DMA.Common.Errors.GmErrorSubtype.TimeOut ||
                            exc.Error.ErrorSubtype == DMA.Common.Errors.GmErrorSubtype.AccessDenied
                            || exc.Error.ErrorSubtype == DMA.Common.Errors.GmErrorSubtype.NotFount)
                        {
                            isNetError = true;
                            toSend.IsNetworkError = true;
                        }
                        else
                        {
                            throw exc;
                        }
                    }
                    else
                    {
                        throw exc;
                    }
                }
                // Observers are told the stored work order count changed only when at least one
                // order was accepted.
                if (toSend.Accepted.Count > 0)
                    this.mvxMessenger.Publish(new WorkOrderNumberChanged(this));
                // Built even after a network error. Partial entries in errorsByWo are then ignored
                // in favour of the generic message.
                toSend.MessageToDisplay = PrepareMessageToDisplay(errorsByWo, isNetError);
            }
            // A null or empty input returns a default SendResult without contacting the back
            // office.
            return toSend;
        }
        #endregion Private Methods Send
    }
}
