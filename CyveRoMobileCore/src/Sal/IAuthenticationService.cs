/*
 * Builds an AuthenticationContext from a username, a password and a society.
 */
namespace CyveRo.Mobile.Core.Sal
{
    public interface IAuthenticationService
    {
        AuthenticationContext GetContextParameters(string username, string password, string society);
    }
}
