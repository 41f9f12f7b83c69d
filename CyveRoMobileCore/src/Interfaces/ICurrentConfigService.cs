/*
 * Exposes the current Config and an async load method.
 */
using CyveRo.Mobile.Core.Models;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.Interfaces
{
    public interface ICurrentConfigService
    {
        Config CurrentConfig { get; }

        Task LoadAsync();

    }
}
