/*
 * Declares a start and stop timer over IWorkOrderSpentTimeModel entries. Events fire on start, on
 * stop and on spent-time change, and the timer state is loaded and saved asynchronously.
 */
using System;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.Interfaces
{
    public interface IWorkOrderSpentTimeService
    {
        event EventHandler<SpentTimeChangedEventArgs> PlayStarted;
        event EventHandler<SpentTimeChangedEventArgs> PlayStopped;
        event EventHandler<SpentTimeChangedEventArgs> SpentTimeChanged;

        TimeSpan GetTotalDuration(IWorkOrderSpentTimeModel model);
        bool IsStarted(IWorkOrderSpentTimeModel model);
        bool IsStarted();
        Task LoadStateAsync();
        Task SaveStateAsync();
        Task StartWorkOrderAsync(IWorkOrderSpentTimeModel model);
        /// <summary>
        /// This method takes no model, so the service itself must track which work order is
        /// current.
        /// </summary>
        Task StopCurrentWorkOrderAsync();
        void ThrowSpentTimeChanged(string refWO);
        void UpdateCurrentWorkOrderBeginDate(IWorkOrderSpentTimeModel model);
        Task UpdateCurrentWorkOrderSpentTimeAsync(IWorkOrderSpentTimeModel model);
    }
}
