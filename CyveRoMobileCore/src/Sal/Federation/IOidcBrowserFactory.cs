/*
 * Supplies the OidcClient browser, with a separate choice for the logout flow.
 */
using IdentityModel.OidcClient.Browser;

namespace CyveRo.Mobile.Core.Sal.Federation
{
    public interface IOidcBrowserFactory
    {
        IBrowser GetBrowser(bool forLogout);
    }
}
