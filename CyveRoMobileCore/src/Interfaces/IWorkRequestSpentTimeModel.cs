/*
 * Describes a business entity carrying a begin date, a forced-begin flag and an accumulated spent
 * time span.
 */
using System;
using DMA.Common.Interfaces;

namespace CyveRo.Mobile.Core.Interfaces
{
    public interface IWorkRequestSpentTimeModel : IBusinessEntity
    {
        #region Properties

        DateTimeOffset BeginDate { get; set; }

        bool IsForceBeginDate { get; set; }

        TimeSpan SpentTimeSpan { get; set; }

        #endregion
    }
}
