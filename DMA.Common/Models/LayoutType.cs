namespace DMA.Common.Models
{
    /// <summary>
    /// Layout of a custom field: the kind of input it shows and the value it carries.
    /// </summary>
    public enum LayoutType
    {
        /// <summary>
        /// Default layout.
        /// </summary>
        Default,

        /// <summary>
        /// Single-line text.
        /// </summary>
        Text,

        /// <summary>
        /// Text box, sent as ValueString.
        /// </summary>
        TextBox,

        /// <summary>
        /// Multi-line text box, sent as ValueString.
        /// </summary>
        MultiLineTextBox,

        /// <summary>
        /// Number, sent as ValueDouble.
        /// </summary>
        Numeric,

        /// <summary>
        /// Date, sent as ValueDate.
        /// </summary>
        Date,

        /// <summary>
        /// List picked in place.
        /// </summary>
        ListPlain,

        /// <summary>
        /// List picked on a search screen.
        /// </summary>
        ListAdvanced,

        /// <summary>
        /// Object chosen in a list, sent as ObjectId or ValueString.
        /// </summary>
        ObjectList,

        /// <summary>
        /// Choice.
        /// </summary>
        Choice,

        /// <summary>
        /// Gauge.
        /// </summary>
        Gauge,

        /// <summary>
        /// Thermometer.
        /// </summary>
        Thermo,

        /// <summary>
        /// Weather.
        /// </summary>
        Weather
    }
}
