/*
 * Object-specific search filters added to the base parameters; ObjectSearchViewModel passes each
 * of them to IObjectsService.
 */
using CyveRo.Mobile.Core.ViewModels.Common;
using DMA.Common.Enums;

namespace CyveRo.Mobile.Core.ViewModels.Objects
{
    public class ObjectSearchViewModelParameters : ItemSearchViewModelParameters
    {        
        public EntityType? EntityType { get; set; }
        public bool IsObjectWithMeter { get; set; }
        public string RefParent { get; set; }
    }
}
