/*
 * Abstract base activity for LifeViewModel screens; it adds only a protected parameterless
 * constructor.
 */
using CyveRo.Mobile.Core.ViewModels.Common;

namespace CyveRo.Mobile.Droid.Activities
{
    public abstract class LifeFragmentActivity<T> : BaseActivity<T> where T : LifeViewModel
    {
        protected LifeFragmentActivity() { }
    }
}
