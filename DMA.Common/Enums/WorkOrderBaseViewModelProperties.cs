namespace DMA.Common.Enums
{
    /// <summary>
    /// Properties of a work order screen that action-menu statements can test.
    /// </summary>
    public enum WorkOrderBaseViewModelProperties
    {
        IsDirty,
        IsStarted,
        JobTasksAreDefined,
        Required,
        SendWorkOrderEnabled,
        StatesContainsId,
        WoClosureIsAllowedForActivity,
        WoClosureIsAllowedForBodyId
    }
}
