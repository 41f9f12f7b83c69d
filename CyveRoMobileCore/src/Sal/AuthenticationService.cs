/*
 * Builds the login context from the back-office authentication parameters and keeps the most
 * recent one on the service. The context types carry a user name and password, and one variant
 * adds a society.
 */
using IdentityModel.OidcClient;
using CyveRo.Mobile.Core.Interfaces;

namespace CyveRo.Mobile.Core.Sal {
	public class AuthenticationService : IAuthenticationService {
		private readonly IBackOfficeParametersService backOfficeParametersService;

		public AuthenticationService (IBackOfficeParametersService backOfficeParametersService) {
			this.backOfficeParametersService = backOfficeParametersService;
		}

		public AuthenticationContext AuthenticationContext { get; set; }

		/// <summary>
		/// Asks the parameters object to build its context from the credentials, then stores and
		/// returns that object's Context, whichever concrete type it set.
		/// </summary>
		public AuthenticationContext GetContextParameters (string username, string password, string society) {
		   AuthenticationParameters authenticationParameters = backOfficeParametersService.GetAuthenticationParameters();
		   authenticationParameters.GetAuthenticationContext (username, password, society);
		   AuthenticationContext = authenticationParameters.Context;
		   return AuthenticationContext;
		}
	}

	/// <summary>
	/// Base type for the credential sets a login context can hold; the concrete type decides
	/// whether a society is included.
	/// </summary>
	public abstract class AuthenticationContext {
		public string Password { get; set; }

		public string UserName { get; set; }
	}

	public class UserNamePwdAuthenticationContext : AuthenticationContext {}

	public class UserNamePwdSocietyAuthenticationContext : AuthenticationContext {
		public string Society { get; set; }
	}
}
