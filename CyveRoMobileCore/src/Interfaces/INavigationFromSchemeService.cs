/*
 * Contract for navigating to an object named by type and id, plus a check for a pending navigation
 * request.
 */
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.Interfaces
{
    public interface INavigationFromSchemeService
    {
        Task CheckIfRequestNavigation();
        Task RequestNavigation(string requestedObjectType, string requestedObjectId);
    }
}
