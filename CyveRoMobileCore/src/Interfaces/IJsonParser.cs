/*
 * Converts objects to and from JSON strings in sync and Task forms; DeserializeQRCodeAsync is a
 * separate entry for QR code text.
 */
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.Interfaces
{
    /// <summary>
    /// Interface JSON Parser
    /// </summary>
    public interface IJsonParser
    {
        TObject Deserialize<TObject>(string json);

        Task<TObject> DeserializeAsync<TObject>(string json);

        Task<TObject> DeserializeQRCodeAsync<TObject>(string json);

        string Serialize(object o);

        Task<string> SerializeAsync(object o);
    }
}
