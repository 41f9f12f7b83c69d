/*
 * Event arguments that carry one settable RefWR string to event handlers.
 */
using System;

namespace CyveRo.Mobile.Core.Interfaces
{
    public class WorkRequestReportSpentTimeChangedEventArgs : EventArgs
    {
        private string _RefWR;

        public string RefWR { get => _RefWR; set => _RefWR = value; }
    }
}
