/*
 * Manages work requests on the device and sends them to the back office. LoadAsync fills shared
 * lookup lists for one body: technologies, types, requesters, priorities, recipients, users and
 * default values. Creating, dirty-checking and body-switching all read those lists, so LoadAsync
 * must run for the right body before those calls. Requests are stored in the local database with
 * child file and recipient rows, and photos are kept as files under the back-office file path.
 * SendWorkRequestsAsync pushes every request flagged SyncWanted through the back-office service,
 * which calls back into the delete and save methods here. It then builds a result and a message
 * for the user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Logging;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Models;
using System.Threading.Tasks;
using CyveRo.Mobile.Core.Exceptions;
using MvvmCross.Plugin.Messenger;
using DMA.Common.Enums;
using DMA.Common.Format;
using DMA.Common.Errors;
using DMA.Common.Models;
using DMA.Common.ModelsAbstractClass;
using System.IO;

namespace CyveRo.Mobile.Core.Sal
{
    /// <summary>
    /// Holds no lock, so the lists and currentBodyId assume calls are not interleaved. Each
    /// LoadAsync call replaces every list wholesale.
    /// </summary>
    public class WReqSyncService : IWReqSyncService
    {
        #region Protected and private members...
        readonly IMainSettings settings;

        readonly IDBService db;
        readonly IBackOfficeComFactory boComFactory;
        readonly ILoadAndSaveFile loadAndSaveFile;
        readonly IMessageDialog messageDialog;
        readonly IAppGMPath appGmPath;
        readonly ITranslationsService translationsService;
        readonly INewControlService newControlService;
        readonly ICultureAndGlobalizationService cultureAndGlobalizationService;
        readonly IMvxLog mvxLog;
        readonly ICurrentUserService currentUserService;
        readonly ILogsService logsService;
        readonly IAssetsService assetsService;
        readonly IRecipientsService recipientsService;
        readonly IMvxMessenger mvxMessenger;

        /// <summary>
        /// The body id passed to the last LoadAsync call, kept as given, including null.
        /// VerifyBodyId compares against it to decide whether the lists must be reloaded.
        /// </summary>
        string currentBodyId;
        /// <summary>
        /// Every local User, loaded by LoadAsync. It is read only to find the current user's
        /// requester for the default requester.
        /// </summary>
        List<User> users;
        #endregion region

        #region Properties...
        /// <summary>
        /// These lists start out null. They are filled only by LoadAsync, and nothing else assigns
        /// them.
        /// </summary>
        public List<OperatingStatus> AssetOperatingStatus { get; private set; }
        public List<Body> Bodies { get; private set; }
        public List<OperatingStatus> ComponentOperatingStatus { get; private set; }
        public List<BodyDefaultValue> DefaultValues { get; private set; }
        public List<WorkPriority> Priorities { get; private set; }
        public List<BackOfficeRecipient> Recipients { get; private set; }
        public List<Requester> Requesters { get; private set; }
        public List<WorkTechno> Technos { get; private set; }
        public List<WorkType> Types { get; private set; }
        public List<BackOfficeWorkingRequestType> WorkingRequestTypes { get; private set; }
        #endregion Properties

        #region Constructor...
        public WReqSyncService(IMainSettings imainsettings, 
            IDBService idbservice, 
            ILoadAndSaveFile loadNsaveFile, 
            IBackOfficeComFactory boComFactory,
            IMessageDialog messDial,
            IAppGMPath appGMPath,
            ITranslationsService transService,
            ICultureAndGlobalizationService cultureAndGlobalizationService,
            IMvxLogProvider mvxLogProvider,
            ICurrentUserService currentUserService,
            ILogsService logsService,
            INewControlService newControlService,
            IAssetsService assetsService,
            IRecipientsService recipientsService,
            IMvxMessenger mvxMessenger)
        {
            settings = imainsettings;
            db = idbservice;
            this.boComFactory = boComFactory;
            loadAndSaveFile = loadNsaveFile;
            messageDialog = messDial;
            appGmPath = appGMPath;
            translationsService = transService;
            this.newControlService = newControlService;
            this.cultureAndGlobalizationService = cultureAndGlobalizationService;
            this.currentUserService = currentUserService;
            this.logsService = logsService;
            this.assetsService = assetsService;
            this.recipientsService = recipientsService;
            this.mvxMessenger = mvxMessenger;
            // The logger is named after the runtime type, so a subclass would log under its own
            // name.
            this.mvxLog = mvxLogProvider.GetLogFor(GetType().Name);
        }
        #endregion Constructor

        #region Interface implementation...

        /// <summary>
        /// Both arguments must be non-null or nothing happens. The photo bytes are written to disk
        /// first. Then a WReqFile row is saved and finally added to the in-memory request.
        /// </summary>
        public async Task AddJpegAsync(AppWorkRequest wRequest, byte[] dataImg)
        {
            if(wRequest != null && dataImg != null)
            {
                // An exception at any step stops the remaining steps and is not passed to the
                // caller. A failure after the disk write leaves the file on disk with no row
                // pointing to it.
                try
                {
                    var now = cultureAndGlobalizationService.GetDateTimeOffsetNow();
                    // The name has a one-second resolution plus a unique suffix, so two photos taken
                    // in the same second get different file names.
                    string fileName = now.ToString("yyyyMMdd_HHmmss") + "_" + Guid.NewGuid().ToString("N") + ".jpeg";
                    var fileNamePath = Path.Combine(appGmPath.BackOfficeFilePath, fileName);

                    var del = loadAndSaveFile.SaveFileAsync(fileNamePath, dataImg);
                    await del;

                    // RefWReq takes the request's Id as it stands now. SaveWReqChildsAsync stamps
                    // it again when the request itself is saved.
                    var wrFile = new WReqFile { FileName = fileName, RefWReq = wRequest.Id, CreationDate = now };

                    await db.SaveItemAsync(wrFile);

                    if (wRequest.ForeignFiles == null) wRequest.ForeignFiles = new List<WReqFile>(); // Normalement Jamais null !
                    wRequest.ForeignFiles.Add(wrFile);
                }
                catch(Exception)
                {
                }
            }
        }

        /// <summary>
        /// Demande au backoffice de convertir une demande d'intervention en bon de travail
        /// </summary>
        /// <param name="workRequestId">demande d'intervention à convertir</param>
        /// <returns>Le backOffice renvoie le bon de travail créer</returns>
        public async Task<WRToWOMobile> AskWorkRequestToWorkOrder(string workRequestId, IList<AppCustomField> appCustomFields)
        {
            // ConversionOk is set on the error paths before they throw or return. Only the IsValid
            // branch sets it to true.
            var resultFromAsk = new WRToWOMobile();
            var boComService = boComFactory.GetBOComService();
            var sendResult = await boComService.SendItemAsync<WorkRequestToWorkOrderRequest, ResponseEnvelope<WorkRequestToWorkOrderResponseResult>>(new WorkRequestToWorkOrderRequest { WorkRequestId = workRequestId, AppCustomsFields = appCustomFields });
            
            // A null reply means the back office was not reached. It is logged and thrown as a
            // GMException, not returned.
            if (sendResult == null)
            {
                resultFromAsk.ConversionOk = false;
                var error = new GmSimpleError { ErrorType = GmErrorType.Error, Message = translationsService.GetLabel(Label.CantConnectToBoFromSync) };
                await logsService.AddLogAsync(error);
                throw new GMException(error);
            }
            else
            {
                // An envelope-level error is also thrown, while business errors in Result.Errors
                // are returned with ConversionOk false.
                if (sendResult.Error != null)
                {
                    resultFromAsk.ConversionOk = false;
                    await logsService.AddLogAsync(sendResult.Error);
                    throw new GMException(sendResult.Error);
                }
                else if (sendResult.Result.Errors != null && sendResult.Result.Errors.Any())
                {
                    resultFromAsk.ConversionOk = false;
                    foreach (var item in sendResult.Result.Errors)
                        await logsService.AddLogAsync(item);

                    // Erreur de conversion ==> Renvoyé au backoffice
                    if (sendResult.Result.Errors.Count > 1)
                        messageDialog.SendLightMessage(translationsService.GetLabel(Label.WrToWoMessageToManyErrors));
                    else
                        messageDialog.SendLightMessage(sendResult.Result.Errors.First().Message);

                    return resultFromAsk;
                }
                else if (sendResult.Result.IsValid == true)
                {
                    resultFromAsk.RefWo = sendResult.Result.WorkOrderCode;
                    resultFromAsk.ConversionOk = true;
                    // The created work order's code and title fill the translated label. Null
                    // values become empty strings so formatting never sees null.
                    messageDialog.SendLightMessage(string.Format(System.Globalization.CultureInfo.CurrentCulture, translationsService.GetLabel(Label.MsgWorkOrderCreated), sendResult.Result.WorkOrderCode ?? string.Empty, sendResult.Result.WorkOrderTitle ?? string.Empty));
                    return resultFromAsk;
                }
                else
                {
                    // A reply that is neither in error nor valid is treated like a connection
                    // failure. Unlike the null case, it is shown to the user and returned rather
                    // than thrown.
                    var error = new GmSimpleError { ErrorType = GmErrorType.Error, Message = translationsService.GetLabel(Label.CantConnectToBoFromSync) };
                    await logsService.AddLogAsync(error);
                    messageDialog.SendLightMessage(error.Message);

                    resultFromAsk.ConversionOk = false;
                    return resultFromAsk;
                }
            }
        }

        /// <summary>
        /// Uses the body chosen for new requests, so the lists must already be loaded for that
        /// body.
        /// </summary>
        public AppWorkRequest CreateWorkRequest()
        {
            return CreateWorkRequest(newControlService.WorkRequestCreationBodyId);
        }

        /// <summary>
        /// LoadAsync must have run first. DefaultValues, users, Requesters and Recipients are
        /// dereferenced here and are null until it does.
        /// </summary>
        public AppWorkRequest CreateWorkRequest(string bodyId)
        {
            // On utilise cet approche pour la mise à jour des photos et pour nettoyer les instances si nécessaire.
            // L'autre approche était de récupérer l'instance au moment du changement de sujet et pour l'enrgsitrement des photos.
            // Mais le problème et que si je click sur le bouton Arrière l'enregistrement ne ce fait pas.

            DateTimeOffset now = cultureAndGlobalizationService.GetDateTimeOffsetNow();

            // The requester and recipient are set only when the default exists in the loaded
            // lists; otherwise they are empty strings.
            var instance = new AppWorkRequest
            {
                SyncWanted = false,
                CreationDate = now,
                DueStartDate = now,
                RefRequester = GetDefaultRequesterId(),
                RefRecipient = GetDefaultRecipientId(),
                // V2
                RefBody = bodyId ?? string.Empty
            };

            // Pour chaque valeur par défaut, on les charges.
            foreach (BodyDefaultValue item in DefaultValues) LoadDefaulValues(item, instance);

            return instance;
        }

        /// <summary>
        /// The file is taken out of the in-memory list, then its row is deleted, then the physical
        /// file. An exception stops the later steps silently, so a failed row delete leaves the
        /// file on disk.
        /// </summary>
        public async Task DeletePhotoAsync(AppWorkRequest wRequest, WReqFile file)
        {
            if (wRequest != null && file != null)
            {
                try
                {
                    // suppression du file dans le workRequest.
                    if (wRequest.ForeignFiles != null)
                    {
                        wRequest.ForeignFiles.Remove(file);
                    }

                    await db.DeleteItemAsync(file);

                    // On supprime le fichier physique.
                    string fullPath = Path.Combine(appGmPath.BackOfficeFilePath, file.FileName);
                    await loadAndSaveFile.DeleteFile(fullPath);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// refRecipient is matched against the child row's Id, not its RefRecipient.
        /// LoadDefaulValues sets both to the same value.
        /// </summary>
        public async Task DeleteRecipientAsync(AppWorkRequest wRequest, string refRecipient)
        {
            if (wRequest != null && wRequest.Recipients != null && !string.IsNullOrEmpty(refRecipient))
            {
                // Only the first match is removed, from memory and from the database.
                var recipient = wRequest.Recipients.FirstOrDefault(x => x.Id == refRecipient);

                if (recipient != null)
                {
                    wRequest.Recipients.Remove(recipient);
                    await db.DeleteItemAsync(recipient);
                }
            }
        }

        /// <summary>
        /// File paths are gathered before the children are deleted because the child deletion works
        /// from the same ForeignFiles list. Files with an empty name, or an empty base path, are
        /// skipped.
        /// </summary>
        public async Task DeleteWorkRequestAsync(AppWorkRequest wr)
        {
            if (wr != null)
            {
                // Recherche des fichiers
                var filesToDel = new List<string>();
                if (wr.ForeignFiles != null)
                {
                    foreach (var wrf in wr.ForeignFiles)
                    {
                        if (!string.IsNullOrEmpty(wrf.FileName) && !string.IsNullOrEmpty(appGmPath.BackOfficeFilePath))
                            filesToDel.Add(Path.Combine(appGmPath.BackOfficeFilePath, wrf.FileName));
                    }
                }

                // Suppression des enfants
                await DeleteWReqChilds(wr);
                // Suppression des fichiers
                if (filesToDel.Count > 0)
                    await loadAndSaveFile.DeleteFiles(filesToDel);

                // Suppression de la BT et des enfants
                await db.DeleteItemAsync(wr);
            }
        }

        public List<ObjectId> GetAllWorkRequestIds(string searchText, bool onlyMyElement, bool inError, bool toSend, bool withFile)
        {
            // An empty requester filter is sent when onlyMyElement is false or no current user or
            // requester is known. How the database treats the empty filter is decided there.
            string refRequester = (onlyMyElement ? currentUserService.CurrentUser?.RefRequester : null) ?? string.Empty;
            var items = db.GetAllWorkRequestIds(searchText, refRequester, inError, toSend, withFile);
            return items;
        }

        public async Task<BackOfficeWorkRequest> GetBackOfficeWorkRequest(string id)
        {
            BackOfficeWorkRequest wReq = null;

            // Whatever the outcome, LoadAsync runs. A missing id or an unknown request loads the
            // lists for an empty body id, which also keeps default values from all bodies.
            if (!string.IsNullOrEmpty(id)) wReq = await db.GetBackOfficeWorkRequestWithChilds(id);
            
            // On récupère les listes correspondantes au corps du document.
            await LoadAsync(wReq?.RefBody ?? string.Empty);

            if (wReq == null) wReq = new BackOfficeWorkRequest();

            return wReq;
        }

        public WorkRequestLine GetBackOfficeWorkRequestLine(string id)
        {
            return db.GetBackOfficeWorkRequestLine(id);
        }

        public string GetBodyName(AppWorkRequestMobileAbstract<WRNewWorkRequestRecipient> workRequest)
        {
            if (string.IsNullOrEmpty(workRequest?.RefBody)) return string.Empty;
            // Returns an empty string when the request, its body id or the body row is missing.
            return db.GetItemWhere<Body>(x => x.Id == workRequest.RefBody)?.Name ?? string.Empty;
        }

        public async Task<AppWorkRequest> GetWorkRequest(string id, string bodyIdByScheme = null)
        {
            AppWorkRequest wReq = null;

            // An existing request reloads the lists for its own body. A missing one loads lists
            // for bodyIdByScheme, or for the creation body when that is null, before a new request
            // is built.
            if (!string.IsNullOrEmpty(id)) wReq = db.GetWorkRequest(id);
            
            // S'il n'y en a pas ==> on en crée une nouvelle.
            if (wReq == null)
            {
                // Quand on demande le chargement par corps pour les booléens et l'id du corps dans le schéma, sinon on charge les booléens pour newcontrolservice.WorkRequestCreationBodyId
                if (bodyIdByScheme == null)
                    await LoadAsync();
                else
                    await LoadAsyncByScheme(bodyIdByScheme);

                // The new request always takes WorkRequestCreationBodyId as its body, whichever
                // body the lists were loaded for just above.
                wReq = CreateWorkRequest();
            }
            else
            {
                // On récupère les listes correspondantes au corps du document et on regarde s'il n'a pas changé.
                await LoadAsync(wReq.RefBody ?? string.Empty);
            }

            return wReq;
        }

        public WorkRequestLine GetWorkRequestLine(string id)
        {
            return db.GetAppWorkRequestLine(id);
        }

        /// <summary>
        /// Initialize work request lists
        /// </summary>
        public async Task LoadAsync()
        {
            await LoadAsync(newControlService.WorkRequestCreationBodyId);
        }

        public async Task LoadAsync(string bodyId)
        {
            // The raw value is stored before normalising, so VerifyBodyId can tell a null load
            // from an empty-string one.
            currentBodyId = bodyId; 

            // Work request task lists
            bodyId = bodyId ?? string.Empty;
            Technos = db.GetPartionnedTechno(bodyId);
            Types = db.GetPartionnedWorkType(bodyId);
            Requesters = db.GetPartionnedRequester(bodyId);
            Priorities = db.GetPartionnedPriority(bodyId);
            WorkingRequestTypes = db.GetPartionnedWorkRequestWorkType(bodyId);

            // Bodies and related data
            Bodies = newControlService.GetBodiesFor(RightDocumentCode.WorkRequest, RightDocumentTypes.Mobile).OrderBy(x => x.Name).ToList();
            // AssetOperatingStatus and ComponentOperatingStatus come from the same query. They are
            // two separate list instances with the same content.
            AssetOperatingStatus = db.GetPartionnedOperatingStatus(bodyId);
            ComponentOperatingStatus = db.GetPartionnedOperatingStatus(bodyId);

            // Other data
            users = await LoadItemsAsyncOfType<User>();
            Recipients = db.GetPartionnedRecipient(bodyId);
            DefaultValues = await LoadItemsAsyncOfType<BodyDefaultValue>();
            // Default values are narrowed to the body only when a body id is given. With an empty
            // id every body's defaults stay, and GetDefaultValueId takes the first matching one.
            if (!string.IsNullOrEmpty(bodyId)) DefaultValues = DefaultValues.Where(x => x.RefBody == bodyId).ToList();
        }

        public async Task LoadAsyncByScheme(string bodyId)
        {
            // Utilisé pour l'instant que sur la liste des demandes d'intervention
            // On charge les listes pour que les booléens soient bon
            await LoadAsync(bodyId);
        }

        public async Task SaveWorkRequestAsync(AppWorkRequest wr)
        {
            if (wr != null)
            {
                // The trim happens only when IsTrimmable says so, and the request row is saved
                // before its children.
                if (wr.AssetCode != null && wr.AssetCode.IsTrimmable()) wr.AssetCode = wr.AssetCode.Trim();

                await db.SaveItemAsync(wr);
                // Children are saved after the parent, each stamped with the parent's Id at that
                // point.
                await SaveWReqChildsAsync(wr);
            }
        }
        
        /// <summary>
        /// The back-office service calls the three passed callbacks to delete, save or clean up
        /// files for each request. It fills errorsByWorkRequest with one response per request it
        /// handled.
        /// </summary>
        public async Task<SendResult> SendWorkRequestsAsync() // Si sendwanted == true
        {
            var boComService = boComFactory.GetBOComService();
            var isNetworkError = false;

            // Menage : Réponses par document.
            var errorsByWorkRequest = new Dictionary<AppWorkRequest, AppWorkRequestResponseResult>();

            // Document à envoyés
            var wrs = db.GetWorkRequestsWhere(x => x.SyncWanted);
            var result = new SendResult();
            if (wrs.Any())
            {
                try
                {
                    await boComService.SendWorkRequestsAsync(wrs, DeleteWorkRequestAsync, SaveWorkRequestAsync, DeleteFilesAsync, errorsByWorkRequest);
                    foreach (var item in errorsByWorkRequest)
                    {
                        // A response with a null or empty error list counts as accepted; any error
                        // makes it refused. For example, three responses with one erroneous give
                        // two Accepted and one Refused.
                        if (item.Value.Errors == null || !item.Value.Errors.Any())
                        {
                            // Document(s) envoyés au BO sans erreurs
                            result.Accepted.Add(item.Key.Id);
                        }
                        else
                        {
                            // Document(s) en erreur
                            result.Refused.Add(item.Key.Id);
                        }
                    }
                }
                catch (GMException ex)
                {
                    // Only the three configuration or rights subtypes are turned into the
                    // network-error outcome. Every other GMException propagates to the caller.
                    if (ex.Error != null && ex.Error.ErrorType == GmErrorType.Error && (ex.Error.ErrorSubtype == GmErrorSubtype.FatalErrorBackOfficeNotConfigurated || ex.Error.ErrorSubtype == GmErrorSubtype.FatalErrorMobileNotConfigurated || ex.Error.ErrorSubtype == GmErrorSubtype.FatalErrorRightsNotOk))
                    {
                        // Erreur.
                        isNetworkError = true;
                        result.IsNetworkError = true;
                    }
                    else
                        throw;
                }

                // Mise à jour des documents modifiés par le back office.
                if (result.Accepted.Count > 0) mvxMessenger.Publish(new WorkRequestNumberChanged(this));
                // Built even on a network error, in which case the fixed network label is used
                // whatever partial results exist.
                result.MessageToDisplay = PrepareMessageToDisplay(errorsByWorkRequest, isNetworkError);

                return result;
            }
            else
            {
                // With nothing flagged SyncWanted, the result is returned untouched and no message
                // is prepared.
                return result;
            }
        }

        /// <summary>
        /// On vérifie si le corps passé "bodyId" est le même que le chargé dans LoadAsync(...)
        /// </summary>
        public async Task VerifyBodyId(string bodyId)
        {
            // Nothing reloads while currentBodyId is null, that is before any load or after a load
            // with null. A null bodyId against a loaded body does trigger a reload.
            if(currentBodyId != null && !currentBodyId.Equals(bodyId))
            {
                await LoadAsync(bodyId);
            }
        }

        /// <summary>
        /// newBody must not be null. If the body is unchanged, the request comes back as is.
        /// </summary>
        public async Task<AppWorkRequest> VerifyWorkOrderOnBodyChange(AppWorkRequest workRequest, Body newBody)
        {
            workRequest = workRequest ?? throw new ArgumentNullException(nameof(workRequest));
            if (StringHelper.StringAreBackOfficeEqual(workRequest.RefBody, newBody.Id)) return workRequest;

            // The dirty check runs before the new body is loaded, so it compares against the old
            // body's default values.
            var isDirty = WorkRequestIsDirty(workRequest);
            if (isDirty)
            {
                bool confirmed = false;
                // A cancelled dialog counts as a refusal, and the request is returned unchanged.
                try { confirmed = await messageDialog.AskAsync(translationsService.GetLabel(Label.WorkRequestChangeBodyTitle), translationsService.GetLabel(Label.VerifyChangeBodyDefaultEntry), string.Empty, translationsService.GetLabel(Label.Ok));} 
                catch (TaskCanceledException)
                {
                    // NOTHING
                }

                if (!confirmed) return workRequest;
            }

            // Mise en cache du bodyId avant chargement pour la vérification des champs du work order. Nécessaire pour chercher l'ancien asset en base.
            var oldBody = workRequest.RefBody;

            // Load New Body
            await LoadAsync(newBody.Id);

            // Reset du work order.
            if (!isDirty)
            {
                var newWorkRequest = CreateWorkRequest(newBody.Id);
                newWorkRequest.Id = workRequest.Id;
                return newWorkRequest;
            }

            workRequest.RefBody = newBody.Id;

            // Checks fields
            if (!string.IsNullOrEmpty(workRequest.RefTechnology))
            {
                if (!Technos.Any(x => x.Id == workRequest.RefTechnology)) workRequest.RefTechnology = GetDefaultValueId(DocumentFieldForDefaultValue.WorkRequestTechno);
            }
            else workRequest.RefTechnology = GetDefaultValueId(DocumentFieldForDefaultValue.WorkRequestTechno);

            if (!string.IsNullOrEmpty(workRequest.RefType))
            {
                if (!Types.Any(x => x.Id == workRequest.RefType)) workRequest.RefType = GetDefaultValueId(DocumentFieldForDefaultValue.WorkRequestType);
            }
            else workRequest.RefType = GetDefaultValueId(DocumentFieldForDefaultValue.WorkRequestType);

            if (!string.IsNullOrEmpty(workRequest.RefPriority))
            {
                if (!Priorities.Any(x => x.Id == workRequest.RefPriority)) workRequest.RefPriority = GetDefaultValueId(DocumentFieldForDefaultValue.WorkRequestPriority);
            }
            else workRequest.RefPriority = GetDefaultValueId(DocumentFieldForDefaultValue.WorkRequestPriority);

            if (!string.IsNullOrEmpty(workRequest.RefWReqType))
            {
                if (!WorkingRequestTypes.Any(x => x.Id == workRequest.RefWReqType)) workRequest.RefWReqType = string.Empty;
            }
            else workRequest.RefWReqType = string.Empty;

            if (!string.IsNullOrEmpty(workRequest.RefRequester))
            {
                if (!Requesters.Any(x => x.Id == workRequest.RefRequester)) workRequest.RefRequester = GetDefaultRequesterId();
            }
            else workRequest.RefRequester = GetDefaultRequesterId();

            // Asset
            if (!string.IsNullOrEmpty(workRequest.AssetId))
            {
                var asset = assetsService.IsAssetOnBody(workRequest.AssetId, workRequest.RefBody);
                if (!asset)
                {
                    workRequest.AssetId = string.Empty;
                    workRequest.AssetCode = string.Empty;
                }
            }
            else if (!string.IsNullOrEmpty(workRequest.AssetCode))
            {
                var assetOldBody = await assetsService.GetAssetLightByCode(workRequest.AssetCode, oldBody, null);

                if(assetOldBody != null)
                {
                    var assetNewBody = await assetsService.GetAssetLightByCode(workRequest.AssetCode, newBody.Id, null);

                    if(assetNewBody == null)
                    {
                        workRequest.AssetCode = string.Empty;
                    }
                }
            }

            // Recipients
            if (workRequest.Recipients != null)
            {
                // Ids are collected first because DeleteRecipientAsync removes from the same list.
                // Removing inside the first loop would break the enumeration.
                var toDelete = new List<string>();

                // Recherche des destinataires à supprimer.
                foreach (var wrRecipient in workRequest.Recipients)
                    if (!recipientsService.IsRecipientOnBody(wrRecipient.RefRecipient, workRequest.RefBody)) toDelete.Add(wrRecipient.Id);

                // On supprime les destinataires.
                foreach (var recipientId in toDelete)
                    await DeleteRecipientAsync(workRequest, recipientId);
            }

            return workRequest;
        }
        
        /// <summary>
        /// Indique si la demande d'intervention à des champs autres que les champs par défaut
        /// </summary>
        /// <param name="wr"></param>
        public bool WorkRequestIsDirty(AppWorkRequest wr)
        {
            // A request is dirty if any free-text field or asset field is filled, a photo is
            // attached, or the location is set. It is also dirty when any reference differs from
            // the loaded defaults or a request type is chosen. A null request is never dirty.
            if(wr != null)
            {
                return (!StringHelper.StringAreBackOfficeEqual(wr.Title, string.Empty)
                    || !StringHelper.StringAreBackOfficeEqual(wr.RefCostCenter, string.Empty)
                    || !StringHelper.StringAreBackOfficeEqual(wr.AssetId, string.Empty)
                    || !StringHelper.StringAreBackOfficeEqual(wr.AssetCode, string.Empty)
                    || !StringHelper.StringAreBackOfficeEqual(wr.RefComponent, string.Empty)
                    || !StringHelper.StringAreBackOfficeEqual(wr.Description, string.Empty)
                    || (wr.ForeignFiles != null && wr.ForeignFiles.Any())
                    || !(PrioIsDefault(wr)
                    && TypeIsDefault(wr)
                    && TechnoIsDefault(wr)
                    && RequesterIsDefault(wr)
                    && RecipientIsDefault(wr)
                    && RecipientsAreDefault(wr)
                    && StringHelper.StringAreBackOfficeEqual(wr.RefWReqType, string.Empty)))
                    || !StringHelper.StringAreBackOfficeEqual(wr.Localisation, string.Empty);
            }

            return false;
        }

        /// <summary>
        /// Nombre de demandes d'intervention en local
        /// </summary>
        public int WorkRequestsCount()
        {
            return db.GetItemsCount<AppWorkRequest>();
        }

        /// <summary>
        /// Nombre de demandes d'intervention en local dont le drapeau SyncWanted est à true
        /// </summary>
        public int WorkRequestsToSendCount()
        {
            return db.GetItemsCountWhere<AppWorkRequest>(x => x.SyncWanted);
        }

        #endregion Interface implementation

        #region private methods
        /// <summary>
        /// valeur par défaut pour le destinataire
        /// </summary>
        private string GetDefaultRecipientId()
        {
            // The configured default recipient is used only if it is also in the Recipients list
            // loaded for the current body.
            string defaultRecipientId = GetDefaultValueId(DocumentFieldForDefaultValue.WorkRequestDefaultRecipient);

            // vérification de l'existence d'un destinataire par défaut
            if (!string.IsNullOrEmpty(defaultRecipientId) && Recipients.Any(x => x.Id == defaultRecipientId))
                return defaultRecipientId;

            return string.Empty;
        }

        /// <summary>
        /// valeur par défaut du demandeur
        /// </summary>
        private string GetDefaultRequesterId()
        {
            // The current user is found by the settings' UserId. The user's requester is kept only
            // if it is among the body's requesters; otherwise an empty string is returned.
            string requesterId = users.FirstOrDefault(x => x.Id == settings.UserId)?.RefRequester ?? string.Empty;
            if (!string.IsNullOrEmpty(requesterId) && Requesters.Any(x => x.Id == requesterId))
                return requesterId;
            return string.Empty;
        }

        /// <summary>
        /// Supprime les enfants de la demande d'intervention en utilisant la clé étrangère en locale
        /// </summary>
        /// <param name="wr"></param>
        private async Task DeleteWReqChilds(AppWorkRequest wr)
        {
            // Suppression des enfants
            if (wr != null)
            {
                // Only the rows are deleted here; the physical files are handled by the caller.
                if (wr.ForeignFiles != null && wr.ForeignFiles.Count > 0)
                    await db.DeleteItemsAsync(wr.ForeignFiles);
                if (wr.Recipients != null && wr.Recipients.Count > 0)
                    await db.DeleteItemsAsync(wr.Recipients);
            }
        }

        /// <summary>
        /// Enregistrement des enfants après la BT
        /// </summary>
        /// <param name="wr"></param>
        private async Task SaveWReqChildsAsync(AppWorkRequest wr)
        {
            if (wr != null)
            {
                if (wr.ForeignFiles != null && wr.ForeignFiles.Count > 0)
                {
                    // Every child is re-pointed to the parent's current Id before saving. Children
                    // created while the parent had a different Id still end up attached.
                    foreach (var file in wr.ForeignFiles) file.RefWReq = wr.Id;
                    await db.SaveItemsAsync(wr.ForeignFiles);
                }

                if (wr.Recipients != null && wr.Recipients.Count > 0)
                {
                    foreach (var recipient in wr.Recipients) recipient.RefWR = wr.Id;
                    await db.SaveItemsAsync(wr.Recipients);
                }
            }
        }

        /// <summary>
        /// Renvoie l'id de la valeur par défaut du champ demandé, sinon une chaîne vide
        /// </summary>
        /// <param name="documentFieldForDefault"></param>
        private string GetDefaultValueId(DocumentFieldForDefaultValue documentFieldForDefault)
        {
            // Default values whose ValueType does not parse as the enum are skipped. When several
            // match, the first in list order wins, and no match gives an empty string.
            return DefaultValues.FirstOrDefault(x => Enum.TryParse(x.ValueType, out DocumentFieldForDefaultValue val) ? val == documentFieldForDefault : false)?.RefValue ?? string.Empty;
        }

        /// <summary>
        /// PrioIsDefault true, si une valeur par défaut est la même que wrprio
        /// </summary>
        /// <param name="document"></param>
        private bool PrioIsDefault(AppWorkRequest document)
        {
            var prioDefault = GetDefaultValueId(DocumentFieldForDefaultValue.WorkRequestPriority);
            return StringHelper.StringAreBackOfficeEqual(prioDefault, document.RefPriority);
        }

        private bool RecipientIsDefault(AppWorkRequest wr)
        {
            var defaultValue = GetDefaultRecipientId();

            return StringHelper.StringAreBackOfficeEqual(defaultValue, wr.RefRecipient);
        }

        /// <summary>
        /// RecipientsAreDefault true, si une valeur par défaut est la même que les valeurs en champs des
        /// </summary>
        /// <param name="document"></param>
        private bool RecipientsAreDefault(AppWorkRequest document)
        {
            // Matches need the same count as the default recipients and each recipient found among
            // them. For example, defaults A and B with recipients B and A give true; recipients A
            // alone give false because the counts differ.
            var defaultValues = DefaultValues.Where(x => Enum.TryParse(x.ValueType, out DocumentFieldForDefaultValue val) ? val == DocumentFieldForDefaultValue.WorkRequestDefaultRecipient : false).ToList();
            var ret = true;
            if (document.Recipients.Count != defaultValues.Count)
                ret = false;
            else
                foreach (var recipient in document.Recipients)
                    ret &= defaultValues.FirstOrDefault(x => x.RefValue.StringAreBackOfficeEqual(recipient.RefRecipient)) != null;

            return ret;
        }

        private bool RequesterIsDefault(AppWorkRequest wr)
        {
            var defaultValue = GetDefaultRequesterId();

            return StringHelper.StringAreBackOfficeEqual(defaultValue, wr.RefRequester);
        }

        /// <summary>
        /// TechnoIsDefault true, si valeur par défaut est la même que techno en champs des wr
        /// </summary>
        /// <param name="document"></param>
        private bool TechnoIsDefault(AppWorkRequest document)
        {
            var defaultValue = GetDefaultValueId(DocumentFieldForDefaultValue.WorkRequestTechno);
            return StringHelper.StringAreBackOfficeEqual(defaultValue, document.RefTechnology);
        }

        /// <summary>
        /// TypeIsDefault true, si la valeur par défaut est le même que la valeur en champs du wr
        /// </summary>
        /// <param name="document"></param>
        private bool TypeIsDefault(AppWorkRequest document)
        {
            var defaultValue = GetDefaultValueId(DocumentFieldForDefaultValue.WorkRequestType);
            return StringHelper.StringAreBackOfficeEqual(defaultValue, document.RefType);
        }

        /// <summary>
        /// Suppression des fichiers en local.
        /// </summary>
        /// <param name="files"></param>
        private async Task DeleteFilesAsync(IList<WReqFile> files)
        {
            // Used as a callback by the back-office send. Physical files are removed before their
            // rows, and files with an empty name or base path are skipped on disk but their rows
            // are still deleted.
            if (files == null || files.Count == 0) return;

            var filesToDel = new List<string>();
            foreach (var wrf in files)
            {
                if (!string.IsNullOrEmpty(wrf.FileName) && !string.IsNullOrEmpty(appGmPath.BackOfficeFilePath))
                    filesToDel.Add(Path.Combine(appGmPath.BackOfficeFilePath, wrf.FileName));
            }

            if (filesToDel.Count > 0)
                await loadAndSaveFile.DeleteFiles(filesToDel);

            await db.DeleteItemsAsync(files.ToList());
        }

        private void LoadDefaulValues(BodyDefaultValue item, AppWorkRequest wReq)
        {
            if(item != null && wReq != null)
            {
                // ValueType strings that do not parse are ignored. A parsed None value is only
                // traced, and enum values not listed in the switch do nothing.
                if (Enum.TryParse(item.ValueType, out DocumentFieldForDefaultValue val))
                {
                    switch(val)
                    {
                        case DocumentFieldForDefaultValue.WorkRequestType:
                            wReq.RefType = item.RefValue;
                            break;

                        case DocumentFieldForDefaultValue.WorkRequestTechno:
                            wReq.RefTechnology = item.RefValue;
                            break;

                        case DocumentFieldForDefaultValue.WorkRequestPriority:
                            wReq.RefPriority = item.RefValue;
                            break;

                        case DocumentFieldForDefaultValue.WorkRequestDefaultRecipient:
                            // A default recipient is added only if it exists in the loaded
                            // Recipients. The child row reuses the recipient's id as its own Id,
                            // which DeleteRecipientAsync relies on to find it.
                            var recipient = Recipients.FirstOrDefault(x => x.Id == item.RefValue);
                            if (recipient != null)
                            {
                                // Assumes the new request's Recipients list already exists.
                                wReq.Recipients.Add(new WRNewWorkRequestRecipient
                                {
                                    Id = recipient.Id,
                                    RefRecipient = recipient.Id,
                                    RefWR = wReq.Id
                                });
                            }
                            break;

                        case DocumentFieldForDefaultValue.None:
                            mvxLog.Trace("Work request : " + wReq.Id + " - Default value : " + item.Id + " - Enum.Parse returns DocumentFieldForDefaultValue.None");
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Charge les éléments d'un type T à partir de la Database locale, et retourne une liste
        /// </summary>
        private async Task<List<T>> LoadItemsAsyncOfType<T>() where T : class, new()
        {
            List<T> ret;

            try
            {
                // A null result or any exception gives an empty list, so LoadAsync never stores a
                // null from here.
                var ienum = await db.GetItemsAsync<T>();

                if (ienum != null) ret = new List<T>(ienum);
                else ret = new List<T>();
            }
            catch (Exception)
            {
                ret = new List<T>();
            }

            return ret;
        }

        /// <summary>
        /// preparation du messaage à afficher
        /// </summary>
        /// <param name="errorsByWr"></param>
        /// <param name="isNetError"></param>
        private string PrepareMessageToDisplay(Dictionary<AppWorkRequest, AppWorkRequestResponseResult> errorsByWr, bool isNetError)
        {
            string messageToDisplay = null;

            // The network case wins over any per-request results. A null or empty dictionary
            // without a network error yields a null message.
            if (isNetError)
            {
                messageToDisplay = translationsService.GetLabel(Label.MessageNetWrorkRequestErrorWhenSend);
            }
            else if (errorsByWr != null && errorsByWr.Any())
            {
                if (errorsByWr.Count > 1)
                {
                    // With several responses, the message shows counts. For example, five
                    // responses of which two carry errors give three accepted and two in error.
                    int acceptedNumber = errorsByWr.Count(x => x.Value.Errors == null || !x.Value.Errors.Any());
                    int errorNumber = errorsByWr.Count - acceptedNumber;

                    messageToDisplay = string.Format(System.Globalization.CultureInfo.CurrentCulture, translationsService.GetLabel(Label.MessageNetWrorkRequestError), acceptedNumber, errorNumber);
                }
                else
                {
                    var content = errorsByWr.First().Value;
                    var workRequest = errorsByWr.First().Key;

                    // temps d'envoie au back office --> côté back office pas d'erreur
                    if (content.Errors == null || !content.Errors.Any())
                    {
                        messageToDisplay = string.Format(System.Globalization.CultureInfo.CurrentCulture, translationsService.GetLabel(Label.MessageNetWrorkRequestSendedWithWorkOrderNumber), content.AppWorkRequestCode, workRequest.Title);
                    }
                    else if (content.Errors.Count() == 1) // Une seule erreur du côté backoffice et donc on peut afficher l'erreur dans le message.
                    {
                        var error = content.Errors.First();
                        messageToDisplay = error.Message;
                    }
                    else // Plusieurs erreurs du côté back office 
                    {
                        messageToDisplay = string.Format(System.Globalization.CultureInfo.CurrentCulture, translationsService.GetLabel(Label.MessageNetWrorkRequestErrors), workRequest.Title);
                    }
                }
            }

            return messageToDisplay;
        }
        #endregion
    }
}
