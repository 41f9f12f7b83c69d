/*
 * Read-only parameter access made of exactly 28 synchronous, argument-free getters, each returning
 * its own parameters type: assets and their history, meters and safety notes, authentication,
 * custom fields, date and time, deep linking, default values, global sync, HTTP client,
 * inventories, movements, parts, scheduler, stores, web services, work orders, work requests and
 * works. Since every getter lacks arguments, any scoping by user or body has to come from the
 * implementing object's own state.
 */
namespace CyveRo.Mobile.Core.Interfaces
{
    public interface IBackOfficeParametersService
    {
        AssetHistoryParameters GetAssetHistoryParameters();

        AssetMetersParameters GetAssetMetersParameters();

        AssetParameters GetAssetParameters();

        AssetSafetyNotesParameters GetAssetSafetyNotesParameters();

        AuthenticationParameters GetAuthenticationParameters();

        CustomFieldsParameters GetCustomFieldsParameters();

        DateTimeParameters GetDateTimeParameters();

        DeepLinkingParameters GetDeepLinkingParameters();

        DefaultValuesParameters GetDefaultValuesParameters();

        GlobalSyncParameters GetGlobalSyncParameters();

        HttpClientParameters GetHttpClientParameters();

        InventoriesParameters GetInventoriesParameters();

        MovementsParameters GetMovementsParameters();

        /// <summary>
        /// GetParameters returns BackOfficeParameters and is the one getter whose name names no
        /// single area.
        /// </summary>
        BackOfficeParameters GetParameters();

        PartMovementsParameters GetPartMovementsParameters();

        PartParameters GetPartParameters();

        SchedulerParameters GetSchedulerParameters();

        StoreParameters GetStoreParameters();

        WebServicesParameters GetWebServicesParameters();

        WorkingRequestTypeParameters GetWorkingRequestTypeParameters();

        WorkOrderCreationParameters GetWorkOrderCreationParameters();

        WorkOrderJobTaskParameters GetWorkOrderJobTaskParameters();

        WorkOrderMeterParameters GetWorkOrderMeterParameters();

        WorkOrderPartsParameters GetWorkOrderPartsParameters();

        WorkOrderTechniciansParameters GetWorkOrderTechniciansParameters();

        WorkRequestRecipientsParameters GetWorkRequestRecipientsParameters();

        WorkRequestsParameters GetWorkRequestsParameters();

        WorksParameters GetWorksParameters();
    }
}
