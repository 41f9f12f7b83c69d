/*
 * Holds a list of work order job task view models and defines a messenger message that carries
 * only its sender.
 */
using System.Collections.Generic;
using MvvmCross.Plugin.Messenger;

namespace CyveRo.Mobile.Core.ViewModels.WorkOrders
{
    public class ListWOJobTaskVM
    {
        public List<WOJobTaskVM> workOrderJobTasks { get; set; }

    }
    public class RaiseAllJobTasksMessage : MvxMessage
    {
        public RaiseAllJobTasksMessage(object sender) : base(sender)
        {
        }
    }
}
