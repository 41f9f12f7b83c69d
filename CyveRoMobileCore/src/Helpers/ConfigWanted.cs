/*
 * Names one predefined configuration for IBackOfficeConfigService.UpdateConfigAsync(ConfigWanted,
 * CancellationToken); None is declared first, so it is value 0 and the default of any unassigned
 * ConfigWanted.
 */
namespace CyveRo.Mobile.Core.Helpers
{
    public enum ConfigWanted
    {
        None,
        Jbh_Leo,
        Jbh_Mmaint,
        Jbr_Leo,
        Jbr_Maint,
        Pyb_Leo_Trunk,
        Pyb_Leo_Oidc,
        Pyb_Leo_New,
        Pyb_Leo_R18,
        Pyb_Mmaint,
        Ggd_Leo,
        Ggd_Om,
        Svd_Leo,
        Svd_Om,
        Mbu_Mmaint,
        GmaoSite_Poo_Deploy,
        GmaoSite_Poo_DeployDev,
        GmaoSite_Qaa_TestMulti,
        OcelotDev_Dev,
        OcelotDev_Po,
        WomTest_Test
    }
}
