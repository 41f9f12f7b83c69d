/*
 * Decides whether a locally held asset and its back-office copy match, field by field and across
 * their body, meter, measure and file lists. IsEqual stores both assets on the inherited
 * CurrentInstance and BackOfficeInstance properties. Every private check reads them from there, so
 * those checks only give a meaningful answer after IsEqual has set them. Each list check first
 * compares counts, then looks up each current item in the back-office list by a key. For meters,
 * measures and files it also compares the matched pair field by field.
 */
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Models;
using System;
using System.Linq;

namespace CyveRo.Mobile.Core.Sal.PaginatedSync.Assets
{
    public class AssetComparisonService : BackOfficeComparisonService<BackOfficeAsset>
    {
        /// <summary>
        /// Returns false when either asset is null, including when both are. The &amp;&amp; chain
        /// stops at the first mismatch, so the scalar fields are checked before any list is walked;
        /// for example a differing Code returns false without touching Bodies.
        /// </summary>
        public override bool IsEqual(BackOfficeAsset currentInstance, BackOfficeAsset backOfficeInstance)
        {
            CurrentInstance = currentInstance;
            BackOfficeInstance = backOfficeInstance;

            if (BackOfficeInstance != null && CurrentInstance != null)
            {
                return BaseIsBackOfficeEqual() &&
                    BodiesAreBackOfficeEqual() &&
                    MetersAreBackOfficeEqual() &&
                    MeasuresAreBackOfficeEqual() &&
                    FilesAreBackOfficeEqual();
            }

            return false;
        }

        /// <summary>
        /// Throws on a null argument instead of returning false. FilesAreBackOfficeEqual only calls
        /// it after its null check on the match. Name and DownloadUrl both go through
        /// StringAreBackOfficeEqual, unlike the plain == used to find the match.
        /// </summary>
        private bool AssetFileBackOfficeEqual(BackOfficeAssetFile originalFile, BackOfficeAssetFile newFile)
        {
            if (originalFile == null)
                throw new ArgumentNullException("originalFile");

            if (newFile == null)
                throw new ArgumentNullException("newFile");

            return
                originalFile.Name.StringAreBackOfficeEqual(newFile.Name)
                && originalFile.DownloadUrl.StringAreBackOfficeEqual(newFile.DownloadUrl);
        }

        /// <summary>
        /// Compares the five string fields of a measure pair. The list check has already matched
        /// the pair on Id with ==, and Id is compared again here through StringAreBackOfficeEqual.
        /// </summary>
        private bool AssetMeasureBackOfficeEqual(BackOfficeAssetMeasure originalMeasure, BackOfficeAssetMeasure newMeasure)
        {
            if (originalMeasure == null)
                throw new ArgumentNullException("originalMeasure");

            if (newMeasure == null)
                throw new ArgumentNullException("newMeasure");

            return
                originalMeasure.Id.StringAreBackOfficeEqual(newMeasure.Id) &&
                originalMeasure.Name.StringAreBackOfficeEqual(newMeasure.Name) &&
                originalMeasure.BodyId.StringAreBackOfficeEqual(newMeasure.BodyId) &&
                originalMeasure.MeasureId.StringAreBackOfficeEqual(newMeasure.MeasureId) &&
                originalMeasure.UnitId.StringAreBackOfficeEqual(newMeasure.UnitId);
        }

        /// <summary>
        /// The three strings go through StringAreBackOfficeEqual, while IsAscending and
        /// IsDiffenrential must be exactly equal.
        /// </summary>
        private bool AssetMeterBackOfficeEqual(BackOfficeAssetMeter originalMeter, BackOfficeAssetMeter newMeter)
        {
            if (originalMeter == null)
                throw new ArgumentNullException("originalMeter");

            if (newMeter == null)
                throw new ArgumentNullException("newMeter");

            return
                originalMeter.Id.StringAreBackOfficeEqual(newMeter.Id) &&
                originalMeter.Name.StringAreBackOfficeEqual(newMeter.Name) &&
                originalMeter.UnitId.StringAreBackOfficeEqual(newMeter.UnitId)
                && originalMeter.IsAscending == newMeter.IsAscending
                && originalMeter.IsDiffenrential == newMeter.IsDiffenrential;
        }

