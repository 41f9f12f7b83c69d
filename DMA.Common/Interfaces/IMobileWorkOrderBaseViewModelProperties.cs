namespace DMA.Common.Interfaces
{
    /// <summary>
    /// Properties of a work order screen that the action-menu statements test.
    /// </summary>
    public interface IMobileWorkOrderBaseViewModelProperties : IMobileViewModelProperties
    {
        /// <summary>
        /// True when a job task of the work order is not completed.
        /// </summary>
        bool JobTasksNotCompleted { get; }

        /// <summary>
        /// True when the work order has unsaved changes.
        /// </summary>
        bool PropertyIsDirty { get; }

        /// <summary>
        /// True when the work order is started.
        /// </summary>
        bool PropertyIsStarted { get; }

        /// <summary>
        /// True when a required field is still empty.
        /// </summary>
        bool PropertyRequired { get; }

        /// <summary>
        /// True when the work order can be sent.
        /// </summary>
        bool PropertySendWorkOrderEnabled { get; }

        /// <summary>
        /// True when the work order states contain the given state id.
        /// </summary>
        bool PropertyStatesContainsId(string argument);

        /// <summary>
        /// True when closing the work order is allowed for the current activity.
        /// </summary>
        bool PropertyWoClosureIsAllowedForActivity();

        /// <summary>
        /// True when closing the work order is allowed for the given body.
        /// </summary>
        bool PropertyWoClosureIsAllowedForBodyId(string parameter);
    }
}
