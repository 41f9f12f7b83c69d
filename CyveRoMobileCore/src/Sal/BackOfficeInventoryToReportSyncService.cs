using System;
using System.Collections.Generic;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal
{
    public class BackOfficeInventoryToReportSyncService : SyncService<BackOfficeInventory, InventoryReport>
    {
        private readonly ICultureAndGlobalizationService cultureAndGlobalizationService;

        public BackOfficeInventoryToReportSyncService(ICultureAndGlobalizationService cultureAndGlobalizationService)
        {
            this.cultureAndGlobalizationService = cultureAndGlobalizationService;
        }

        /// <summary>
        /// Ties the report to its inventory and starts it in the inventory's state, so a report
        /// nobody has touched is not dirty. A report without an Id gets a new one, without parts an
        /// empty list (parts are added as they are counted), and its count begins now. A null
        /// source returns false and leaves the report as it was.
        /// </summary>
        public override bool SyncBaseProperties(BackOfficeInventory sourceInstance, InventoryReport targetInstance)
        {
            SourceInstance = sourceInstance;
            TargetInstance = targetInstance;

            if (SourceInstance != null)
            {
                if (string.IsNullOrEmpty(TargetInstance.Id))
                {
                    TargetInstance.Id = Guid.NewGuid().ToString();
                    TargetInstance.BeginDate = cultureAndGlobalizationService.GetDateTimeOffsetNow();
                }
                TargetInstance.Parts = TargetInstance.Parts ?? new List<InventoryReportPart>();
                TargetInstance.RefBackOfficeInventory = SourceInstance.Id;
                TargetInstance.RefState = SourceInstance.RefState;

                return true;
            }

            return false;
        }
    }
}
