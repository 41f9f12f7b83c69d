/*
 * Reads one boolean flag of a work-request view model, chosen by the enum value given at
 * construction, so that statements built by the statement service can test button visibility and
 * enablement.
 */
using DMA.Common.Enums;
using DMA.Common.Interfaces;

namespace CyveRo.Mobile.Core.Sal
{
    public class PropertyOfWorkRequestViewModel : PropertyBase<IMobileWorkRequestViewModelProperties, WorkRequestViewModelProperties>
    {
        public PropertyOfWorkRequestViewModel(IMobileWorkRequestViewModelProperties viewmodel, WorkRequestViewModelProperties myproperty) : base(viewmodel, myproperty)
        { }

        /// <summary>
        /// The result comes only from the view model and the selector fixed at construction; for
        /// example, built with PropertyRefuseVisible, it returns ViewModel.PropertyRefuseVisible.
        /// </summary>
        public override bool? GetPropertyResult(string argument)
        {
            bool? result = null;

            // Each case maps an enum member to the view-model property of the same name, so adding
            // a member to the enum also needs a case here.
            switch (MyProperty)
            {
                case WorkRequestViewModelProperties.PropertyAcceptEnable:
                    result = ViewModel.PropertyAcceptEnable;
                    break;
                case WorkRequestViewModelProperties.PropertyAcceptVisible:
                    result = ViewModel.PropertyAcceptVisible;
                    break;
                case WorkRequestViewModelProperties.PropertyRefuseEnable:
                    result = ViewModel.PropertyRefuseEnable;
                    break;
                case WorkRequestViewModelProperties.PropertyRefuseVisible:
                    result = ViewModel.PropertyRefuseVisible;
                    break;
                case WorkRequestViewModelProperties.PropertyConvertBTEnable:
                    result = ViewModel.PropertyConvertBTEnable;
                    break;
                case WorkRequestViewModelProperties.PropertyConvertBTVisible:
                    result = ViewModel.PropertyConvertBTVisible;
                    break;
                case WorkRequestViewModelProperties.PropertyUpdateRecipientVisible:
                    result = ViewModel.PropertyUpdateRecipientVisible;
                    break;
                case WorkRequestViewModelProperties.PropertyWorkRequestReportEnable:
                    result = ViewModel.PropertyWorkRequestReportEnable;
                    break;
                case WorkRequestViewModelProperties.PropertyWorkRequestReportVisible:
                    result = ViewModel.PropertyWorkRequestReportVisible;
                    break;
                // Any selector without a case leaves the result null, which lets the caller tell
                // an unmapped property apart from a false one.
                default:
                    break;
            }

            return result;
        }
    }
}
