/*
 * Work-order job task with WOJobTaskTask and WOJobTaskFile children. Its constructor sets RefWO to
 * empty rather than null.
 */
using DMA.Common.Interfaces;
using DMA.Common.Models;

namespace CyveRo.Mobile.Core.Models
{
	public class WOJobTask : BackOfficeWorkOrderJobTaskMobile<WOJobTaskTask, WOJobTaskFile>, IBusinessEntity
	{
        #region Constructor

		public WOJobTask()
		{
			RefWO = string.Empty;
		}

		#endregion

        #region Properties

		string IBusinessEntity.Id { get => base.Id; set => base.Id = value; }

		#endregion
	}
}
