/*
 * Child view for the report part of a work order. It covers a state chosen from States, a closure
 * flag, a free-text report, an optional component, spent time as hours and minutes with a started
 * indicator, and a sync-wanted flag. The properties fall into groups that a view binds to: values,
 * labels, commands, and enabled, visible and required flags for each field.
 */
using CyveRo.Mobile.Core.Models;
using MvvmCross.Commands;
using System.Collections.Generic;

namespace CyveRo.Mobile.Core.ViewModels.Common.WorkOrders
{
    public interface IWorkOrderBaseReportViewModel : IChildViewModel
    {
        string BeginDateLabel { get; }
        string BeginLabel { get; }
        string BeginTimeLabel { get; }
        string ClosureLabel { get; }
        string ComponentCodeLabel { get; }
        string ComponentFullText { get; }
        string ComponentName { get; }
        bool ComponentSelected { get; }
        int Hours { get; set; }
        int Minutes { get; set; }
        string Report { get; set; }
        string ReportLabel { get; }
        string SpentTimeLabel { get; }
        bool SpentTimeStarted { get; }
        WorkState State { get; set; }
        string StateLabel { get; }
        List<WorkState> States { get; }
        string SyncLabel { get; }
        bool SyncWanted { get; set; }
        string SyncWOLabel { get; }
        bool WOClosure { get; set; }

        /// <summary>
        /// The date, time and component commands are asynchronous; the hour, check and clear-time
        /// commands are synchronous.
        /// </summary>
        IMvxCommand AddHourCommand { get; }
        IMvxCommand CheckClosureCommand { get; }
        IMvxCommand CheckCommand { get; }
        IMvxAsyncCommand ClearComponentCommand { get; }
        IMvxCommand ClearTimeCommand { get; }
        IMvxCommand RemoveHourCommand { get; }
        IMvxAsyncCommand SelectComponentCommand { get; }
        IMvxAsyncCommand SetDateCommand { get; }
        IMvxAsyncCommand SetTimeCommand { get; }

        /// <summary>
        /// These enabled flags are separate from the visibility flags below, so a field can be
        /// shown but locked.
        /// </summary>
        bool ClosureEnabled { get; }
        bool ComponentCodeEnabled { get; }
        bool ReportEnabled { get; }
        bool SpentTimeEnabled { get; }
        bool StartButtonsEnabled { get; }
        bool StartEnabled { get; }
        bool StateEnabled { get; }
        bool SyncEnabled { get; }

        bool ComponentCodeVisible { get; }
        bool ReportVisible { get; }
        bool StartVisible { get; }
        bool StateVisible { get; }
        bool WOClosureVisible { get; }

        /// <summary>
        /// Only the component code and the report carry a required flag.
        /// </summary>
        bool ComponentCodeRequired { get; }
        bool ReportRequired { get; }

        bool ComponentReadOnly { get; }
    }
}
