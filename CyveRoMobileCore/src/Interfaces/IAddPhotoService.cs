/*
 * One awaitable call that returns a photo as a byte array.
 */
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.Interfaces
{
    public interface IAddPhotoService
    {
        Task<byte[]> AddPhotoAsync();
    }
}
