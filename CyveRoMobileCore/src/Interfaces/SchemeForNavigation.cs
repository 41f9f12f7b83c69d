/*
 * Navigation targets reached through a scheme; their numbers are fixed explicitly.
 */
namespace CyveRo.Mobile.Core.Interfaces
{
    public enum SchemeForNavigation
    {
        AssetScreen = 0,
        CreateWorkRequestFromAsset = 1,
        CreateWorkOrderFromAsset = 2,
        MeterInputScreen = 3
    }

}
