/*
 * Plain data for one search result row. Its properties raise no change events, so callers raise
 * them after changing IsSelected.
 */
using MvvmCross.ViewModels;

namespace CyveRo.Mobile.Core.ViewModels.Common
{
    public class ItemCell : MvxNotifyPropertyChanged, ILazyLoadCell
    {
        public string Code { get; set; }
        public string Designation { get; set; }
        public string Id { get; set; }
        public bool IsEven { get; set; }
        public bool IsLast { get; set; }
        public bool IsSelected { get; set; }
    }
}
