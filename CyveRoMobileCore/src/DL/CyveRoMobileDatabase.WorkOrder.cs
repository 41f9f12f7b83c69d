/*
 * Loads one work order from the local SQLite store, together with its child rows, the first work
 * report linked to it and that report's own child rows. All of it is read under one lock. Order
 * children are matched on the order's id, and job-level rows also on the job id. Report children
 * are matched on the report's Id. Some of the loaded rows are then passed through FromDB with the
 * culture service, and the load time is written to the trace log.
 */
using DMA.Common.Extensions;
using DMA.Common.Services;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using MvvmCross;
using MvvmCross.Logging;
using SQLite;
using System.Diagnostics;
using System.Linq;

namespace CyveRo.Mobile.Core.DL
{
    public partial class CyveRoMobileDatabase : IDBService
    {
        #region WorkOrder

        #region GetWorkOrder

        /// <summary>
        /// Returns null when no row has this id. Otherwise each child list is filled from its
        /// table, and ToList gives an empty list rather than null when nothing matches.
        /// </summary>
        public WorkOrder GetWorkOrder(string id)
        {
            // Holding locker for the whole method keeps the order row and all its child queries
            // from interleaving with other code that takes the same lock.
            lock (locker)
            {
                // The stopwatch only feeds the trace line at the end and has no effect on the
                // result.
                Stopwatch sw = new Stopwatch();
                sw.Start();
                var woToUpdate = this.Database.Table<WorkOrder>().FirstOrDefault(x => x.Id == id);
                if (woToUpdate == null)
                    return null;

                woToUpdate.AuthorizedStates = this.Database.Table<WOAuthorizedState>().Where(x => x.RefWO == id).ToList();
                woToUpdate.Meters = this.Database.Table<WOMeter>().Where(x => x.RefWO == id).ToList();
                woToUpdate.Files = this.Database.Table<WOFile>().Where(x => x.RefWO == id).ToList();
                woToUpdate.RelatedFiles = this.Database.Table<WORelatedFile>().Where(x => x.RefWO == id).ToList();
                woToUpdate.Signatures = this.Database.Table<WOSignature>().Where(x => x.RefWO == id).ToList();
                woToUpdate.TakenSignatures = this.Database.Table<WRSignature>().Where(x => x.RefWO == id).ToList();
                woToUpdate.Tasks = this.Database.Table<WOTask>().Where(x => x.RefWO == id).ToList();
                woToUpdate.JobTasks = this.Database.Table<WOJobTask>().Where(x => x.RefWO == id).ToList();
                // Each job task gets its own sub-tasks and files. Both queries match the order id
                // as well as the job id, so a job with Id 3 on some other order does not
                // contribute rows here.
                foreach (var job in woToUpdate.JobTasks)
                {
                    job.Tasks = this.Database.Table<WOJobTaskTask>().Where(x => x.RefWO == id && x.JobId == job.Id).ToList();
                    foreach (var task in job.Tasks)
                        task.FromDB(cultureAndGlobalizationService);
                    job.Files = this.Database.Table<WOJobTaskFile>().Where(x => x.RefWO == id && x.RefJobTask == job.Id).ToList();
                }

                woToUpdate.UsersInLines = this.Database.Table<UserInWosLine>().Where(x => x.RefWO == id).ToList();
                woToUpdate.Parts = this.Database.Table<WOPart>().Where(x => x.RefWO == id).ToList();
                woToUpdate.Technicians = this.Database.Table<WOTechnician>().Where(x => x.RefWO == id).ToList();
                // At order level, only meters and taken signatures go through FromDB. The other
                // order-level lists are returned as read.
                if (woToUpdate.Meters?.Count > 0)
                {
                    foreach (var item in woToUpdate.Meters)
                        item.FromDB(cultureAndGlobalizationService);
                }
                if (woToUpdate.TakenSignatures?.Count > 0)
                {
                    foreach (var item in woToUpdate.TakenSignatures)
                        item.FromDB(cultureAndGlobalizationService);
                }

                // FirstOrDefault attaches at most one work report. If several rows reference this
                // order, only the first one returned is used. If none do, WR stays null and the
                // whole report block is skipped.
                woToUpdate.WR = this.Database.Table<WorkReport>().FirstOrDefault(x => x.RefWo == id);
                if (woToUpdate.WR != null)
                {
                    var wrId = woToUpdate.WR.Id;

                    woToUpdate.WR.FromDB(cultureAndGlobalizationService);
                    woToUpdate.WR.NewParts = this.Database.Table<WRNewPart>().Where(x => x.RefWR == wrId).ToList();
                    woToUpdate.WR.Files = this.Database.Table<WRFile>().Where(x => x.RefWR == wrId).ToList();
                    woToUpdate.WR.Meters = this.Database.Table<WRMeter>().Where(x => x.RefWR == wrId).ToList();
                    woToUpdate.WR.JobTasks = this.Database.Table<WRJobTask>().Where(x => x.RefWR == wrId).ToList();
                    foreach (var job in woToUpdate.WR.JobTasks)
                    {
                        // Report job sub-tasks are matched on the job's own RefWR, which equals
                        // wrId because of the filter above, plus the job id.
                        job.Tasks = this.Database.Table<WRJobTaskTask>().Where(x => x.RefWR == job.RefWR && x.JobId == job.Id).ToList();
                        foreach (var task in job.Tasks)
                            task.FromDB(cultureAndGlobalizationService);
                    }
                    woToUpdate.WR.Tasks = this.Database.Table<WRTask>().Where(x => x.RefWR == wrId).ToList();
                    woToUpdate.WR.Parts = this.Database.Table<WRPart>().Where(x => x.RefWR == wrId).ToList();
                    woToUpdate.WR.NewTechnicians = this.Database.Table<WRNewTechnician>().Where(x => x.RefWR == wrId).ToList();
                    woToUpdate.WR.Technicians = this.Database.Table<WRTechnician>().Where(x => x.RefWR == wrId).ToList();

                    // At report level, only meters and files are passed through FromDB after
                    // loading.
                    if (woToUpdate.WR?.Meters?.Count > 0)
                    {
                        foreach (var item in woToUpdate.WR.Meters)
                            item.FromDB(cultureAndGlobalizationService);
                    }

                    if (woToUpdate.WR?.Files?.Count > 0)
                    {
                        foreach (var item in woToUpdate.WR.Files)
                            item.FromDB(cultureAndGlobalizationService);
                    }

                }

                sw.Stop();
                // The elapsed seconds cover the whole load, including every child query.
                mvxLog.Trace("To load one  = {0} sec", sw.Elapsed.TotalSeconds);

                return woToUpdate;
            }
        }

        #endregion GetWorkOrder
        #endregion
    }
}
