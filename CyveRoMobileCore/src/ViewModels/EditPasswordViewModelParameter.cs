/*
 * Carries the login, previous password and renew endpoint into the change-password screen.
 */
using System;

namespace CyveRo.Mobile.Core.ViewModels
{
    public class EditPasswordViewModelParameter
    {
        public string Login { get; set; }
        public string OldPassword { get; set; }
        public Uri WSAuthenticationRenewUri { get; set; }
    }
}
