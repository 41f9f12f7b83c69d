/*
 * Base view model for a child page hosted inside a parent view model. It exposes lifecycle hooks
 * named after the parent view's events, and only the appeared and disappeared hooks do anything by
 * default: they keep ParentIsVisible in step. Setting Selected runs ViewSelected or
 * ViewDeselected, so subclasses react by overriding those hooks. Whether the view is editable
 * comes from ViewRight, and updates bubble up through ParentViewModel.
 */
namespace CyveRo.Mobile.Core.ViewModels.Common
{
    using System.Threading.Tasks;
    using CyveRo.Mobile.Core.Interfaces;
    using MvvmCross;
    using MvvmCross.Base;
    using MvvmCross.Logging;
    using MvvmCross.ViewModels;

    public abstract class ChildViewModel : MvxViewModel, IChildViewModel
    {
        protected ChildViewModel(ICheckAuthService checkAuthService, IMvxLogProvider mvxLogProvider, INewControlService newControlService)
        {
            this.CheckAuthService = checkAuthService;
            // The logger is named after the runtime type, so each subclass logs under its own
            // class name rather than ChildViewModel.
            this.MvxLog = mvxLogProvider.GetLogFor(this.GetType().Name);
            this.NewControlService = newControlService;
        }

        public bool ParentIsVisible { get; set; }

        public IParentViewModel ParentViewModel { get; set; }

        public bool Selected
        {
            get
            {
                return this.selected;
            }

            set
            {
                // There is no equality check, so every assignment raises the notification and runs
                // one hook. Setting true twice calls ViewSelected twice.
                this.selected = value;
                this.RaisePropertyChanged(() => this.Selected);
                if (this.selected)
                {
                    this.ViewSelected();
                }
                else
                {
                    this.ViewDeselected();
                }
            }
        }

        public abstract bool Required { get; }

        public ControlInfo ViewRight { get; set; }

        public abstract string ViewTitle { get; }

        protected ICheckAuthService CheckAuthService { get; private set; }

        protected IMvxLog MvxLog { get; private set; }

        protected INewControlService NewControlService { get; private set; }

        protected bool ViewIsEnabled
        {
            get
            {
                // With no ControlInfo assigned the view counts as disabled, so a child stays
                // read-only until ViewRight is set.
                if (this.ViewRight == null)
                {
                    return false;
                }
                else
                {
                    return this.ViewRight.Enabled;
                }
            }
        }

        public virtual Task InitializeChild()
        {
            return Task.CompletedTask;
        }

        public virtual void ParentViewAppeared()
        {
            this.ParentIsVisible = true;
        }

        public virtual void ParentViewAppearing()
        {
        }

        public virtual void ParentViewCreated()
        {
        }

        public virtual void ParentViewDestroy(bool viewFinishing)
        {
        }

        public virtual void ParentViewDisappeared()
        {
            this.ParentIsVisible = false;
        }

        public virtual void ParentViewDisappearing()
        {
        }

        public virtual void ViewDeselected()
        {
        }

        public virtual void ViewSelected()
        {
        }

        protected IMvxMainThreadAsyncDispatcher GetAsyncDispatcher()
        {
            // Uses the dispatcher inherited from the MvvmCross base when it is present, and
            // otherwise resolves one from the IoC container.
            return this.AsyncDispatcher ?? Mvx.IoCProvider.Resolve<IMvxMainThreadAsyncDispatcher>();
        }

        protected void ParentNeedUpdate()
        {
            // A child with no parent attached ignores the request.
            if (this.ParentViewModel != null)
            {
                this.ParentViewModel.ParentNeedUpdate();
            }
        }

        private bool selected = false;
    }
}
