/*
 * Wraps one work request work order for display, passing it to the shared base along with a
 * change-notification callback and an enabled flag.
 */
using DMA.Common.Enums;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.ViewModels.Common;
using Microsoft.Extensions.Logging;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using System;

namespace CyveRo.Mobile.Core.ViewModels.WorkRequests
{
    public class WorkRequestWorkOrderViewModel : BaseWorkRequestWorkOrderViewModel
    {
        public WorkRequestWorkOrderViewModel(WorkRequestWorkOrder WorkOrder,System.Action raisePropertyChanged,bool enabled) : base(raisePropertyChanged,WorkOrder, enabled)
        {
        }
        /// <summary>
        /// Read-only view of the base's RightEnabled flag, so this class has no setter for it.
        /// </summary>
        public bool Enabled { get => RightEnabled; }
    }
}
