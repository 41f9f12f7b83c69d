/*
 * Contract that returns a bool from a WOSyncWantedSituation, a required-fields flag and an
 * optional user-checked value.
 */
using DMA.Common.Models;
using CyveRo.Mobile.Core.Helpers;

namespace CyveRo.Mobile.Core.Interfaces
{
    public interface IWOSyncWantedService
    {
        bool ValidateValue(WOSyncWantedSituation situation, bool isRequiredFieldsNok, bool? userCheckedValue);
    }
}
