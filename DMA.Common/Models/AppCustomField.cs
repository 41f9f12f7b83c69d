namespace DMA.Common.Models
{
    /// <summary>
    /// Value of one custom field sent when a work request is turned into a work order.
    /// </summary>
    public class AppCustomField
    {
        /// <summary>
        /// Identifier of the custom field.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Value entered for the field: a date, a number, a text or an object id, by layout type.
        /// </summary>
        public object Value { get; set; }
    }
}
