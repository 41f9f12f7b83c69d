/*
 * Contract for talking to the back office. It covers user connection, which returns a list of
 * Config, and disconnection, configuration retrieval by QR code URL or federation index, generic
 * get and send of typed items, file download, and batch sending of app work orders, inventory
 * reports, work reports and work requests. The Config property holds the current configuration
 * that calls without an explicit Uri presumably rely on, and it can be tested with
 * TestCurrentConfigAsync; a given URL is tested with TestUrlAsync.
 */
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.Sal;
using DMA.Common;
using DMA.Common.Federation;
using DMA.Common.Format;
using DMA.Common.Models;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.Interfaces
{
    public interface IBackOfficeComService
    {
        Config Config { get; set; }

        Task<List<Config>> ConnectUserAsync(AuthenticationContext authenticationContext);

        Task DisconnectUserAsync();

        Task<byte[]> DownloadFileAsync(DownloadedFileMobileAbstract fToDownload);

        Task<GetConfigResult> GetConfigAsync(QRCodeUrl url, string codeApi);

        Task<GetConfigResult> GetConfigWithFederationAsync(FederationInfo federationInfo, int index);

        /// <summary>
        /// Parameterless GetItemAsync and GetItemsAsync take no Uri or token; the overloads below
        /// supply them.
        /// </summary>
        Task<T> GetItemAsync<T>();

        Task<T> GetItemAsync<T>(Uri url, CancellationToken cancellationToken);

        Task<List<T>> GetItemsAsync<T>();

        Task<List<T>> GetItemsAsync<T>(Uri url);

        Task GetVersionInfo();

        /// <summary>
        /// The Task carries no value, so per-item outcomes appear in the signature only as the
        /// caller's save and delete callbacks and the errorsByWO dictionary keyed by work order.
        /// </summary>
        Task SendAppWorkOrderAsync(List<AppWorkOrder> workOrders, Func<AppWorkOrder, Task> saveWOFunc, Func<AppWorkOrder, Task> deleteWOFunc, Func<IList<AppWOFile>, Task> deleteWOrderFilesFunc, Dictionary<AppWorkOrder, AppWorkOrderResponseResult> errorsByWO);

        /// <summary>
        /// Same pattern as SendAppWorkOrderAsync: save and delete callbacks plus a dictionary of
        /// results keyed by inventory.
        /// </summary>
        Task SendInventoryReportsAsync(IList<BackOfficeInventory> backOfficeInventories, Func<InventoryReport, Task> saveReportFunc, Func<BackOfficeInventory, Task> deleteReportFunc, Dictionary<BackOfficeInventory, InventoryReportResponseResult> errorsByBackOfficeInventory);

        /// <summary>
        /// Both TItem and TResult must be reference types with a public parameterless constructor.
        /// </summary>
        Task<TResult> SendItemAsync<TItem, TResult>(TItem toSend) where TItem : class, new() where TResult : class, new();

        Task<TResult> SendItemAsync<TItem, TResult>(TItem toSend, Uri uri) where TItem : class, new() where TResult : class, new();

        Task<TResult> SendItemsAsync<TItem, TResult>(IList<TItem> toSend) where TItem : class, new() where TResult : class, new();

        Task<TResult> SendItemsAsync<TItem, TResult>(IList<TItem> toSend, Uri uri) where TItem : class, new() where TResult : class, new();

        /// <summary>
        /// Work reports add two more callbacks beyond save and delete: one that removes a WRFile
        /// from a WorkReport and one that saves a WRSignature.
        /// </summary>
        Task SendWorkReportsAsync(IList<WorkOrder> workOrders, Func<WorkReport, Task> saveWRFunc, Func<WorkReport, WRFile, Task> deletePhotoFunc, Func<WRSignature, Task> saveSignFunc, Func<WorkOrder, Task> deleteWRFunc, Dictionary<WorkOrder, AppWorkReportResponseResult> errorsByWO);

        Task SendWorkRequestsAsync(List<AppWorkRequest> workRequests, Func<AppWorkRequest, Task> delWReqFunc, Func<AppWorkRequest, Task> saveWReqFunc, Func<IList<WReqFile>, Task> deleteWReqFilesFunc, Dictionary<AppWorkRequest, AppWorkRequestResponseResult> errorsByWR);

        /// <summary>
        /// Fully qualified return type, DMA.Common.Format.AppContext.
        /// </summary>
        DMA.Common.Format.AppContext SetAppContext();

        Task<bool> TestCurrentConfigAsync();

        Task<bool> TestCurrentConfigAsync(CancellationToken cancellationToken);

        Task<bool> TestUrlAsync(QRCodeUrl qrCodeUrl);

        Task<bool> TestUrlAsync(Uri url);

        /// <summary>
        /// Returns a plain Task here, while IBackOfficeConfigService.UpdatePushToken returns
        /// Task&lt;bool&gt;.
        /// </summary>
        Task UpdatePushToken(string pushToken);
    }
}
