/*
 * Translated label entity tagged WSTranslation; it adds no members, so IBusinessEntity is met by
 * what TranslatedLabelMobile provides.
 */
using DMA.Common.Interfaces;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Helpers;
namespace CyveRo.Mobile.Core.Models
{
    [TypeToUrl("WSTranslation")]
    public class Translation : TranslatedLabelMobile, IBusinessEntity
    {
        #region Constructors and Destructors
        public Translation() {}
        #endregion
    }
}
