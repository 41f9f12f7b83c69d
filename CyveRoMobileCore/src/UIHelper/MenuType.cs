/*
 * Menu entries of the app. The members have no explicit values, so their numbers follow
 * declaration order and shift if an entry is inserted; None sits in the middle of the list rather
 * than at 0.
 */
namespace CyveRo.Mobile.Core.UIHelper
{
    public enum MenuType
    {
        About,
        AboutNetwork,
        AssetList,
        ChangeNetwork,
        CreateWorkOrder,
        CreateWorkRequest,
        Disconnect,
        Home,
        Log,
        None,
        PartList,
        Profil,
        Settings,
        Sync,
        SyncComplete,
        SyncDiff,
        SyncDetail,
        SyncWorkOrders,
        SyncWorkOrdersDelta,
        SyncWorkRequests,
        SyncWorkRequestsDelta,
        SyncAssets,
        SyncAssetsDelta,
        SyncParts,
        SyncPartsDelta,
        SyncInfo
    }
}
