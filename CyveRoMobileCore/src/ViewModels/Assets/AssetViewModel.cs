/*
 * Drives an asset detail screen whose data is kept in the shared editing document and
 * reference-counted across open screens. Prepare stores the asset id, and Initialize then reuses
 * the cached entry or fetches it before building the child tabs. The children are filtered by an
 * optional predicate on the asset and by control visibility rights, and ChildLoaded is raised once
 * they exist. ViewDestroy releases this screen's reference, drops the entry when the last one
 * goes, and completes CloseCompletionSource for any caller awaiting the close.
 */
using CyveRo.Mobile.Core.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.Logging;
using MvvmCross.ViewModels;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.ViewModels.Common;
using DMA.Common.Enums;

namespace CyveRo.Mobile.Core.ViewModels.Assets
{
	public class AssetViewModel : ParentViewModel<AssetChildViewModel>, IMvxViewModel<string, bool>
	{
		readonly IAssetsService assetsService;
		readonly ICurrentEditingDocument currentEditingDocument;

        private string assetId;
		/// <summary>
		/// Set in Initialize from the asset's entity type; it picks the component or asset label
		/// for the title.
		/// </summary>
		public bool isComponent = false;
        /// <summary>
        /// Becomes true only at the end of CreateChilds.
        /// </summary>
        private bool areChildLoaded = false;

        public AssetViewModel(
			ICheckAuthService checkAuthService,
			IProgressView progressView,
			IMessageDialog messDial,
			ITranslationsService transService,
			IBackOfficeConfigService backOfficeConfigService,
			IMvxNavigationService navigationService,
			IMvxLogProvider mvxLogProvider,
			ICultureAndGlobalizationService cultureAndGlobalizationService,
			INewControlService newControlService,
			ICurrentEditingDocument currentEditingDocument,
			IAssetsService assetsService)
			: base(checkAuthService, progressView, messDial, transService, backOfficeConfigService, navigationService, mvxLogProvider, cultureAndGlobalizationService, newControlService)
        {
			this.assetsService = assetsService;
			this.currentEditingDocument = currentEditingDocument;
        }

		public override event EventHandler ChildLoaded;
		public override bool AreChildLoaded
        {
            get { return areChildLoaded; }
        }

        /// <summary>
        /// Reads through the shared dictionary on every access; if the id is missing,
        /// FirstOrDefault yields a default pair and the asset is null.
        /// </summary>
        private BackOfficeAsset Asset
        {
            get
            {
                return currentEditingDocument.Assets.FirstOrDefault(o => o.Key == assetId).Value?.BackOfficeAsset;
            }
        }

		/// <summary>
		/// Completed with true when the view finishes, so a caller awaiting this task learns that
		/// the screen closed.
		/// </summary>
		public TaskCompletionSource<object> CloseCompletionSource { get; set; }
        public override string TitleView
        {
            get
            {
                var title = isComponent ? TranslationsService.GetLabel(Label.Asset_Component) : TranslationsService.GetLabel(Label.Asset_Title);
                // With label L and code C this gives "L : C"; a null or empty code, or a missing
                // asset, gives just the label.
                return !string.IsNullOrEmpty(Asset?.Code) ? string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0} : {1}", title, Asset.Code) : title;
            }

        }

        protected override bool CheckConnectionAuto => false;

        protected override bool NeedCloseOnAuthDenied => true;

