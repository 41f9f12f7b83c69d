/*
 * Presents one planned work-order technician as an editable row: the planned record supplies the
 * due and real intervention times, and the report record holds a difference that the row adjusts.
 * The displayed real time is always planned real time plus that difference, and the plus, minus
 * and edit actions change only the report record's difference. After a step change the row calls
 * TechniciansChanged. The dialog-based edit is handed to the callback supplied by the parent view
 * model. The base class receives the report record and the parent's change-notification action.
 */
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.ViewModels.Common;
using System;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.ViewModels.WorkOrders
{
    public class WOTechnicianVM : TechnicianVM
    {
        private readonly ICultureAndGlobalizationService cultureAndGlobalizationService;
        private readonly Func<WOTechnician, WRTechnician, Task> editDiffAsync;
        private readonly WOTechnician woTechnician;
        private readonly WRTechnician wrTechnician;

        public WOTechnicianVM(WOTechnician woTechnician, WRTechnician wrTechnician, Action raisePropertyChanged, Func<WOTechnician, WRTechnician, Task> editDiffAsync, bool enabled,
            ICultureAndGlobalizationService cultureAndGlobalizationService) :
            base(raisePropertyChanged, wrTechnician, enabled)
        {
            this.woTechnician = woTechnician;
            this.wrTechnician = wrTechnician;
            this.editDiffAsync = editDiffAsync;
            this.cultureAndGlobalizationService = cultureAndGlobalizationService;
        }

        /// <summary>
        /// When achievement is displayed, the row looks enabled until it is achieved. Otherwise it
        /// looks enabled only while adjusted real time stays below due time. For example, real 3
        /// and due 5 give true at difference 1 (4 &lt; 5) and false at difference 2 (5 &lt; 5
        /// fails).
        /// </summary>
        public override bool AppearEnabled
        {
            get
            {
                if (!RightEnabled)
                    return false;

                if (DisplayAchieved)
                    return !Achieved;
                else
                    return woTechnician.RealInterventionTime + wrTechnician.InterventionTimeDifferenceQuantity < woTechnician.DueInterventionTime;
            }
        }

        public bool DisplayDueInterventionTime { get; set; }

        public decimal DueInterventionTime => woTechnician.DueInterventionTime;
        public string DueInterventionTimeFormattedString => cultureAndGlobalizationService.F2Format(woTechnician.DueInterventionTime);
        public string DueInterventionTimeLabel { get; set; }
        /// <summary>
        /// Same rule as AppearEnabled, except that when achievement is not displayed the row stays
        /// enabled regardless of how many hours are recorded.
        /// </summary>
        public bool Enabled
        {
            get
            {
                if (!RightEnabled)
                    return false;

                if (DisplayAchieved)
                    return !Achieved;
                else
                    return true;
            }
        }

        public override decimal InterventionTimeDifferenceQuantity
        {
            get => wrTechnician.InterventionTimeDifferenceQuantity;
            set
            {
                wrTechnician.InterventionTimeDifferenceQuantity = value;
                TechniciansChanged();
            }
        }

        /// <summary>
        /// Negating the planned real time makes this the lowest difference that keeps the adjusted
        /// total at zero or above. Real 2 gives Minimum -2.
        /// </summary>
        public override decimal Minimum => -woTechnician.RealInterventionTime;

        public override string RealInterventionTime
        {
            get
            {
                // The planned value is never modified; only the difference moves the displayed
                // total, which is formatted by the culture service.
                decimal real = woTechnician.RealInterventionTime + wrTechnician.InterventionTimeDifferenceQuantity;
                return cultureAndGlobalizationService.F2Format(real);
            }
        }

        protected override async Task ExecuteEditDifference()
        {
            // Does nothing when no callback or report record was supplied.
            if (editDiffAsync != null && wrTechnician != null)
                await editDiffAsync.Invoke(woTechnician, wrTechnician);
        }

        protected override void ExecuteMinusOne()
        {
            // Decrements only while actual hours are positive; from 0.5 one step stops at the
            // Minimum bound, giving 0.
            if (woTechnician.RealInterventionTime + wrTechnician.InterventionTimeDifferenceQuantity > decimal.Zero)
            {
                wrTechnician.InterventionTimeDifferenceQuantity = Math.Max(Minimum, wrTechnician.InterventionTimeDifferenceQuantity - decimal.One);
                TechniciansChanged();
            }
        }

        protected override void ExecutePlusOne()
        {
            // There is no upper bound, so each tap adds exactly one unit to the difference.
            wrTechnician.InterventionTimeDifferenceQuantity += decimal.One;
            TechniciansChanged();
        }
    }
}
