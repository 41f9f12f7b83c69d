/*
 * Identifies a table row by section and row index for reloading.
 */
namespace CyveRo.Mobile.Core.ViewModels.Interactions
{
    public class ReloadRowInteraction
    {
        public int Row { get; set; }

        public int Section { get; set; }
    }
}
