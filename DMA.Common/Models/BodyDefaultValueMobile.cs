namespace DMA.Common.Models
{
    /// <summary>
    /// Default value that a body gives to one field of the documents created on the device.
    /// </summary>
    public class BodyDefaultValueMobile
    {
        /// <summary>
        /// Identifier of the body.
        /// </summary>
        public string RefBody { get; set; }

        /// <summary>
        /// Name of the field the value applies to (for example "Store").
        /// </summary>
        public string ValueType { get; set; }

        /// <summary>
        /// Identifier of the default value.
        /// </summary>
        public string RefValue { get; set; }
    }
}
