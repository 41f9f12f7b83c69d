/*
 * Runs the PasswordHelper library check on a password and login. Any exception becomes a null
 * result, which callers must handle as well as the tuple.
 */
using System;
using PasswordHelper;

namespace CyveRo.Mobile.Core.Helpers
{
    public static class PasswordCheckHelper
    {
        public static Tuple<bool,int> IsPasswordValid(string login, string password)
        {
            try
            {
                return PasswordHelper.CheckPassword.IsPasswordValid(password, login, 8);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
