using System;
using System.Collections.Generic;
using DMA.Common.Enums;

namespace DMA.Common.Models
{
    /// <summary>
    /// Custom field of a document, with its layout and its value.
    /// </summary>
    public class CustomFieldMobile
    {
        /// <summary>
        /// Identifier of the field.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Title shown for the field.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Position of the field in the form.
        /// </summary>
        public int Order { get; set; }

        /// <summary>
        /// True when the field must be filled.
        /// </summary>
        public bool Required { get; set; }

        /// <summary>
        /// Identifier of the body the field belongs to.
        /// </summary>
        public string RefBody { get; set; }

        /// <summary>
        /// Layout of the field.
        /// </summary>
        public LayoutType LayoutType { get; set; }

        /// <summary>
        /// Source of the items of a list field.
        /// </summary>
        public DataSourceTypeListCustomField DataSourceList { get; set; }

        /// <summary>
        /// Items of a list field given by the back office.
        /// </summary>
        public List<BaseMobile> ListNewItems { get; set; }

        /// <summary>
        /// Kind of asset an asset field holds.
        /// </summary>
        public EntityType? EntityType { get; set; }

        /// <summary>
        /// Identifier of the parent of the asset chosen (cost centre, asset).
        /// </summary>
        public string RefParent { get; set; }

        /// <summary>
        /// Identifier of the object chosen in a list field.
        /// </summary>
        public string ObjectId { get; set; }

        /// <summary>
        /// Value of a text field, or the chosen item of a plain list.
        /// </summary>
        public string ValueString { get; set; }

        /// <summary>
        /// Value of a numeric field.
        /// </summary>
        public double? ValueDouble { get; set; }

        /// <summary>
        /// Value of a date field.
        /// </summary>
        public DateTime? ValueDate { get; set; }
    }
}
