// Stand-in for MvvmCross.ViewModels.MvxViewModel (MvvmCross core).
using System.Threading.Tasks;

namespace MvvmCross.ViewModels
{
    /// <summary>
    /// View model base: every lifecycle step does nothing unless overridden.
    /// </summary>
    public abstract class MvxViewModel : MvxNotifyPropertyChanged, IMvxViewModel
    {
        /// <inheritdoc />
        public Task InitializeTask { get; set; }

        /// <inheritdoc />
        public virtual void ViewCreated()
        {
        }

        /// <inheritdoc />
        public virtual void ViewAppearing()
        {
        }

        /// <inheritdoc />
        public virtual void ViewAppeared()
        {
        }

        /// <inheritdoc />
        public virtual void ViewDisappearing()
        {
        }

        /// <inheritdoc />
        public virtual void ViewDisappeared()
        {
        }

        /// <inheritdoc />
        public virtual void ViewDestroy(bool viewFinishing = true)
        {
        }

        /// <inheritdoc />
        public virtual void Prepare()
        {
        }

        /// <inheritdoc />
        public virtual Task Initialize()
        {
            return Task.CompletedTask;
        }
    }
}
