/*
 * Base for screens that host child view models. It keeps a list of children, forwards each view
 * lifecycle call to all of them after running its own, and reports which child is selected.
 * Subclasses supply the ChildLoaded event; when it fires, each child is initialized in list order
 * and then refreshes all its properties. The list is locked while lifecycle calls are forwarded
 * and while the selection is read, but not in the ChildLoaded handler.
 */
using System;
using System.Collections.Generic;
using CyveRo.Mobile.Core.Interfaces;
using MvvmCross.Logging;
using DMA.Common.Enums;
using MvvmCross.Commands;
using CyveRo.Mobile.Core.Sal;
using CrossConnectivity = DMA.Common.CrossConnectivity;
using Internet = DMA.Common.CrossConnectivity.IInternetConnectivityService;
using MvvmCross.Localization;
using MvvmCross.Binding.Localization;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.ViewModels.Common
{
    /// <summary>
    /// Base view model for View Model which contains child view model
    /// </summary>
    /// <typeparam name="TChild">The type of the child view model which can be displayed</typeparam>
    public abstract class ParentViewModel<TChild> : LifeViewModel, IParentViewModel
             where TChild : IChildViewModel
    {

        #region Variables privées

        /// <summary>
        /// Childs list in collection
        /// </summary>
        private System.Collections.Generic.List<TChild> childs;

        #endregion

        #region Constructeurs

        protected ParentViewModel(
            ICheckAuthService checkAuthService,
            IProgressView progressView,
            IMessageDialog messDial,
            ITranslationsService transService,
            IBackOfficeConfigService backOfficeConfigService,
            MvvmCross.Navigation.IMvxNavigationService navigationService,
            MvvmCross.Logging.IMvxLogProvider mvxLogProvider,
            ICultureAndGlobalizationService cultureAndGlobalizationService,
            INewControlService newControlService)
            : base
            (
                  checkAuthService,
                  progressView,
                  messDial,
                  transService,
                  backOfficeConfigService,
                  navigationService,
                  mvxLogProvider,
                  cultureAndGlobalizationService,
                  newControlService
            )
        {
            // Created empty and exposed directly through Childs, so subclasses fill this same list
            // in place.
            this.childs = new List<TChild>();
            // ChildLoaded is abstract, so this subscription runs the subclass's add accessor
            // before the subclass constructor body has executed.
            this.ChildLoaded += Child_Loaded;
        }
        #endregion

        #region Events

        public abstract event EventHandler ChildLoaded;

        #endregion

        #region Properties

        /// <summary>
        /// Childs collection
        /// </summary>
        public List<TChild> Childs
        {
            get
            {
                return childs;
            }
        }

        /// <summary>
        /// Index of childs which are selected
        /// </summary>
        public int SelectedChild
        {
            get
            {
                // Stays 0 when no child is selected or the list is empty, so index 0 means both
                // "first selected" and "none selected". With several selected, the lowest index
                // wins: flags false, true, true give 1.
                int selected = 0;
                if (childs != null)
                {
                    lock (childs)
                    {
                        var length = childs.Count;
                        for (int i = 0; i < length; i++)
                        {
                            if (childs[i].Selected)
                            {
                                selected = i;
                                break;
                            }
                        }
                    }
                }
                return selected;
            }
        }

        public abstract bool AreChildLoaded { get; }

        public abstract string TitleView { get; }
        #endregion

        #region Fonctions

        /// <summary>
        /// Parent need to be update
        /// </summary>
        public virtual void ParentNeedUpdate()
        {
            // Refreshes every bound property of the parent; the returned task is not awaited.
            this.RaiseAllPropertiesChanged();
        }
        #endregion

        #region Overrides IViewModel methods

        public override void ViewAppeared()
        {
            // Each lifecycle override runs its own base handler first, so IsVisible is already
            // updated when the children are told, and then it notifies the children in list order
            // under the lock.
            base.ViewAppeared();
            if (childs != null)
            {
                lock (childs)
                {
                    foreach (TChild ch in childs)
                        ch.ParentViewAppeared();
                }
            }
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();
            if (childs != null)
            {
                lock (childs)
                {
                    foreach (TChild ch in childs)
                        ch.ParentViewAppearing();
                }
            }
        }

        public override void ViewCreated()
        {
            base.ViewCreated();
            if (childs != null)
            {
                lock (childs)
                {
                    foreach (TChild ch in childs)
                        ch.ParentViewCreated();
                }
            }
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            // The viewFinishing flag is passed unchanged to the base and to each child.
            base.ViewDestroy(viewFinishing);
            if (childs != null)
            {
                lock (childs)
                {
                    foreach (TChild ch in childs)
                        ch.ParentViewDestroy(viewFinishing);
                }
            }
        }

        public override void ViewDisappeared()
        {
            base.ViewDisappeared();
            if (childs != null)
            {
                lock (childs)
                {
                    foreach (TChild ch in childs)
                        ch.ParentViewDisappeared();
                }
            }
        }

        public override void ViewDisappearing()
        {
            base.ViewDisappearing();
            if (childs != null)
            {
                lock (childs)
                {
                    foreach (TChild ch in childs)
                        ch.ParentViewDisappearing();
                }
            }
        }

        /// <summary>
        /// As an async void event handler it is not awaited by whoever raises ChildLoaded, and its
        /// exceptions are not returned to that caller.
        /// </summary>
        async void Child_Loaded(object sender, EventArgs e)
        {
            // The list is read without the lock and across awaits; List enumeration throws if the
            // list is changed before it finishes.
            foreach (var c in childs)
            {
                // Children are initialized one at a time, each InitializeChild completing before
                // the next starts.
                await c.InitializeChild();
                var childVM = c as MvvmCross.ViewModels.MvxViewModel;  // Done to enable changes on the parent for each childs datasource changes
                // Children that are not MvxViewModel instances are initialized but get no property
                // refresh.
                if (childVM != null)
                    await childVM.RaiseAllPropertiesChanged();
            }
        }
        #endregion
    }
}
