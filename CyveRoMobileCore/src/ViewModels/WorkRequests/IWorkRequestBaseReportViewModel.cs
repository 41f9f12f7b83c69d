/*
 * Defines the contract a view model must meet to serve as the report child of a work request
 * screen, with no behaviour of its own. It brings together display labels, the chosen cause and
 * remedy, the time spent, the report text, the closure flag and component selection. It also
 * exposes MvvmCross commands and per-field enabled, visible and required flags for a view to bind
 * to.
 */
using System.Collections.Generic;
using MvvmCross.Commands;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.ViewModels.Common;


namespace CyveRo.Mobile.Core.ViewModels.WorkRequests
{
    public interface IWorkRequestBaseReportViewModel : IChildViewModel
    {
        string BeginDateLabel { get; }
        string BeginLabel { get; }
        string BeginTimeLabel { get; }

        Cause Cause { get; set; }

        string CauseLabel { get; }
        List<Cause> Causes { get; }
        string ClosureLabel { get; }
        string ComponentCodeLabel { get; }
        string ComponentFullText { get; }
        string ComponentName { get; }
        bool ComponentSelected { get; }
        /// <summary>
        /// Spent time is held as two separate integers, and the interface puts no range on either.
        /// </summary>
        int Hours { get; set; }
        int Minutes { get; set; }

        List<Remedy> Remedies { get; }

        Remedy Remedy { get; set; }

        string RemedyLabel { get; }

        string Report { get; set; }

        string ReportLabel { get; }

        string SpentTimeLabel { get; }

        string StateLabel { get; }

        bool WRequestClosure { get; set; }

        /// <summary>
        /// Component selection and date/time setting use IMvxAsyncCommand so callers can await
        /// them; the rest are synchronous.
        /// </summary>
        IMvxCommand AddHourCommand { get; }
        IMvxCommand CheckCommand { get; }
        IMvxCommand CheckClosureCommand { get; }
        IMvxAsyncCommand ClearComponentCommand { get; }
        IMvxCommand ClearTimeCommand { get; }
        IMvxCommand RemoveHourCommand { get; }
        IMvxAsyncCommand SelectComponentCommand { get; }
        IMvxAsyncCommand SetDateCommand { get; }
        IMvxAsyncCommand SetTimeCommand { get; }

        /// <summary>
        /// Only Cause, ComponentCode, Remedy and Report have Visible and Required flags; Closure
        /// and SpentTime have only Enabled.
        /// </summary>
        bool CauseEnabled { get; }
        bool ClosureEnabled { get; }
        bool ComponentCodeEnabled { get; }
        bool RemedyEnabled { get; }
        bool ReportEnabled { get; }
        bool SpentTimeEnabled { get; }
        bool CauseVisible { get; }
        bool ComponentCodeVisible { get; }
        bool RemedyVisible { get; }
        bool ReportVisible { get; }
        bool CauseRequired { get; }
        bool ComponentCodeRequired { get; }
        bool RemedyRequired { get; }
        bool ReportRequired { get; }
        bool ComponentReadOnly { get; }

    }
}
