/*
 * Display row for one part in an inventory. It holds part code, name and location, plus the
 * original and edited quantities, which are nullable so that unset is distinct from zero, and an
 * inventory report part key.
 */
using DMA.Common.Models;
using CyveRo.Mobile.Core.Helpers;
using SQLite;

namespace CyveRo.Mobile.Core.Models
{
    public class InventoryPartLine
    {
        public decimal? EditedQuantity { get; set; }

        public string Id { get; set; }

        public string LocationName { get; set; }

        public decimal? OriginalQuantity { get; set; }

        public string PartCode { get; set; }

        public string PartCodeAndNameLabelText { get; set; }

        public string PartName { get; set; }

        public string RefInventoryReportPart { get; set; }

    }
}
