/*
 * Defines a child view model offering cause, effect and remedy diagnoses for a work order. Each of
 * the three has a label, enabled, visible and required flags, a list of choices and a settable
 * selected value. The view reads these to decide which pickers to show and which ones must be
 * filled.
 */
using System.Collections.Generic;
using CyveRo.Mobile.Core.Models;
using MvvmCross.ViewModels;

namespace CyveRo.Mobile.Core.ViewModels.Common.WorkOrders
{
    public interface IWorkOrderBaseDiagnosisesViewModel : IChildViewModel, IMvxViewModel
    {
        #region Properties

        string CauseLabel { get; }

        string EffectLabel { get; }

        string RemedyLabel { get; }

        bool CauseEnabled { get; }

        bool EffectEnabled { get; }

        bool RemedyEnabled { get; }

        Cause Cause { get; set; }

        List<Cause> Causes { get; }

        Effect Effect { get; set; }

        List<Effect> Effects { get; }

        Remedy Remedy { get; set; }

        List<Remedy> Remedies { get; }

        bool CauseVisible { get; }

        bool EffectVisible { get; }

        bool RemedyVisible { get; }

        bool CauseRequired { get; }

        bool EffectRequired { get; }

        bool RemedyRequired { get; }

        #endregion
    }
}
