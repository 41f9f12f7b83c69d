/*
 * Timed task under a work-order job task. It carries RefWO, set to empty on creation, and shares
 * its Id with IBusinessEntity.
 */
using System;
using CyveRo.Mobile.Core.Interfaces;
using DMA.Common.Interfaces;
using DMA.Common.Models;

namespace CyveRo.Mobile.Core.Models
{
	public class WOJobTaskTask : TimeWorkOrderJobTask, IBusinessEntity
	{
		public WOJobTaskTask()
		{
			RefWO = string.Empty;
		}

		public String RefWO { get; set; }

		string IBusinessEntity.Id { get => base.Id; set => base.Id = value; }
	}
}
