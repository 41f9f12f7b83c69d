/*
 * An editable part line for a new work entry, wrapping an AppResourcePart. The plus and minus
 * buttons and the direct edit all change DifferenceQuantity on the wrapped model. Each change
 * notifies both DifferenceQuantity and RealQuantity and then calls the owner's callback through
 * PartsChanged. Choosing a part, editing the difference and picking a store are handed to async
 * callbacks that the owner passes in, each receiving this line. Editability combines the right
 * flag, the achieved checkbox and a store switch.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Input;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using MvvmCross.Commands;

namespace CyveRo.Mobile.Core.ViewModels.Common
{
    public class NewPartVM : PartVM, ISwipeToDeleteVMLine
    {
        public NewPartVM(
            Action<PartVM> raisePropertyChanged,
            AppResourcePart resourcePart,
            BackOfficePart part,
            BackOfficeStore store,
            Func<NewPartVM, Task> editDiffAsync,
            Func<NewPartVM, Task> choosePartAsync,
            Func<NewPartVM, Task> editStoreAsync,
            bool enabled,
            ICultureAndGlobalizationService cultureAndGlobalizationService,
            bool isStoreEnabled)
            : base(raisePropertyChanged, resourcePart, part, store, enabled)
        {
            this.editDiffAsync = editDiffAsync;
            this.editStoreAsync = editStoreAsync;
            this.choosePartAsync = choosePartAsync;
            this.cultureAndGlobalizationService = cultureAndGlobalizationService;
            this.isStoreEnabled = isStoreEnabled;
        }

        public override bool AppearEnabled
        {
            get
            {
                // Without the right nothing is editable. When the achieved checkbox is shown, the
                // line locks once achieved: RightEnabled true, DisplayAchieved true and Achieved
                // true gives false.
                if (!this.RightEnabled)
                {
                    return false;
                }
                else if (this.DisplayAchieved)
                {
                    return !this.Achieved;
                }
                else
                {
                    return true;
                }
            }
        }

        public override bool StoreAppearEnabled
        {
            get
            {
                // The store picker also needs the constructor's isStoreEnabled flag, so a line can
                // be editable while its store stays fixed.
                return this.AppearEnabled && this.isStoreEnabled;
            }
        }

        public IMvxAsyncCommand ChoosePartCommand
        {
            get
            {
                // Built on first access and cached, so bindings always get the same command
                // instance.
                this.editCodeCommand = this.editCodeCommand ?? new MvxAsyncCommand(this.ExecuteChoosePart);
                return this.editCodeCommand;
            }
        }

        public string Code
        {
            get
            {
                // A chosen Part supplies both code and name. Otherwise only the resource part's
                // code is used and the name stays empty.
                string code = string.Empty;
                string name = string.Empty;
                if (this.Part != null)
                {
                    code = this.Part.Code;
                    name = this.Part.Name;
                }
                else
                {
                    code = this.ResourcePart.Code;
                }

                var isCodeEmpty = string.IsNullOrEmpty(code);
                var isNameEmpty = string.IsNullOrEmpty(name);
                // With code "A1" and name "Bolt" this gives "A1 - Bolt". With only a code it gives
                // "A1", and with neither it gives an empty string.
                if (isCodeEmpty == false && isNameEmpty == false)
                {
                    return string.Format(CultureInfo.CurrentCulture, "{0} - {1}", code, name);
                }
                else if (isCodeEmpty == false)
                {
                    return code;
                }
                else if (isNameEmpty == false)
                {
                    return name;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Assigned from outside this class; CanDelete decides when deleting is allowed.
        /// </summary>
        public ICommand DeleteCommand { get; set; }

        public override decimal DifferenceQuantity
        {
            get
            {
                return this.ResourcePart.DifferenceQuantity;
            }

            set
            {
                // The model is written first, then both bindings are told, because RealQuantity is
                // formatted from the same value. The owner is told last.
                this.ResourcePart.DifferenceQuantity = value;
                this.RaisePropertyChanged(() => this.DifferenceQuantity);
                this.RaisePropertyChanged(() => this.RealQuantity);
                this.PartsChanged();
            }
        }

        public override decimal Minimum
        {
            get
            {
                return decimal.Zero;
            }
        }

        public override string RealQuantity
        {
            get
            {
                // Shows the difference quantity formatted by the culture service, not a separate
                // stored value.
                return this.cultureAndGlobalizationService.F2Format(this.ResourcePart.DifferenceQuantity);
            }
        }

        /// <summary>
        /// Hides the base property with a typed view of it. The result is null if the base value is
        /// not an AppResourcePart.
        /// </summary>
        public new AppResourcePart ResourcePart => base.ResourcePart as AppResourcePart;

        public override string StoreName
        {
            get
            {
                // Empty when no store is set, which makes the base StoreRequired true.
                return this.Store?.Name ?? string.Empty;
            }
        }

        public bool CanDelete()
        {
            // Deleting follows the same conditions as editing, so an achieved or unauthorised line
            // cannot be swiped away.
            return this.AppearEnabled;
        }

        protected override async Task ExecuteEditDifference()
        {
            await this.editDiffAsync?.Invoke(this);
        }

        protected override async Task ExecuteEditStore()
        {
            await this.editStoreAsync?.Invoke(this);
        }

        /// <summary>
        /// Quantity never goes below zero from this button: at 0.5 it steps down to zero rather
        /// than to -0.5.
        /// </summary>
        protected override void ExecuteMinusOne()
        {
            // At zero or below nothing changes and no notification or owner callback fires.
            if (this.ResourcePart.DifferenceQuantity > decimal.Zero)
            {
                this.ResourcePart.DifferenceQuantity = Math.Max(decimal.Zero, this.ResourcePart.DifferenceQuantity - decimal.One);
                this.RaisePropertyChanged(() => this.DifferenceQuantity);
                this.RaisePropertyChanged(() => this.RealQuantity);
                this.PartsChanged();
            }
        }

        protected override void ExecutePlusOne()
        {
            // There is no upper bound here.
            this.ResourcePart.DifferenceQuantity += decimal.One;
            this.RaisePropertyChanged(() => this.DifferenceQuantity);
            this.RaisePropertyChanged(() => this.RealQuantity);
            this.PartsChanged();
        }

        /// <summary>
        /// The owner supplies these callbacks. Each one receives this line so the owner knows which
        /// row to act on.
        /// </summary>
        private readonly Func<NewPartVM, Task> choosePartAsync;

        private readonly ICultureAndGlobalizationService cultureAndGlobalizationService;

        private readonly Func<NewPartVM, Task> editDiffAsync;

        private readonly Func<NewPartVM, Task> editStoreAsync;

        private readonly bool isStoreEnabled;

        private MvxAsyncCommand editCodeCommand;

        private async Task ExecuteChoosePart()
        {
            // Does nothing when the owner gave no part chooser.
            if (this.choosePartAsync != null)
            {
                await this.choosePartAsync.Invoke(this);
            }
        }
    }
}
