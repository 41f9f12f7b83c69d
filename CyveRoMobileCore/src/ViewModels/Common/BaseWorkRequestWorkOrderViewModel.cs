/*
 * Presents a WorkRequestWorkOrder model for display. Most values are read live from the model,
 * while the date and the list-position flags are set by the caller. Subclasses call
 * WorkOrdersChanged to fire the callback passed at construction.
 */
using System;

namespace CyveRo.Mobile.Core.ViewModels.Common
{
    public class BaseWorkRequestWorkOrderViewModel
    {
        /// <summary>
        /// This callback may be null; WorkOrdersChanged then does nothing.
        /// </summary>
        private readonly Action workOrdersChanged;

        public string Code => workOrder.WorkOrderCode;
        public string Date { get; set; }
        public string Id => workOrder.Id;
        public bool IsEven { get; set; }
        public bool IsLast { get; set; }
        public string Name => workOrder.WorkOrderName;
        /// <summary>
        /// Fixed by the constructor's enabled argument and never changed afterwards in this class.
        /// </summary>
        public bool RightEnabled { get; private set; }
        public bool ShouldBeNavigable => workOrder.ShouldBeNavigable;
        public string State => workOrder.StateValue;
        public string WorkOrderId => workOrder.WorkOrderId;
        private readonly Models.WorkRequestWorkOrder workOrder;

        /// <summary>
        /// Protected, so instances only come from subclasses.
        /// </summary>
        protected BaseWorkRequestWorkOrderViewModel(Action workOrdersChanged, Models.WorkRequestWorkOrder workOrder, bool enabled)
        {
            this.workOrdersChanged = workOrdersChanged;
            this.workOrder = workOrder;

            SetupView(enabled);
        }

        private void SetupView(bool enabled)
        {
            RightEnabled = enabled;
        }

        protected void WorkOrdersChanged()
        {
            if (workOrdersChanged != null)
            {
                workOrdersChanged();
            }
        }
    }
}
