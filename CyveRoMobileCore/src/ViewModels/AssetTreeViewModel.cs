/*
 * Shows the chain of assets above a given asset as a list of strings. MvvmCross calls Prepare with
 * the navigation parameter before Initialize. Initialize then fills AssetTreeList in one of two
 * ways. When an AssetId is given, it fetches the asset's ascendants from IAssetsService. Otherwise
 * it splits the AssetTree string that the caller has already built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DMA.Common.Enums;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.ViewModels.Common;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace CyveRo.Mobile.Core.ViewModels
{
    public class AssetTreeViewModel : LifeViewModel, IMvxViewModel<AssetTreeViewModelParameter>
    {
        /// <summary>
        /// Splitting "A#*#B#*#" on this separator gives "A" and "B", because the trailing empty
        /// entry is removed.
        /// </summary>
        private const string AssetSeparator = "#*#";
        private readonly IAssetsService assetsService;

        /// <summary>
        /// Set only by Prepare and stays null until Prepare runs.
        /// </summary>
        private AssetTreeViewModelParameter assetTreeParameter;

        public IEnumerable<string> AssetTreeList { get; private set; } = new List<string>();

        public AssetTreeViewModel(ICheckAuthService checkAuthService,
                                IProgressView progressView,
                                IMessageDialog messDial,
                                ITranslationsService transService,
                                IBackOfficeConfigService backOfficeConfigService,
                                IMvxNavigationService navigationService,
                                IMvxLogProvider mvxLogProvider,
                                ICultureAndGlobalizationService cultureAndGlobalizationService,
                                INewControlService controlService,
                                IAssetsService assetsService)
            : base(checkAuthService,
                    progressView,
                    messDial,
                    transService,
                    backOfficeConfigService,
                    navigationService,
                    mvxLogProvider,
                    cultureAndGlobalizationService,
                    controlService)
        {
            this.assetsService = assetsService;
        }

        public string TitleView => TranslationsService.GetLabel(Label.AssetTreeTitle);

        public override async Task Initialize()
        {
            await base.Initialize();

            // The checks are repeated because Initialize can run without a prior successful
            // Prepare, and in that case it fails instead of showing an empty tree.
            if (assetTreeParameter == null) throw new ArgumentException("AssetId and AssetTree are empty");
            if (string.IsNullOrEmpty(assetTreeParameter.AssetId) && string.IsNullOrEmpty(assetTreeParameter.AssetTree)) throw new ArgumentException("AssetId and AssetTree are empty");

            // AssetId wins when both AssetId and AssetTree are set, so AssetTree is then ignored.
            if (!string.IsNullOrEmpty(assetTreeParameter.AssetId))
            {
                var ascendants = await assetsService.GetAscendants(assetTreeParameter.AssetId);
                // Each ascendant becomes "Code - Designation", in the order the service returns
                // them.
                AssetTreeList = ascendants.Select(x => $"{x.Code} - {x.Designation}").ToList();
            }
            else
            {
                AssetTreeList = assetTreeParameter.AssetTree.Split(new[] { AssetSeparator }, StringSplitOptions.RemoveEmptyEntries);
            }

            await RaisePropertyChanged(() => AssetTreeList);
        }

        /// <summary>
        /// Rejects a null parameter or one with both fields empty before storing it, so an invalid
        /// parameter fails during navigation and never reaches Initialize.
        /// </summary>
        public void Prepare(AssetTreeViewModelParameter parameter)
        {
            if(parameter == null) throw new ArgumentNullException(nameof(parameter));
            if (string.IsNullOrEmpty(parameter.AssetId) && string.IsNullOrEmpty(parameter.AssetTree)) throw new ArgumentException("AssetId and AssetTree are empty");

            assetTreeParameter = parameter;
        }
    }
}
