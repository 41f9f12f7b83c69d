/*
 * Timed task under a work-report job task. It carries RefWR, which starts empty, and shares its Id
 * with IBusinessEntity.
 */
using System;
using CyveRo.Mobile.Core.Interfaces;
using DMA.Common.Interfaces;

namespace CyveRo.Mobile.Core.Models
{
	public class WRJobTaskTask : TimeWorkOrderJobTask, IBusinessEntity
	{
		public WRJobTaskTask()
		{
			RefWR = string.Empty;
		}

		public String RefWR { get; set; }

		string IBusinessEntity.Id { get => base.Id; set => base.Id = value; }
	}
}
