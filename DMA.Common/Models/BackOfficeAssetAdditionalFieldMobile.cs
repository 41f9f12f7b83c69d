using System;
using DMA.Common.Enums;
using SQLite;

namespace DMA.Common.Models
{
    /// <summary>
    /// Additional field of an asset, as defined in the back office; the value is in the property that matches its type.
    /// </summary>
    public class BackOfficeAssetAdditionalFieldMobile
    {
        /// <summary>
        /// Identifier of the additional field; primary key of its table.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }

        /// <summary>
        /// Name of the field.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Type of the field, which tells which value property holds the value.
        /// </summary>
        public AdditionalFieldType AdditionalFieldType { get; set; }

        /// <summary>
        /// Value of a text, memo or URL field; the unit of a meter field.
        /// </summary>
        public string StringValue { get; set; }

        /// <summary>
        /// Value of an integer field; minutes for a time or duration field.
        /// </summary>
        public int IntegerValue { get; set; }

        /// <summary>
        /// Value of a decimal or meter field.
        /// </summary>
        public decimal DecimalValue { get; set; }

        /// <summary>
        /// Value of a yes/no field.
        /// </summary>
        public bool BoolValue { get; set; }

        /// <summary>
        /// Value of a date field.
        /// </summary>
        public DateTime DateValue { get; set; }

        /// <summary>
        /// Value of a date and time field.
        /// </summary>
        public DateTimeOffset DateTimeOffsetValue { get; set; }
    }
}
