using System.Drawing;
using System.Security;

namespace CyveRo.Mobile.Core.UIHelper
{
    public static class ColorHelper
    {
        /// <summary>
        /// Fixed status colours: green, orange and red.
        /// </summary>
        public static readonly Color GreenMX = Color.FromArgb(92, 184, 92);
        public static readonly Color OrangeMX = Color.FromArgb(240, 173, 78);
        public static readonly Color RedMX = Color.FromArgb(217, 83, 79);

        /// <summary>
        /// Translucent black laid over a cell's right edge, so the border shows a darker shade of
        /// the cell colour.
        /// </summary>
        public static readonly Color CellPriorityMask = Color.FromArgb(64, 0, 0, 0);
    }
}
