/*
 * An editable technician line for a new work entry, holding the typed technician model T. The plus
 * and minus buttons and the difference setter change InterventionTimeDifferenceQuantity directly
 * on that model. Each change then calls the owner's callback through TechniciansChanged; no
 * property-changed events are raised, because the base class is not a notifier. Editing the
 * difference and scanning a code are handed to async callbacks that receive the technician model.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Interfaces;
using MvvmCross.Commands;

namespace CyveRo.Mobile.Core.ViewModels.Common
{
    public class NewTechnicianVM<T> : TechnicianVM, ISwipeToDeleteVMLine
        where T : AppResourceTechnicianMobile
    {
        public NewTechnicianVM(
           Action raisePropertyChanged,
           T technician,
           Func<T, Task> editDiffAsync,
           Func<T, Task> flashCodeAsync,
           bool enabled,
           ICultureAndGlobalizationService cultureAndGlobalizationService)
            : base(raisePropertyChanged, technician, enabled)
        {
            this.technician = technician;
            this.editDiffAsync = editDiffAsync;
            this.flashCodeAsync = flashCodeAsync;
            this.cultureAndGlobalizationService = cultureAndGlobalizationService;
        }

        public override bool AppearEnabled
        {
            get
            {
                // RightEnabled is not consulted here. Only the achieved checkbox locks the line,
                // and only while that checkbox is displayed.
                if (this.DisplayAchieved)
                {
                    return !this.Achieved;
                }
                else
                {
                    return true;
                }
            }
        }

        public ICommand DeleteCommand { get; set; }

        public override decimal InterventionTimeDifferenceQuantity
        {
            get
            {
                return this.technician.InterventionTimeDifferenceQuantity;
            }

            set
            {
                // No binding notification is raised here; refreshing is left to the owner
                // callback.
                this.technician.InterventionTimeDifferenceQuantity = value;
                this.TechniciansChanged();
            }
        }

        public IMvxCommand FlashCodeCommand
        {
            get
            {
                // Built on first access and cached.
                this.flashCodeCommand = this.flashCodeCommand ?? new MvxAsyncCommand(this.ExecuteFlashCodeAsync);
                return this.flashCodeCommand;
            }
        }

        public override decimal Minimum
        {
            get
            {
                // The lowest allowed value is zero.
                return decimal.Zero;
            }
        }

        public override string RealInterventionTime
        {
            get
            {
                // Displays the difference hours through the culture service's formatter.
                return this.cultureAndGlobalizationService.F2Format(this.technician.InterventionTimeDifferenceQuantity);
            }
        }

        public bool CanDelete()
        {
            // Deletion follows AppearEnabled, so once a displayed achieved flag is set the line
            // can no longer be removed.
            return this.AppearEnabled;
        }

        protected override async Task ExecuteEditDifference()
        {
            // Skips the call when either the callback or the model is missing.
            if (this.editDiffAsync != null && this.technician != null)
            {
                await this.editDiffAsync.Invoke(this.technician);
            }
        }

        /// <summary>
        /// Hours stay at zero or above from this button; a value below one drops to zero.
        /// </summary>
        protected override void ExecuteMinusOne()
        {
            // A value already at zero or below is left alone and the owner is not notified.
            if (this.technician.InterventionTimeDifferenceQuantity > decimal.Zero)
            {
                this.technician.InterventionTimeDifferenceQuantity = Math.Max(decimal.Zero, this.technician.InterventionTimeDifferenceQuantity - decimal.One);
                this.TechniciansChanged();
            }
        }

        protected override void ExecutePlusOne()
        {
            // There is no upper limit, and the owner is told after each step.
            this.technician.InterventionTimeDifferenceQuantity += decimal.One;
            this.TechniciansChanged();
        }

        private async Task ExecuteFlashCodeAsync()
        {
            // Does nothing when no scan callback was given.
            if (this.flashCodeAsync != null)
            {
                await this.flashCodeAsync.Invoke(this.technician);
            }
        }

        private readonly ICultureAndGlobalizationService cultureAndGlobalizationService;

        private readonly Func<T, Task> editDiffAsync;

        private readonly Func<T, Task> flashCodeAsync;

        private readonly T technician;

        private MvxAsyncCommand flashCodeCommand;
    }
}
