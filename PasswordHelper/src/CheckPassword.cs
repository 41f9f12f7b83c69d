using System;
using System.Collections.Generic;
using System.Threading;
using Zxcvbn;

namespace PasswordHelper
{
    /// <summary>
    /// Vérifier la validité d'un mot de passe
    /// </summary>
    public static class CheckPassword
    {
        /// <summary>
        ///  Password meets the minimum password strength if score more than or equal 2 and minimum password length 
        /// </summary>
        /// <param name="userName"> nom de l'utilisateur (changer le mot de passe)</param>
        /// <param name="passwordLengthPolicy">Taille minimale du mot de passe</param>
        public static Tuple<bool, int> IsPasswordValid(string password, string userName, int passwordLengthPolicy)
        {
            // la taille minimale autorisée est de 8 caractères
            if (passwordLengthPolicy < 8)
                passwordLengthPolicy = 8;

            if (!string.IsNullOrEmpty(password) && !string.IsNullOrEmpty(userName))
            {
                // The empty list means no user-specific words are added to the strength check, so
                // the name only counts through the exact comparison below.
                var result = Zxcvbn.Zxcvbn.MatchPassword(password, new List<string>());
                int score = result.Score;

                // The name check ignores case only, so "Alice" equals "ALICE" but "alice1" passes.
                // Item2 holds the score even when the verdict is false.
                return new Tuple<bool, int>(score >= 2 && password.Length >= passwordLengthPolicy && password.ToUpperInvariant() != userName.ToUpperInvariant(), score);
            }

            // A null or empty password or name always fails with score 0.
            return new Tuple<bool, int>(false, 0);
        }
    }
}
