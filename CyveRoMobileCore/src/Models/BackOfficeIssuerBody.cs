/*
 * Issuer body model whose IBusinessEntity Id reads and writes the same value as its base Id.
 */
using DMA.Common.Interfaces;
using DMA.Common.Models;

namespace CyveRo.Mobile.Core.Models
{
	public class BackOfficeIssuerBody : BackOfficeIssuerBodyMobile, IBusinessEntity
	{
		#region Properties

		string IBusinessEntity.Id { get => base.Id; set => base.Id = value; }

		#endregion
	}
}
