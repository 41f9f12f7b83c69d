/*
 * Compares inventories in two ways. The registered base check compares the header fields, and
 * PartsAreEqual compares the part lists using an injected per-part comparer. The base check takes
 * no arguments and reads the CurrentInstance and BackOfficeInstance stored on the base class, so
 * those must be set before it runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using DMA.Common.Constants;
using DMA.Common.Helpers;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Constants;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal
{
    public class InventoryComparisonService : BackOfficeComparisonService<BackOfficeInventory>, IInventoryComparisonService
    {
        private readonly IBackOfficeComparisonService<BackOfficeInventoryPart> backOfficeInventoryPartComparisonService;
        public InventoryComparisonService(IBackOfficeComparisonService<BackOfficeInventoryPart> backOfficeInventoryPartComparisonService)
        {
            this.backOfficeInventoryPartComparisonService = backOfficeInventoryPartComparisonService;
            // Registers BaseIsEqual under InventoryBase. The method group becomes a parameterless
            // Func<bool> that runs against whichever instances are stored when it is called.
            Checks = new Dictionary<BackOfficeComparisonType, Func<bool>>
            {
                { BackOfficeComparisonType.InventoryBase, BaseIsEqual },
            };
        }

        /// <summary>
        /// Null and empty part lists count as the same, so null against an empty list returns true.
        /// Otherwise the counts must match, and each current part must find a back-office part with
        /// the same Id that passes the part comparer.
        /// </summary>
        public bool PartsAreEqual(BackOfficeInventory currentInstance, BackOfficeInventory backOfficeInstance)
        {
            CurrentInstance = currentInstance;
            BackOfficeInstance = backOfficeInstance;
            if (BackOfficeInstance != null && CurrentInstance != null)
            {
                if ((CurrentInstance.Parts == null || CurrentInstance.Parts.Count == 0) && (BackOfficeInstance.Parts == null || BackOfficeInstance.Parts.Count == 0))
                    return true;
                if (CurrentInstance.Parts != null && BackOfficeInstance.Parts != null && CurrentInstance.Parts.Count == BackOfficeInstance.Parts.Count)
                {
                    foreach (var currentPart in CurrentInstance.Parts)
                    {
                        // Parts are paired by Id rather than by position, and FirstOrDefault takes
                        // the first match. For example, current parts A,B against back-office A,A
                        // find no B and return false.
                        var part = BackOfficeInstance.Parts.FirstOrDefault(x => x.Id == currentPart.Id);
                        if (part == null || !backOfficeInventoryPartComparisonService.IsEqual(currentPart, part))
                            return false;
                    }
                    return true;
                }
                return false;
            }
            return false;
        }
        private bool BaseIsEqual()
        {
            return BackOfficeInstance != null && CurrentInstance != null
                                              && CurrentInstance.Id.StringAreBackOfficeEqual(BackOfficeInstance.Id)
                                              && CurrentInstance.Code.StringAreBackOfficeEqual(BackOfficeInstance.Code)
                                              && CurrentInstance.Name.StringAreBackOfficeEqual(BackOfficeInstance.Name)
                                              && CurrentInstance.StoreName.StringAreBackOfficeEqual(BackOfficeInstance.StoreName)
                                              && CurrentInstance.RefState.StringAreBackOfficeEqual(BackOfficeInstance.RefState);
        }
    }
}
