/*
 * Plain data row for an asset's history list, holding display strings and position flags. The
 * three computed flags control whether the technician, technology and work type are shown, based
 * on whether some text is empty.
 */
using DMA.Common.Enums;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.Sal;
using CyveRo.Mobile.Core.ViewModels.Common;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;

namespace CyveRo.Mobile.Core.ViewModels.Assets
{
    public class AssetHistoryLineVM : ILazyLoadCell, IBaseVMLine
    {
        #region Properties

        public string Code { get; set; }
        public string EndDateString { get; set; }
        public string Id { get; set; }
        public bool IsEven { get; set; }
        public bool IsLast { get; set; }
        public string State { get; set; }
        public string Technician { get; set; }
        /// <summary>
        /// Depends on EndDateString, not on Technician: an empty end date hides the technician even
        /// when a name is set.
        /// </summary>
        public bool TechnicianVisible => !string.IsNullOrEmpty(EndDateString);
        public string Technology { get; set; }
        /// <summary>
        /// An empty or null technology hides that field, as WorkTypeVisible does for the work type.
        /// </summary>
        public bool TechnologyVisible => !string.IsNullOrEmpty(Technology);
        public string Title { get; set; }
        public string WorkType { get; set; }
        public bool WorkTypeVisible => !string.IsNullOrEmpty(WorkType);

        #endregion Properties
    }
}
