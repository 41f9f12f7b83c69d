/*
 * Back-office part model built on BackOfficePartMobile, with BackOfficePartBody and
 * BackOfficePartStock as its body and stock types. It exposes the base Id as IBusinessEntity.Id.
 */
using DMA.Common.Interfaces;
using DMA.Common.Models;
using DMA.Common.Models.Inventory;
using DMA.Common.Services.Abstract.ComparisonService;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using Newtonsoft.Json;
using SQLite;

namespace CyveRo.Mobile.Core.Models
{
	public class BackOfficePart : BackOfficePartMobile<BackOfficePartBody,
														BackOfficePartStock>, IBusinessEntity, IDeltaSyncItem
	{

		#region Properties

		string IBusinessEntity.Id { get => base.Id; set => base.Id = value; }

		#endregion
	}
}
