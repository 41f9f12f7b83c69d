/*
 * Stamps a work order's Id onto each of its child records so every child carries a reference back
 * to its parent work order. Any child collection that is null is replaced with an empty list
 * before its items are tagged, so the work order passed in is changed in place. Job tasks get
 * extra handling: their task list can be filled from their nested JobTasks entries, and their
 * files are tagged with both the job task Id and the work order Id.
 */
namespace CyveRo.Mobile.Core.DL
{
    using System.Collections.Generic;
    using CyveRo.Mobile.Core.Interfaces;
    using CyveRo.Mobile.Core.Models;
    using DMA.Common.Models;
    using Newtonsoft.Json;
    using SQLite;

    /// <summary>
    /// Implementation of CyveRo.Mobile.Core.Interfaces.IDBService, used for read and write data from database
    /// </summary>
    public partial class CyveRoMobileDatabase : IDBService
    {

        /// <summary>
        /// Populate all WorkOrder subentities by their keys
        /// BackOfficeWorkOrder need RefWo only to mark the subentities
        /// </summary>
        /// <param name="workOrder"></param>
        private void SetBackOfficeWorkOrderLinks(WorkOrder workOrder)
        {
            // A null work order is ignored and nothing is created for it.
            if (workOrder == null)
                return;

            // WR is a single object rather than a list, so it is tagged only when present and is
            // never created.
            if (workOrder.WR != null)
                workOrder.WR.RefWo = workOrder.Id;

            // Each collection here and below follows the same pattern, so after this method
            // returns none of these collections on the work order is null.
            workOrder.AuthorizedStates = workOrder.AuthorizedStates ?? new List<WOAuthorizedState>();
            foreach (var item in workOrder.AuthorizedStates)
                item.RefWO = workOrder.Id;

            workOrder.Meters = workOrder.Meters ?? new List<WOMeter>();
            foreach (var item in workOrder.Meters)
                item.RefWO = workOrder.Id;

            workOrder.UsersInLines = workOrder.UsersInLines ?? new List<UserInWosLine>();
            foreach (var item in workOrder.UsersInLines)
                item.RefWO = workOrder.Id;

            workOrder.Files = workOrder.Files ?? new List<WOFile>();
            foreach (var item in workOrder.Files)
                item.RefWO = workOrder.Id;

            workOrder.RelatedFiles = workOrder.RelatedFiles ?? new List<WORelatedFile>();
            foreach (var item in workOrder.RelatedFiles)
                item.RefWO = workOrder.Id;

            workOrder.JobTasks = workOrder.JobTasks ?? new List<WOJobTask>();
            foreach (var item in workOrder.JobTasks)
            {
                item.RefWO = workOrder.Id;
                item.Tasks = item.Tasks ?? new List<WOJobTaskTask>();
                // Tasks are copied from JobTasks only when Tasks is empty, so an existing Tasks
                // list is kept and a repeated call does not duplicate entries. Each copy takes
                // JobId from the enclosing job task's Id and RefWO from the work order; for
                // example, a job task with Id 7 and three JobTasks entries yields three tasks with
                // JobId 7.
                if (item.Tasks.Count == 0 && item.JobTasks != null)
                    foreach (var t in item.JobTasks)
                        item.Tasks.Add(new WOJobTaskTask()
                        {
                            ChoiceValue = t.ChoiceValue,
                            Title = t.Title,
                            Description = t.Description,
                            Comment = t.Comment,
                            Duration = t.Duration,
                            Id = t.Id,
                            JobId = item.Id,
                            Position = t.Position,
                            DisplayablePosition = t.DisplayablePosition,
                            RefWO = workOrder.Id,
                            TaskType = t.TaskType,
                            MeasureId = t.MeasureId,
                            MeasureValue = t.MeasureValue,
                            MeterId = t.MeterId,
                            MeterValue = t.MeterValue,
                            ReadingDateTime = t.ReadingDateTime,
                            NotFeasible = t.NotFeasible
                        });
                item.Files = item.Files ?? new List<WOJobTaskFile>();
                foreach (var file in item.Files)
                {
                    // Job task files carry two references, one to the job task they belong to and
                    // one to the work order.
                    file.RefJobTask = item.Id;
                    file.RefWO = workOrder.Id;
                }
            }

            workOrder.Tasks = workOrder.Tasks ?? new List<WOTask>();
            foreach (var item in workOrder.Tasks)
                item.RefWO = workOrder.Id;

            workOrder.Parts = workOrder.Parts ?? new List<WOPart>();
            foreach (var item in workOrder.Parts)
                item.RefWO = workOrder.Id;

            workOrder.Signatures = workOrder.Signatures ?? new List<WOSignature>();
            foreach (var item in workOrder.Signatures)
                item.RefWO = workOrder.Id;

            // TakenSignatures holds WRSignature items, yet they are tagged with the work order Id
            // like the other collections.
            workOrder.TakenSignatures = workOrder.TakenSignatures ?? new List<WRSignature>();
            foreach (var item in workOrder.TakenSignatures)
                item.RefWO = workOrder.Id;

            workOrder.Technicians = workOrder.Technicians ?? new List<WOTechnician>();
            foreach (var item in workOrder.Technicians)
                item.RefWO = workOrder.Id;

        }
    }
}
