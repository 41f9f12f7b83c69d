/*
 * Wraps the local database service and the back-office communication service for assets: lookups
 * by id or code, filtered searches, meter and measure readings captured on the device, and online
 * intervention info. Searches pass the entity type, parent and component filters through only when
 * the works parameters enable cost-center display; otherwise they send null or empty strings in
 * their place. Readings are saved locally against an asset and later pushed together by
 * SendMetersInput, which deletes from the store only those the server reports as successful.
 * GetRefComponentsFromAsset fills the RefComponents property that GetComponentInComponents later
 * reads, so that call has to come first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DMA.Common.Enums;
using DMA.Common.Errors;
using DMA.Common.Format;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Exceptions;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using BackOfficeAssetBrand = CyveRo.Mobile.Core.Models.BackOfficeAssetBrand;
using BackOfficeAssetCriticality = CyveRo.Mobile.Core.Models.BackOfficeAssetCriticality;
using BackOfficeAssetFamily = CyveRo.Mobile.Core.Models.BackOfficeAssetFamily;
using BackOfficeAssetInterventionInfo = CyveRo.Mobile.Core.Models.BackOfficeAssetInterventionInfo;
using BackOfficeAssetModel = CyveRo.Mobile.Core.Models.BackOfficeAssetModel;
using BackOfficeAssetState = CyveRo.Mobile.Core.Models.BackOfficeAssetState;


namespace CyveRo.Mobile.Core.Sal
{
	/// <summary>
	/// Apart from RefComponents, the class keeps only the injected services, and each public member
	/// forwards to them with some argument checks and filter rules.
	/// </summary>
	public class AssetsService : IAssetsService
	{
		private readonly IBackOfficeParametersService backOfficeParametersService;
		private readonly IBackOfficeComFactory boComFact;
		private readonly ICultureAndGlobalizationService cultureAndGlobalizationService;
		private readonly IDBService dbService;
		private readonly ILogsService logsService;
		private readonly IMessageDialog messageDialog;
		private readonly ITranslationsService translationsService;
		private readonly ITypeToUrlService typeToUrlService;

		public AssetsService(IDBService db, IBackOfficeComFactory boComFact, ILogsService logsService
			, IMessageDialog messageDialog, ITranslationsService translationsService
			, ICultureAndGlobalizationService cultureAndGlobalizationService
			, IBackOfficeParametersService backOfficeParametersService, ITypeToUrlService typeToUrlService)
		{
			dbService = db;
			this.boComFact = boComFact;
            this.logsService = logsService;
			this.messageDialog = messageDialog;
			this.translationsService = translationsService;
			this.cultureAndGlobalizationService = cultureAndGlobalizationService;
			this.backOfficeParametersService = backOfficeParametersService;
			this.typeToUrlService = typeToUrlService;
		}

		/// <summary>
		/// Component ids from the latest GetRefComponentsFromAsset call. Each call replaces it with
		/// a new list, even when the asset name is empty, so in that case it is left empty.
		/// </summary>
		public IList<ObjectId> RefComponents { get; set; } = new List<ObjectId>();
		
		/// <summary>
		/// Both arguments must be non-null. The reading is removed from the asset's in-memory list
		/// when that list exists, and the stored row is then deleted.
		/// </summary>
		public async Task DeleteMeasureInput(BackOfficeAssetMeasureInput input, BackOfficeAsset asset)
		{
			if (input == null)
			{
				throw new ArgumentNullException(nameof(input));
			}

			if (asset == null)
			{
				throw new ArgumentNullException(nameof(asset));
			}

			asset.MeasureInputs?.Remove(input);
			await dbService.DeleteItemAsync<BackOfficeAssetMeasureInput>(input);
		}

		/// <summary>
		/// Works like DeleteMeasureInput, but for meter readings and the asset's MeterInputs list.
		/// </summary>
		public async Task DeleteMeterInput(BackOfficeAssetMeterInput input, BackOfficeAsset asset)
		{
			if (input == null)
			{
				throw new ArgumentNullException(nameof(input));
			}

			if (asset == null)
			{
				throw new ArgumentNullException(nameof(asset));
			}

			asset.MeterInputs?.Remove(input);
			await dbService.DeleteItemAsync<BackOfficeAssetMeterInput>(input);
		}

		public async Task<IList<BackOfficeAsset>> GetAscendants(string assetId)
		{
			// A null or empty id returns an empty list without querying the store.
			if (string.IsNullOrEmpty(assetId))
			{
				return new List<BackOfficeAsset>();
			}

			return await dbService.GetAssetAscendants(assetId);
		}

		public BackOfficeAssetBrand GetAssetBrand(string id) => dbService.GetItem<BackOfficeAssetBrand>(id);
		
		public BackOfficeAssetCriticality GetAssetCriticality(string id) => dbService.GetItem<BackOfficeAssetCriticality>(id);

		public BackOfficeAssetFamily GetAssetFamily(string id) => dbService.GetItem<BackOfficeAssetFamily>(id);

		public async Task<IList<ObjectId>> GetAssetInterventionHistoryLights(string assetId, string searchText, CancellationToken cancellationToken)
			=> await dbService.GetAssetInterventionHistoryLights(assetId, searchText, cancellationToken);

		public AssetInterventionLine GetAssetInterventionLine(string id) => dbService.GetAssetInterventionLine(id);

		public virtual async Task<BackOfficeAsset> GetAssetLight(string id) => await dbService.GetItemAsync<BackOfficeAsset>(id);

		/// <summary>
		/// Returns null for an empty code. The entity type narrows the lookup only when cost-center
		/// display is enabled; otherwise null is passed in its place.
		/// </summary>
		public virtual async Task<BackOfficeAsset> GetAssetLightByCode(string code, string refBody, EntityType? entityType)
		{
			if (string.IsNullOrEmpty(code))
			{
				return null;
			}

			return await dbService.GetAssetLightByCode(code, refBody, backOfficeParametersService.GetWorksParameters().DisplayCostCenter ? entityType : null);
		}

		public BackOfficeAssetModel GetAssetModel(string id) => dbService.GetItem<BackOfficeAssetModel>(id);

		/// <summary>
		/// When a token is given it is forwarded to the store query. Both branches apply the same
		/// cost-center rule: with display off, the entity type becomes null and the parent and
		/// component references become empty strings. For example, with display off, a call with
		/// EntityType.Component and parent "P1" reaches the store with null, "" and "".
		/// </summary>
		public virtual async Task<IList<ObjectId>> GetAssetsLightWhere(string search, string refBody, EntityType? entityType, string refParent, string refComponent, bool isComponentWithOutAsset, bool isAssetOrComponent, AssetDest assetDest, bool documentRightPerBody, CancellationToken? cancellationToken)
		{
			var isDisplayCostCenter = backOfficeParametersService.GetWorksParameters().DisplayCostCenter;
			if (cancellationToken.HasValue)
			{
				return await dbService.GetAssetsLightWhere(search, refBody, isDisplayCostCenter ? entityType : null, isDisplayCostCenter ? refParent : string.Empty, isDisplayCostCenter ? refComponent : string.Empty, isComponentWithOutAsset, isAssetOrComponent, assetDest, documentRightPerBody, cancellationToken.Value);
			}

			return await dbService.GetAssetsLightWhere(search, refBody, isDisplayCostCenter ? entityType :  null, isDisplayCostCenter ? refParent : string.Empty, isDisplayCostCenter ? refComponent : string.Empty, isComponentWithOutAsset, isAssetOrComponent, assetDest, documentRightPerBody);
		}

		public virtual async Task<IList<ObjectId>> GetAssetsLightWhere(string search, string refBody, EntityType? entityType, string refParent, string refComponent, bool isComponentWithOutAsset, bool isAssetOrComponent, AssetDest assetDest, bool documentRightPerBody)
		{
			var isDisplayCostCenter = backOfficeParametersService.GetWorksParameters().DisplayCostCenter;
			return await dbService.GetAssetsLightWhere(search, refBody, isDisplayCostCenter ? entityType : null, isDisplayCostCenter ? refParent : string.Empty, isDisplayCostCenter ? refComponent : string.Empty, isComponentWithOutAsset, isAssetOrComponent, assetDest, documentRightPerBody);
		}

		/// <summary>
		/// Shorthand with no component filter: the component reference is empty and both component
		/// flags are false.
		/// </summary>
		public virtual async Task<IList<ObjectId>> GetAssetsLightWhere(string search, string refBody, EntityType? entityType, string refParent, AssetDest assetDest, bool documentRightPerBody) => await GetAssetsLightWhere(search, refBody, entityType, refParent, string.Empty, false, false, assetDest, documentRightPerBody);

		public virtual async Task<IList<ObjectId>> GetAssetsLightWhere(string search, string refBody, EntityType? entityType, string refParent, AssetDest assetDest, bool documentRightPerBody, CancellationToken cancellationToken) => await GetAssetsLightWhere(search, refBody, entityType, refParent, string.Empty, false, false, assetDest, documentRightPerBody, cancellationToken);

		public BackOfficeAssetState GetAssetState(string id) => dbService.GetItem<BackOfficeAssetState>(id);

		public async Task<IList<BackOfficeAsset>> GetAssetsWithInputs() => await dbService.GetAssetsWithInputs();

		public async Task<BackOfficeAsset> GetAssetWithChilds(string id) => await dbService.GetAssetWithChilds(id);

		/// <summary>
		/// Returns the code unchanged when it is among the codes of the RefComponents assets, or an
		/// empty string otherwise. The codes are reloaded from the store on every call, so
		/// RefComponents must already have been filled by GetRefComponentsFromAsset.
		/// </summary>
		public virtual async Task<string> GetComponentInComponents(string component)
		{
			var refComponents = await GetRefComponents();
			if (!refComponents.Contains(component))
			{
				return string.Empty;
			}

			return component;
		}

		/// <summary>
		/// Reads the stored info for the asset and runs FromDB with the culture service before
		/// returning it. Returns null when nothing is stored.
		/// </summary>
		public async Task<BackOfficeAssetInterventionInfo> GetInterventionInfo(string assetId)
		{
			var interventionInfo = await dbService.GetItemWhereAsync<BackOfficeAssetInterventionInfo>(x => x.AssetId == assetId);
			interventionInfo?.FromDB(cultureAndGlobalizationService);

			return interventionInfo;
		}

		public async Task<BackOfficeAssetInterventionInfo> GetInterventionInfoOnline(string assetId) => await GetInterventionInfoOnline(assetId, CancellationToken.None);

		/// <summary>
		/// Tests the back-office connection first. If it is unreachable, throws a GMException
		/// holding a user-input warning with the translated no-connection label. When it is
		/// reachable and data comes back, the result is stamped with the current time and the asset
		/// id, and it replaces any stored copy: the old copy is deleted, then the new one is saved.
		/// A null response is returned without touching the store.
		/// </summary>
		public async Task<BackOfficeAssetInterventionInfo> GetInterventionInfoOnline(string assetId, CancellationToken cancellationToken)
		{
			var backOfficeComService = boComFact.GetBOComService();
			var available = await backOfficeComService.TestCurrentConfigAsync(cancellationToken);
			// Stops here if cancellation was requested during the connection test, before any
			// request is sent.
			cancellationToken.ThrowIfCancellationRequested();

			if (available)
			{
				var uri = typeToUrlService.WSAssetInformationInfo(assetId);
				var result = await backOfficeComService.GetItemAsync<BackOfficeAssetInterventionInfo>(uri, cancellationToken);
				if (result != null)
				{
					result.LastSyncDate = cultureAndGlobalizationService.GetDateTimeOffsetNow();
					result.AssetId = assetId;

					var lastInterventionInfo = await GetInterventionInfo(assetId);
					if (lastInterventionInfo != null)
					{
						await dbService.DeleteItemAsync(lastInterventionInfo);
					}

					await dbService.SaveItemAsync(result);
				}

				return result;
			}

			var error = new GmSimpleError
			{
				ErrorType = GmErrorType.Warning,
				ErrorSubtype = GmErrorSubtype.UserInput,
				Message = translationsService.GetLabel(Label.NoInternetConnection)
			};

			throw new GMException(error);
		}

		/// <summary>
		/// Uses the work-request-and-work-order destination and no cancellation token.
		/// </summary>
		public virtual async Task<IList<ObjectId>> GetRefComponentsFromAsset(string assetName, string refBody) => await GetRefComponentsFromAsset(assetName, refBody, AssetDest.IsForWorkRequestAndWorkOrder, null);

		/// <summary>
		/// RefComponents is reset to an empty list before the search, so an empty asset name leaves
		/// it empty. Otherwise it holds the result of a component search that passes the asset name
		/// as the parent reference, subject to the cost-center rule in GetAssetsLightWhere, with
		/// rights per body off.
		/// </summary>
		public virtual async Task<IList<ObjectId>> GetRefComponentsFromAsset(string assetName, string refBody, AssetDest assetDest, CancellationToken? cancellationToken)
		{
			RefComponents = new List<ObjectId>();
			if (!string.IsNullOrEmpty(assetName))
			{
				if (cancellationToken.HasValue)
				{
					RefComponents = await GetAssetsLightWhere(string.Empty, refBody, EntityType.Component, assetName, assetDest, false, cancellationToken.Value);
				}
				else
				{
					RefComponents = await GetAssetsLightWhere(string.Empty, refBody, EntityType.Component, assetName, assetDest, false);
				}
			}
			return RefComponents;
		}

		/// <summary>
		/// True when at least one meter or measure reading is stored, counted across all assets.
		/// </summary>
		public bool HasInput()
		{
			var count = dbService.GetItemsCount<BackOfficeAssetMeterInput>() + dbService.GetItemsCount<BackOfficeAssetMeasureInput>();
			return count > 0;
		}

		public async Task<bool> IsAssetHasMeter(string assetId)
		{
			if (string.IsNullOrEmpty(assetId))
			{
				throw new ArgumentNullException(nameof(assetId));
			}

			return await dbService.IsAssetHasMeterOrMeasure(assetId);
		}

		/// <summary>
		/// Throws on an empty asset id. An empty body id counts as a match; otherwise a link row
		/// for that asset and body must exist.
		/// </summary>
		public bool IsAssetOnBody(string assetId, string bodyId) => string.IsNullOrEmpty(assetId) ? throw new ArgumentNullException(nameof(assetId)) : string.IsNullOrEmpty(bodyId) || dbService.GetItemsCountWhere<BackOfficeAssetBody>(x => x.AssetId == assetId && x.BodyId == bodyId) > 0;

		/// <summary>
		/// All three arguments must be non-null. The input is added to the asset's list, which is
		/// created if null, only when no entry for that measure is there yet. A second input for
		/// the same measure is therefore saved but not added to the list. The input is then tied to
		/// the asset id and the measure id and name before it is saved.
		/// </summary>
		public async Task SaveMeasureInput(BackOfficeAssetMeasureInput input, BackOfficeAssetMeasure measure, BackOfficeAsset asset)
		{
			if (input == null)
			{
				throw new ArgumentNullException(nameof(input));
			}

			if (measure == null)
			{
				throw new ArgumentNullException(nameof(measure));
			}

			if (asset == null)
			{
				throw new ArgumentNullException(nameof(asset));
			}

			if (asset.MeasureInputs?.Any(x => x.MeasureId == measure.Id) != true)
			{
				asset.MeasureInputs = asset.MeasureInputs ?? new List<BackOfficeAssetMeasureInput>();
				asset.MeasureInputs.Add(input);
			}

			input.AssetId = asset.Id;
			input.MeasureId = measure.Id;
			input.MeasureName = measure.Name;
			await dbService.SaveItemAsync(input);
		}

		/// <summary>
		/// Follows the same rules as SaveMeasureInput, keyed by meter id and using MeterInputs.
		/// </summary>
		public async Task SaveMeterInput(BackOfficeAssetMeterInput input, BackOfficeAssetMeter meter, BackOfficeAsset asset)
		{
			if (input == null)
			{
				throw new ArgumentNullException(nameof(input));
			}

			if (meter == null)
			{
				throw new ArgumentNullException(nameof(meter));
			}

			if (asset == null)
			{
				throw new ArgumentNullException(nameof(asset));
			}

			if (asset.MeterInputs?.Any(x => x.MeterId == meter.Id) != true)
			{
				asset.MeterInputs = asset.MeterInputs ?? new List<BackOfficeAssetMeterInput>();
				asset.MeterInputs.Add(input);
			}

			input.AssetId = asset.Id;
			input.MeterId = meter.Id;
			input.MeterName = meter.Name;
			await dbService.SaveItemAsync(input);
		}

		/// <summary>
		/// Returns null when no readings are stored. Otherwise every stored reading is converted
		/// with FromDB, and both kinds are sent in one envelope. Each success list from the server
		/// is matched back to the readings and deleted locally, and readings that do not match stay
		/// stored for a later call. Failures are shown once: the server's own message when there is
		/// exactly one, a translated generic label when there are several. Every failure is logged.
		/// </summary>
		public async Task<SuccessfullAssetReadableInput> SendMetersInput()
		{
			var allInputMeters = await dbService.GetItemsAsync<BackOfficeAssetMeterInput>() ?? new List<BackOfficeAssetMeterInput>();
			var allInputMeasures = await dbService.GetItemsAsync<BackOfficeAssetMeasureInput>() ?? new List<BackOfficeAssetMeasureInput>();
			if (allInputMeters.Count == 0 && allInputMeasures.Count == 0)
			{
				return null;
			}

			foreach (var input in allInputMeters)
			{
				input.FromDB(cultureAndGlobalizationService);
			}

			foreach (var input in allInputMeasures)
			{
				input.FromDB(cultureAndGlobalizationService);
			}

			var backOfficeComService = boComFact.GetBOComService();

			var toSend = new AssetReadablesEnvelope
			{
				MeasureInputs = allInputMeasures.Cast<AppMeasureInputMobile>().ToList(),
				MeterInputs = allInputMeters.Cast<AppMeterInputMobile>().ToList()
			};

			var uri = typeToUrlService.WSSendReadables();
			var result = await backOfficeComService.SendItemAsync<AssetReadablesEnvelope, ResponseEnvelope<ReadableInputResponseResult>>(toSend, uri);
			var successfullAssetReadableInput = new SuccessfullAssetReadableInput
			{
				SuccessfullMeasureInputs = new List<BackOfficeAssetMeasureInput>(),
				SuccessfullMeterInputs = new List<BackOfficeAssetMeterInput>()
			};
			var successfulInputMeters = result?.Result?.SuccessfullInputsMeters;
			if (successfulInputMeters?.Count > 0)
			{
				// Matching is by meter id, so every stored reading for a listed meter is removed.
				// For example, with readings for meters A, A and B and a success list of [A], both
				// A readings are deleted and the B reading stays.
				successfullAssetReadableInput.SuccessfullMeterInputs = allInputMeters.Where(x => successfulInputMeters.Contains(x.MeterId)).ToList();
				await dbService.DeleteItemsAsync<BackOfficeAssetMeterInput>(successfullAssetReadableInput.SuccessfullMeterInputs.ToList());
			}

			var successfulInputMeasures = result?.Result?.SuccessfullInputsMeasures;
			if (successfulInputMeasures?.Count > 0)
			{
				successfullAssetReadableInput.SuccessfullMeasureInputs = allInputMeasures.Where(x => successfulInputMeasures.Contains(x.MeasureId)).ToList();
				await dbService.DeleteItemsAsync<BackOfficeAssetMeasureInput>(successfullAssetReadableInput.SuccessfullMeasureInputs.ToList());
			}

			// A null response or null result gives empty failure lists, so nothing is shown or
			// logged in that case.
			var failedInputMeters = result?.Result?.FailedInputMeters ?? new List<GmPushObjectError>();
			var failedInputMeasures = result?.Result?.FailedInputMeasures ?? new List<GmPushObjectError>();
			var failedInputs = failedInputMeters.Concat(failedInputMeasures);
			if (failedInputs.Any())
			{
				if (failedInputs.Count() == 1)
				{
					messageDialog.SendLightMessage(failedInputs.First().Message);
				}
				else
				{
					messageDialog.SendLightMessage(translationsService.GetLabel(Label.SyncError_OneOrMoreInputsFailed));
				}

				foreach (var fail in failedInputs)
				{
					await logsService.AddLogAsync(fail);
				}
			}

			return successfullAssetReadableInput;
		}

		/// <summary>
		/// Loads each RefComponents id from the store and collects the asset codes in list order.
		/// </summary>
		private async Task<List<string>> GetRefComponents()
		{
			var result = new List<string>();
			foreach (var objectId in RefComponents)
			{
				var asset = await GetAssetLight(objectId.Id);
				result.Add(asset.Code);
			}

			return result;
		}
	}
}
