/*
 * Contract with a single awaitable operation, OpenAppInStore, which returns a plain Task.
 */
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.Helpers
{
    public interface IMainLatestVersion
    {
        Task OpenAppInStore();
    }
}
