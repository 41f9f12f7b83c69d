using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using DMA.Common.Interfaces;
using DMA.Common.Models;
using DMA.Common.Enums;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.Helpers;
using BackOfficeAssetBrand = CyveRo.Mobile.Core.Models.BackOfficeAssetBrand;
using BackOfficeAssetCriticality = CyveRo.Mobile.Core.Models.BackOfficeAssetCriticality;
using BackOfficeAssetFamily = CyveRo.Mobile.Core.Models.BackOfficeAssetFamily;
using BackOfficeAssetModel = CyveRo.Mobile.Core.Models.BackOfficeAssetModel;
using BackOfficeAssetState = CyveRo.Mobile.Core.Models.BackOfficeAssetState;

namespace CyveRo.Mobile.Core.Interfaces
{
    /// <summary>
    /// Interface concernant les services d'accès à la base Sqlite
    /// </summary>
    public interface IDBService
    {
        #region Générique

        /// <summary>
        /// Supprime tous les éléments du type T.
        /// </summary>
        void DeleteAll<T>();

        /// <summary>
        /// Supprime tous les éléments du type T.
        /// </summary>
        /// <returns>Représente une opération asynchrone.</returns>
        Task DeleteAllAsync<T>();

        /// <summary>
        /// Supprime l'élément passé en paramètre.
        /// </summary>
        /// <param name="item">L'élément à supprimer</param>
        void DeleteItem<T>(T item) where T : class, new();

        /// <summary>
        /// Supprime l'élément passé en paramètre.
        /// </summary>
        /// <param name="item">L'élément à supprimer</param>
        /// <returns>Représente une opération asynchrone.</returns>
        Task DeleteItemAsync<T>(T item) where T : class, new();

        /// <summary>
        /// Supprime l'élément ayant l'id passé en paramètre.
        /// </summary>
        /// <param name="id">L'id de l'élément à supprimer</param>
        /// <returns>Représente une opération asynchrone.</returns>
        Task DeleteItemAsync<T>(string id) where T : class, new();

        /// <summary>
        /// Supprime la liste des éléments passée en paramètre.
        /// </summary>
        /// <param name="items">Les éléments à supprimer</param>
        void DeleteItems<T>(List<T> items) where T : class, new();

        /// <summary>
        /// Supprime la liste des éléments passée en paramètre.
        /// </summary>
        /// <param name="items">Les éléments à supprimer</param>
        /// <returns>Représente une opération asynchrone.</returns>
        Task DeleteItemsAsync<T>(List<T> items) where T : class, new();

        /// <summary>
        /// Supprime les éléments ayant les ids passés en paramètre.
        /// </summary>
        /// <param name="ids">Les ids des éléments à supprimer</param>
        /// <returns>Représente une opération asynchrone.</returns>
        Task DeleteItemsAsync<T>(IList<string> ids) where T : class, IBusinessEntity, new();

        /// <summary>
        /// Retourne l'élément ayant l'id passé en paramètre.
        /// </summary>
        /// <param name="id">L'id de l'élément</param>
        /// <returns>L'élément</returns>
        T GetItem<T>(string id) where T : class, new();

        /// <summary>
        /// Retourne l'élément ayant l'id passé en paramètre.
        /// </summary>
        /// <param name="id">L'id de l'élément</param>
        /// <returns>L'élément</returns>
        Task<T> GetItemAsync<T>(string id) where T : class, new();

        /// <summary>
        /// Retourne tous les éléments du type T.
        /// </summary>
        /// <returns>La liste des éléments</returns>
        List<T> GetItems<T>() where T : class, new();

        /// <summary>
        /// Retourne tous les éléments du type T.
        /// </summary>
        /// <returns>La liste des éléments</returns>
        Task<List<T>> GetItemsAsync<T>() where T : class, new();

        /// <summary>
        /// Retourne le nombre d'éléments du type T.
        /// </summary>
        /// <returns>Le nombre d'éléments</returns>
        int GetItemsCount<T>() where T : class, new();

        /// <summary>
        /// Retourne le nombre d'éléments du type T correspondant au filtre.
        /// </summary>
        /// <param name="whereClause">Le filtre</param>
        /// <returns>Le nombre d'éléments</returns>
        int GetItemsCountWhere<T>(Expression<Func<T, bool>> whereClause) where T : class, new();

        /// <summary>
        /// Retourne les éléments du type T correspondant au filtre.
        /// </summary>
        /// <param name="whereClause">Le filtre</param>
        /// <returns>La liste des éléments</returns>
        IList<T> GetItemsWhere<T>(Expression<Func<T, bool>> whereClause) where T : class, new();

        /// <summary>
        /// Retourne les éléments du type T correspondant au filtre.
        /// </summary>
        /// <param name="whereClause">Le filtre</param>
        /// <returns>La liste des éléments</returns>
        Task<IList<T>> GetItemsWhereAsync<T>(Expression<Func<T, bool>> whereClause) where T : class, new();

        /// <summary>
        /// Retourne l'élément du type T correspondant au filtre.
        /// </summary>
        /// <param name="whereClause">Le filtre</param>
        /// <returns>L'élément</returns>
        T GetItemWhere<T>(Expression<Func<T, bool>> whereClause) where T : class, new();

        /// <summary>
        /// Retourne l'élément du type T correspondant au filtre.
        /// </summary>
        /// <param name="whereClause">Le filtre</param>
        /// <returns>L'élément</returns>
        Task<T> GetItemWhereAsync<T>(Expression<Func<T, bool>> whereClause) where T : class, new();

        /// <summary>
        /// Retourne un objet de debug transitoire.
        /// </summary>
        /// <returns>L'objet à libérer</returns>
        IDisposable GetTranscientDebug();

        /// <summary>
        /// Sauvegarde l'élément passé en paramètre.
        /// </summary>
        /// <param name="item">L'élément à sauvegarder</param>
        void SaveItem<T>(T item) where T : class, new();

        /// <summary>
        /// Sauvegarde l'élément passé en paramètre.
        /// </summary>
        /// <param name="item">L'élément à sauvegarder</param>
        /// <returns>Représente une opération asynchrone.</returns>
        Task SaveItemAsync<T>(T item) where T : class, new();

        /// <summary>
        /// Sauvegarde la liste des éléments passée en paramètre.
        /// </summary>
        /// <param name="items">Les éléments à sauvegarder</param>
        void SaveItems<T>(List<T> items) where T : class, new();

        /// <summary>
        /// Sauvegarde la liste des éléments passée en paramètre.
        /// </summary>
        /// <param name="items">Les éléments à sauvegarder</param>
        /// <returns>Représente une opération asynchrone.</returns>
        Task SaveItemsAsync<T>(List<T> items) where T : class, new();

        #endregion

        /// <summary>
        /// Récupérer l'id du magasin par défaut pour l'utilisatoer connecté
        /// </summary>
        /// <param name="refBody">Body business identifier</param>
        /// <returns>L'id du magasin par défaut de l'utilisateur connecté</returns>
        string GetPartionnedDefaultUserStoreId(string refBody);

