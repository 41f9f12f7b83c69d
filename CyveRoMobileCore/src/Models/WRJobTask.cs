/*
 * Work-report job task with WRJobTaskTask children. Its constructor sets RefWR to empty rather
 * than null.
 */
using DMA.Common.Interfaces;
using DMA.Common.Models;

namespace CyveRo.Mobile.Core.Models
{
	public class WRJobTask : AppWorkReportJobTaskMobile<WRJobTaskTask>, IBusinessEntity
	{
        #region Constructor

		public WRJobTask()
		{
			RefWR = string.Empty;
		}

		#endregion

        #region Properties

		string IBusinessEntity.Id { get => base.Id; set => base.Id = value; }

		#endregion
	}
}
