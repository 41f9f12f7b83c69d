/*
 * Abstract base for a technician row. It keeps the technician model privately and exposes its
 * Achieved flag. It builds cached commands that delegate to abstract Execute methods, and reports
 * changes through an optional parameterless owner callback. It raises no property-changed events,
 * so bindings depend on the owner refreshing the list after that callback.
 */
using System;
using System.Threading.Tasks;
using DMA.Common.Models;
using MvvmCross.Commands;

namespace CyveRo.Mobile.Core.ViewModels.Common
{
    public abstract class TechnicianVM
    {
        protected TechnicianVM(
            Action techniciansChanged,
            ResourceTechnicianMobile technician,
            bool enabled)
        {
            this.techniciansChanged = techniciansChanged;
            this.technician = technician;
            this.RightEnabled = enabled;
        }

        public bool Achieved
        {
            get
            {
                return this.technician.Achieved;
            }

            set
            {
                // Writes through to the model and then tells the owner. No binding notification is
                // raised here.
                this.technician.Achieved = value;
                this.TechniciansChanged();
            }
        }

        public string AchievedLabel { get; set; }

        public IMvxCommand CheckAchievedCommand
        {
            get
            {
                this.checkAchievedCommand = this.checkAchievedCommand ?? new MvxCommand(this.ExecuteCheckAchieved);
                return this.checkAchievedCommand;
            }
        }

        public bool DisplayAchieved { get; set; }

        public bool DisplayRealInterventionTime { get; set; }

        public IMvxCommand EditDifferenceCommand
        {
            get
            {
                this.editDifferenceCommand = this.editDifferenceCommand ?? new MvxAsyncCommand(this.ExecuteEditDifference);
                return this.editDifferenceCommand;
            }
        }

        public string Id
        {
            get
            {
                return this.technician.Id;
            }
        }

        public bool IsEven { get; set; }

        public bool IsLast { get; set; }

        public IMvxCommand MinusOneCommand
        {
            get
            {
                this.minusOneCommand = this.minusOneCommand ?? new MvxCommand(this.ExecuteMinusOne);
                return this.minusOneCommand;
            }
        }

        public IMvxCommand PlusOneCommand
        {
            get
            {
                this.plusOneCommand = this.plusOneCommand ?? new MvxCommand(this.ExecutePlusOne);
                return this.plusOneCommand;
            }
        }

        public string RealInterventionTimeLabel { get; set; }

        public bool RightEnabled { get; private set; }

        public string Name { get; set; }

        public abstract bool AppearEnabled { get; }

        public abstract decimal InterventionTimeDifferenceQuantity { get; set; }

        public abstract decimal Minimum { get; }

        public abstract string RealInterventionTime { get; }

        protected abstract Task ExecuteEditDifference();

        protected abstract void ExecuteMinusOne();

        protected abstract void ExecutePlusOne();

        protected void TechniciansChanged()
        {
            // Does nothing when no owner callback was given.
            if (this.techniciansChanged != null)
            {
                this.techniciansChanged.Invoke();
            }
        }

        private readonly ResourceTechnicianMobile technician;
        private readonly Action techniciansChanged;

        private MvxCommand checkAchievedCommand;

        private MvxAsyncCommand editDifferenceCommand;

        private MvxCommand minusOneCommand;

        private MvxCommand plusOneCommand;

        private void ExecuteCheckAchieved()
        {
            // Flips the model flag directly rather than through the Achieved setter; the resulting
            // write and callback are the same.
            this.technician.Achieved = !this.technician.Achieved;
            this.TechniciansChanged();
        }
    }
}
