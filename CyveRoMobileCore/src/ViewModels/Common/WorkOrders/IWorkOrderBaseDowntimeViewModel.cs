/*
 * Child view for editing work-order downtime. The begin date and time are set through asynchronous
 * commands, and the duration is kept as hours and minutes changed by add, remove and clear
 * commands. Labels and an enable flag are exposed for binding.
 */
using MvvmCross.Commands;

namespace CyveRo.Mobile.Core.ViewModels.Common.WorkOrders
{
    public interface IWorkOrderBaseDowntimeViewModel : IChildViewModel
    {
        string BeginDateLabel { get; }
        string BeginLabel { get; }
        string BeginTimeLabel { get; }
        string DurationLabel { get; }
        int Hours { get; set; }
        int Minutes { get; set; }

        IMvxCommand AddHourCommand { get; }
        IMvxCommand ClearTimeCommand { get; }
        IMvxCommand RemoveHourCommand { get; }
        IMvxAsyncCommand SetDateCommand { get; }
        IMvxAsyncCommand SetTimeCommand { get; }

        bool IsDowntimeEnabled { get; }
    }
}
