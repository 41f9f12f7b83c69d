/*
 * Chooses which back-office communication service to build and resolves it through the MvvmCross
 * IoC container. The parameterless overload reads the current configuration from the injected
 * service. The Config overload falls back to MMBackOfficeComService when the config is null and
 * otherwise maps the config's product. The Product overload picks the implementation.
 */
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using MvvmCross;
using DMA.Common.Enums;

namespace CyveRo.Mobile.Core.Sal.WS
{
    public class BackOfficeComFactory : IBackOfficeComFactory
    {
        private readonly ICurrentConfigService currentConfigService;

        public BackOfficeComFactory(ICurrentConfigService currentConfigService)
        {
            this.currentConfigService = currentConfigService;
        }

        public IBackOfficeComService GetBOComService(Config conf)
        {

            IBackOfficeComService ret = null;
            // A null config still yields an MM service, and that service then gets the null Config
            // assigned below.
            if (conf == null) ret = Mvx.IoCProvider.IoCConstruct<MMBackOfficeComService>();
            else ret = GetBOComService(conf.ProductName);
            // Config is assigned on both paths, so the returned service always carries the
            // configuration the caller passed.
            ret.Config = conf;
            return ret;
        }
        /// <summary>
        /// GMaoPlus maps to MX and Orion to OM, while GDema and any other product value both map to
        /// MM.
        /// </summary>
        public IBackOfficeComService GetBOComService(Product productName)
        {
            if (productName == Product.GMaoPlus)
                return Mvx.IoCProvider.IoCConstruct<MXBackOfficeComService>();
            else if (productName == Product.GDema)
                return Mvx.IoCProvider.IoCConstruct<MMBackOfficeComService>();
            else if (productName == Product.Orion)
                return Mvx.IoCProvider.IoCConstruct<OMBackOfficeComService>();
            else return Mvx.IoCProvider.IoCConstruct<MMBackOfficeComService>();
        }

        public IBackOfficeComService GetBOComService()
        {
            return GetBOComService(currentConfigService.CurrentConfig);
        }
    }
}
