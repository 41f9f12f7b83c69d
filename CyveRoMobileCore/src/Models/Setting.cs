using DMA.Common.Models;

namespace CyveRo.Mobile.Core.Models
{
    /// <summary>
    /// Gets a setting of the current application.
    /// </summary>
    public class Setting : BaseMobile
    {
        /// <summary>
        /// Lookup key of the setting; null until it is set.
        /// </summary>
        private string _Key;

        /// <summary>
        /// Instanciates a new instance of the <see cref="Setting"/> class.
        /// </summary>
        public Setting() : base()
        {
        }

        /// <summary>
        /// Nothing here enforces that keys are unique or non-empty.
        /// </summary>
        public string Key { get => _Key; set => _Key = value; }
    }
}
