/*
 * Allowed-state entry for work orders, exposing its inherited Id through IBusinessEntity; its
 * constructor adds nothing.
 */
using DMA.Common.Interfaces;
using DMA.Common.Models;

namespace CyveRo.Mobile.Core.Models
{
    public class WOAuthorizedState : AllowedStateMobile, IBusinessEntity
    {
        public WOAuthorizedState()
        {
        }

        string IBusinessEntity.Id { get => base.Id; set => base.Id = value; }
    }
}
