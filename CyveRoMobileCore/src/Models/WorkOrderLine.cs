/*
 * Flat row for a work order list. It holds display-ready values such as the asset place,
 * component, state, work type and priority color, along with the due start time, a modified flag
 * and the counts of downloaded and total files.
 */
using System;
using DMA.Common.Enums;
using DMA.Common.ModelsAbstractClass;

namespace CyveRo.Mobile.Core.Models
{

    #region TEMPLATE FOR FLATLIST
    public class WorkOrderLine : BaseLine
    {
        public string AssetPlace { get; set; }

        public string BodyId { get; set; }

        public string Component { get; set; }

        public int DownloadedFiles { get; set; }

        public DateTime DueStartDateTime { get; set; }

        public bool IsModified { get; set; }

        public WorkPriorityColor Priority { get; set; }

        public string State { get; set; }

        public int TotalFiles { get; set; }

        public string WorkType { get; set; }
    }
    #endregion
}
