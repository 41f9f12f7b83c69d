/*
 * Carries the inputs of the task list screen: the job whose tasks are shown, the work order that
 * job belongs to, and whether responses may be edited.
 */
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.ViewModels.WorkOrders
{
    public class WorkOrderTaskViewModelParameter
    {
        public WorkOrderTaskViewModelParameter()
        {

        }

        private int _indexSelected;
        public int IndexSelected { get => _indexSelected; set => _indexSelected = value; }

        private bool _isResponseEnabled;
        public bool IsResponseEnabled { get => _isResponseEnabled; set => _isResponseEnabled = value; }
        private WOJobVM _job;
        public WOJobVM Job { get => _job; set => _job = value; }

        private WorkOrder _wOrder;
        public WorkOrder WOrder { get => _wOrder; set => _wOrder = value; }
    }
}
