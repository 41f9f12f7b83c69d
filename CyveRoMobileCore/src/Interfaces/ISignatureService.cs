/*
 * Contract that takes a SignatureConfig and asynchronously returns a SignatureResult.
 */
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.Interfaces
{
	public interface ISignatureService
	{
		Task<SignatureResult> GetSignature(SignatureConfig config);
	}
}
