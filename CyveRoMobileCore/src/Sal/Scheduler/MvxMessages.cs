using System;

namespace CyveRo.Mobile.Core.Sal.Scheduler
{
    using System.Collections.Generic;
    using MvvmCross.Plugin.Messenger;

    /// <summary>
    /// Carries the ticket of work that the scheduler did not add to its queue, so listeners can
    /// match it to their request.
    /// </summary>
    public class NotAddedToSchedulerQueueMessage : MvxMessage
    {
        public NotAddedToSchedulerQueueMessage(object sender, Guid ticket) : base(sender)
        {
            Ticket = ticket;
        }

        public Guid Ticket { get; set; }
    }

    /// <summary>
    /// Mvx message to display info about sync status, use by SchedulerService
    /// </summary>
    public class SyncInfoServiceMessage : MvxMessage
    {
        /// <summary>
        /// The constructor does not set ValueHistory, so it stays null unless a sender assigns it.
        /// </summary>
        public SyncInfoServiceMessage(object sender, AsyncWork.AsyncWorkType syncType, string value, string date, float percentProgress = 0) : base(sender)
        {
            Date = date;
            // PercentProgress runs from 0 to 1, not 0 to 100; for example, 0.25 means a quarter
            // done. It defaults to 0 when omitted.
            PercentProgress = percentProgress;
            WorkType = syncType;
            Value = value;
        }

        /// <summary>
        /// Date of the last sync
        /// </summary>
        public string Date { get; set; }

        /// <summary>
        /// Progression of sync in % (0 - 1)
        /// </summary>
        public float PercentProgress { get; set; }

        /// <summary>
        /// Value of the sync (progression, date, errors...)
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// All values of the work since first send (Value is equal to last seize of ValueHistory)
        /// </summary>
        public List<string> ValueHistory { get; set; }

        /// <summary>
        /// Type of the sync (asset sync, wr sync, wo sync...)
        /// </summary>
        public AsyncWork.AsyncWorkType WorkType { get; set; }
    }

    /// <summary>
    /// Mvx message to display info in sync log (history of sync details), use by SchedulerService
    /// </summary>
    public class SchedulerLogMessage : MvxMessage
    {
        public SchedulerLogMessage(object sender, string progression) : base(sender)
        {
            Progression = progression;
        }

        /// <summary>
        /// Details on progress (must be translated in app langage)
        /// </summary>
        public string Progression { get; set; }
    }
}
