/*
 * Decides, at the start of a sync run, whether one data type's last sync date must be reset, using
 * the back office's clock instead of the device's. InitSyncDate gets the current time from the
 * back office, using the URL service and the communication factory. It then reads LastSyncDate and
 * DailyCompleteSyncDone, which each subclass maps to settings or plain properties, and calls the
 * subclass's ResetLastSyncDate when a reset is due. The UTC time it returns is the start time of
 * the process.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using DMA.Common.Interfaces;
using MvvmCross.Logging;
using Newtonsoft.Json;

namespace CyveRo.Mobile.Core.Sal;

public abstract class DeltaSyncService<TItem> : IDeltaSyncService<TItem> where TItem : IDeltaSyncItem
{
    private readonly IBackOfficeComFactory backOfficeComFactory;
    private readonly IMvxLog mvxLog;
    private readonly ITypeToUrlService typeToUrlService;
    public abstract bool DailyCompleteSyncDone { get; set; }
    public abstract DateTime LastSyncDate { get; set; }

    public abstract void ResetLastSyncDate();

    protected IMainSettings Settings { get; private set; }

    protected DeltaSyncService(IBackOfficeComFactory backOfficeComFactory,
        IMainSettings mainSettings,
        IMvxLogProvider mvxLogProvider,
        ITypeToUrlService typeToUrlService)
    {
        this.backOfficeComFactory = backOfficeComFactory;
        Settings = mainSettings;
        // GetType() gives the runtime type, so the log is named after the concrete subclass and
        // not after this base class.
        mvxLog = mvxLogProvider.GetLogFor(GetType().Name);
        this.typeToUrlService = typeToUrlService;
    }

    /// <summary>
    ///     Verifica se deve resettare la data di sync. e lo fa ritornando la data di inizio del processo di sync
    /// </summary>
    public async Task<DateTime> InitSyncDate()
    {
        var t = await GetInfoTime(CancellationToken.None);
        var dateTimeUTCNow = t.UtcDateTime;
        // A last sync date equal to DateTime.MinValue converted to UTC is treated as never synced,
        // so the date is reset at once and no time-of-day check is made.
        if (LastSyncDate == DateTime.MinValue.ToUniversalTime())
        {
            ResetLastSyncDate();
        }
        else
        {
            // Only day and month are compared, not the year. For example, a last sync on 5 March
            // and a server time of 6 March clears the daily flag.
            if (dateTimeUTCNow.Day != LastSyncDate.Day || dateTimeUTCNow.Month != LastSyncDate.Month)
                DailyCompleteSyncDone = false;
            // While the daily complete sync is not done, a reset happens only once the server time
            // has reached the configured reset time.
            if (!DailyCompleteSyncDone)
                if (CompareTodayToLastSettings(dateTimeUTCNow))
                    ResetLastSyncDate();
        }

        return dateTimeUTCNow;
    }

    /// <summary>
    /// Returns true when dtToday, cut to the minute, is at or after Settings.ResetLastSyncTime on
    /// the same day. With a reset time of 02:00 the limit becomes 01:59, so 02:00 gives true and
    /// 01:59 gives false.
    /// </summary>
    private bool CompareTodayToLastSettings(DateTime dtToday)
    {
        try
        {
            // Seconds are set to zero so that the comparison works by whole minutes.
            var dtTodayCompare = new DateTime(dtToday.Year, dtToday.Month, dtToday.Day, dtToday.Hour,
                dtToday.Minute, 00, DateTimeKind.Utc);
            mvxLog.Trace("dtTodayCompare {0}", dtTodayCompare);
            // Only the hour and minute of the setting are used, placed on dtToday's date and
            // marked as UTC.
            var dtResetLastSyncTimeCompare = new DateTime(dtToday.Year, dtToday.Month, dtToday.Day,
                Settings.ResetLastSyncTime.Hour, Settings.ResetLastSyncTime.Minute, 00, DateTimeKind.Utc);
            mvxLog.Trace("dtResetLastSyncTimeCompare {0}", dtResetLastSyncTimeCompare);
            dtResetLastSyncTimeCompare = dtResetLastSyncTimeCompare.AddMinutes(-1);
            return DateTime.Compare(dtTodayCompare, dtResetLastSyncTimeCompare) > 0;
        }
        catch (Exception e)
        {
            mvxLog.TraceException("CompareDate", e);
            // The exception is logged and then thrown again, so InitSyncDate fails with it.
            throw;
        }
    }

    /// <summary>
    /// InitSyncDate passes CancellationToken.None, so this request cannot be cancelled from there.
    /// </summary>
    private async Task<DateTimeOffset> GetInfoTime(CancellationToken cancellationToken)
    {
        var url = typeToUrlService.WSInfoTime();
        var boComService = backOfficeComFactory.GetBOComService();
        var time = await boComService.GetItemAsync<DateTimeOffset>(url, cancellationToken);
        return time;
    }
}
