/*
 * Contract for hashing a string with SHA-512 and for comparing a string against an existing hash.
 */
namespace CyveRo.Mobile.Core.Interfaces
{
    public interface ISha512Service
    {
        bool Compare(string toHash, string hash);
        string GetSha512(string toHash);
    }
}
