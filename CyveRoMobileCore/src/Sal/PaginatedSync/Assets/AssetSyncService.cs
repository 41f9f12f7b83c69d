/*
 * Brings a locally held asset (the target) in line with a back-office copy (the source) and
 * records what was removed. SyncBaseProperties stores both assets in the inherited SourceInstance
 * and TargetInstance properties, which every private step reads, so it must run first. It then
 * copies the scalar fields and merges bodies, files, meters and measures in turn. Each child merge
 * adds source items missing from the target, updates matched items whose fields differ, and moves
 * target items absent from the source into the matching AssetSyncItemResult list. Removing a meter
 * or measure also removes its inputs from the target.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.Helpers;

namespace CyveRo.Mobile.Core.Sal.PaginatedSync.Assets
{
    public class AssetSyncService : SyncWithChildsService<BackOfficeAsset, AssetSyncItemResult>
    {

        #region SyncProperties

        /// <summary>
        /// Always returns true; the change flags returned by the body, file, meter and measure
        /// steps are discarded here. The syncResult lists are appended to, never cleared, so
        /// removals from several calls that share one result object build up in it.
        /// </summary>
        public override bool SyncBaseProperties(BackOfficeAsset sourceInstance, BackOfficeAsset targetInstance, AssetSyncItemResult syncResult)
        {
            this.SourceInstance = sourceInstance;
            this.TargetInstance = targetInstance;

            SyncAssetBase();
            SyncAssetBodies(syncResult.ToDeleteBodies);
            SyncAssetFiles(syncResult.ToDeleteFiles);
            SyncAssetMeters(syncResult.ToDeleteMeters, syncResult.ToDeleteMeterInputs);
            SyncAssetMeasures(syncResult.ToDeleteMeasures, syncResult.ToDeleteMeasureInputs);

            return true;
        }

        #endregion

        #region ToBackOffice Equals Or Not

        /// <summary>
        /// SyncAssetMeasures uses this to decide whether a matched measure needs updating; all five
        /// string fields must agree through StringAreBackOfficeEqual. A null argument throws
        /// ArgumentNullException rather than returning false.
        /// </summary>
        private bool AssetMeasureBackOfficeEqual(BackOfficeAssetMeasure originalMeasure, BackOfficeAssetMeasure newMeasure)
        {
            if(originalMeasure == null)
                throw new ArgumentNullException(nameof(originalMeasure));
            if(newMeasure == null)
                throw new ArgumentNullException(nameof(newMeasure));

            var b =
                originalMeasure.Id.StringAreBackOfficeEqual(newMeasure.Id) &&
                originalMeasure.MeasureId.StringAreBackOfficeEqual(newMeasure.MeasureId) &&
                originalMeasure.BodyId.StringAreBackOfficeEqual(newMeasure.BodyId) &&
                originalMeasure.Name.StringAreBackOfficeEqual(newMeasure.Name) &&
                originalMeasure.UnitId.StringAreBackOfficeEqual(newMeasure.UnitId);
               
            return b;
        }

        /// <summary>
        /// Meter counterpart of AssetMeasureBackOfficeEqual: three strings go through
        /// StringAreBackOfficeEqual and the two flags are compared directly; a false result makes
        /// SyncAssetMeters call SyncAssetMeter.
        /// </summary>
        private bool AssetMeterBackOfficeEqual(BackOfficeAssetMeter originalMeter, BackOfficeAssetMeter newMeter)
        {
            if(originalMeter == null)
                throw new ArgumentNullException(nameof(originalMeter));
            if(newMeter == null)
                throw new ArgumentNullException(nameof(newMeter));

            return (originalMeter.Id.StringAreBackOfficeEqual(newMeter.Id) &&
                originalMeter.Name.StringAreBackOfficeEqual(newMeter.Name)&&
                originalMeter.UnitId.StringAreBackOfficeEqual(newMeter.UnitId) &&
                originalMeter.IsAscending == newMeter.IsAscending &&
                originalMeter.IsDiffenrential == newMeter.IsDiffenrential);
        }

        #endregion

        #region Sync -> Private

        /// <summary>
        /// Overwrites each listed scalar field of the target with the source value, nulls included;
        /// child collections are left to the later steps.
        /// </summary>
        private void SyncAssetBase()
        {
            TargetInstance.Id = SourceInstance.Id;
            TargetInstance.Code = SourceInstance.Code;
            TargetInstance.Designation = SourceInstance.Designation;
            TargetInstance.IsSharedData = SourceInstance.IsSharedData;
            TargetInstance.StateId = SourceInstance.StateId;
            TargetInstance.BrandId = SourceInstance.BrandId;
            TargetInstance.ModelId = SourceInstance.ModelId;
            TargetInstance.FamilyId = SourceInstance.FamilyId;
            TargetInstance.CriticalityId = SourceInstance.CriticalityId;
            TargetInstance.ParentId = SourceInstance.ParentId;
            TargetInstance.EntityType = SourceInstance.EntityType;
            TargetInstance.RefIdentifie = SourceInstance.RefIdentifie;
            TargetInstance.SerialNumber = SourceInstance.SerialNumber;
        }

        /// <summary>
        /// Merges bodies by BodyId only, so a body present on both sides keeps the target's object
        /// and is never updated. A null list on either side is replaced with an empty one, which
        /// also changes the source asset. Returns true only when a body was added or the target
        /// took the source list, not when bodies were removed.
        /// </summary>
        private bool SyncAssetBodies(List<BackOfficeAssetBody> toDel)
        {
            TargetInstance.Bodies = TargetInstance.Bodies ?? new List<BackOfficeAssetBody>();
            SourceInstance.Bodies = SourceInstance.Bodies ?? new List<BackOfficeAssetBody>();

            var reSync = false;

            //1 source has bodies
            if(SourceInstance.Bodies.Count > 0)
            {
                //2 target has bodies
                if(TargetInstance.Bodies.Count > 0)
                {
                    //insert elements if not exists
                    foreach(var newBody in SourceInstance.Bodies)
                    {
                        //check if new exists in original
                        var comparator = TargetInstance.Bodies.FirstOrDefault(x => x.BodyId == newBody.BodyId);
                        if(comparator == null)
                        {
                            reSync = true;
                            TargetInstance.Bodies.Add(newBody);
                        }
                    }

                    //check for deleted ones
                    foreach(var origBody in TargetInstance.Bodies)
                    {
                        // check if originalExists in new
                        var comparator = SourceInstance.Bodies.FirstOrDefault(x => x.BodyId == origBody.BodyId);
                        if(comparator == null)
                            toDel.Add(origBody);
                    }

                    // Removal runs as a separate pass because removing from TargetInstance.Bodies
                    // inside the loop above would throw InvalidOperationException. Example: target
                    // {A,B} and source {B,C}: C is appended, A lands in toDel, and the target is
                    // left with {B,C}.
                    foreach(var del in toDel)
                        TargetInstance.Bodies.Remove(del);
                }
                //2 target has not bodies
                else
                {
                    // The target takes the source list object itself, not a copy, so later changes
                    // to either asset's Bodies show in both.
                    TargetInstance.Bodies = SourceInstance.Bodies;
                    reSync = true;
                }
            }
            //1 source has no bodies
            else
            {
                //target has bodies
                if(TargetInstance.Bodies != null && TargetInstance.Bodies.Count > 0)
                {
                    // With an empty source, every target body is reported for deletion and the
                    // list is emptied in place, so it stays non-null.
                    toDel?.AddRange(TargetInstance.Bodies);
                    TargetInstance.Bodies.Clear();
                }
            }
            return reSync;
        }

        /// <summary>
        /// Same merge as SyncAssetBodies, but files are matched by DownloadUrl, and a matched file
        /// whose Name differs is renamed, which also counts as a change. Example: target {u1 named
        /// a} and source {u1 named b, u2}: u1 is renamed to b, u2 is appended, and the result is
        /// true.
        /// </summary>
        private bool SyncAssetFiles(List<BackOfficeAssetFile> toDel)
        {
            TargetInstance.Files = TargetInstance.Files ?? new List<BackOfficeAssetFile>();
            SourceInstance.Files = SourceInstance.Files ?? new List<BackOfficeAssetFile>();

            var reSync = false;

            //1 source has files
            if(SourceInstance.Files.Count > 0)
            {
                //2 target has files
                if(TargetInstance.Files.Count > 0)
                {
                    //insert elements if not exists
                    foreach(var newFile in SourceInstance.Files)
                    {
                        //check if new exists in original
                        var comparator = TargetInstance.Files.FirstOrDefault(x => x.DownloadUrl == newFile.DownloadUrl);
                        if(comparator == null)
                        {
                            reSync = true;
                            TargetInstance.Files.Add(newFile);
                        }
                        else if(!comparator.Name.StringAreBackOfficeEqual(newFile.Name))
                        {
                            reSync = true;
                            comparator.Name = newFile.Name;
                        }
                    }

                    //check for deleted ones
                    foreach(var origFile in TargetInstance.Files)
                    {
                        // check if originalExists in new
                        var comparator = SourceInstance.Files.FirstOrDefault(x => x.DownloadUrl == origFile.DownloadUrl);
                        if(comparator == null)
                            toDel.Add(origFile);
                    }

                    // Kept as a separate pass for the same reason as in SyncAssetBodies.
                    foreach(var del in toDel)
                        TargetInstance.Files.Remove(del);
                }
                //2 target has not files
                else
                {
                    // As with bodies, the source list is shared by reference.
                    TargetInstance.Files = SourceInstance.Files;
                    reSync = true;
                }
            }
            //1 source has no files
            else
            {
                //target has files
                if(TargetInstance.Files != null && TargetInstance.Files.Count > 0)
                {
                    toDel?.AddRange(TargetInstance.Files);
                    TargetInstance.Files.Clear();
                }
            }
            return reSync;
        }

        /// <summary>
        /// Copies the four compared strings, turning nulls into empty strings; Id is not copied,
        /// since the caller has already matched the pair by Id.
        /// </summary>
        private void SyncAssetMeasure(BackOfficeAssetMeasure origMeasure, BackOfficeAssetMeasure newMeasure)
        {
            if(origMeasure == null)
                throw new ArgumentNullException(nameof(origMeasure));
            if(newMeasure == null)
                throw new ArgumentNullException(nameof(newMeasure));

            origMeasure.MeasureId = newMeasure.MeasureId ?? string.Empty;
            origMeasure.BodyId = newMeasure.BodyId ?? string.Empty;
            origMeasure.Name = newMeasure.Name ?? string.Empty;
            origMeasure.UnitId = newMeasure.UnitId ?? string.Empty;
        }

        /// <summary>
        /// Measures are matched by Id with ==. Unlike bodies and files, a null source list is not
        /// replaced but treated as empty, so the source asset is left unchanged. Returns true on
        /// additions or updates, not on removals. Example: target {A,B} and source {B,C} with a
        /// renamed B: C is added, B gets the new name, and A goes to measureToDel together with the
        /// inputs whose MeasureId equals A's Id.
        /// </summary>
        private bool SyncAssetMeasures(List<BackOfficeAssetMeasure> measureToDel, List<BackOfficeAssetMeasureInput> inputToDel)
        {
            TargetInstance.Measures = TargetInstance.Measures ?? new List<BackOfficeAssetMeasure>();

            var resync = false;

            if((SourceInstance.Measures?.Count ?? 0) > 0)
            {
                if(TargetInstance.Measures.Count > 0)
                {
                    foreach(var newMeasure in SourceInstance.Measures)
                    {
                        var origMeasure = TargetInstance.Measures.FirstOrDefault(x => x.Id == newMeasure.Id);

                        if(origMeasure == null)
                        {
                            resync = true;
                            TargetInstance.Measures.Add(newMeasure);
                        }
                        else if(!AssetMeasureBackOfficeEqual(origMeasure, newMeasure))
                        {
                            resync = true;
                            SyncAssetMeasure(origMeasure, newMeasure);
                        }
                    }

                    foreach(var origMeasure in TargetInstance.Measures)
                    {
                        var newMeasure = SourceInstance.Measures.FirstOrDefault(x => x.Id == origMeasure.Id);
                        if(newMeasure == null)
                        {
                            measureToDel.Add(origMeasure);
                        }
                    }

                    // Each removed measure takes every input with the same MeasureId from the
                    // target.
                    foreach(var measure in measureToDel)
                    {
                        TargetInstance.Measures.Remove(measure);
                        // MeasureInputs is read without a null check, so it must be set whenever a
                        // measure is removed. ToList copies the matches first so that removing
                        // them does not break the Where enumeration.
                        var inputs = TargetInstance.MeasureInputs.Where(x => x.MeasureId == measure.Id).ToList();
                        foreach(var input in inputs)
                        {
                            inputToDel.Add(input);
                            TargetInstance.MeasureInputs.Remove(input);
                        }
                    }
                }
                else
                {
                    // The target had no measures, so it shares the source list; existing target
                    // measure inputs are kept.
                    TargetInstance.Measures = SourceInstance.Measures;
                    resync = true;
                }
            }
            else
            {
                // The source has no measures, so every target measure and every target measure
                // input, whatever its MeasureId, is reported and cleared.
                if(TargetInstance.Measures?.Count > 0)
                {
                    measureToDel.AddRange(TargetInstance.Measures);
                    TargetInstance.Measures.Clear();
                }
                if(TargetInstance.MeasureInputs?.Count > 0)
                {
                    inputToDel.AddRange(TargetInstance.MeasureInputs);
                    TargetInstance.MeasureInputs.Clear();
                }
            }

            return resync;
        }

        /// <summary>
        /// Copies the flags and strings (nulls become empty) into the matched target meter; Id
        /// stays as matched.
        /// </summary>
        private void SyncAssetMeter(BackOfficeAssetMeter origMeter, BackOfficeAssetMeter newMeter)
        {
            if(origMeter == null)
                throw new ArgumentNullException(nameof(origMeter));
            if(newMeter == null)
                throw new ArgumentNullException(nameof(newMeter));

            origMeter.IsAscending = newMeter.IsAscending;
            origMeter.IsDiffenrential = newMeter.IsDiffenrential;
            origMeter.Name = newMeter.Name ?? string.Empty;
            origMeter.UnitId = newMeter.UnitId ?? string.Empty;
        }

        /// <summary>
        /// Mirrors SyncAssetMeasures for meters: matched by Id, with MeterInputs linked through
        /// MeterId. Returns true on additions or updates only.
        /// </summary>
        private bool SyncAssetMeters(List<BackOfficeAssetMeter> meterToDel, List<BackOfficeAssetMeterInput> inputToDel)
        {
            TargetInstance.Meters = TargetInstance.Meters ?? new List<BackOfficeAssetMeter>();

            var resync = false;

            if((SourceInstance.Meters?.Count ?? 0) > 0)
            {
                if(TargetInstance.Meters.Count > 0)
                {
                    foreach(var newMeter in SourceInstance.Meters)
                    {
                        var origMeter = TargetInstance.Meters.FirstOrDefault(x => x.Id == newMeter.Id);

                        if(origMeter == null)
                        {
                            resync = true;
                            TargetInstance.Meters.Add(newMeter);
                        }
                        else if(!AssetMeterBackOfficeEqual(origMeter, newMeter))
                        {
                            resync = true;
                            SyncAssetMeter(origMeter, newMeter);
                        }
                    }

                    foreach(var origMeter in TargetInstance.Meters)
                    {
                        var newMeter = SourceInstance.Meters.FirstOrDefault(x => x.Id == origMeter.Id);
                        if(newMeter == null)
                        {
                            meterToDel.Add(origMeter);
                        }
                    }

                    // Every input of each removed meter is collected; MeterInputs must be
                    // non-null here.
                    foreach(var meter in meterToDel)
                    {
                        TargetInstance.Meters.Remove(meter);
                        // ToList materializes the matches so MeterInputs can be modified in the
                        // loop below.
                        var inputs = TargetInstance.MeterInputs.Where(x => x.MeterId == meter.Id).ToList();
                        foreach(var input in inputs)
                        {
                            inputToDel.Add(input);
                            TargetInstance.MeterInputs.Remove(input);
                        }
                    }
                }
                else
                {
                    // The target shares the source list; target meter inputs are left as they are.
                    TargetInstance.Meters = SourceInstance.Meters;
                    resync = true;
                }
            }
            else
            {
                // The source has no meters, so every meter and every meter input on the target is
                // reported and cleared.
                if(TargetInstance.Meters?.Count > 0)
                {
                    meterToDel.AddRange(TargetInstance.Meters);
                    TargetInstance.Meters.Clear();
                }
                if(TargetInstance.MeterInputs?.Count > 0)
                {
                    inputToDel.AddRange(TargetInstance.MeterInputs);
                    TargetInstance.MeterInputs.Clear();
                }
            }

            return resync;
        }
        #endregion
    }
}
