/*
 * Groups downloaded files under a named, collapsible table section. The one Files list serves as
 * the section's children and as its enumeration, and setting IsCollapsed notifies bindings and
 * swaps the arrow image name.
 */
using System.Collections;
using System.Collections.Generic;
using CyveRo.Mobile.Core.ViewModels.Common;
using MvvmCross.ViewModels;


namespace CyveRo.Mobile.Core.ViewModels.WorkOrders
{
    public sealed class WorkOrderRelatedSectionFileVM : MvxNotifyPropertyChanged, UIHelper.ITableSection, IEnumerable<DownloadedFileVM>
    {
        bool isCollapsed = true;

        public WorkOrderRelatedSectionFileVM(string sectionLabel)
        {
            this.Name = sectionLabel;
            this.Files = new List<DownloadedFileVM>();
            this.IsCollapsed = true;
        }

        /// <summary>
        /// Returns the Files list itself, so files added to Files show up as the section's
        /// children.
        /// </summary>
        public IList Childs => Files;

        public List<DownloadedFileVM> Files { get; private set; }

        public string ImgName => (IsCollapsed) ? "grey_arrow_end_down_disable" : "grey_arrow_end_up_disable";

        public bool IsCollapsed {
            get { return isCollapsed; }
            set {
                SetProperty(ref isCollapsed, value, nameof(IsCollapsed));
                // Raised on every set, even when SetProperty found no change, so the bound arrow
                // image follows the collapsed state.
                RaisePropertyChanged(() => ImgName);
            }
        }

        public string Name { get; set; }

        public IEnumerator<DownloadedFileVM> GetEnumerator() => (IEnumerator<DownloadedFileVM>)Files.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
