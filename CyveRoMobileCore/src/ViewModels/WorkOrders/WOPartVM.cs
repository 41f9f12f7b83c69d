/*
 * Shows a work-order part row whose displayed real quantity is the back-office origin real
 * quantity plus a local adjustment held in ResourcePart.DifferenceQuantity, formatted by the
 * culture service. The adjustment changes either through the plus and minus commands, which edit
 * the difference directly and then notify DifferenceQuantity, RealQuantity and PartsChanged, or
 * through edit callbacks supplied by the owning screen. Enabled and AppearEnabled gate editing on
 * RightEnabled and, when DisplayAchieved is set, on Achieved. StoreAppearEnabled also depends on
 * the store flag and a back-office parameter.
 */
using DMA.Common.Extensions;
using DMA.Common.Models;
using DMA.Common.Parameters.BackOffice;
using DMA.Common.WorkOrder;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.ViewModels.Common;
using MvvmCross.Commands;
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.ViewModels.WorkOrders
{
    /// <summary>
    /// The base resource part is cast to AppResourcePart through the ResourcePart property, so the
    /// base part is expected to be of that type; only the two edit-callback commands check the cast
    /// result for null.
    /// </summary>
    public class WOPartVM : PartVM
    {
        private readonly IBackOfficeParametersService backOfficeParametersService;
        private readonly ICultureAndGlobalizationService cultureAndGlobalizationService;
        /// <summary>
        /// Callbacks from the owner; each receives this row when its command runs.
        /// </summary>
        private readonly Func<WOPartVM, Task> editDiffAsync;
        private readonly Func<WOPartVM, Task> editStoreAsync;
        private readonly bool isStoreEnabled;

        public WOPartVM(Action<PartVM> raisePropertyChanged,
                        BackOfficeResourcePart originResourcePart,
                        AppResourcePart wrPart,
                        BackOfficePart part,
                        BackOfficeStore store,
                        Func<WOPartVM, Task> editDiffAsync,
                        Func<WOPartVM, Task> editStoreAsync,
                        bool enabled,
                        IBackOfficeParametersService backOfficeParametersService,
                        ICultureAndGlobalizationService cultureAndGlobalizationService,
                        bool isStoreEnabled) : base(raisePropertyChanged, wrPart, part, store, enabled)
        {
            OriginResourcePart = originResourcePart;
            this.editDiffAsync = editDiffAsync;
            this.editStoreAsync = editStoreAsync;

            this.backOfficeParametersService = backOfficeParametersService;
            this.cultureAndGlobalizationService = cultureAndGlobalizationService;
            this.isStoreEnabled = isStoreEnabled;
        }

        /// <summary>
        /// Setting Achieved also notifies Enabled, because Enabled reads Achieved whenever
        /// DisplayAchieved is true.
        /// </summary>
        public override bool Achieved
        {
            get => base.Achieved;
            set
            {
                base.Achieved = value;
                RaisePropertyChanged(() => Enabled);
            }
        }

        /// <summary>
        /// Unlike Enabled, when achieved status is not shown, the row looks enabled only while the
        /// adjusted total stays below the due quantity; with due 5, a real quantity of 3 and a
        /// difference of 1 (total 4) is enabled, while 4 and 1 (total 5) is not.
        /// </summary>
        public override bool AppearEnabled
        {
            get
            {
                if (!RightEnabled)
                    return false;
                else if (DisplayAchieved)
                    return !Achieved;
                else
                    return OriginResourcePart.RealQuantity + ResourcePart.DifferenceQuantity < OriginResourcePart.DueQuantity;
            }
        }

        /// <summary>
        /// Code and name come from Part when it is present, otherwise only the origin code is used;
        /// both non-empty gives "code - name", otherwise whichever one is present, and neither
        /// gives an empty string.
        /// </summary>
        public string CodeName
        {
            get
            {
                string code = string.Empty,
                    name = string.Empty;

                if (Part != null)
                {
                    code = Part.Code;
                    name = Part.Name;
                }
                else
                    code = OriginResourcePart.Code;

                bool codeNull = string.IsNullOrEmpty(code)
                    , nameNull = string.IsNullOrEmpty(name);

                if (!codeNull && !nameNull)
                    return string.Format(CultureInfo.CurrentCulture
                        , "{0} - {1}"
                        , code
                        , name);
                else if (!codeNull)
                    return code;
                else if (!nameNull)
                    return name;
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// The setter writes through to the resource part and also notifies RealQuantity, since the
        /// displayed total is derived from the difference.
        /// </summary>
        public override decimal DifferenceQuantity
        {
            get
            {
                return ResourcePart.DifferenceQuantity;
            }
            set
            {
                ResourcePart.DifferenceQuantity = value;
                RaisePropertyChanged(() => DifferenceQuantity);
                RaisePropertyChanged(() => RealQuantity);
                PartsChanged();
            }
        }

        public bool DisplayDueQuantity { get; set; }
        public decimal DueQuantity => OriginResourcePart.DueQuantity;
        public string DueQuantityFormattedString => cultureAndGlobalizationService.F2Format(OriginResourcePart.DueQuantity);
        public string DueQuantityLabel { get; set; }

        public bool Enabled
        {
            get
            {
                if (!RightEnabled)
                    return false;
                else if (DisplayAchieved)
                    return !Achieved;
                else
                    return true;
            }
        }

        /// <summary>
        /// Floor for the difference so that origin real plus difference can't drop below zero in
        /// ExecuteMinusOne; an origin real quantity of 4 gives a Minimum of -4.
        /// </summary>
        public override decimal Minimum => -OriginResourcePart.RealQuantity;
        public BackOfficeResourcePart OriginResourcePart { get; }

        public override string RealQuantity
        {
            get
            {
                decimal decVal = OriginResourcePart.RealQuantity + ResourcePart.DifferenceQuantity;
                return cultureAndGlobalizationService.F2Format(decVal);
            }
        }

        public AppResourcePart ResourcePart => base.ResourcePart as AppResourcePart;

        /// <summary>
        /// With CanEditStoreIfReal off, the store is editable only when no real quantity was
        /// recorded at origin, on top of AppearEnabled and the store flag.
        /// </summary>
        public override bool StoreAppearEnabled
        {
            get
            {
                if (backOfficeParametersService.GetWorkOrderPartsParameters().CanEditStoreIfReal)
                    return AppearEnabled && isStoreEnabled;
                else
                {
                    if (AppearEnabled && isStoreEnabled)
                        return OriginResourcePart.RealQuantity == 0;
                    else
                        return false;
                }
            }
        }

        public override string StoreName => Store?.Name ?? string.Empty;

        /// <summary>
        /// Skipped when there is no callback or no resource part.
        /// </summary>
        protected override async Task ExecuteEditDifference()
        {
            if (editDiffAsync != null && ResourcePart != null)
                await editDiffAsync.Invoke(this);
        }

        protected override async Task ExecuteEditStore()
        {
            if (editStoreAsync != null && ResourcePart != null)
                await editStoreAsync.Invoke(this);
        }

        protected override void ExecuteMinusOne()
        {
            // Minus one is applied only while the adjusted total is above zero, and the result is
            // kept at Minimum or above, so a total of 0.5 drops to 0.
            if (OriginResourcePart.RealQuantity + ResourcePart.DifferenceQuantity > 0)
            {
                ResourcePart.DifferenceQuantity = Math.Max(ResourcePart.DifferenceQuantity - 1, Minimum);
                RaisePropertyChanged(() => DifferenceQuantity);
                RaisePropertyChanged(() => RealQuantity);
                PartsChanged();
            }
        }

        /// <summary>
        /// No upper bound applies here; once the total reaches the due quantity, AppearEnabled
        /// turns false and the row shows as disabled.
        /// </summary>
        protected override void ExecutePlusOne()
        {
            ResourcePart.DifferenceQuantity += 1;
            RaisePropertyChanged(() => DifferenceQuantity);
            RaisePropertyChanged(() => RealQuantity);
            PartsChanged();
        }
    }
}
