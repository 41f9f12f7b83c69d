using MvvmCross.Plugin.Messenger;

namespace CyveRo.Mobile.Core.ViewModels
{
    /// <summary>
    ///     Notifie le changement de numéro d'inventaire d'un ensemble
    /// </summary>
    // ReSharper disable once InconsistentNaming
    public class InventoryNumberChanged : MvxMessage
    {
        public InventoryNumberChanged(object sender) : base(sender)
        {
        }
    }
}
