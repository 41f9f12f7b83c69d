/*
 * Persists work orders and work reports, with their child collections, to the local SQLite
 * database. Each save first runs a link-setting step on every item, then takes the shared locker
 * and writes the parents and each child collection with "or replace" inserts. Saving back-office
 * work orders ends by passing any attached work reports to SaveWorkReports. SaveWorkReport wraps a
 * single report in a list and uses the same path.
 */
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using DMA.Common.LiveSql;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.DL
{
    public partial class CyveRoMobileDatabase : IDBService
    {
        #region Save methods
        public async Task SaveBackOfficeWorkOrders(IList<WorkOrder> workOrders)
        {
            // A null list throws before any work starts; an empty list runs the inserts with
            // nothing to write and skips the report step.
            if (workOrders == null) throw new ArgumentNullException(nameof(workOrders));
            // Task.Run moves the blocking synchronous SQLite calls off the caller's thread.
            await Task.Run(() =>
            {
                // Links are set on every order before any insert, so whatever they change on the
                // objects is present when rows are written.
                foreach (var bowo in workOrders)
                {
                    SetBackOfficeWorkOrderLinks(bowo);
                }
                // Serializes these writes with any other code that locks the same locker field.
                lock (locker)
                {
                    // "or replace" overwrites an existing row with the same key instead of
                    // failing; true runs each InsertAll in its own transaction, so a failure
                    // midway leaves earlier collections written.
                    Database.InsertAll(workOrders, "or replace", true);
                    Database.InsertAll(workOrders.SelectMany(x => x.AuthorizedStates), "or replace", true);
                    Database.InsertAll(workOrders.SelectMany(x => x.Meters), "or replace", true);
                    Database.InsertAll(workOrders.SelectMany(x => x.UsersInLines), "or replace", true);
                    Database.InsertAll(workOrders.SelectMany(x => x.Files), "or replace", true);
                    Database.InsertAll(workOrders.SelectMany(x => x.RelatedFiles), "or replace", true);
                    Database.InsertAll(workOrders.SelectMany(x => x.JobTasks), "or replace", true);
                    // Flattens two levels: 2 orders with 3 job tasks each holding 4 tasks gives 24
                    // task rows.
                    Database.InsertAll(workOrders.SelectMany(x => x.JobTasks).SelectMany(y => y.Tasks), "or replace", true);
                    Database.InsertAll(workOrders.SelectMany(x => x.JobTasks).SelectMany(y => y.Files), "or replace", true);
                    Database.InsertAll(workOrders.SelectMany(x => x.Tasks), "or replace", true);
                    Database.InsertAll(workOrders.SelectMany(x => x.Parts), "or replace", true);
                    Database.InsertAll(workOrders.SelectMany(x => x.Signatures), "or replace", true);
                    Database.InsertAll(workOrders.SelectMany(x => x.TakenSignatures), "or replace", true);
                    Database.InsertAll(workOrders.SelectMany(x => x.Technicians), "or replace", true);
                }
            });
            // Orders whose WR is null are skipped, and reports are written only after the order
            // batch has finished.
            var workReports = workOrders.Where(x => !(x.WR is null)).Select(x => x.WR).ToList();
            if (workReports.Count > 0)
                await SaveWorkReports(workReports);
        }

        public async Task SaveWorkReport(WorkReport workReport)
        {
            if (workReport == null) throw new ArgumentNullException(nameof(workReport));
            // A single report is saved through the list path.
            await SaveWorkReports(new List<WorkReport> { workReport });
        }

        public async Task SaveWorkReports(IList<WorkReport> workReports)
        {
            if (workReports == null) throw new ArgumentNullException(nameof(workReports));
            await Task.Run(() =>
            {
                // Links are set on all reports before the lock is taken, as for work orders.
                foreach (var wr in workReports)
                {
                    SetWorkReportLinks(wr);
                }
                lock (locker)
                {
                    Database.InsertAll(workReports, "or replace", true);
                    Database.InsertAll(workReports.SelectMany(x => x.Files), "or replace", true);
                    Database.InsertAll(workReports.SelectMany(x => x.Meters), "or replace", true);
                    Database.InsertAll(workReports.SelectMany(x => x.JobTasks), "or replace", true);
                    Database.InsertAll(workReports.SelectMany(x => x.JobTasks).SelectMany(y => y.Tasks), "or replace", true);
                    Database.InsertAll(workReports.SelectMany(x => x.Tasks), "or replace", true);
                    // Both NewParts and Parts are written, and likewise NewTechnicians and
                    // Technicians below.
                    Database.InsertAll(workReports.SelectMany(x => x.NewParts), "or replace", true);
                    Database.InsertAll(workReports.SelectMany(x => x.Parts), "or replace", true);
                    Database.InsertAll(workReports.SelectMany(x => x.NewTechnicians), "or replace", true);
                    Database.InsertAll(workReports.SelectMany(x => x.Technicians), "or replace", true);
                }
            });
        }



        #endregion

    }
}
