/*
 * Contract with a single asynchronous Upgrade step.
 */
using System.Threading.Tasks;
namespace CyveRo.Mobile.Core.Interfaces
{
    public interface IUpgradeService
    {
        Task Upgrade();
    }
}
