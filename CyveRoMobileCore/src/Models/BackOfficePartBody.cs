/*
 * Part body model whose only addition is routing IBusinessEntity.Id to the base Id, so both names
 * read and write one value.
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
	public class BackOfficePartBody : BackOfficePartBodyMobile, IBusinessEntity
	{
		#region Properties

		string IBusinessEntity.Id { get => base.Id; set => base.Id = value; }

		#endregion
	}
}
