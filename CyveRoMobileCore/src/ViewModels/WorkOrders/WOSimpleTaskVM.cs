/*
 * Wraps one work-report task as a list row. Checked maps the task's State to 1 or 0 and writes
 * straight onto the task object, so the change lives on the task and not on the row. Text joins
 * Code and Value, and IsEven carries the row parity. CheckCommand hands the row to the owner's
 * callback and can run only when RightEnabled is true.
 */
using MvvmCross.Commands;
using System;
using WRTask = CyveRo.Mobile.Core.Models.WRTask;

namespace CyveRo.Mobile.Core.ViewModels.WorkOrders
{
    public class WOSimpleTaskVM
    {
        #region Constructor
        /// <summary>
        /// Invoked with this row when CheckCommand runs; the owner decides what checking does.
        /// </summary>
        private readonly Action<WOSimpleTaskVM> checkFunc;
        private readonly WRTask task;

        public WOSimpleTaskVM(WRTask task, bool isEven, Action<WOSimpleTaskVM> checkFunc, bool rightEnabled)
        {
            this.task = task;
            IsEven = isEven;
            this.checkFunc = checkFunc;
            RightEnabled = rightEnabled;
        }
        #endregion
        #region Properties
        #region Commands
        private MvxCommand checkCommand;
        public IMvxCommand CheckCommand
        {
            get
            {
                // Built once on first read; CanExecute reads RightEnabled, which is set only in
                // the constructor.
                checkCommand = checkCommand ?? new MvxCommand(() => checkFunc(this), () => RightEnabled);
                return checkCommand;
            }
        }
        #endregion
        #region Properties
        public bool Checked
        {
            // A null task reads as unchecked, and so does any State other than 1.
            get => task?.State == 1;
            set
            {
                // Setting Checked on a row with a null task is ignored.
                if (task != null) task.State = value ? 1 : 0;
            }
        }

        /// <summary>
        /// Also true for a row that cannot be changed, e.g. RightEnabled false and Checked false
        /// gives true.
        /// </summary>
        public bool CheckedOrDisabled => !RightEnabled || Checked;
        public bool IsEven { get; private set; }
        public bool RightEnabled { get; private set; }
        public string Text
        {
            get
            {
                if (task != null)
                {
                    // Example: Code "A1" and Value "Paint" give "A1 \ Paint"; when only one is
                    // set, it is shown alone.
                    if (!string.IsNullOrEmpty(task.Code) && !string.IsNullOrEmpty(task.Value))
                        return string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0} \\ {1}", task.Code, task.Value);
                    else if (!string.IsNullOrEmpty(task.Code))
                        return task.Code;
                    else if (!string.IsNullOrEmpty(task.Value))
                        return task.Value;
                    else
                        return string.Empty;
                }
                else
                    return string.Empty;
            }
        }
        #endregion
        #endregion
    }
}
