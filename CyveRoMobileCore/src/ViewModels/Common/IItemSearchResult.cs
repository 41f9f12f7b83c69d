/*
 * Lets a search result for a business entity type be flagged as fake.
 */
using DMA.Common.Interfaces;

namespace CyveRo.Mobile.Core.ViewModels.Common
{
    public interface IItemSearchResult<TItem> where TItem : class, IBusinessEntity, new()
    {
        #region Properties

        bool IsFake { get; set; }

        #endregion
    }
}
