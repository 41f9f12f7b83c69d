/*
 * Works out whether the report attached to a work order (its WR object) holds changes that the
 * work order itself does not yet reflect. It checks one area at a time: base fields, tasks, job
 * tasks, files, meters, signatures, parts and technicians. Every check reads the shared
 * InstanceToCheck, so that must be set before a parameterless check runs. A check returns false
 * when there is no WR and true as soon as it finds a difference. The constructor registers the
 * eight checks in Checks under their IsDirtyType. Meters and parts are compared through injected
 * services; other fields use StringHelper.StringAreBackOfficeEqual or plain equality.
 */
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Models;
using DMA.Common.Models;
using DMA.Common.ModelsAbstractClass;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyveRo.Mobile.Core.Sal
{
    public class BackOfficeWorkOrderIsDirtyService : IsDirtyService<WorkOrder>, IBackOfficeWorkOrderIsDirtyService
    {
        /// <summary>
        /// Decides whether a work order meter matches its report counterpart inside MetersAreDirty.
        /// </summary>
        private readonly IBackOfficeComparisonService<MeterMobileAbstract> meterComparisonService;

        /// <summary>
        /// Decides whether a work order part matches the report part with the same Id inside
        /// PartsAreDirty.
        /// </summary>
        private readonly IBackOfficeComparisonService<ResourcePart> partComparisonService;

        public BackOfficeWorkOrderIsDirtyService(IBackOfficeComparisonService<MeterMobileAbstract> meterComparisonService,
                                                  IBackOfficeComparisonService<ResourcePart> partComparisonService)
        {
            // Each entry is a method group bound to this instance, so it reads whatever
            // InstanceToCheck holds when it is invoked, not when it was registered.
            Checks = new Dictionary<IsDirtyType, Func<bool>>
            {
                { IsDirtyType.BackOfficeWorkOrderBase, BaseIsDirty },
                { IsDirtyType.BackOfficeWorkOrderTasks, TasksAreDirty },
                { IsDirtyType.BackOfficeWorkOrderJobTasks, JobTasksAreDirty },
                { IsDirtyType.BackOfficeWorkOrderFiles, FilesAreDirty },
                { IsDirtyType.BackOfficeWorkOrderMeters, MetersAreDirty },
                { IsDirtyType.BackOfficeWorkOrderSignatures, SignaturesAreDirty },
                { IsDirtyType.BackOfficeWorkOrderParts, PartsAreDirty },
                { IsDirtyType.BackOfficeWorkOrderTechnician, TechniciansAreDirty }
            };

            this.meterComparisonService = meterComparisonService;
            this.partComparisonService = partComparisonService;
        }

        /// <summary>
        /// Any file on the report counts as a change, whatever files the work order already has.
        /// </summary>
        public bool FilesAreDirty()
        {
            return InstanceToCheck.WR != null
                   && InstanceToCheck.WR.Files != null
                   && InstanceToCheck.WR.Files.Count > 0;
        }

        /// <summary>
        /// Sets the shared InstanceToCheck before checking, and that value stays set after the
        /// call, so later parameterless checks also see this work order.
        /// </summary>
        public bool JobTasksAreDirty(WorkOrder instanceToCheck)
        {
            InstanceToCheck = instanceToCheck;

            return JobTasksAreDirty();
        }

        public bool JobTasksAreDirty()
        {
            // Because && binds tighter than ||, each condition line is one case. Examples: 2 work
            // order job tasks and a null report list give true; 2 against 3 give true; an empty
            // work order list against a null report list gives false.
            if (InstanceToCheck.WR != null)
            {
                // chantiers vides et pas vide de chantiers
                if (InstanceToCheck.JobTasks != null && InstanceToCheck.JobTasks.Count > 0 && InstanceToCheck.WR.JobTasks == null
                     || InstanceToCheck.JobTasks == null && InstanceToCheck.WR.JobTasks != null && InstanceToCheck.WR.JobTasks.Count > 0
                     || InstanceToCheck.JobTasks != null && InstanceToCheck.WR.JobTasks != null && InstanceToCheck.JobTasks.Count != InstanceToCheck.WR.JobTasks.Count)
                {
                    return true;
                }
                else if (InstanceToCheck.JobTasks != null && InstanceToCheck.WR.JobTasks != null)
                {
                    // Verifie  que les taskjob du BDD sont les memes que celles créer dans le WR
                    foreach (var woJt in InstanceToCheck.JobTasks)
                    {
                        // Report job tasks are matched by Id, and the first match wins; a work
                        // order job task with no match is a change.
                        var wrJt = InstanceToCheck.WR.JobTasks.FirstOrDefault(x => x.Id == woJt.Id);
                        if (wrJt == null)
                        {
                            return true;
                        }

                        // Besides code and description, the job task's nested task lists must
                        // match item by item through CompareJobTasks.
                        if (!StringHelper.StringAreBackOfficeEqual(woJt.Code, wrJt.Code) ||
                            !StringHelper.StringAreBackOfficeEqual(woJt.Description, wrJt.Description) ||
                            woJt.Id != wrJt.Id ||
                            !CompareJobTasks(woJt, wrJt))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        public bool MetersAreDirty()
        {
            // Null and empty meter lists count as the same, so both sides having no meters is not
            // a change.
            if (InstanceToCheck.WR != null)
            {
                var areEqual = true;

                // compteurs vides et pas vide de compteurs
                if ((InstanceToCheck.Meters == null || InstanceToCheck.Meters.Count == 0)
                    && (InstanceToCheck.WR.Meters == null || InstanceToCheck.WR.Meters.Count == 0))
                {
                    areEqual = true;
                }
                else if (InstanceToCheck.Meters == null || InstanceToCheck.WR.Meters == null
                         || InstanceToCheck.Meters.Count != InstanceToCheck.WR.Meters.Count)
                {
                    areEqual = false;
                }
                else
                {
                    // Verifie  que les compteurs du BDD sont les memes que ceux créés dans le WR
                    foreach (var tempWo in InstanceToCheck.Meters)
                    {
                        // Meters are paired on both the asset reference and the meter reference,
                        // not on a single Id.
                        var tempWr = InstanceToCheck.WR.Meters.FirstOrDefault(x => x.RefAsset == tempWo.RefAsset
                                                                                   && x.RefMeter == tempWo.RefMeter);
                        if (tempWr == null)
                        {
                            areEqual = false;
                            break;
                        }

                        if (!meterComparisonService.IsEqual(tempWo, tempWr))
                        {
                            areEqual = false;
                            break;
                        }
                    }
                }

                // areEqual starts true and is cleared on the first mismatch, so the negation
                // reports dirty.
                return !areEqual;
            }

            return false;
        }

        /// <summary>
        /// New parts on the report make it dirty before existing parts are compared, e.g. 0 parts
        /// and 1 new part gives true.
        /// </summary>
        public bool PartsAreDirty()
        {
            if (InstanceToCheck.WR != null)
            {
                // When the report has neither parts nor new parts, the result is false even if the
                // work order lists parts.
                if ((InstanceToCheck.WR.Parts == null || InstanceToCheck.WR.Parts.Count == 0)
                    && (InstanceToCheck.WR.NewParts == null || InstanceToCheck.WR.NewParts.Count == 0))
                {
                    return false;
                }

                if (InstanceToCheck.WR.NewParts != null && InstanceToCheck.WR.NewParts.Count > 0)
                {
                    return true;
                }

                // Reaching here means the report has existing parts but no new ones; then a null
                // list on either side, or a count difference, is a change.
                if (InstanceToCheck.Parts == null || InstanceToCheck.WR.Parts == null || InstanceToCheck.Parts.Count != InstanceToCheck.WR.Parts.Count)
                {
                    return true;
                }

                bool result = false;

                // Each work order part must find a report part with the same Id that the
                // comparison service accepts; the first failure stops the loop.
                foreach (var woPart in InstanceToCheck.Parts)
                {
                    var wrPart = InstanceToCheck.WR.Parts.FirstOrDefault(x => x.Id == woPart.Id);
                    if (wrPart == null)
                    {
                        result = true;
                        break;
                    }

                    if (!partComparisonService.IsEqual(woPart, wrPart))
                    {
                        result = true;
                        break;
                    }
                }

                return result;
            }

            return false;
        }

        /// <summary>
        /// Dirty when at least one taken signature has not been sent yet.
        /// </summary>
        public bool SignaturesAreDirty()
        {
            return InstanceToCheck.WR != null
                   && InstanceToCheck.TakenSignatures != null
                   && InstanceToCheck.TakenSignatures.Any(x => x.IsSended == false);
        }

        public bool TasksAreDirty()
        {
            // Uses the same null, empty and count cases as JobTasksAreDirty, then pairs tasks by
            // Id and compares Code, Value and State.
            if (InstanceToCheck.WR != null)
            {
                // Taches vides et pas vide de taches
                if (InstanceToCheck.Tasks != null && InstanceToCheck.Tasks.Count > 0 && InstanceToCheck.WR.Tasks == null
                     || InstanceToCheck.Tasks == null && InstanceToCheck.WR.Tasks != null && InstanceToCheck.WR.Tasks.Count > 0
                     || InstanceToCheck.Tasks != null && InstanceToCheck.WR.Tasks != null && InstanceToCheck.Tasks.Count != InstanceToCheck.WR.Tasks.Count)
                {
                    return true;
                }
                else if (InstanceToCheck.Tasks != null && InstanceToCheck.WR.Tasks != null)
                {
                    foreach (var tempWo in InstanceToCheck.Tasks)
                    {
                        var tempWr = InstanceToCheck.WR.Tasks.FirstOrDefault(x => x.Id == tempWo.Id);
                        if (tempWr == null)
                        {
                            return true;
                        }

                        if (!StringHelper.StringAreBackOfficeEqual(tempWo.Code, tempWr.Code)
                            || !StringHelper.StringAreBackOfficeEqual(tempWo.Value, tempWr.Value)
                            || tempWo.State != tempWr.State)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Follows the same order as PartsAreDirty: new technicians first, then list presence and
        /// counts, then a per-Id comparison.
        /// </summary>
        public bool TechniciansAreDirty()
        {
            if (InstanceToCheck.WR != null)
            {
                if ((InstanceToCheck.WR.Technicians == null || InstanceToCheck.WR.Technicians.Count == 0)
                    && (InstanceToCheck.WR.NewTechnicians == null || InstanceToCheck.WR.NewTechnicians.Count == 0))
                {
                    return false;
                }

                if (InstanceToCheck.WR.NewTechnicians != null && InstanceToCheck.WR.NewTechnicians.Count > 0)
                {
                    return true;
                }

                if (InstanceToCheck.Technicians == null || InstanceToCheck.WR.Technicians == null || InstanceToCheck.Technicians.Count != InstanceToCheck.WR.Technicians.Count)
                {
                    return true;
                }

                bool result = false;

                foreach (var woTechnician in InstanceToCheck.Technicians)
                {
                    var wrTechnician = InstanceToCheck.WR.Technicians.FirstOrDefault(x => x.Id == woTechnician.Id);
                    if (wrTechnician == null)
                    {
                        result = true;
                        break;
                    }

                    // Any non-zero time difference on the report marks it dirty, e.g. 0.5 gives
                    // true even when Achieved matches.
                    if (wrTechnician.Achieved != woTechnician.Achieved || wrTechnician.InterventionTimeDifferenceQuantity != decimal.Zero)
                    {
                        result = true;
                        break;
                    }
                }

                return result;
            }

            return false;
        }

        /// <summary>
        /// Clean only when state, type and technology match the work order and nothing has been
        /// entered on the report. Nothing entered means no component, no report text, a begin date
        /// of MinValue, and neither spent time nor downtime above zero. Example: 30 seconds of
        /// spent time with everything else unchanged gives true.
        /// </summary>
        private bool BaseIsDirty()
        {
            if (InstanceToCheck.WR == null)
            {
                return false;
            }

            if (StringHelper.StringAreBackOfficeEqual(InstanceToCheck.RefState, InstanceToCheck.WR.RefState) &&
                StringHelper.StringAreBackOfficeEqual(InstanceToCheck.RefType, InstanceToCheck.WR.RefType) &&
                StringHelper.StringAreBackOfficeEqual(InstanceToCheck.RefTechnology, InstanceToCheck.WR.RefTechnology) &&
                StringHelper.StringAreBackOfficeEqual(InstanceToCheck.WR.RefComponent, string.Empty) &&
                string.IsNullOrEmpty(InstanceToCheck.WR.Report) &&
                InstanceToCheck.WR.BeginDate.Equals(DateTimeOffset.MinValue) &&
                InstanceToCheck.WR.SpentTimeSpan.TotalSeconds <= 0 &&
                InstanceToCheck.WR.DowntimeTimeSpan.TotalMinutes <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Compares nested tasks by position, so order matters: the same tasks in swapped order are
        /// unequal. Two null lists are equal; one null list, or different counts, are unequal.
        /// </summary>
        private bool CompareJobTasks(WOJobTask job1, WRJobTask job2)
        {
            if (job1.Tasks != null && job2.Tasks != null && job1.Tasks.Count == job2.Tasks.Count)
            {
                for (int i = 0; i < job1.Tasks.Count; i++)
                {
                    if (!IsJobTaskEqual(job1.Tasks[i], job2.Tasks[i]))
                    {
                        return false;
                    }
                }

                return true;
            }
            else if (job1.Tasks == null && job2.Tasks == null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Either task being null makes the pair unequal, including both being null. TaskType is
        /// compared through its string form, and the numeric, flag, date and choice fields use ==.
        /// </summary>
        private bool IsJobTaskEqual(WorkOrderJobTask wOJob1, WorkOrderJobTask wOJob2)
        {
            if (wOJob1 != null && wOJob2 != null &&
                    StringHelper.StringAreBackOfficeEqual(wOJob1.Title, wOJob2.Title) &&
                    StringHelper.StringAreBackOfficeEqual(wOJob1.Description, wOJob2.Description) &&
                    StringHelper.StringAreBackOfficeEqual(wOJob1.TaskType.ToString(), wOJob2.TaskType.ToString()) &&
                    StringHelper.StringAreBackOfficeEqual(wOJob1.Id, wOJob2.Id) &&
                    StringHelper.StringAreBackOfficeEqual(wOJob1.Comment, wOJob2.Comment) &&
                    StringHelper.StringAreBackOfficeEqual(wOJob1.JobId, wOJob2.JobId) &&
                    StringHelper.StringAreBackOfficeEqual(wOJob1.DisplayablePosition, wOJob2.DisplayablePosition) &&
                    StringHelper.StringAreBackOfficeEqual(wOJob1.MeterId, wOJob2.MeterId) &&
                    StringHelper.StringAreBackOfficeEqual(wOJob1.MeasureId, wOJob2.MeasureId) &&
                    wOJob1.Position == wOJob2.Position &&
                    wOJob1.Duration == wOJob2.Duration &&
                    wOJob1.NotFeasible == wOJob2.NotFeasible &&
                    wOJob1.MeasureValue == wOJob2.MeasureValue &&
                    wOJob1.MeterValue == wOJob2.MeterValue &&
                    wOJob1.ReadingDateTime == wOJob2.ReadingDateTime &&
                    wOJob1.ChoiceValue == wOJob2.ChoiceValue)
            {
                return true;
            }

            return false;
        }
    }
}
