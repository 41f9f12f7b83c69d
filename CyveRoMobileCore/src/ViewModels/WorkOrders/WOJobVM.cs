/*
 * View model for one work-order job shown as a collapsible table section, holding its child lines
 * in JobTasks. Changing the collapsed state also notifies the arrow image name. Completion is
 * worked out on each read by scanning the child lines.
 */
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.UIHelper;
using MvvmCross.ViewModels;

namespace CyveRo.Mobile.Core.ViewModels.WorkOrders
{
    public sealed class WOJobVM : MvxNotifyPropertyChanged, ITableSection, System.Collections.Generic.IEnumerable<IBaseVMLine>
    {
        private bool isCollapsed = true;

        public WOJobVM(WRJobTask job, bool isCollapsed)
        {
            Code = job?.Code ?? string.Empty;
            Description = job?.Description ?? string.Empty;
            JobId = job.Id;
            // The list starts empty and is filled after construction; Childs and enumeration both
            // read this same instance.
            JobTasks = new System.Collections.Generic.List<IBaseVMLine>();
            // Assigned through the setter, so the ImgName change notice is raised too.
            IsCollapsed = isCollapsed;
        }

        public System.Collections.IList Childs => JobTasks;

        public string Code { get; private set; }

        public bool Completed => this.IsTaskCompleted();

        public string Description { get; set; }

        public string ImgName => isCollapsed ? "grey_arrow_end_down_disable" : "grey_arrow_end_up_disable";

        public bool IsCollapsed
        {
            get => isCollapsed;

            set
            {
                SetProperty(ref isCollapsed, value);
                // ImgName is derived from isCollapsed, so its change must be raised by hand. For
                // example, setting false switches it to the up-arrow image.
                RaisePropertyChanged(() => ImgName);
            }
        }

        public string JobId { get; set; }

        public System.Collections.Generic.List<IBaseVMLine> JobTasks { get; private set; }

        public System.Collections.Generic.IEnumerator<IBaseVMLine> GetEnumerator() => (System.Collections.Generic.IEnumerator<IBaseVMLine>)JobTasks.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => this.GetEnumerator();

        private bool IsTaskCompleted()
        {
            var completed = true;
            // An empty list counts as completed. Only lines whose exact type is WOJobTaskVM are
            // checked, so other line types never block completion.
            if (JobTasks != null && JobTasks.Count > 0)
                foreach (var jobTask in JobTasks)
                {
                    if (jobTask.GetType() == typeof(WOJobTaskVM) && !((WOJobTaskVM)(object)jobTask).Completed)
                    {
                        completed = false;
                        break;
                    }
                }

            return completed;
        }
    }
}
