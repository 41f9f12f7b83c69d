using DMA.Common.Enums;

namespace CyveRo.Mobile.Core.Models
{
    /// <summary>
    /// Wraps the information of an <see cref="AssetAdditionalField"/> line including its value.
    /// </summary>
    public class AssetAdditionalFieldLine
    {
        /// <summary>
        /// Whether the value may be opened in a browser.
        /// </summary>
        private bool _CanOpenBrowser;
        private string _Id;
        private string _Name;
        private AdditionalFieldType _Type;
        private string _Value;

        /// <summary>
        /// Every field keeps its default until set: null strings, false, and the first value of
        /// AdditionalFieldType.
        /// </summary>
        public AssetAdditionalFieldLine()
        {
        }

        /// <summary>
        /// Set by the caller; nothing in this class derives it from Type or Value.
        /// </summary>
        public bool CanOpenBrowser { get => _CanOpenBrowser; set => _CanOpenBrowser = value; }
        /// <summary>
        /// Gets or sets the additional field id.
        /// </summary>
        public string Id { get => _Id; set => _Id = value; }
        /// <summary>
        /// Gets or sets the additional field name.
        /// </summary>
        public string Name { get => _Name; set => _Name = value; }
        /// <summary>
        /// Gets or sets the <see cref="AdditionalFieldType"/>. Determines the style of the value of the additional field.
        /// </summary>
        public AdditionalFieldType Type { get => _Type; set => _Type = value; }
        /// <summary>
        /// Gets or sets the <see cref="AssetAdditionalFieldValue"/> contained within this instance.
        /// </summary>
        public string Value { get => _Value; set => _Value = value; }
    }
}
