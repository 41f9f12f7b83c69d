using System.Threading.Tasks;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal
{
    /// <summary>
    /// Holds the back-office configuration in use: the stored Config marked Choosed. The
    /// back-office configuration service reloads it each time it marks another config.
    /// </summary>
    public class CurrentConfigService : ICurrentConfigService
    {
        private readonly IDBService dbService;

        public CurrentConfigService(IDBService dbService)
        {
            this.dbService = dbService;
        }

        /// <summary>
        /// Null until LoadAsync has run, and while no config is chosen.
        /// </summary>
        public Config CurrentConfig { get; private set; }

        public async Task LoadAsync()
        {
            CurrentConfig = await dbService.GetItemWhereAsync<Config>(x => x.Choosed);
        }
    }
}