        /// <summary>
        /// Récupérer les émetteurs pour le body passé en paramètre
        /// </summary>
        /// <param name="refBody">Body business identifier</param>
        /// <returns>La liste des émetteurs</returns>
        List<BackOfficeIssuer> GetPartionnedIssuer(string refBody);

        /// <summary>
        /// Récupérer les états de fonctionnement pour le body passé en paramètre
        /// </summary>
        /// <param name="refBody">Body business identifier</param>
        /// <returns>La liste des états de fonctionnement</returns>
        List<OperatingStatus> GetPartionnedOperatingStatus(string refBody);

        /// <summary>
        /// Récupérer les priorités pour le body passé en paramètre
        /// </summary>
        /// <param name="refBody">Body business identifier</param>
        /// <returns>La liste des priorités</returns>
        List<WorkPriority> GetPartionnedPriority(string refBody);

        /// <summary>
        /// Récupérer les destinataires pour le body passé en paramètre
        /// </summary>
        /// <param name="refBody">Body business identifier</param>
        /// <returns>La liste des destinataires</returns>
        List<BackOfficeRecipient> GetPartionnedRecipient(string refBody);

        /// <summary>
        /// Récupérer les demandeurs pour le body passé en paramètre
        /// </summary>
        /// <param name="refBody">Body business identifier</param>
        /// <returns>La liste des demandeurs</returns>
        List<Requester> GetPartionnedRequester(string refBody);

        /// <summary>
        /// Récupérer les technologies pour le body passé en paramètre
        /// </summary>
        /// <param name="refBody">Body business identifier</param>
        /// <returns>La liste des technologies</returns>
        List<WorkTechno> GetPartionnedTechno(string refBody);

        /// <summary>
        /// Récupérer les types de demandes pour le body passé en paramètre
        /// </summary>
        /// <param name="bodyId">Body business identifier</param>
        /// <returns>La liste des types de demandes</returns>
        List<BackOfficeWorkingRequestType> GetPartionnedWorkRequestWorkType(string bodyId);

        /// <summary>
        /// Récupérer les états de travail pour le body passé en paramètre
        /// </summary>
        /// <param name="refBody">Body business identifier</param>
        /// <returns>La liste des états</returns>
        List<WorkState> GetPartionnedWorkState(string refBody);

        /// <summary>
        /// Récupérer les types de travail pour le body passé en paramètre
        /// </summary>
        /// <param name="refBody">Body business identifier</param>
        /// <returns>La liste des types de travail</returns>
        List<WorkType> GetPartionnedWorkType(string refBody);

        /// <summary>
        /// Permet de récupérer la liste des ID des objets WorkRequest filtrés par SearchText ET inError ET Send ET WithFile corrspondant à ceux du demandeur connecté.
        /// searchText peut être vide mais ne peut pas être null
        /// </summary>
        /// <param name="searchText">texte de recherche</param>
        /// <param name="refRequester">business identifier du demandeur utilisé pour filtré les WR</param>
        /// <param name="inError"> true si la sélection est faite sur les objets en erreur</param>
        /// <param name="toSend"> true si la sélection est faite sur les objets à envoyer false sur ceux déjà envoyé</param>
        /// <param name="withFile">true si la sélection est faite sur les WorkRequests ayant des fichiers</param>
        /// <returns></returns>
        List<ObjectId> GetAllWorkRequestIds(string searchText, string refRequester, bool inError, bool toSend, bool withFile);

        /// <summary>
        /// Retourne les lignes de l'application pour l'id passé en paramètre
        /// </summary>
        /// <param name="id">id workrequest Line</param>
        /// <returns>Une workrequest line</returns>
        WorkRequestLine GetAppWorkRequestLine(string id);

        /// <summary>
        /// Retourne une ligne de la demande BackOffice selon l'ID passé en paramètre.
        /// </summary>
        /// <param name="id">Le GUID de la demande BackOffice.</param>
        /// <returns>La ligne de la demande BackOffice sélectionnée.</returns>
        WorkRequestLine GetBackOfficeWorkRequestLine(string id);

        /// <summary>
        /// Retourne une demande BackOffice avec tous ses enfants.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        Task<BackOfficeWorkRequest> GetBackOfficeWorkRequestWithChilds(string id);

        /// <summary>
        /// Retourne Work request avec l'id passé en paramètre
        /// </summary>
        /// <param name="id">work request ID</param>
        /// <returns>Une work request</returns>
        AppWorkRequest GetWorkRequest(string id);

        /// <summary>
        /// Retourne la liste des w/r liés au filtre
        /// </summary>
        /// <returns></returns>
        List<AppWorkRequest> GetWorkRequestsWhere(Expression<Func<AppWorkRequest, bool>> whereClause);

        #region Asset

        /// <summary>
        /// Suppression de tous les équipements en base de données.
        /// </summary>
        /// <returns>Représente une opération asynchrone.</returns>
        Task DeleteAllAssetsAsync();

        /// <summary>
        /// Suppression des équipements en base de données.
        /// </summary>
        /// <param name="assetIds">Les ID des équipements.</param>
        /// <returns>Représente une opération asynchrone.</returns>
        Task DeleteAssetsAsync(IList<string> assetIds);

        /// <summary>
        /// Obtient la liste des ascendants d'un équipement.
        /// </summary>
        /// <param name="assetId">L'ID de l'équipement.</param>
        /// <returns>La liste des ascendants.</returns>
        Task<IList<BackOfficeAsset>> GetAssetAscendants(string assetId);

