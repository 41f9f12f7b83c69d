/*
 * Work-report part on the shared resource-part base, with a RefWR that starts empty and an Id
 * shared with IBusinessEntity.
 */
using DMA.Common.Interfaces;
using DMA.Common.Models;

namespace CyveRo.Mobile.Core.Models
{
	public class WRPart : AppResourcePart, IBusinessEntity
	{
		#region Properties

		public string RefWR { get; set; } = string.Empty;

		string IBusinessEntity.Id { get => base.Id; set => base.Id = value; }

		#endregion
	}
}