        /// <summary>
        /// Relies on IsEqual having checked both shared instances for null. EntityType and
        /// IsSharedData use ==, while the ten string fields go through StringAreBackOfficeEqual.
        /// </summary>
        private bool BaseIsBackOfficeEqual()
        {
            return
                CurrentInstance.Id.StringAreBackOfficeEqual(BackOfficeInstance.Id) &&
                CurrentInstance.Code.StringAreBackOfficeEqual(BackOfficeInstance.Code) &&
                CurrentInstance.Designation.StringAreBackOfficeEqual(BackOfficeInstance.Designation) &&
                CurrentInstance.ParentId.StringAreBackOfficeEqual(BackOfficeInstance.ParentId) &&
                CurrentInstance.StateId.StringAreBackOfficeEqual(BackOfficeInstance.StateId) &&
                CurrentInstance.BrandId.StringAreBackOfficeEqual(BackOfficeInstance.BrandId) &&
                CurrentInstance.ModelId.StringAreBackOfficeEqual(BackOfficeInstance.ModelId) &&
                CurrentInstance.FamilyId.StringAreBackOfficeEqual(BackOfficeInstance.FamilyId) &&
                CurrentInstance.CriticalityId.StringAreBackOfficeEqual(BackOfficeInstance.CriticalityId) &&
                CurrentInstance.SerialNumber.StringAreBackOfficeEqual(BackOfficeInstance.SerialNumber) &&
                CurrentInstance.EntityType == BackOfficeInstance.EntityType &&
                CurrentInstance.IsSharedData == BackOfficeInstance.IsSharedData;
        }

        /// <summary>
        /// A null list and an empty list both count as 0, so they are treated as equal. Bodies are
        /// matched only by BodyId, and no other body field is compared. The lookup runs one way
        /// once the counts agree, so current [A, A] against back-office [A, B] finds A twice and
        /// returns true.
        /// </summary>
        private bool BodiesAreBackOfficeEqual()
        {
            int originalCount = CurrentInstance.Bodies?.Count ?? 0;

            if (originalCount != (BackOfficeInstance.Bodies?.Count ?? 0))
                return false;

            if (originalCount == 0)
                return true;

            // Stays true unless some body has no BodyId match, and the loop stops at the first
            // miss.
            bool allFound = true;
            foreach (BackOfficeAssetBody originalBody in CurrentInstance.Bodies)
            {
                BackOfficeAssetBody backOfficeBody = BackOfficeInstance.Bodies
                    .FirstOrDefault(x =>
                        x.BodyId == originalBody.BodyId);

                if (backOfficeBody == null)
                {
                    allFound = false;
                    break;
                }
            }

            return allFound;
        }

        private bool FilesAreBackOfficeEqual()
        {
            // Uses the same count rule as the other lists: null counts as 0, so null against an
            // empty list returns true without any lookup.
            int originalCount = CurrentInstance.Files?.Count ?? 0;

            if (originalCount != (BackOfficeInstance.Files?.Count ?? 0))
                return false;

            if (originalCount == 0)
                return true;

            bool allFound = true;
            foreach (BackOfficeAssetFile originalFile in CurrentInstance.Files)
            {
                // Files are matched by exact DownloadUrl here, then compared with
                // AssetFileBackOfficeEqual.
                BackOfficeAssetFile backOfficeFile = BackOfficeInstance.Files
                    .FirstOrDefault(x =>
                        x.DownloadUrl == originalFile.DownloadUrl
                            );

                if (backOfficeFile == null || !AssetFileBackOfficeEqual(originalFile, backOfficeFile))
                {
                    allFound = false;
                    break;
                }
            }

            return allFound;
        }

        /// <summary>
        /// Each current measure is paired with the first back-office measure whose Id is equal
        /// under ==, and then all its fields are compared. A missing Id or any differing field ends
        /// the loop with false.
        /// </summary>
        private bool MeasuresAreBackOfficeEqual()
        {
            int originalCount = CurrentInstance.Measures?.Count ?? 0;

            if (originalCount != (BackOfficeInstance.Measures?.Count ?? 0))
                return false;

            if (originalCount == 0)
                return true;

            bool allFound = true;
            foreach (BackOfficeAssetMeasure originalMeasure in CurrentInstance.Measures)
            {
                BackOfficeAssetMeasure backOfficeMeasure = BackOfficeInstance.Measures
                    .FirstOrDefault(x =>
                        x.Id == originalMeasure.Id
                            );

                if (backOfficeMeasure == null || !AssetMeasureBackOfficeEqual(originalMeasure, backOfficeMeasure))
                {
                    allFound = false;
                    break;
                }
            }

            return allFound;
        }

        /// <summary>
        /// Meters are paired by Id. For example, two meters on each side with matching Ids but one
        /// IsAscending flipped gives false from AssetMeterBackOfficeEqual.
        /// </summary>
        private bool MetersAreBackOfficeEqual()
        {
            int originalMetersCount = CurrentInstance.Meters?.Count ?? 0;

            if (originalMetersCount != (BackOfficeInstance.Meters?.Count ?? 0))
                return false;

            if (originalMetersCount == 0)
                return true;

            bool originalMetersFound = true;
            foreach (BackOfficeAssetMeter originalMeter in CurrentInstance.Meters)
            {
                BackOfficeAssetMeter backOfficeMeter = BackOfficeInstance.Meters.FirstOrDefault(x => x.Id == originalMeter.Id);
                if (backOfficeMeter == null || !AssetMeterBackOfficeEqual(originalMeter, backOfficeMeter))
                {
                    originalMetersFound = false;
                    break;
                }
            }

            return originalMetersFound;
        }
    }

}
