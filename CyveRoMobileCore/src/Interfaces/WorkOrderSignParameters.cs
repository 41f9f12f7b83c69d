/*
 * Carries a single settable flag saying whether the signatory is visible.
 */
namespace CyveRo.Mobile.Core.Interfaces
{
    public class WorkOrderSignParameters
    {
        private bool _IsSignatoryVisible;

        public bool IsSignatoryVisible { get => _IsSignatoryVisible; set => _IsSignatoryVisible = value; }
    }
}
