/*
 * Back-office work request type, tagged with a TypeToUrl key and displayed by its code and name.
 */
using DMA.Common.Interfaces;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;

namespace CyveRo.Mobile.Core.Models
{
    [TypeToUrl("WSWorkingRequestType")]
    public class BackOfficeWorkingRequestType
        : BackOfficeWorkingRequestTypeMobile<BackOfficeWorkingRequestTypeBody>
        , IBusinessEntity
        , IDeltaSyncItem
    {
        #region METHODS
        /// <summary>
        /// With Code "A1" and Name "Leak" this gives "A1 Leak"; a null or empty Code gives "--"
        /// whatever the name.
        /// </summary>
        public override string ToString()
        {
            return !string.IsNullOrEmpty(Code) ? Code + " " + Name : "--";
        }
        #endregion

        string IBusinessEntity.Id { get => base.Id; set => base.Id = value; }
    }
}
