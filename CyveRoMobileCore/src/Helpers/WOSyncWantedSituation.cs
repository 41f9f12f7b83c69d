/*
 * Six cases, implicit values 0 to 5, from OnInitValue to OnPause.
 */
namespace CyveRo.Mobile.Core.Helpers
{
    public enum WOSyncWantedSituation
    {
        OnInitValue,
        OnSetValue,
        OnWOCardSyncButtonClick,
        OnSyncError,
        OnPlay,
        OnPause
    }
}
