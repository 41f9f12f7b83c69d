/*
 * Turns a work order view model property, picked by enum value, into a nullable boolean for
 * statement evaluation.
 */
using DMA.Common.Enums;
using DMA.Common.Interfaces;

#nullable disable
namespace CyveRo.Mobile.Core.Sal
{
  public class PropertyOfWorkOrderBaseViewModel : PropertyBase<IMobileWorkOrderBaseViewModelProperties, WorkOrderBaseViewModelProperties>
  {
    public PropertyOfWorkOrderBaseViewModel(
      IMobileWorkOrderBaseViewModelProperties viewmodel,
      WorkOrderBaseViewModelProperties myproperty)
      : base(viewmodel, myproperty)
    {
    }

    /// <summary>
    /// Each enum value reads one view model member. The argument is passed on only for
    /// StatesContainsId and WoClosureIsAllowedForBodyId and is ignored otherwise.
    /// </summary>
    public override bool? GetPropertyResult(string argument)
    {
      bool? propertyResult;
      switch (this.MyProperty)
      {
        case WorkOrderBaseViewModelProperties.IsDirty:
          propertyResult = new bool?(this.ViewModel.PropertyIsDirty);
          break;
        case WorkOrderBaseViewModelProperties.IsStarted:
          propertyResult = new bool?(this.ViewModel.PropertyIsStarted);
          break;
        case WorkOrderBaseViewModelProperties.Required:
          propertyResult = new bool?(this.ViewModel.PropertyRequired);
          break;
        case WorkOrderBaseViewModelProperties.SendWorkOrderEnabled:
          propertyResult = new bool?(this.ViewModel.PropertySendWorkOrderEnabled);
          break;
        // The argument string is handed to the view model unchanged.
        case WorkOrderBaseViewModelProperties.StatesContainsId:
          propertyResult = new bool?(this.ViewModel.PropertyStatesContainsId(argument));
          break;
        case WorkOrderBaseViewModelProperties.WoClosureIsAllowedForBodyId:
          propertyResult = new bool?(this.ViewModel.PropertyWoClosureIsAllowedForBodyId(argument));
          break;
        // JobTasksAreDefined returns the view model's JobTasksNotCompleted value.
        case WorkOrderBaseViewModelProperties.JobTasksAreDefined:
          propertyResult = new bool?(this.ViewModel.JobTasksNotCompleted);
          break;
        // Takes no argument, unlike the body id check above.
        case WorkOrderBaseViewModelProperties.WoClosureIsAllowedForActivity:
          propertyResult = new bool?(this.ViewModel.PropertyWoClosureIsAllowedForActivity());
          break;
        // An enum value without a case gives null rather than false, so a caller can tell an
        // unmapped property apart from a false result.
        default:
          propertyResult = new bool?();
          break;
      }
      return propertyResult;
    }
  }
}
