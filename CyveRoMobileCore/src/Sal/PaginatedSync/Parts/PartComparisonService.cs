/*
 * Decides whether a locally stored part still matches its back-office copy. IsEqual stores both
 * parts in the base class's CurrentInstance and BackOfficeInstance properties, and the three
 * private checks read from those, so the checks are only valid after IsEqual has set them. The
 * checks run in order and stop at the first mismatch: the scalar fields first, then the bodies,
 * then the part stocks.
 */
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using System.Linq;

namespace CyveRo.Mobile.Core.Sal.PaginatedSync.Parts
{
    public class PartComparisonService : BackOfficeComparisonService<BackOfficePart>
    {
        public override bool IsEqual(BackOfficePart currentInstance, BackOfficePart backOfficeInstance)
        {
            CurrentInstance = currentInstance;
            BackOfficeInstance = backOfficeInstance;

            // A missing part on either side counts as not equal, so it is never treated as already
            // synchronized.
            if (BackOfficeInstance == null || CurrentInstance == null)
                return false;

            return BaseIsBackOfficeEqual() && BodiesAreBackOfficeEqual() && PartStocksAreBackOfficeEqual();
        }

        bool BaseIsBackOfficeEqual()
        {
            return CurrentInstance.Id.StringAreBackOfficeEqual(BackOfficeInstance.Id) &&
                   CurrentInstance.Code.StringAreBackOfficeEqual(BackOfficeInstance.Code) &&
                   CurrentInstance.Name.StringAreBackOfficeEqual(BackOfficeInstance.Name)&&
                   CurrentInstance.UnitId.StringAreBackOfficeEqual(BackOfficeInstance.UnitId);                       
        }

        bool BodiesAreBackOfficeEqual()
        {
            // Null collections count as zero items, so a null list and an empty list compare
            // equal.
            if ((CurrentInstance.Bodies?.Count() ?? 0) != (BackOfficeInstance.Bodies?.Count() ?? 0))
                return false;

            if ((CurrentInstance.Bodies?.Count() ?? 0) == 0)
                return true;

            var bodiesAreMatching = true;
            // Bodies are matched only by RefBody and no other body field is compared. With equal
            // counts, every current body must have a back-office body with the same RefBody.
            foreach (var originalBody in CurrentInstance.Bodies)
            {
                var syncedBody = BackOfficeInstance.Bodies
                    .FirstOrDefault(x => x.RefBody == originalBody.RefBody);

                if (syncedBody == null)
                {
                    bodiesAreMatching = false;
                    break;
                }
            }
            return bodiesAreMatching;
        }

        bool PartStocksAreBackOfficeEqual()
        {
            if ((CurrentInstance.PartStocks?.Count() ?? 0) != (BackOfficeInstance.PartStocks?.Count() ?? 0))
                return false;

            if ((CurrentInstance.PartStocks?.Count() ?? 0) == 0)
                return true;

            var stocksAreMatching = true;
            // Stocks are paired by StoreId. A store missing from the back-office list, or any
            // difference in the compared fields, ends the loop with false.
            foreach (var originalPartStock in CurrentInstance.PartStocks)
            {
                var syncedPartStock = BackOfficeInstance.PartStocks
                    .FirstOrDefault(x => x.StoreId == originalPartStock.StoreId);

                if (syncedPartStock == null)
                {
                    stocksAreMatching = false;
                    break;
                }
                else
                {
                    // This is a mismatch if StorageLocationId, UnitId or Vac differs, or if
                    // StockManagement differs. For example, store S1 with Vac 5 locally and 6 in
                    // the back office makes the whole comparison return false.
                    if ( !(syncedPartStock.StorageLocationId.StringAreBackOfficeEqual(originalPartStock.StorageLocationId) &&
                       syncedPartStock.UnitId.StringAreBackOfficeEqual(originalPartStock.UnitId) &&
                       syncedPartStock.Vac == originalPartStock.Vac) ||
                       syncedPartStock.StockManagement != originalPartStock.StockManagement
                        )
                    {
                        stocksAreMatching = false;
                        break;
                    }
                }
            }
            return stocksAreMatching;
        }
    }
}