		public override async Task Initialize()
        {
			await base.Initialize();

			if (!string.IsNullOrEmpty(assetId))
			{
                // A second screen on the same asset increments the count instead of fetching the
                // asset again.
                if (currentEditingDocument.Assets.ContainsKey(assetId))
                {
                    currentEditingDocument.Assets[assetId].InstancesCount++;
                }
                else
                {
                    currentEditingDocument.Assets.Add(assetId, new EditingBackOfficeAsset
                    {
                        InstancesCount = 1,
                        BackOfficeAsset = await assetsService.GetAssetWithChilds(assetId)
                    });
                }
            }

			// Throws when no entry exists, for example when Prepare gave an empty id so nothing
			// was loaded.
			if (currentEditingDocument == null || !currentEditingDocument.Assets.ContainsKey(assetId) || currentEditingDocument.Assets[assetId] == null)
				throw new NullReferenceException("can't find the asset");
			// The stored entity type string is compared with the enum member's name.
			isComponent = currentEditingDocument.Assets[assetId].BackOfficeAsset.EntityType == EntityType.AssetComponent.ToString();

            // Children are built before the title notification, because the title and children
            // both rely on the loaded asset.
            CreateChilds();
			await RaisePropertyChanged(() => TitleView);
        }

		public void Prepare(string parameter)
		{
            assetId = parameter;
		}

		public override void ViewDestroy(bool viewFinishing)
		{
            // Reference count: with a count of 2 the entry stays at 1; with a count of 1 the asset
            // is cleared and the entry removed, so the next open fetches it again.
            if (currentEditingDocument.Assets.ContainsKey(assetId))
            {
                if (currentEditingDocument.Assets[assetId].InstancesCount > 1) { currentEditingDocument.Assets[assetId].InstancesCount--; }
                else
                {
                    currentEditingDocument.Assets[assetId].BackOfficeAsset = null;
                    currentEditingDocument.Assets.Remove(assetId);
                }
            }

            // Only a finishing view completes the source, and only while its task is still
            // pending.
            if (viewFinishing && CloseCompletionSource != null && !CloseCompletionSource.Task.IsCompleted && !CloseCompletionSource.Task.IsFaulted)
				CloseCompletionSource?.TrySetResult(true);

			base.ViewDestroy(viewFinishing);
		}

		void CreateChilds()
		{
			lock (Childs)
			{
				// Each tuple holds a child view model type, the control id used for rights lookup,
				// and an optional predicate on the asset; a null predicate means the child is
				// always considered.
				var pCViewModels = new List<Tuple<Type, ControlIdentifier, Func<BackOfficeAsset, bool>>>
				{
					new Tuple<Type, ControlIdentifier, Func<BackOfficeAsset, bool>>(typeof(AssetInfoViewModel), ControlIdentifier.AssetInfo, null),
					new Tuple<Type, ControlIdentifier, Func<BackOfficeAsset, bool>>(typeof(AssetFileViewModel), ControlIdentifier.AssetFile, x => x?.Files?.Count > 0), //show this control only if files are present
					new Tuple<Type, ControlIdentifier, Func<BackOfficeAsset, bool>>(typeof(AssetHistoryViewModel), ControlIdentifier.AssetHistory, null),
				};

				foreach (var pCViewModel in pCViewModels)
				{
					// For example, an asset with zero files fails the predicate, so
					// AssetFileViewModel is skipped.
					if (pCViewModel.Item3 == null || pCViewModel.Item3(Asset))
					{
						// The first body's id is used, or an empty string when the asset has no
						// bodies.
						var bodyId = Asset?.Bodies?.FirstOrDefault()?.BodyId ?? string.Empty;
						var viewRight = NewControlService.GetControlInfoForBodyOrShared(pCViewModel.Item2, bodyId, Asset.IsSharedData);
						// A child is created only when rights exist for it and mark it visible.
						if (viewRight != null && viewRight.Visible)
						{
							// Built through the IoC container so its dependencies are injected,
							// then wired to this asset and parent.
							var vm = Mvx.IoCProvider.IoCConstruct(pCViewModel.Item1) as AssetChildViewModel;
							vm.AssetId = assetId;
							vm.ParentViewModel = this;
							vm.ViewRight = viewRight;
							Childs.Add(vm);
						}
					}
				}

				// The first child that was added starts out selected.
				if (Childs.Any())
					Childs.First().Selected = true;
			}

            // The flag is set and ChildLoaded raised after the lock is released.
            areChildLoaded = true;
			ChildLoaded?.Invoke(this, System.EventArgs.Empty);
		}
	}
}
