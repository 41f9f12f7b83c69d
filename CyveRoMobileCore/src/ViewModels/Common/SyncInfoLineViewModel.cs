using CyveRo.Mobile.Core.Sal.Scheduler.AsyncWork;
using MvvmCross.ViewModels;
using System;

namespace CyveRo.Mobile.Core.ViewModels.Common
{
    /// <summary>
    /// Line to notify which async work is in progress, with labels to describe the work and percent of progress of the work
    /// </summary>
    public class SyncInfoLineViewModel : MvxNotifyPropertyChanged
    {
        /// <summary>
        /// Null when the line is not tied to a particular async work; it is fixed for the life of
        /// the line.
        /// </summary>
        private readonly AsyncWorkType? asyncWorkType;
        private bool isExtended;
        private string label;
        private string date;
        private string value;
        private float percentProgress;

        /// <summary>
        /// Default constructor for synchronous info line concerning an async work (download or upload), a line which are more or less more custom
        /// </summary>
        /// <param name="label">Label of the line</param>
        /// <param name="date">Date of the line</param>
        /// <param name="value">Value to display on the left side</param>
        /// <param name="percentProgress">Percent of progress</param>
        /// <param name="isEven">Is it even or odd line : for pretty rendering</param>
        /// <param name="asyncWorkType">Type of the job</param>
        /// <param name="isExtended">Is extended : for the expander feature</param>
        public SyncInfoLineViewModel(string label, string date, string value, float percentProgress, bool isEven, AsyncWorkType? asyncWorkType = null, bool isExtended = false)
        {
            // IsEven and the work type have no notifying setter, so they cannot change after
            // construction.
            this.isExtended = isExtended;
            this.label = label;
            this.date = date;
            this.value = value;
            this.percentProgress = percentProgress;
            this.IsEven = isEven;
            this.asyncWorkType = asyncWorkType;
        }

        /// <summary>
        /// Type of the async work
        /// </summary>
        public AsyncWorkType? AsyncWorkType => asyncWorkType;

        /// <summary>
        /// Date of the async work
        /// </summary>
        public string DateLabel { get => date; set => SetProperty(ref date, value); }

        /// <summary>
        /// Is even line (use for view rendering)
        /// </summary>
        public bool IsEven { get; private set; }

        /// <summary>
        /// If the line is extended (property for the expander feature)
        /// </summary>
        public bool IsExtended
        {
            // SetProperty raises a change notification only when the new value differs from the
            // current one.
            get => isExtended; set
            {
                SetProperty(ref isExtended, value);
            }
        }

        /// <summary>
        /// Percent progress (number between 0 and 1 for the async work)
        /// </summary>
        public float PercentProgress
        {
            get => percentProgress;
            set
            {
                // The value is stored as given; no clamping to 0–1 is done here, so callers must
                // scale, for example 0.25 for a quarter done.
                SetProperty(ref percentProgress, value);
            }
        }

        /// <summary>
        /// Title label
        /// </summary>
        public string TitleLabel { get => label; set => SetProperty(ref label, value); }

        /// <summary>
        /// Value to display for the async work
        /// </summary>
        public string Value { get => value; set => SetProperty(ref this.value, value); }
    }
}
