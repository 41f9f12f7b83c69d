/*
 * Flat row for a work request list. It carries display values such as the side color, state and
 * type labels, body and recipient references, the linked work order's code and state, and the file
 * flag and counts.
 */
using System;
using DMA.Common.Enums;
using DMA.Common.ModelsAbstractClass;

namespace CyveRo.Mobile.Core.Models
{
    public class WorkRequestLine : BaseLine
    {
        public WorkPriorityColor CellSideColor { get; set; }

        public DateTime CreationDateUtc { get; set; }

        public int DownloadedFiles { get; set; }

        public bool HasFile { get; set; }

        public string RefBody { get; set; }

        public string RefRecipient { get; set; }

        public string StateLabel { get; set; }

        public int TotalFiles { get; set; }

        public string TypeLabel { get; set; }

        public string WorkOrderCode { get; set; }

        public string WorkOrderState { get; set; }
    }
}