        /// <summary>
        /// Retourne la liste des valeurs d'historique des interventions pour le filtre spécifié.
        /// </summary>
        /// <param name="assetId">Identifiant de l'équipement concerné.</param>
        /// <param name="searchText">Le texte à rechercher.</param>
        /// <param name="cancellationToken">Le token d'annulation.</param>
        /// <returns>La liste des valeurs.</returns>
        Task<IList<ObjectId>> GetAssetInterventionHistoryLights(string assetId, string searchText, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Returns the intervention history line for the given id, as listed by
        /// GetAssetInterventionHistoryLights.
        /// </summary>
        AssetInterventionLine GetAssetInterventionLine(string id);

        /// <summary>
        /// Obtient l'équipement light ayant le code spécifié.
        /// </summary>
        /// <param name="code">Code de l'équipement à récupérer.</param>
        /// <param name="refBody">Le BusinessIdentifier du body.</param>
        /// <param name="entityType"></param>
        /// <returns>L'équipement demandé.</returns>
        Task<BackOfficeAsset> GetAssetLightByCode(string code, string refBody, EntityType? entityType);

        /// <summary>
        /// Obtient la liste des équipements light disponibles.
        /// </summary>
        /// <param name="search">Texte de la recherche à faire. (Optionnel)</param>
        /// <param name="refBody">Le BusinessIdentifier du body.</param>
        /// <param name="entityType">Le cas échéant le type d'entité.</param>
        /// <param name="refParent"></param>
        /// <param name="refComponent"></param>
        /// <param name="isComponentWithOutAsset">Component withOut asset</param>
        /// <param name="isAssetOrComponent">Sélectionner les rubriques ou les composants</param>
        /// <param name="assetDest">Nécessaire pour savoir si on est dans le mode demande ou autre. Non null pour les demandes.</param>
        /// <param name="rightDocPerBody">Si on a le droit aux documents par site ou non.</param>
        /// <returns> Une liste d'équipements.</returns>
        Task<IList<ObjectId>> GetAssetsLightWhere(string search, string refBody, EntityType? entityType, string refParent,
            string refComponent, bool isComponentWithOutAsset, bool isAssetOrComponent, AssetDest assetDest, bool rightDocPerBody);

        /// <summary>
        /// Obtient la liste des équipements light disponibles.
        /// </summary>
        /// <param name="search">Texte de la recherche à faire. (Optionnel)</param>
        /// <param name="refBody">Le BusinessIdentifier du body.</param>
        /// <param name="entityType">Le cas échéant le type d'entité.</param>
        /// <param name="refParent"></param>
        /// <param name="refComponent"></param>
        /// <param name="isComponentWithOutAsset">Component withOut asset</param>
        /// <param name="isAssetOrComponent">Sélectionner les rubriques ou les composants</param>
        /// <param name="assetDest">Nécessaire pour savoir si on est dans le mode demande ou autre. Non null pour les demandes.</param>
        /// <param name="rightDocPerBody">Si on a le droit aux documents par site ou non.</param>
        /// <param name="cancellationToken">Cancellation token for search.</param>
        /// <returns> Une liste d'équipements.</returns>
        Task<IList<ObjectId>> GetAssetsLightWhere(string search, string refBody, EntityType? entityType, string refParent, string refComponent,
            bool isComponentWithOutAsset, bool isAssetOrComponent, AssetDest assetDest, bool rightDocPerBody, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Obtient la liste des équipements avec les enfants remplis.
        /// </summary>
        /// <returns> Une liste d'équipements.</returns>
        Task<IList<BackOfficeAsset>> GetAssetsWithChilds();

        /// <summary>
        /// Obtient la liste des équipements avec les enfants renseignées.
        /// </summary>
        /// <returns> Une liste d'équipements.</returns>
        Task<IList<BackOfficeAsset>> GetAssetsWithInputs();

        /// <summary>
        /// Obtient l'équipement avec les enfants renseignés du Guid passé en paramètre 
        /// </summary>
        /// <param name="id">L'ID de l'équipement à récupérer.</param>
        /// <returns> L'équipement avec les enfants renseignés.</returns>
        Task<BackOfficeAsset> GetAssetWithChilds(string id);

        /// <summary>
        /// Retourner si l'équipement associé à cet identifiant a des compteurs ou mesures rattachés ou des composants associés.
        /// </summary>
        /// <param name="assetId">L'ID de l'équipement</param>
        /// <returns>True s'il y a des compteurs ou mesures rattachés ou des composants associés</returns>
        Task<bool> IsAssetHasMeterOrMeasure(string assetId);

        /// <summary>
        /// Sauvegarde des équipements en base de données.
        /// </summary>
        /// <param name="assets">La liste des équipements à sauvegarder.</param>
        /// <returns>Représente une opération asynchrone.</returns>
        Task SaveAssetsAsync(IList<BackOfficeAsset> assets);

        #endregion

        #region WorkOrder

        /// <summary>
        /// Permet de récupérer la liste des ID des objets WE filtrés par les différents arguments
        /// Si paramètre vide, exemple bool false toutes les valeurs sont retournées !
        /// </summary>
        /// <param name="myElements">True selectionne les WE dont l'utilisateur connecté est le demandeur</param>
        /// <param name="modified"></param>
        /// <param name="inError"></param>
        /// <param name="toSync"></param>
        /// <param name="withFile"></param>
        /// <param name="searchText"></param>
        /// <param name="userId"></param>
        /// <param name="filterByDate"></param>
        /// <returns></returns>
        IList<ObjectId> GetAllWorkOrdersId(bool myElements, bool modified, bool inError, bool toSync, bool withFile, string searchText, string userId, bool filterByDate);

        /// <summary>
        /// Retourne le nombre de Work Order à synchroniser.
        /// </summary>
        /// <returns></returns>
        int GetWorkOrderToSyncCount();

        /// <summary>
        /// Suppression de l'OW en base de données
        /// </summary>
        /// <param name="wOrder">Le work order à supprimer</param>
        /// <returns>Représente une opération asynchrone.</returns>
        Task DeleteAppWorkOrder(AppWorkOrder wOrder);

        /// <summary>
        /// Supprimer le Work order avec le filtre ID
        /// </summary>
        /// <param name="wOrderId">L'id du work order à supprimer</param>
        /// <returns>Représente une opération asynchrone.</returns>
        Task DeleteAppWorkOrder(string wOrderId);

        /// <summary>
        /// Retourne une ligne spécifique du work order passé en paramètre.
        /// </summary>
        /// <param name="id">ID du work order line</param>
        /// <returns>Une workOrder line</returns>
        WorkOrderLine GetAppWorkOrderLine(string id);

        /// <summary>
        /// Retourner la liste des OW app dont les enfants ne sont pas remplis.
        /// </summary>
        /// <returns> Une liste d'ouvrages avec les enfants niveau 1 non remplis</returns>
        List<AppWorkOrder> GetAppWorkOrders();

        /// <summary>
        /// Retourner la liste des OW app avec les enfants remplis.
        /// </summary>
        /// <returns> Une liste d'ouvrages avec tous les enfants remplis</returns>
        Task<IList<AppWorkOrder>> GetAppWorkOrdersWithChilds();

        /// <summary>
        /// Retourner la liste des OW app avec les enfants remplis, en fonction du filtre passé en paramètre
        /// </summary>
        /// <returns> Une liste d'ouvrages avec tous les enfants remplis</returns>
        Task<IList<AppWorkOrder>> GetAppWorkOrdersWithChildsWhere(Expression<Func<AppWorkOrder, bool>> whereClause);

        /// <summary>
        /// Retourner l'OW app modifié de l'ID passé en paramètre.
        /// </summary>
        /// <param name="id">L'ID de l'ouvrage modifié à récupérer.</param>
        /// <returns>L'ouvrage modifié MobileExport.</returns>
        Task<AppWorkOrder> GetAppWorkOrderWithChilds(string id);

        /// <summary>
        /// Sauvegarde d'un OW en base de données.
        /// </summary>
        /// <param name="wo">L'ouvrage à sauvegarder</param>
        /// <returns>Représente une opération asynchrone.</returns>
        Task SaveAppWorkOrder(AppWorkOrder wo);

        /// <summary>
        /// Supprimer le work order BackOffice lié à l'id passé en paramètre.
        /// </summary>
        /// <param name="workOrderId">L'identifiant du work order à supprimer</param>
        Task DeleteBackOfficeWorkOrder(string workOrderId);

        /// <summary>
        /// Supprimer la liste des bon de livraison.
        /// </summary>
        /// <param name="workOrderIds">Les identifiants des work orders BackOffice à supprimer.</param>
        Task DeleteBackOfficeWorkOrders(IList<string> workOrderIds);

        /// <summary>
        /// Supprimer une liste des Work Requests BackOffice
        /// </summary>
        /// <param name="workRequestIds">Liste des IDs des Work Request à supprimer</param>
        /// <returns></returns>
        Task DeleteBackOfficeWorkRequests(IList<string> workRequestIds);

        /// <summary>
        /// Supprimer un work report
        /// </summary>
        /// <param name="wReportId"></param>
        /// <returns></returns>
        Task DeleteWorkReport(string wReportId);

        /// <summary>
        /// Supprimer la liste des work reports
        /// </summary>
        /// <param name="wReportIds"></param>
        /// <returns></returns>
        Task DeleteWorkReports(IList<string> wReportIds);

        /// <summary>
        /// Retourne une ligne spécifique du work order passé en paramètre.
        /// </summary>
        /// <param name="id">ID du work order line</param>
        /// <returns>Une workOrder line</returns>
        WorkOrderLine GetBackOfficeWorkOrderLine(string id);

        /// <summary>
        /// Retourner la liste des ordres de travail à syncrhoniser et leurs enfants. Cette liste est décryptée.
        /// </summary>
        /// <returns> La liste des ordres de travail enregistrés à syncrhoniser.</returns>
        Task<IList<WorkOrder>> GetBackOfficeWorkOrdersToSync();

        /// <summary>
        /// Retourner la liste des bons de livraions à afficher, avec les enfants remplis.
        /// </summary>
        /// <returns> Une liste d'ordres de travail avec tous les enfants remplis.</returns>
        Task<IList<WorkOrder>> GetBackOfficeWorkOrdersWithChilds();

        /// <summary>
        /// Retourne le bon de livraison Back office avec les enfants remplis.
        /// </summary>
        /// <param name="id">ID du bon de livraison à récupérer.</param>
        /// <returns>Le BL</returns>
        Task<WorkOrder> GetBackOfficeWorkOrderWithChilds(string id);

        /// <summary>
        /// Retourner la liste des Works Requests BackOffice avec les enfants remplis.
        /// </summary>
        /// <returns>La liste des work requests</returns>
        Task<IList<BackOfficeWorkRequest>> GetBackOfficeWorkRequestsWithChilds();

        /// <summary>
        /// Retourner les work orders BackOffice light avec les textes recherchés.
        /// </summary>
        /// <param name="search">La valeur de la recherche. (optionnel)</param>
        /// <param name="bodyIds">Les BodyIds.</param>
        /// <returns> Une liste de WO light.</returns>
        Task<IList<ObjectId>> GetWorkOrdersLightWhere(string search, IList<string> bodyIds);

        /// <summary>
        /// Récupérer le work report passé en paramètre avec ses enfants.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        Task<WorkReport> GetWorkReportWithChilds(string id);

        /// <summary>
        /// Sauvegarder un bon de livraison.
        /// </summary>
        /// <param name="workOrder">Le bon de livraison à sauvegarder.</param>
        /// <returns>Représente string opération asynchrone.</returns>
        Task SaveBackOfficeWorkOrder(WorkOrder workOrder);

        /// <summary>
        /// Sauvegarder une liste de work orders BackOffice.
        /// </summary>
        /// <param name="workOrders">Le work order avec certaines propriétés remplies</param>
        /// <returns>Représente une opération asynchrone.</returns>
        Task SaveBackOfficeWorkOrders(IList<WorkOrder> workOrders);

        /// <summary>
        /// Sauvegarder des work requests BackOffice.
        /// </summary>
        /// <param name="workRequests">Liste des Work Requests à sauvegarder.</param>
        /// <returns></returns>
        Task SaveBackOfficeWorkRequests(IList<BackOfficeWorkRequest> workRequests);

        /// <summary>
        /// Sauvegarder le work report passé en paramètre.
        /// </summary>
        /// <param name="workReport">Le work report.a sauvegarder</param>
        /// <returns></returns>
        Task SaveWorkReport(WorkReport workReport);

        /// <summary>
        /// Sauvegarder la liste des work reports passés en paramètre.
        /// </summary>
        /// <param name="workReports">Les work reports à sauvegarder</param>
        /// <returns></returns>
        Task SaveWorkReports(IList<WorkReport> workReports);

        #endregion

        #region Parts

        /// <summary>
        /// Suppression de toutes les pièces en base de données.
        /// </summary>
        /// <returns>Représente une opération asynchrone.</returns>
        Task DeleteAllPartsAsync();

        /// <summary>
        /// Suppression des pièces en base de données.
        /// </summary>
        /// <param name="partsIds">Les ID des pièces.</param>
        /// <returns>Représente une opération asynchrone.</returns>
        Task DeletePartsAsync(IList<string> partsIds);

        /// <summary>
        /// Obtient la pièce light ayant le code spécifié.
        /// </summary>
        /// <param name="code">Code de la pièce à récupérer.</param>
        /// <param name="bodyIds">Les BusinessIdentifier des body.</param>
        /// <param name="stockManagement">true : filtrer les pièces qui gèrent un stock | false : filtrer les pièces qui ne gèrent pas de stock.</param>
        /// <param name="storeId">remplir pour filtrer les pièces qui sont gérées dans le magasin, null̈ pour toutes les pièces qui gèrent leur stock.</param>
        /// <returns>La pièce demandée.</returns>
        Task<BackOfficePart> GetPartLightByCode(string code, IList<string> bodyIds, bool? stockManagement, string storeId);

        /// <summary>
        /// Obtient la liste des pièces light disponibles.
        /// </summary>
        /// <param name="search">Texte de la recherche à faire. (Optionnel)</param>
        /// <param name="bodyIds">Les BusinessIdentifier des body.</param>
        /// <param name="stockManagement">true : filtrer les pièces qui gèrent un stock | false : filtrer les pièces qui ne gèrent pas de stock.</param>
        /// <param name="storeId">remplir pour filtrer les pièces qui sont gérées dans le magasin, null̈ pour toutes les pièces qui gèrent leur stock.</param>
        /// <returns>La liste des pièces disponibles.</returns>
        Task<IList<ObjectId>> GetPartsLightWhere(string search, IList<string> bodyIds, bool? stockManagement, string storeId);

        /// <summary>
        /// Obtient la liste des pièces avec les enfants remplis.
        /// </summary>
        /// <returns> Une liste de pièces.</returns>
        Task<IList<BackOfficePart>> GetPartsWithChilds();

        /// <summary>
        /// Obtient la pièce avec les enfants renseignés du Guid passé en paramètre 
        /// </summary>
        /// <param name="id">L'ID de la pièce à récupérer.</param>
        /// <returns> La pièce avec les enfants renseignés.</returns>
        Task<BackOfficePart> GetPartWithChilds(string id);

        /// <summary>
        /// Obtient la pièce avec les enfants renseignés du Guid passé en paramètre 
        /// </summary>
        /// <param name="id">L'ID de la pièce à récupérer.</param>
        /// <param name="isWithoutChilds">Les enfants de la pièce recupere</param>
        /// <returns> La pièce avec les enfants renseignés.</returns>
        Task<BackOfficePart> GetPartWithChilds(string id, bool isWithoutChilds);

        /// <summary>
        /// Sauvegarde des pièces en base de données.
        /// </summary>
        /// <param name="parts">La liste des pièces à sauvegarder.</param>
        /// <returns>Représente une opération asynchrone.</returns>
        Task SavePartsAsync(IList<BackOfficePart> parts);
        #endregion

        #region Technicians

        /// <summary>
        /// Suppression de toutes les techniciens en base de données.
        /// </summary>
        /// <returns>Représente une opération asynchrone.</returns>
        Task DeleteAllTechniciansAsync();

        /// <summary>
        /// Suppression des techniciens en base de données.
        /// </summary>
        /// <param name="techniciansIds">Les ID des techniciens.</param>
        /// <returns>Représente une opération asynchrone.</returns>
        Task DeleteTechniciansAsync(IList<string> techniciansIds);

        /// <summary>
        /// Obtient le technicien light ayant le code spécifié.
        /// </summary>
        /// <param name="code">Code du technicien à récupérer.</param>
        /// <param name="refBody">Le BusinessIdentifier du body.</param>
        /// <returns>Le technicien demandé.</returns>
        Task<BackOfficeTechnician> GetTechnicianLightByCode(string code, string refBody);

        /// <summary>
        /// Obtient la liste des techniciens light disponibles.
        /// </summary>
        /// <param name="search">Texte de la recherche à faire. (Optionnel)</param>
        /// <param name="refBody">Le BusinessIdentifier du body.</param>
        /// <param name="notIn">Les identifiants des demandeurs à ne pas afficher.</param>
        /// <returns> Une liste de techniciens.</returns>
        Task<IList<ObjectId>> GetTechniciansLightWhere(string search, string refBody, List<string> notIn);

        /// <summary>
        /// Obtient la liste des techniciens avec les enfants remplis.
        /// </summary>
        /// <returns> Une liste de techniciens.</returns>
        Task<IList<BackOfficeTechnician>> GetTechniciansWithChilds();

        /// <summary>
        /// Obtient le technicien avec les enfants renseignés du BusinessIdentifier passé en paramètre.
        /// </summary>
        /// <param name="id">Le BusinessIdentifier du technicien à récupérer.</param>
        /// <returns> Le technicien avec les enfants renseignés.</returns>
        Task<BackOfficeTechnician> GetTechnicianWithChilds(string id);

        /// <summary>
        /// Sauvegarde des techniciens en base de données.
        /// </summary>
        /// <param name="technicians">La liste des techniciens à sauvegarder.</param>
        /// <returns>Représente une opération asynchrone.</returns>
        Task SaveTechniciansAsync(IList<BackOfficeTechnician> technicians);

        #endregion

        #region Issuers

        /// <summary>
        /// Suppression des émetteurs en base de données.
        /// </summary>
        /// <param name="issuersIds">Les ID des émetteurs.</param>
        /// <returns>Représente une opération asynchrone.</returns>
        Task DeleteIssuersAsync(IList<string> issuersIds);

        /// <summary>
        /// Permet de récupérer les émetteurs pour le rechercher par filtre isWithOutOrWithBody
        /// </summary>
        /// <param name="refBody"></param>
        /// <returns></returns>
        Task<List<BackOfficeIssuer>> GetIssuersLightForBody(string refBody);

        /// <summary>
        /// Obtient la liste des émetteurs avec les enfants remplis.
        /// </summary>
        /// <returns> Une liste d'émetteurs.</returns>
        Task<IList<BackOfficeIssuer>> GetIssuersWithChilds();

        /// <summary>
        /// Obtient l'émetteur avec les enfants renseignés du BusinessIdentifier passé en paramètre.
        /// </summary>
        /// <param name="id">Le BusinessIdentifier de l'émetteur à récupérer.</param>
        /// <returns> L'émetteur avec les enfants renseignés.</returns>
        Task<BackOfficeIssuer> GetIssuerWithChilds(string id);

        /// <summary>
        /// Sauvegarde des émetteurs en base de données.
        /// </summary>
        /// <param name="issuers">La liste des émetteurs à sauvegarder.</param>
        /// <returns>Représente une opération asynchrone.</returns>
        Task SaveIssuersAsync(IList<BackOfficeIssuer> issuers);

        #endregion

        #region Inventory

        /// <summary>
        /// Supprimer la liste des InventoryReport BackOffice.
        /// </summary>
        /// <param name="backOfficeInventoryIds">Les identifiants des InventoryReport BackOffice à supprimer.</param>
        Task DeleteBackOfficeInventories(IList<string> backOfficeInventoryIds);

        /// <summary>
        /// Supprimer l'inventaire BackOffice lié à l'id passé en paramètre.
        /// </summary>
        /// <param name="backOfficeInventoryId">L'identifiant de l'inventaire backoffice à supprimer</param>
        Task DeleteBackOfficeInventory(string backOfficeInventoryId);

        /// <summary>
        /// Supprimer le rapport d'inventaire lié à l'id passé en paramètre.
        /// </summary>
        /// <param name="reportId">L'identifiant du rapport d'inventaire à supprimer</param>
        Task DeleteInventoryReport(string reportId);

        /// <summary>
        /// Supprimer la pièce de l'inventaire lié à l'id passé en paramètre.
        /// </summary>
        /// <param name="inventoryReportPartId">L'identifiant de la pièce de l'inventaire à supprimer</param>
        Task DeleteInventoryReportPart(string inventoryReportPartId);

        /// <summary>
        /// Supprimer la liste des rapports d'inventaire.
        /// </summary>
        /// <param name="reportIds">Les identifiants des rapports d'inventaire à supprimer.</param>
        Task DeleteInventoryReports(IList<string> reportIds);

        /// <summary>
        /// Permet de récupérer la liste des ID des objets InventoryReport filtrés par SearchText ET InError ET Send
        /// </summary>
        /// <returns></returns>
        IList<ObjectId> GetAllBackOfficeInventoriesId(bool inError, bool toSync, string searchText);

        /// <summary>
        /// Retourne la liste des inventaires à syncrhoniser.
        /// </summary>
        /// <returns>La liste des inventaires à syncrhoniser.</returns>
        Task<IList<BackOfficeInventory>> GetBackOfficeInventoriesToSync();

        /// <summary>
        /// Retourner la liste des inventaires à afficher, avec les enfants remplis.
        /// </summary>
        /// <returns> Une liste d'inventaires avec tous les enfants remplis.</returns>
        Task<IList<BackOfficeInventory>> GetBackOfficeInventoriesWithChilds();

        /// <summary>
        /// Retourne la ligne de l'inventaire ayant l'id passé en paramètre.
        /// </summary>
        /// <param name="id">ID du BO inventaire line</param>
        /// <returns>Une ligne d'inventaire</returns>
        InventoryLine GetBackOfficeInventoryLine(string id);

        /// <summary>
        /// Retourner la liste des IDs des pièces d'un inventaire ayant le searchText passé en paramètre, qui n'ont pas été "traités". (Tri ordre alpha.)
        /// </summary>
        /// <param name="inventoryId">ID de l'inventaire.</param>
        /// <param name="searchText">Le contenu à rechercher dans la pièce.</param>
        /// <returns> La liste des IDs recherchés</returns>
        Task<IList<ObjectId>> GetBackOfficeInventoryPartsToReadIds(string inventoryId, string searchText);

        /// <summary>
        /// Retourner la liste des IDs des pièces d'un inventaire ayant le searchText passé en paramètre et qui sont traitées.
        /// </summary>
        /// <param name="inventoryId">ID de l'inventaire.</param>
        /// <param name="searchText">Le contenu à rechercher dans la pièce.</param>
        /// <returns> La liste des IDs recherchés</returns>
        Task<IList<ObjectId>> GetBackOfficeInventoryReadPartsIds(string inventoryId, string searchText);

        /// <summary>
        /// Retourne le nombre d'inventaires à synchroniser.
        /// </summary>
        /// <returns>Le nombre</returns>
        int GetBackOfficeInventoryToSyncCount();

        /// <summary>
        /// Retourner l'inventaire avec les enfants remplis de l'ID passé en paramètre.
        /// </summary>
        /// <param name="id">ID de l'inventaire à récupérer.</param>
        /// <returns> L'inventaire avec les enfants remplis.</returns>
        Task<BackOfficeInventory> GetBackOfficeInventoryWithChilds(string id);

        /// <summary>
        /// Retourner l'inventaire avec les enfants remplis de l'ID passé en paramètre. (On ne remplit pas la collection des pièces contrairement à GetBackOfficeInventoryWithChilds.)
        /// </summary>
        /// <param name="id">ID de l'inventaire à récupérer.</param>
        /// <returns> L'inventaire avec les enfants remplis.</returns>
        Task<BackOfficeInventory> GetBackOfficeInventoryWithReport(string id);

        /// <summary>
        /// Retourne la ligne de l'inventaire ayant l'id passé en paramètre.
        /// </summary>
        /// <param name="inventoryPartId">ID de la pièce de l'inventaire</param>
        /// <returns>La pièce de l'inventaire</returns>
        InventoryPartLine GetInventoryPartLine(string inventoryPartId);

        /// <summary>
        /// Retourne le rapport d'inventaire associé à l'ID passage en paramètre.
        /// </summary>
        /// <param name="id">Le rapport d'inventaire à récupérer.</param>
        /// <returns>Le rapport d'inventaire.</returns>
        Task<InventoryReport> GetInventoryReportWithChilds(string id);

        /// <summary>
        /// Dit si l'inventaire passé en paramètre possède des pièces modifiées
        /// </summary>
        /// <param name="backOfficeInventoryId">L'id de l'inventaire à tester</param>
        /// <returns>True s'il y a des pièces modifiées</returns>
        bool InventoryHasModifiedParts(string backOfficeInventoryId);

        /// <summary>
        /// Sauvegarder l'inventaire passé en paramètre.
        /// </summary>
        /// <param name="backOfficeInventory">L'inventaire à sauvegarder.</param>
        /// <returns>Représente une opération asynchrone.</returns>
        Task SaveBackOfficeInventory(BackOfficeInventory backOfficeInventory);

        /// <summary>
        /// Sauvegarde le rapport d'inventaire.
        /// </summary>
        /// <returns>Représente une opération asynchrone.</returns>
        Task SaveInventoryReport(InventoryReport report);


        #endregion

        /// <summary>       
        /// Suppression de la fédération
        /// </summary>
        /// <returns></returns>
        Task DeleteFederationConfiguration();

        /// <summary>
        /// Récupérer une fédération associée au type passé en param
        /// </summary>
        /// <param name="federationType"> Type de la fédération à récupérer</param>
        /// <returns></returns>
        Task<FederationConfiguration> GetFederationConfiguration(string federationType);

        /// <summary>
        /// Sauvegarde une fédération
        /// </summary>
        /// <param name="federationConfiguration"></param>
        /// <returns></returns>
        Task SaveFederationConfiguration(FederationConfiguration federationConfiguration);

        #region Gestion des transactions
        /// <summary>
        /// Commits the changes made since StartTransaction.
        /// </summary>
        void Commit();
        /// <summary>
        /// Discards the changes made since StartTransaction.
        /// </summary>
        void RollBack();
        /// <summary>
        /// Opens a transaction; each call must be closed by Commit or RollBack.
        /// </summary>
        void StartTransaction();
        #endregion

        #region Stores

        /// <summary>
        /// Suppression de tous les magasins en base de données.
        /// </summary>
        /// <returns>Représente une opération asynchrone.</returns>
        Task DeleteAllStoresAsync();

        /// <summary>
        /// Suppression des magasins en base de données.
        /// </summary>
        /// <param name="storesIds">Les ID des magasins.</param>
        /// <returns>Représente une opération asynchrone.</returns>
        Task DeleteStoresAsync(IList<string> storesIds);

        /// <summary>
        /// Obtient le magasin light ayant le code spécifié.
        /// </summary>
        /// <param name="code">Code du magasin à récupérer.</param>
        /// <param name="refBody"></param>
        /// <returns>Le magasin demandé.</returns>
        Task<BackOfficeStore> GetStoreLightByCode(string code, string refBody);

        /// <summary>
        /// Obtient la liste des magasins light disponibles.
        /// </summary>
        /// <param name="search">Texte de la recherche à faire. (Optionnel)</param>
        /// <param name="bodyIds">Les business des body</param>
        /// <param name="stockManagement">Si true : filtrer les magasins qui gèrent un stock</param>
        /// <param name="partId"></param>
        /// <returns> Une liste de magasins.</returns>
        Task<IList<ObjectId>> GetStoreLightWhere(string search, IList<string> bodyIds, bool? stockManagement, string partId);

        /// <summary>
        /// Obtient la liste des magasins avec les enfants remplis.
        /// </summary>
        /// <returns> Une liste de magasins.</returns>
        Task<IList<BackOfficeStore>> GetStoresWithChilds();

        /// <summary>
        /// Obtient le magasin avec les enfants renseignés du BusinessIdentifier passé en paramètre.
        /// </summary>
        /// <param name="id">Le BusinessIdentifier du magasin à récupérer.</param>
        /// <returns> Le magasin avec les enfants renseignés.</returns>
        Task<BackOfficeStore> GetStoreWithChilds(string id);

        /// <summary>
        /// Sauvegarde des magasins en base de données.
        /// </summary>
        /// <param name="stores">La liste des magasins à sauvegarder.</param>
        /// <returns>Représente une opération asynchrone.</returns>
        Task SaveStoresAsync(IList<BackOfficeStore> stores);

        #endregion

        #region StorageLocations

        /// <summary>
        /// Suppression de tous les emplacements en base de données.
        /// </summary>
        /// <returns>Représente une opération asynchrone.</returns>
        Task DeleteAllStorageLocationsAsync();

        /// <summary>
        /// Suppression des emplacements en base de données.
        /// </summary>
        /// <param name="storageLocationsIds">Les ID des emplacements.</param>
        /// <returns>Représente une opération asynchrone.</returns>
        Task DeleteStorageLocationsAsync(IList<string> storageLocationsIds);

        /// <summary>
        /// Obtient l'emplacement light ayant le code spécifié.
        /// </summary>
        /// <param name="code">Code de l'emplacement à récupérer.</param>
        /// <returns>L'emplacement demandé.</returns>
        Task<BackOfficeStorageLocation> GetStorageLocationLightByCode(string code);

        /// <summary>
        /// Obtient la liste des emplacements light disponibles.
        /// </summary>
        /// <param name="search">Texte de la recherche à faire. (Optionnel)</param>
        /// <returns> Une liste de emplacements.</returns>
        Task<IList<ObjectId>> GetStorageLocationsLightWhere(string search);

        /// <summary>
        /// Obtient la liste des emplacements avec les enfants remplis.
        /// </summary>
        /// <returns> Une liste de emplacements.</returns>
        Task<IList<BackOfficeStorageLocation>> GetStorageLocationsWithChilds();

        /// <summary>
        /// Obtient le emplacement avec les enfants renseignés du BusinessIdentifier passé en paramètre.
        /// </summary>
        /// <param name="id">Le BusinessIdentifier du emplacement à récupérer.</param>
        /// <returns> Le emplacement avec les enfants renseignés.</returns>
        Task<BackOfficeStorageLocation> GetStorageLocationWithChilds(string id);

        /// <summary>
        /// Sauvegarde des emplacements en base de données.
        /// </summary>
        /// <param name="storageLocations">La liste des emplacements à sauvegarder.</param>
        /// <returns>Représente une opération asynchrone.</returns>
        Task SaveStorageLocationsAsync(IList<BackOfficeStorageLocation> storageLocations);

        #endregion

        #region Recipients

        /// <summary>
        /// Suppression des destinataires en base de données.
        /// </summary>
        /// <param name="recipientsIds">Les ID des destinataires.</param>
        /// <returns>Représente une opération asynchrone.</returns>
        Task DeleteRecipientsAsync(IList<string> recipientsIds);

        /// <summary>
        /// Obtient le destinataire light ayant le code spécifié.
        /// </summary>
        /// <param name="code">Code du destinataire à récupérer.</param>
        /// <param name="refBody">Le BusinessIdentifier du body.</param>
        /// <returns>Le destinataire demandé.</returns>
        Task<BackOfficeRecipient> GetRecipientLightByCode(string code, string refBody);

        /// <summary>
        /// Obtient la liste des destinataires light disponibles.
        /// </summary>
        /// <param name="search">Texte de la recherche à faire. (Optionnel)</param>
        /// <param name="refBody">Le BusinessIdentifier du body.</param>
        /// <param name="notIn">Les identifiants des demandeurs à ne pas afficher.</param>
        /// <returns> Une liste de destinaires.</returns>
        Task<IList<ObjectId>> GetRecipientsLightWhere(string search, string refBody, List<string> notIn);

        /// <summary>
        /// Obtient la liste des destinataires avec les enfants remplis.
        /// </summary>
        /// <returns> Une liste de destinaires.</returns>
        Task<IList<BackOfficeRecipient>> GetRecipientsWithChilds();

        /// <summary>
        /// Obtient le destinataire avec les enfants renseignés du BusinessIdentifier passé en paramètre.
        /// </summary>
        /// <param name="id">Le BusinessIdentifier du destinataire à récupérer.</param>
        /// <returns> Le destinataire avec les enfants renseignés.</returns>
        Task<BackOfficeRecipient> GetRecipientWithChilds(string id);

        /// <summary>
        /// Sauvegarde des destinataires en base de données.
        /// </summary>
        /// <param name="recipients">La liste des destinataires à sauvegarder.</param>
        /// <returns>Représente une opération asynchrone.</returns>
        Task SaveRecipientsAsync(IList<BackOfficeRecipient> recipients);

        #endregion

        #region BackOfficeWorkingRequestType

        /// <summary>
        /// Suppression de tous les types de demandes en base de données.
        /// </summary>
        /// <returns>Représente une opération asynchrone.</returns>
        Task DeleteAllWorkingRequestTypesAsync();

        /// <summary>
        /// Suppression des types de demandes en base de données.
        /// </summary>
        /// <param name="workingRequestTypesIds">Les ID des types de demandes.</param>
        /// <returns>Représente une opération asynchrone.</returns>
        Task DeleteWorkingRequestTypesAsync(IList<string> workingRequestTypesIds);

        /// <summary>
        /// Obtient le type de demande light ayant le code spécifié.
        /// </summary>
        /// <param name="code">Code du type de demande à récupérer.</param>
        /// <param name="refBody">Le BusinessIdentifier du body</param>
        /// <returns>Le type de demande demandé.</returns>
        Task<BackOfficeWorkingRequestType> GetWorkingRequestTypeLightByCode(string code, string refBody);

        /// <summary>
        /// Obtient la liste des types de demandes light disponibles.
        /// </summary>
        /// <param name="search">Texte de la recherche à faire. (Optionnel)</param>
        /// <param name="bodyIds">Les BusinessIdentifier des body.</param>
        /// <returns> Une liste de types de demande.</returns>
        Task<IList<ObjectId>> GetWorkingRequestTypesLightWhere(string search, IList<string> bodyIds);

        /// <summary>
        /// Obtient la liste des types de demandes avec les enfants remplis.
        /// </summary>
        /// <returns> Une liste de types de demande.</returns>
        Task<IList<BackOfficeWorkingRequestType>> GetWorkingRequestTypesWithChilds();

        /// <summary>
        /// Obtient le type de demande avec les enfants renseignés du BusinessIdentifier passé en paramètre.
        /// </summary>
        /// <param name="id">Le BusinessIdentifier du type de demande à récupérer.</param>
        /// <returns> Le type de demande avec les enfants renseignés.</returns>
        Task<BackOfficeWorkingRequestType> GetWorkingRequestTypeWithChilds(string id);

        /// <summary>
        /// Sauvegarde des types de demande en base de données.
        /// </summary>
        /// <param name="workingRequestTypes">La liste des types de demande à sauvegarder.</param>
        /// <returns>Représente une opération asynchrone.</returns>
        Task SaveWorkingRequestTypesAsync(IList<BackOfficeWorkingRequestType> workingRequestTypes);

        #endregion

        #region RIGHT DOCUMENT

        /// <summary>
        /// Retourner le document de droit d'échange avec body rempli
        /// </summary>
        /// <param name="refBody">le body associé à l'utilisateur connecté</param>
        /// <param name="rightDocumentCode">Le code du document</param>
        /// <returns>Le document</returns>
        Task<BodyRightDocument> GetBodyRightDocumentByCodeAndRefBody(string refBody, RightDocumentCode rightDocumentCode);

        /// <summary>
        /// Permet de récupérer un document de droit partageable associé au code passé en param
        /// </summary>
        /// <param name="rightDocumentCode">le code du document à récupérer</param>
        /// <returns></returns>
        Task<SharedRightDocument> GetSharedRightDocumentByCode(RightDocumentCode rightDocumentCode);

        /// <summary>
        /// Indique si l'utilisateur a le document de droit partageable de l'asset en lecture
        /// </summary>
        /// <param name="rightDocumentCode"></param>
        /// <param name="rightDocumentTypeSupEqual"></param>
        /// <returns></returns>
        Task<bool> IsAssetSharedRightEnabledForConnectedUser(RightDocumentCode rightDocumentCode, RightDocumentType rightDocumentTypeSupEqual);

        #endregion

        #region AssetMarque

        /// <summary>
        /// Suppression des marques d'équipement en base de données.
        /// </summary>
        /// <param name="assetBrandsIds">Les ID des marques d'équipement.</param>
        /// <returns>Représente une opération asynchrone.</returns>
        Task DeleteAssetBrandsAsync(IList<string> assetBrandsIds);

        /// <summary>
        /// Obtient la liste des marques d'équipement avec les enfants remplis.
        /// </summary>
        /// <returns> Une liste de marques d'équipements.</returns>
        Task<IList<BackOfficeAssetBrand>> GetAssetBrandsWithChilds();

        /// <summary>
        /// Obtient la marque d'équipements avec les enfants remplis du Guid passé en paramètre 
        /// </summary>
        /// <param name="id">L'ID de la marque d'équipements à récupérer.</param>
        /// <returns> La marque d'équipements avec les enfants renseignés.</returns>
        Task<BackOfficeAssetBrand> GetAssetBrandWithChilds(string id);

        /// <summary>
        /// Sauvegarde des marques d'équipements en base de données.
        /// </summary>
        /// <param name="assetBrands">La liste des marques d'équipements à sauvegarder.</param>
        /// <returns>Représente une opération asynchrone.</returns>
        Task SaveAssetBrandsAsync(IList<BackOfficeAssetBrand> assetBrands);

        #endregion

        #region AssetFamily

        /// <summary>
        /// Suppression des familles d'équipements en base de données.
        /// </summary>
        /// <param name="assetFamilyIds">Les ID des familles d'équipements.</param>
        /// <returns>Représente une opération asynchrone.</returns>
        Task DeleteAssetFamiliesAsync(IList<string> assetFamilyIds);

        /// <summary>
        /// Obtient la liste des familles d'équipements avec les enfants remplis.
        /// </summary>
        /// <returns> Une liste de familles d'équipements.</returns>
        Task<IList<BackOfficeAssetFamily>> GetAssetFamiliesWithChilds();

        /// <summary>
        /// Obtient la famille d'équipements avec les enfants remplis du Guid passé en paramètre 
        /// </summary>
        /// <param name="id">L'ID de la famille d'équipements.</param>
        /// <returns> La famille d'équipements avec les enfants renseignés.</returns>
        Task<BackOfficeAssetFamily> GetAssetFamilyWithChilds(string id);

        /// <summary>
        /// Sauvegarde des familles d'équipements en base de données.
        /// </summary>
        /// <param name="assetFamilies">La liste des familles d'équipements à sauvegarder.</param>
        /// <returns>Représente une opération asynchrone.</returns>
        Task SaveAssetFamiliesAsync(IList<BackOfficeAssetFamily> assetFamilies);

        #endregion

        #region AssetModel

        /// <summary>
        /// Suppression des modèles d'équipement en base de données.
        /// </summary>
        /// <param name="assetModelIds">Les ID des modèles d'équipement.</param>
        /// <returns>Représente une opération asynchrone.</returns>
        Task DeleteAssetModelsAsync(IList<string> assetModelIds);

        /// <summary>
        /// Obtient la liste des modèles d'équipement avec les enfants remplis.
        /// </summary>
        /// <returns> Une liste de modèles d'équipements.</returns>
        Task<IList<BackOfficeAssetModel>> GetAssetModelsWithChilds();

        /// <summary>
        /// Obtient le modèle d'équipements avec les enfants remplis du Guid passé en paramètre 
        /// </summary>
        /// <param name="id">L'ID du modèle d'équipements.</param>
        /// <returns> Le modèle d'équipements avec les enfants renseignés.</returns>
        Task<BackOfficeAssetModel> GetAssetModelWithChilds(string id);

        /// <summary>
        /// Sauvegarde des modèles d'équipements en base de données.
        /// </summary>
        /// <param name="assetModels">La liste des modèles d'équipements à sauvegarder.</param>
        /// <returns>Représente une opération asynchrone.</returns>
        Task SaveAssetModelsAsync(IList<BackOfficeAssetModel> assetModels);

        #endregion

        #region AssetCriticality

        /// <summary>
        /// Suppression des criticités d'équipement en base de données.
        /// </summary>
        /// <param name="assetCriticalityIds">Les ID des criticités d'équipement.</param>
        /// <returns>Représente une opération asynchrone.</returns>
        Task DeleteAssetCriticalitiesAsync(IList<string> assetCriticalityIds);

        /// <summary>
        /// Obtient la liste des criticités d'équipement avec les enfants remplis.
        /// </summary>
        /// <returns> Une liste de criticités d'équipements.</returns>
        Task<IList<BackOfficeAssetCriticality>> GetAssetCriticalitiesWithChilds();

        /// <summary>
        /// Obtient la criticité d'équipements avec les enfants remplis du Guid passé en paramètre 
        /// </summary>
        /// <param name="id">L'ID de la criticité d'équipements à récupérer.</param>
        /// <returns> La criticité d'équipements avec les enfants renseignés.</returns>
        Task<BackOfficeAssetCriticality> GetAssetCriticalityWithChilds(string id);

        /// <summary>
        /// Sauvegarde des criticités d'équipements en base de données.
        /// </summary>
        /// <param name="assetCriticalities">La liste des criticités d'équipements à sauvegarder.</param>
        /// <returns>Représente une opération asynchrone.</returns>
        Task SaveAssetCriticalitiesAsync(IList<BackOfficeAssetCriticality> assetCriticalities);

        #endregion

        #region AssetState

        /// <summary>
        /// Suppression des états d'équipement en base de données.
        /// </summary>
        /// <param name="assetStateIds">Les ID des états d'équipement.</param>
        /// <returns>Représente une opération asynchrone.</returns>
        Task DeleteAssetStatesAsync(IList<string> assetStateIds);

        /// <summary>
        /// Obtient la liste des états d'équipement avec les enfants remplis.
        /// </summary>
        /// <returns> Une liste de états d'équipements.</returns>
        Task<IList<BackOfficeAssetState>> GetAssetStatesWithChilds();

        /// <summary>
        /// Obtient l'état d'équipements avec les enfants remplis du Guid passé en paramètre 
        /// </summary>
        /// <param name="id">L'ID de l'état d'équipements.</param>
        /// <returns> L'état d'équipements avec les enfants renseignés.</returns>
        Task<BackOfficeAssetState> GetAssetStateWithChilds(string id);

        /// <summary>
        /// Sauvegarde des états d'équipements en base de données.
        /// </summary>
        /// <param name="assetStates">La liste des états d'équipements à sauvegarder.</param>
        /// <returns>Représente une opération asynchrone.</returns>
        Task SaveAssetStatesAsync(IList<BackOfficeAssetState> assetStates);

        #endregion
    }
}
