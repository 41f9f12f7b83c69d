/*
 * Lets a user view, enter, delete and send meter and measure readings for assets, in one of two
 * modes kept in editSingleAsset. In list mode the screen shows every asset that already holds
 * inputs, with one line per stored input. In single-asset mode (an asset passed to Prepare or
 * picked through SelectAssetCommand) it shows one line per meter and measure of that asset,
 * whether or not it has an input. Every change goes through the same path: look up the asset in
 * currentAssets by id, save or delete through assetsService, then rebuild or replace lines in
 * Readables and re-derive the IsEven/IsLast striping. Initialize must run before any command,
 * because it loads the units that every line and value prompt needs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using DMA.Common.Enums;
using DMA.Common.Exceptions;
using DMA.Common.Extensions;
using CyveRo.Mobile.Core.Exceptions;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.ViewModels.Assets;
using CyveRo.Mobile.Core.ViewModels.Common;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace CyveRo.Mobile.Core.ViewModels.Meters
{
    /// <summary>
    /// The asset handed over by navigation arrives through Prepare, which MvvmCross calls before
    /// Initialize.
    /// </summary>
    public class MetersInputViewModel :
        LifeViewModel, IMvxViewModel<BackOfficeAsset>, IAssetSearch
    {
        #region Private

        private readonly IAssetsService assetsService;
        private readonly IBackOfficeParametersService backOfficeParametersService;
        /// <summary>
        /// Set only by Prepare and read once at the end of Initialize; a null value keeps the
        /// screen in list mode.
        /// </summary>
        private BackOfficeAsset assetParameter;
        private readonly ITemplateService<BackOfficeUnit> unitService;
        /// <summary>
        /// Unit list loaded once in Initialize and shared by every line; value prompts also read it
        /// to show the unit name next to a meter or measure.
        /// </summary>
        private IList<BackOfficeUnit> units;
        /// <summary>
        /// Selects the screen layout: true builds one line per meter and measure of a single asset
        /// and replaces lines in place on edit or delete; false lists only existing inputs and
        /// removes lines once their input is gone.
        /// </summary>
        private bool editSingleAsset = false;

        #endregion Private

        public MetersInputViewModel(ICheckAuthService checkAuthService,
                                    IProgressView progressView,
                                    IMessageDialog messDial,
                                    ITranslationsService transService,
                                    IBackOfficeConfigService backOfficeConfigService,
                                    IBackOfficeParametersService backOfficeParametersService,
                                    IMvxNavigationService navigationService,
                                    IMvxLogProvider mvxLogProvider,
                                    IAssetsService assetsService,
                                    ICultureAndGlobalizationService cultureAndGlobalizationService,
                                    INewControlService newControlService,
                                    ITemplateService<BackOfficeUnit> unitService)

            : base(checkAuthService, progressView, messDial, transService, backOfficeConfigService, navigationService, mvxLogProvider, cultureAndGlobalizationService, newControlService)
        {
            this.backOfficeParametersService = backOfficeParametersService;
            this.assetsService = assetsService;
            this.unitService = unitService;
        }

        /// <summary>
        /// Runs after Prepare. It always builds the list of all pending inputs first, then switches
        /// to the prepared asset if one was given.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();

            // Loaded before any line is created, because CreateLine passes units to every line
            // view model.
            units = await unitService.GetItemsAsync();
            await UpdateMetersWithAllInputs();

            // Re-evaluates whether sending is possible now that the service state is known; the
            // command only rechecks HasInput when this is raised.
            SendMeterCommand.RaiseCanExecuteChanged();
            // editSingleAsset must be true before UpdateMeters runs, since that flag chooses the
            // per-meter layout over the per-input one.
            if (assetParameter != null)
            {
                currentAssets = new List<BackOfficeAsset> { assetParameter };
                AssetName = assetParameter.Code + " - " + assetParameter.Designation;
                editSingleAsset = true;
                UpdateMeters();
            }
        }

        public void Prepare(BackOfficeAsset asset)
        {
            assetParameter = asset;
        }

        #region view

        private string assetName = string.Empty;

        public string AssetName
        {
            get => assetName;
            set => SetProperty(ref assetName, value);
        }

        /// <summary>
        /// Screen title, read from the translation labels on each access.
        /// </summary>
        public string TitleView => TranslationsService.GetLabel(Label.MeterInputHeader);

        #region ClearAssetCommand

        private IMvxAsyncCommand clearAssetCommand;

        public IMvxAsyncCommand ClearAssetCommand
        {
            // The command is created on first access and reused afterwards.
            get => clearAssetCommand ?? (clearAssetCommand = new MvxAsyncCommand(ClearAsset));
        }

        /// <summary>
        /// Only has an effect in single-asset mode. It drops the selected asset and reloads every
        /// asset with pending inputs in list mode.
        /// </summary>
        private async Task ClearAsset()
        {
            if (editSingleAsset)
            {
                AssetName = string.Empty;
                editSingleAsset = false;
                await UpdateMetersWithAllInputs();
            }
        }

        #endregion ClearAssetCommand

        #region ListView

        /// <summary>
        /// Bound list that mixes meter and measure lines. Its order and the IsEven/IsLast flags are
        /// kept consistent by UpdateMeters, the edit methods, UpdateCellOnDelete and
        /// UpdateEvenAndLast.
        /// </summary>
        public ObservableCollection<ReadableLineViewModel> Readables { get; } = new ObservableCollection<ReadableLineViewModel>();

        /// <summary>
        /// Builds a line for a meter; input may be null, which gives a line with no value.
        /// DeleteMeterInput is handed over as the line's delete callback, so a delete started from
        /// the line comes back here.
        /// </summary>
        private MeterLineViewModel CreateLine(BackOfficeAsset asset,
                                              BackOfficeAssetMeter meter,
                                              BackOfficeAssetMeterInput input) =>
            new MeterLineViewModel(meter, input, DeleteMeterInput, units, backOfficeParametersService, CultureAndGlobalizationService)
            {
                AssetName = FormatAssetName(asset),
            };

        /// <summary>
        /// Builds a line for a measure in the same way, with DeleteMeasureInput as the delete
        /// callback.
        /// </summary>
        private MeasureLineViewModel CreateLine(BackOfficeAsset asset,
                                              BackOfficeAssetMeasure measure,
                                              BackOfficeAssetMeasureInput input) =>
            new MeasureLineViewModel(measure, input, DeleteMeasureInput, units, backOfficeParametersService, CultureAndGlobalizationService)
            {
                AssetName = FormatAssetName(asset),
            };

        /// <summary>
        /// Resolves the asset, the measure and the stored input from currentAssets using the ids
        /// carried by the line; if any lookup misses, nothing is deleted. After the service deletes
        /// the input, the line is reset (single-asset mode) or removed and the list restriped (list
        /// mode). The send command is then refreshed, because the deleted input may have been the
        /// last pending one.
        /// </summary>
        private async Task DeleteMeasureInput(MeasureLineViewModel measureLineViewModel)
        {
            var asset = currentAssets.FirstOrDefault(x => x.Id == measureLineViewModel.AssetId);
            if (asset != null)
            {
                var measure = asset.Measures?.FirstOrDefault(x => x.Id == measureLineViewModel.Readable.Id);
                if (measure != null)
                {
                    var input = asset?.MeasureInputs?.FirstOrDefault(x => x.Id == measureLineViewModel.Input.Id);
                    if (input != null)
                    {
                        await assetsService.DeleteMeasureInput(input, asset);
                        UpdateCellOnDelete(asset, measure, measureLineViewModel, true);
                        SendMeterCommand.RaiseCanExecuteChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Meter counterpart of DeleteMeasureInput, with the same lookups and the same line
        /// handling.
        /// </summary>
        private async Task DeleteMeterInput(MeterLineViewModel meterCell)
        {
            var asset = currentAssets.FirstOrDefault(x => x.Id == meterCell.AssetId);
            if (asset != null)
            {
                var meter = asset.Meters?.FirstOrDefault(x => x.Id == meterCell.Readable.Id);
                if (meter != null)
                {
                    var input = asset?.MeterInputs?.FirstOrDefault(x => x.Id == meterCell.Input.Id);
                    if (input != null)
                    {
                        await assetsService.DeleteMeterInput(input, asset);
                        UpdateCellOnDelete(asset, meter, meterCell, true);
                        SendMeterCommand.RaiseCanExecuteChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Prompts for a new measure value and stores it on the existing input, or on a new input
        /// when the line has none or its input is no longer on the asset. Negative values are
        /// accepted for measures, unlike meters. A null result from the prompt leaves everything
        /// unchanged.
        /// </summary>
        private async Task EditMeasureValue(MeasureLineViewModel measureLineViewModel)
        {
            var asset = currentAssets.FirstOrDefault(x => x.Id == measureLineViewModel.AssetId);
            if (asset != null)
            {
                var measure = asset.Measures?.FirstOrDefault(x => x.Id == measureLineViewModel.Readable.Id);
                if (measure != null)
                {
                    var isNewInput = false;
                    BackOfficeAssetMeasureInput input = null;
                    if (measureLineViewModel.Input != null)
                    {
                        input = asset?.MeasureInputs?.FirstOrDefault(x => x.Id == measureLineViewModel.Input.Id);
                    }

                    // The new input is built now but joins asset.MeasureInputs only after a value
                    // is confirmed, so cancelling the prompt leaves no empty entry on the asset.
                    if (input == null)
                    {
                        isNewInput = true;
                        input = new BackOfficeAssetMeasureInput { AssetId = asset.Id, MeasureId = measure.Id, MeasureName = measure.Name };
                    }

                    try
                    {
                        var unit = units.FirstOrDefault(x => x.Id == measure.UnitId);
                        // The prompt title reads "name - unit"; when the unit is unknown or has no
                        // name, a placeholder is shown in its place.
                        var unitDisplay = !string.IsNullOrEmpty(unit?.Name) ? unit.Name : StringHelper.EmptyPlaceHolder;
                        var newValue = await this.MessageDialog.AskDecimalAsync(
                                                                 string.Format(CultureInfo.CurrentCulture, "{0} - {1}", measure.Name, unitDisplay),
                                                                 this.TranslationsService.GetLabel(Label.SetInputValue),
                                                                 this.TranslationsService.GetLabel(Label.MetersIntputInformation),
                                                                 new AskDecimalParameters { AllowEmpty = false, AllowNegative = true });

                        if (newValue != null)
                        {
                            input.Value = newValue.Value;
                            // The input date is reset to now on every edit, so an edited input
                            // becomes the newest one for its asset.
                            input.InputDate = CultureAndGlobalizationService.GetDateTimeOffsetNow();

                            if (isNewInput)
                            {
                                asset.MeasureInputs = asset.MeasureInputs ?? new List<BackOfficeAssetMeasureInput>();
                                asset.MeasureInputs.Add(input);
                            }

                            await assetsService.SaveMeasureInput(input, measure, asset);

                            // In single-asset mode the line keeps its position, and only its own
                            // striping is recomputed, because the row count does not change.
                            if (editSingleAsset)
                            {
                                var index = Readables.IndexOf(measureLineViewModel);
                                Readables[index] = CreateLine(asset, measure, input);
                                Readables[index].IsEven = (index % 2) == 0;
                                Readables[index].IsLast = index == (Readables.Count - 1);
                            }
                            else
                            {
                                // In list mode each asset's lines are ordered newest first, so the
                                // edited line moves to that asset's first position. firstByAsset
                                // can never come after the edited line, so removing at from does
                                // not shift to. Example: an asset's lines sit at 3, 4 and 5;
                                // editing the one at 5 moves it to 3, the others shift to 4 and 5,
                                // and the whole list is restriped.
                                var from = Readables.IndexOf(measureLineViewModel);
                                var firstByAsset = Readables.FirstOrDefault(x => x.AssetId == measureLineViewModel.AssetId);
                                var to = Readables.IndexOf(firstByAsset);

                                if (from != to)
                                {
                                    Readables.RemoveAt(from);
                                    Readables.Insert(to, CreateLine(asset, measure, input));
                                    UpdateEvenAndLast();
                                }
                                else
                                {
                                    Readables[from] = CreateLine(asset, measure, input);
                                    Readables[from].IsEven = (from % 2) == 0;
                                    Readables[from].IsLast = from == (Readables.Count - 1);
                                }
                            }

                            SendMeterCommand.RaiseCanExecuteChanged();
                        }
                    }
                    catch (TaskCanceledException)
                    {
                        MvxLog.Trace($"Meter edition cancelled");
                    }
                }
            }
        }

        /// <summary>
        /// Meter counterpart of EditMeasureValue: same lookups, same input creation, same line
        /// placement. The only difference is that negative values are refused, so a meter reading
        /// must be zero or more.
        /// </summary>
        private async Task EditMeterValue(MeterLineViewModel meterCell)
        {
            var asset = currentAssets.FirstOrDefault(x => x.Id == meterCell.AssetId);
            if (asset != null)
            {
                var meter = asset.Meters?.FirstOrDefault(x => x.Id == meterCell.Readable.Id);
                if (meter != null)
                {
                    var isNewInput = false;
                    BackOfficeAssetMeterInput input = null;
                    if (meterCell.Input != null)
                    {
                        input = asset?.MeterInputs?.FirstOrDefault(x => x.Id == meterCell.Input.Id);
                    }

                    // A new input joins asset.MeterInputs only once a value is confirmed.
                    if (input == null)
                    {
                        isNewInput = true;
                        input = new BackOfficeAssetMeterInput { AssetId = asset.Id, MeterId = meter.Id, MeterName = meter.Name };
                    }

                    try
                    {
                        var unit = units.FirstOrDefault(x => x.Id == meter.UnitId);
                        var unitDisplay = !string.IsNullOrEmpty(unit?.Name) ? unit.Name : StringHelper.EmptyPlaceHolder;
                        var newValue = await this.MessageDialog.AskDecimalAsync(
                                                                 string.Format(CultureInfo.CurrentCulture, "{0} - {1}", meter.Name, unitDisplay),
                                                                 this.TranslationsService.GetLabel(Label.SetInputValue),
                                                                 this.TranslationsService.GetLabel(Label.MetersIntputInformation),
                                                                 new AskDecimalParameters { AllowEmpty = false, AllowNegative = false });

                        if (newValue != null)
                        {
                            input.Value = newValue.Value;
                            input.InputDate = CultureAndGlobalizationService.GetDateTimeOffsetNow();

                            if (isNewInput)
                            {
                                asset.MeterInputs = asset.MeterInputs ?? new List<BackOfficeAssetMeterInput>();
                                asset.MeterInputs.Add(input);
                            }

                            await assetsService.SaveMeterInput(input, meter, asset);

                            // Single-asset mode: the line is replaced at the same index.
                            if (editSingleAsset)
                            {
                                var index = Readables.IndexOf(meterCell);
                                Readables[index] = CreateLine(asset, meter, input);
                                Readables[index].IsEven = (index % 2) == 0;
                                Readables[index].IsLast = index == (Readables.Count - 1);
                            }
                            else
                            {
                                // List mode: the edited line moves to the top of its asset's
                                // group, since its date is now the newest.
                                var from = Readables.IndexOf(meterCell);
                                var firstByAsset = Readables.FirstOrDefault(x => x.AssetId == meterCell.AssetId);
                                var to = Readables.IndexOf(firstByAsset);

                                if (from != to)
                                {
                                    Readables.RemoveAt(from);
                                    Readables.Insert(to, CreateLine(asset, meter, input));
                                    UpdateEvenAndLast();
                                }
                                else
                                {
                                    Readables[from] = CreateLine(asset, meter, input);
                                    Readables[from].IsEven = (from % 2) == 0;
                                    Readables[from].IsLast = from == (Readables.Count - 1);
                                }
                            }

                            SendMeterCommand.RaiseCanExecuteChanged();
                        }
                    }
                    catch (TaskCanceledException)
                    {
                        MvxLog.Trace($"Meter edition cancelled");
                    }
                }
            }
        }

        #endregion ListView

        #region EditValueCommand

        private IMvxAsyncCommand<ReadableLineViewModel> editLineCommand;

        public IMvxAsyncCommand<ReadableLineViewModel> EditLineCommand
        {
            get => this.editLineCommand ?? (editLineCommand = new MvxAsyncCommand<ReadableLineViewModel>(EditReadableValue));
        }

        /// <summary>
        /// Dispatches on the runtime type of the tapped line; a line of any other type is ignored.
        /// </summary>
        private async Task EditReadableValue(ReadableLineViewModel readableLineViewModel)
        {
            switch (readableLineViewModel)
            {
                case MeterLineViewModel meterLineViewModel:
                    await EditMeterValue(meterLineViewModel);
                    break;

                case MeasureLineViewModel measureLineViewModel:
                    await EditMeasureValue(measureLineViewModel);
                    break;
            }
        }

        #endregion EditValueCommand

        #region SelectAssetCommand

        private IMvxAsyncCommand searchAssetCommand;

        public IMvxAsyncCommand SelectAssetCommand
        {
            get => searchAssetCommand ?? (searchAssetCommand = new MvxAsyncCommand(ExecuteSearchAsset));
        }

        /// <summary>
        /// Opens the asset search for meter lists. A returned asset switches the screen to
        /// single-asset mode showing that asset's meters and measures. A null result or null item
        /// leaves the current list untouched, and a cancelled search is only logged.
        /// </summary>
        private async Task ExecuteSearchAsset()
        {
            try
            {
                var retAsset = await this.NavigationService.Navigate<AssetSearchViewModel, AssetSearchViewModelParameters, ItemSearchViewModelResult<BackOfficeAsset>>(
                                                                                                                             new AssetSearchViewModelParameters { RefBody = string.Empty, SearchText = string.Empty, IsVerifyItemExist = true, EntityType = EntityType.Asset, AssetDest = AssetDest.IsForMeterList, ItemWithChilds = true, DocumentRightsPerBody = backOfficeParametersService.GetAssetParameters().DocumentRightPerBody });
                if (retAsset?.Item != null)
                {
                    var asset = retAsset.Item;
                    currentAssets = new List<BackOfficeAsset> { asset };
                    AssetName = asset.Code + " - " + asset.Designation;
                    editSingleAsset = true;
                    UpdateMeters();
                }
            }
            catch (TaskCanceledException)
            {
                MvxLog.Trace($"Asset Selection cancelled");
            }
        }

        #endregion SelectAssetCommand

        #region SendMeterCommand

        /// <summary>
        /// Pending inputs are tracked by the service, not by this view model, so the send button
        /// depends on assetsService state. It is re-read only when RaiseCanExecuteChanged is
        /// raised.
        /// </summary>
        private bool SendEnabled => assetsService.HasInput();

        private IMvxAsyncCommand sendMeterCommand;

        public IMvxAsyncCommand SendMeterCommand
        {
            // The predicate is wired to SendEnabled, so the button is disabled while the service
            // reports no pending input.
            get => sendMeterCommand ?? (sendMeterCommand = new MvxAsyncCommand(ExecuteSendMeter, () => SendEnabled));
        }

        /// <summary>
        /// Sends every pending input through the service, then removes each input it reports as
        /// successful from its asset and updates the matching line. Restriping is done once at the
        /// end rather than once per removed line. If nothing succeeded or no assets are loaded, the
        /// view is left as it was. Any exception is logged and not rethrown.
        /// </summary>
        private async Task ExecuteSendMeter()
        {
            try
            {
                SuccessfullAssetReadableInput successfullAssetReadableInput = null;
                // The assignment happens inside the delegate, so the result is only set if
                // ExecuteSyncFunctionAsync actually runs it; otherwise it stays null and the
                // update below is skipped.
                await ExecuteSyncFunctionAsync(TranslationsService.GetLabel(Label.MetersSendingData), async () =>
                                                         {
                                                             successfullAssetReadableInput = await assetsService.SendMetersInput();
                                                         });

                var successfullMeters = successfullAssetReadableInput?.SuccessfullMeterInputs;
                var successfullMeasure = successfullAssetReadableInput?.SuccessfullMeasureInputs;
                if ((successfullMeters?.Count > 0 || successfullMeasure?.Count > 0) && currentAssets?.Count > 0)
                {
                    if (successfullMeters != null)
                    {
                        foreach (var toDelete in successfullMeters)
                        {
                            var asset = currentAssets.FirstOrDefault(x => x.Id == toDelete.AssetId);

                            var meter = asset?.Meters.FirstOrDefault(x => x.Id == toDelete.MeterId);
                            // The input is removed from the asset even when its meter is not
                            // found, so it is no longer listed once the screen is rebuilt.
                            asset?.MeterInputs?.Remove(toDelete);

                            if (asset != null && meter != null)
                            {
                                // The line is matched by asset id and readable id, because a
                                // reported input is not the object held by the line.
                                var meterCell = Readables.FirstOrDefault(x => x.AssetId == toDelete.AssetId && x.Readable.Id == toDelete.MeterId);
                                if (meterCell != null)
                                {
                                    // false defers restriping to the single UpdateEvenAndLast call
                                    // after both loops.
                                    UpdateCellOnDelete(asset, meter, meterCell, false);
                                }
                            }
                        }
                    }

                    if (successfullMeasure != null)
                    {
                        foreach (var toDelete in successfullMeasure)
                        {
                            var asset = currentAssets.FirstOrDefault(x => x.Id == toDelete.AssetId);

                            var measure = asset?.Measures.FirstOrDefault(x => x.Id == toDelete.MeasureId);
                            asset?.MeasureInputs?.Remove(toDelete);

                            if (asset != null && measure != null)
                            {
                                var meterCell = Readables.FirstOrDefault(x => x.AssetId == toDelete.AssetId && x.Readable.Id == toDelete.MeasureId);
                                if (meterCell != null)
                                {
                                    UpdateCellOnDelete(asset, measure, meterCell, false);
                                }
                            }
                        }
                    }

                    UpdateEvenAndLast();
                }
            }
            catch (GMException x)
            {
                MvxLog.TraceException($"Exception in {nameof(ExecuteSendMeter)}", x);
            }
            catch (Exception x)
            {
                MvxLog.TraceException($"Exception in {nameof(ExecuteSendMeter)}", x);
            }
        }

        /// <summary>
        /// Builds the label shown on each line. Example: Code "P12" with Designation "Pump" gives
        /// "P12 - Pump"; with an empty designation it gives "P12"; with an empty code it gives just
        /// "Pump". A null asset or two empty fields give an empty string.
        /// </summary>
        private string FormatAssetName(BackOfficeAsset asset)
        {
            var codeEmpty = string.IsNullOrEmpty(asset?.Code);
            var designationEmpty = string.IsNullOrEmpty(asset?.Designation);
            if (codeEmpty && designationEmpty)
            {
                return string.Empty;
            }

            if (!codeEmpty && !designationEmpty)
            {
                return string.Format(CultureInfo.CurrentCulture, "{0} - {1}", asset.Code, asset.Designation);
            }

            if (!codeEmpty)
            {
                return asset.Code;
            }

            return asset.Designation;
        }

        /// <summary>
        /// In single-asset mode every meter stays listed, so the line is rebuilt with no input at
        /// the same index. In list mode a line exists only while it has an input, so the line is
        /// removed. Pass false for updateEvenAndLast when several lines are removed in one batch,
        /// and restripe once afterwards.
        /// </summary>
        private void UpdateCellOnDelete(BackOfficeAsset asset, BackOfficeAssetMeter meter, ReadableLineViewModel meterCell, bool updateEvenAndLast)
        {
            if (editSingleAsset)
            {
                var index = Readables.IndexOf(meterCell);
                Readables[index] = CreateLine(asset, meter, null);
                Readables[index].IsEven = (index % 2) == 0;
                Readables[index].IsLast = index == (Readables.Count - 1);
            }
            else
            {
                Readables.Remove(meterCell);
                if (updateEvenAndLast)
                {
                    UpdateEvenAndLast();
                }
            }
        }

        /// <summary>
        /// Measure counterpart of the meter overload, with the same two modes.
        /// </summary>
        private void UpdateCellOnDelete(BackOfficeAsset asset, BackOfficeAssetMeasure measure, ReadableLineViewModel meterCell, bool updateEvenAndLast)
        {
            if (editSingleAsset)
            {
                var index = Readables.IndexOf(meterCell);
                Readables[index] = CreateLine(asset, measure, null);
                Readables[index].IsEven = (index % 2) == 0;
                Readables[index].IsLast = index == (Readables.Count - 1);
            }
            else
            {
                Readables.Remove(meterCell);
                if (updateEvenAndLast)
                {
                    UpdateEvenAndLast();
                }
            }
        }

        #endregion SendMeterCommand

        /// <summary>
        /// Recomputes striping from scratch. Rows at even indexes, starting with 0, get IsEven,
        /// which matches the true starting value used by UpdateMeters. IsLast is cleared on every
        /// row and then set on the final one. An empty list is left as it is.
        /// </summary>
        private void UpdateEvenAndLast()
        {
            var count = Readables?.Count ?? 0;
            if (count > 0)
            {
                for (var i = 0; i < count; i++)
                {
                    Readables[i].IsEven = (i % 2) == 0;
                    Readables[i].IsLast = false;
                }

                Readables[count - 1].IsLast = true;
            }
        }

        #endregion view

        #region Logic

        /// <summary>
        /// Assets currently shown. Every edit, delete and send resolves lines back to an asset here
        /// through AssetId, so a line whose asset is missing from this list is ignored by those
        /// operations. It is replaced as a whole on each selection or reload.
        /// </summary>
        private IList<BackOfficeAsset> currentAssets = new List<BackOfficeAsset>();

        /// <summary>
        /// Rebuilds Readables from currentAssets, with assets ordered by Code and a null code
        /// sorting as empty. Null collections on each asset are replaced by empty lists, so later
        /// lookups, Add and Remove calls work.
        /// </summary>
        private void UpdateMeters()
        {
            Readables.Clear();
            if (currentAssets != null)
            {
                var count = true;
                foreach (var asset in currentAssets.OrderBy(x => x.Code ?? string.Empty))
                {
                    asset.MeterInputs = asset.MeterInputs ?? new List<BackOfficeAssetMeterInput>();
                    asset.MeasureInputs = asset.MeasureInputs ?? new List<BackOfficeAssetMeasureInput>();
                    asset.Meters = asset.Meters ?? new List<BackOfficeAssetMeter>();
                    asset.Measures = asset.Measures ?? new List<BackOfficeAssetMeasure>();

                    // Single-asset mode: every meter line comes before every measure line. Each
                    // line takes the first input whose id matches, so when several inputs share a
                    // meter or measure only one of them is shown.
                    if (editSingleAsset)
                    {
                        foreach (var meter in asset.Meters)
                        {
                            // AssetId is written onto meters, measures and inputs so that the
                            // lines carry the id later used to find the asset in currentAssets.
                            meter.AssetId = asset.Id;
                            var input = asset.MeterInputs?.FirstOrDefault(x => x.MeterId == meter.Id);
                            if (input != null)
                            {
                                input.AssetId = asset.Id;
                            }

                            var meterCell = CreateLine(asset, meter, input);
                            // count alternates true/false per added row, so the first row is even,
                            // like index 0 in UpdateEvenAndLast.
                            meterCell.IsEven = count;
                            meterCell.IsLast = false;
                            Readables.Add(meterCell);
                            count = !count;
                        }

                        foreach (var measure in asset.Measures)
                        {
                            measure.AssetId = asset.Id;
                            var input = asset.MeasureInputs?.FirstOrDefault(x => x.MeasureId == measure.Id);
                            if (input != null)
                            {
                                input.AssetId = asset.Id;
                            }

                            var measureCell = CreateLine(asset, measure, input);
                            measureCell.IsEven = count;
                            measureCell.IsLast = false;
                            Readables.Add(measureCell);
                            count = !count;
                        }
                    }
                    else
                    {
                        // List mode: one line per input, newest first, with all meter inputs
                        // before all measure inputs for each asset. An input whose meter is not on
                        // the asset produces no line.
                        foreach (var input in asset.MeterInputs.OrderByDescending(x => x.InputDate))
                        {
                            input.AssetId = asset.Id;
                            var meter = asset.Meters?.FirstOrDefault(x => x.Id == input.MeterId);
                            if (meter != null)
                            {
                                meter.AssetId = asset.Id;
                                var meterCell = CreateLine(asset, meter, input);
                                meterCell.IsEven = count;
                                meterCell.IsLast = false;
                                Readables.Add(meterCell);
                                count = !count;
                            }
                        }

                        foreach (var input in asset.MeasureInputs.OrderByDescending(x => x.InputDate))
                        {
                            input.AssetId = asset.Id;
                            var measure = asset.Measures?.FirstOrDefault(x => x.Id == input.MeasureId);
                            if (measure != null)
                            {
                                measure.AssetId = asset.Id;
                                var measureCell = CreateLine(asset, measure, input);
                                measureCell.IsEven = count;
                                measureCell.IsLast = false;
                                Readables.Add(measureCell);
                                count = !count;
                            }
                        }
                    }
                }
            }

            // Rows are added with IsLast false, so only the final row is marked after the loop.
            if (Readables.Any())
            {
                Readables.Last().IsLast = true;
            }
        }

        #endregion Logic

        #region initialize

        /// <summary>
        /// Returns to list mode over every asset with pending inputs. The flag is cleared before
        /// UpdateMeters, which reads it to choose the layout.
        /// </summary>
        private async Task UpdateMetersWithAllInputs()
        {
            AssetName = string.Empty;
            editSingleAsset = false;
            currentAssets = await assetsService.GetAssetsWithInputs();
            UpdateMeters();
        }

        #endregion initialize
    }
}
