/*
 * Base for parent activities that pair a parent view model with its child view model type; it
 * switches the tab view on when constructed.
 */
using CyveRo.Mobile.Core.ViewModels.Common;

namespace CyveRo.Mobile.Droid.Activities
{
    public abstract class ParentActivity<TViewModel, TChildVM> : ParentBaseActivity<TViewModel, TChildVM>
        where TViewModel : ParentViewModel<TChildVM>
        where TChildVM : IChildViewModel
    {
        protected ParentActivity()
        {
            this.TabViewVisible = true;
        }
    }
}
