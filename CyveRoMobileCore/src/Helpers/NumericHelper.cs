/*
 * Shared numeric constants: a scheduler delay, upper limits for quantities and time spans in int
 * and decimal forms, and page sizes for paginated sync.
 */
namespace CyveRo.Mobile.Core.Helpers
{
    public class NumericHelper
    {
        public const int DelayBeforeStopScheduler = 20000;


        /// <summary>
        /// The int and decimal limits hold the same value, so change them together.
        /// </summary>
        public const int MaxMovementQuantityInteger = 99999;


        public const decimal MaxMovementQuantityDecimal = 99999;


        public const int MaxTimeSpanInteger = 99999;


        public const decimal MaxTimeSpanDecimal = 99999;


        public const int PaginatedSyncAssetInterventionHistoryPageSize = 100;

        public const int PaginatedSyncPageSize = 2000;

        public const int PaginatedSyncSmallPartPageSize = 500;

        public const int PaginatedSyncWorkOrderPageSize = 50;

        public const int PaginatedSyncWorkRequestPageSize = 200;
    }
}
