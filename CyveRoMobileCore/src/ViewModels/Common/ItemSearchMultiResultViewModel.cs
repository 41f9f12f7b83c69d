/*
 * A multi-select search screen that keeps one set of chosen item ids for as long as the screen
 * lives. Prepare seeds the set from the parameters, and tapping a cell toggles its id in or out of
 * the set. Cells built by the base loader are marked selected when their id is in the set. On
 * confirmation, the set is turned into loaded items and returned as the screen's result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using Microsoft.Extensions.Logging;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using DMA.Common.Interfaces;

namespace CyveRo.Mobile.Core.ViewModels.Common
{
    public abstract class ItemSearchMultiResultViewModel <TItem, TCell, TSearchViewModelParameters>
        : ItemSearchBaseViewModel <TItem, TCell, TSearchViewModelParameters,
            ItemSearchViewModelMultiResult<TItem>>
        where TItem : class, IBusinessEntity, new()
        where TCell : ItemCell, ILazyLoadCell
        where TSearchViewModelParameters : ItemSearchMultiResultViewModelParameters<TItem>, new()
    {
        /// <summary>
        /// Holds the chosen ids independently of any cell, so a cell that is reloaded can be
        /// re-marked from it. Duplicate ids collapse into one entry.
        /// </summary>
        private readonly HashSet<string> preselectedItems = new HashSet<string>();
        protected ItemSearchMultiResultViewModel(
            ICheckAuthService checkAuthService,
            IProgressView progressView,
            IMessageDialog messDial,
            ITranslationsService transService,
            IBackOfficeConfigService backOfficeConfigService,
            IMvxNavigationService navigationService,
            ILoggerProvider loggerProvider,
            ICultureAndGlobalizationService cultureAndGlobalizationService,
            INewControlService newControlService,
            IMvxIoCProvider mvxIoCProvider
        ) :
            base(checkAuthService, progressView, messDial, transService, backOfficeConfigService, navigationService,
                loggerProvider, cultureAndGlobalizationService, newControlService, mvxIoCProvider)
        {
        }

        public override bool QRCodeButtonVisible => false;

        public override void Prepare(TSearchViewModelParameters parameter)
        {
            base.Prepare(parameter);
            // A null parameter or a null SelectedItems list leaves the set empty. Prepare has to
            // run before cells load for preselected items to appear selected.
            if (((ItemSearchMultiResultViewModelParameters<TItem>)parameter!)?.SelectedItems != null)
            {
                foreach (var item in parameter.SelectedItems)
                {
                    preselectedItems.Add(item.Id);
                }
            }
        }

        protected override async Task ExecuteSelectItem(TCell itemCell)
        {
            if(itemCell is null) return;
            // Tapping the same cell twice leaves both the set and the cell as they were before.
            if (itemCell.IsSelected)
            {
                itemCell.IsSelected = false;
                preselectedItems.Remove(itemCell.Id);
            }
            else
            {
                itemCell.IsSelected = true;
                preselectedItems.Add(itemCell.Id);
            }
            // Raises change notifications for every property so the bound cell redraws its
            // selected state.
            await itemCell.RaiseAllPropertiesChanged();
        }

        protected override async Task ExecuteValid()
        {
            // Every id in the id set is returned, including a preselected id whose cell was never
            // loaded. Items load one at a time in list order and the
            // screen closes only after the last one.
            var selectedItems = preselectedItems.ToList();
            var r = new ItemSearchViewModelMultiResult<TItem>();
            foreach (var item in selectedItems)
            {
                r.Items.Add(await GetItemLight(item));
            }
            await NavigationService.Close(this, r);
        }

        protected override TCell LoadItemCell(ObjectId oId)
        {
            var c = base.LoadItemCell(oId);
            if (c is null) return null;
            // This only ever sets the flag to true. A cell whose id is not in the set keeps
            // whatever IsSelected value the base loader gave it.
            if ( preselectedItems.Contains(c.Id) ) c.IsSelected = true;
            return c;
        }
    }
}
