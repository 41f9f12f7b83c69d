/*
 * Four clearing cases with implicit integer values 0 to 3, in declaration order.
 */
namespace CyveRo.Mobile.Core.Helpers
{
    public enum ClearData
    {
        UserDisconnected,
        ChangeNetwork,
        ChangeSociety,
        ClearSyncObjects
    }
}
