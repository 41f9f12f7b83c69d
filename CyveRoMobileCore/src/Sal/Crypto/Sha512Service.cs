using System;
using System.Security.Cryptography;
using System.Text;
using CyveRo.Mobile.Core.Interfaces;

namespace CyveRo.Mobile.Core.Sal.Crypto
{
    /// <summary>
    /// SHA-512 of a text, written as 128 lower-case hexadecimal digits of its UTF-8 bytes.
    /// </summary>
    public class Sha512Service : ISha512Service
    {
        /// <summary>
        /// True when the hash of toHash is the given hash; the hexadecimal digits may be in either
        /// case.
        /// </summary>
        public bool Compare(string toHash, string hash)
        {
            return string.Equals(GetSha512(toHash), hash, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// A null text hashes as the empty text.
        /// </summary>
        public string GetSha512(string toHash)
        {
            using (var sha512 = SHA512.Create())
            {
                var hash = sha512.ComputeHash(Encoding.UTF8.GetBytes(toHash ?? string.Empty));
                return Convert.ToHexString(hash).ToLowerInvariant();
            }
        }
    }
}
