/*
 * Declares a factory contract that turns a back-office asset additional field into an asset
 * additional field line.
 */
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Interfaces
{
    public interface IAssetAdditionalFieldLineFactory
    {
        #region Methods

        AssetAdditionalFieldLine GetAssetAdditionalFieldLine(BackOfficeAssetAdditionalField field);

        #endregion
    }
}
