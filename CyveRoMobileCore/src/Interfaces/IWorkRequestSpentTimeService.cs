/*
 * Declares operations on a spent-time model: computing its total duration, updating its begin
 * date, and asynchronously updating its spent time.
 */
using System;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.Interfaces
{
    public interface IWorkRequestSpentTimeService
    {
        #region Methods

        TimeSpan GetTotalDuration(IWorkRequestSpentTimeModel model);

        void UpdateCurrentWorkRequestBeginDate(IWorkRequestSpentTimeModel model);

        Task UpdateCurrentWorkRequestSpentTimeAsync(IWorkRequestSpentTimeModel model);

        #endregion
    }
}
