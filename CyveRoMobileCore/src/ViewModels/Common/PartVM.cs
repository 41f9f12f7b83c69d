/*
 * Abstract base for a part row in a list. It wraps a ResourcePart and keeps the display flags and
 * labels that the owner sets. Its commands are built on first access and delegate to abstract
 * Execute methods that subclasses implement. Any change is reported to the owner by passing this
 * row to the partsChanged callback. Achieved lives in the wrapped model, and toggling it refreshes
 * the enabled-state bindings that subclasses derive from it.
 */
using System;
using System.Threading.Tasks;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Models;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace CyveRo.Mobile.Core.ViewModels.Common
{
    public abstract class PartVM : MvxNotifyPropertyChanged
    {
        protected PartVM(
            Action<PartVM> partsChanged,
            ResourcePart resourcePart,
            BackOfficePart part,
            BackOfficeStore store,
            bool enabled)
        {
            // The callback may be null; PartsChanged checks for that before calling it.
            this.partsChanged = partsChanged;
            this.ResourcePart = resourcePart;
            this.RightEnabled = enabled;
            this.Part = part;
            this.Store = store;
        }

        public string AchievedLabel { get; set; }

        public string RealQuantityLabel { get; set; }

        public string StoreLabel { get; set; }

        public abstract bool AppearEnabled { get; }

        public virtual bool Achieved
        {
            get
            {
                return this.ResourcePart.Achieved;
            }

            set
            {
                // AppearEnabled and StoreAppearEnabled are raised too, because subclasses compute
                // them from Achieved and the bindings would otherwise show stale enabled states.
                this.ResourcePart.Achieved = value;
                this.RaisePropertyChanged(() => this.Achieved);
                this.RaisePropertyChanged(() => this.AppearEnabled);
                this.RaisePropertyChanged(() => this.StoreAppearEnabled);
                this.PartsChanged();
            }
        }

        public bool DisplayAchieved { get; set; }

        public bool DisplayRealQuantity { get; set; }

        public bool DisplayStore { get; set; }

        /// <summary>
        /// Read live from the wrapped model, not stored separately.
        /// </summary>
        public string Id => this.ResourcePart.Id;

        public bool IsEven
        {
            get
            {
                return this.isEven;
            }

            set
            {
                // SetProperty only raises PropertyChanged when the value actually changes.
                this.SetProperty(ref this.isEven, value);
            }
        }

        public bool IsLast { get; set; }

        public BackOfficePart Part { get; set; }

        /// <summary>
        /// Get-only and set once in the constructor.
        /// </summary>
        public virtual ResourcePart ResourcePart { get; }

        /// <summary>
        /// Fixed at construction; it cannot change for the life of the row.
        /// </summary>
        public bool RightEnabled { get; private set; }

        public BackOfficeStore Store { get; set; }

        /// <summary>
        /// True when the subclass reports no store name, either null or empty.
        /// </summary>
        public bool StoreRequired => string.IsNullOrEmpty(this.StoreName);

        public abstract decimal DifferenceQuantity { get; set; }

        public abstract decimal Minimum { get; }

        public abstract string RealQuantity { get; }

        public abstract bool StoreAppearEnabled { get; }

        public abstract string StoreName { get; }

        public IMvxCommand CheckAchievedCommand
        {
            get
            {
                // Each command is created once and cached in its field.
                this.checkAchievedCommand = this.checkAchievedCommand ?? new MvxCommand(this.ExecuteCheckAchieved);
                return this.checkAchievedCommand;
            }
        }

        public IMvxCommand EditDifferenceCommand
        {
            get
            {
                this.editDifferenceCommand = this.editDifferenceCommand ?? new MvxAsyncCommand(this.ExecuteEditDifference);
                return this.editDifferenceCommand;
            }
        }

        public IMvxAsyncCommand EditStoreCommand
        {
            get
            {
                this.editStoreCommand = this.editStoreCommand ?? new MvxAsyncCommand(this.ExecuteEditStore);
                return this.editStoreCommand;
            }
        }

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

        protected abstract Task ExecuteEditDifference();

        protected abstract Task ExecuteEditStore();

        protected abstract void ExecuteMinusOne();

        protected abstract void ExecutePlusOne();

        protected void PartsChanged()
        {
            // Passes this row so a shared owner callback can tell which line changed.
            this.partsChanged?.Invoke(this);
        }

        private readonly Action<PartVM> partsChanged;

        private MvxCommand checkAchievedCommand;

        private MvxAsyncCommand editDifferenceCommand;

        private MvxAsyncCommand editStoreCommand;

        private bool isEven = false;

        private MvxCommand minusOneCommand;

        private MvxCommand plusOneCommand;

        private void ExecuteCheckAchieved()
        {
            // Goes through the Achieved setter, so the model, all three notifications and the
            // owner callback are updated together.
            this.Achieved = !this.Achieved;
        }
    }
}
