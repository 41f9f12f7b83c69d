/*
 * Access-rights row for a body and document. The raw DocumentName and Value strings are what is
 * stored and serialized; DocumentCode and RightCode are parsed from them on first read and then
 * cached. The DocumentName and Value setters clear the matching cache, so the next read reparses.
 * BodyId and DocumentName share one unique index name, so SQLite allows at most one row per BodyId
 * and DocumentName pair.
 */
using CyveRo.Mobile.Core.Helpers;
using DMA.Common.Enums;
using DMA.Common.Interfaces;
using DMA.Common.Models;
using JsonIgnoreAttribute = Newtonsoft.Json.JsonIgnoreAttribute;
using PrimaryKeyAttribute = SQLite.PrimaryKeyAttribute;
using UniqueAttribute = SQLite.UniqueAttribute;
using IgnoreAttribute = SQLite.IgnoreAttribute;
using System;
using System.Globalization;

namespace CyveRo.Mobile.Core.Models
{
    [TypeToUrl("WSBodyRightsDocument")]
    public class BodyRightDocument : BodyRightDocumentMobile, IBusinessEntity
    {
        /// <summary>
        /// Null means not parsed yet; the setters below reset each one.
        /// </summary>
        private RightDocumentCode? documentCode = null;
        private RightDocumentTypes? rightCode = null;

        [Unique(Name = "BodyRightDocumentUnique")]
        public override string BodyId
        {
            get => base.BodyId;
            set => base.BodyId = value;
        }

        [JsonIgnore]
        [Ignore]
        public override RightDocumentCode DocumentCode
        {
            get
            {
                // A null or empty name yields Object without calling the parser.
                if (!documentCode.HasValue)
                    documentCode = string.IsNullOrEmpty(DocumentName) ? RightDocumentCode.Object : DocumentName.BackofficeCodeToRightDocumentCode();

                return documentCode.Value;
            }
        }

        [Unique(Name = "BodyRightDocumentUnique")]
        public override string DocumentName
        {
            get => base.DocumentName;
            set
            {
                base.DocumentName = value;
                documentCode = null;
            }
        }

        [JsonIgnore]
        [Ignore]
        public override RightDocumentTypes RightCode
        {
            get
            {
                // A null or empty Value yields None without calling the parser.
                if (!rightCode.HasValue)
                    rightCode = string.IsNullOrEmpty(Value) ? RightDocumentTypes.None : Value.BackofficeCodeToRightDocumentTypes();

                return rightCode.Value;
            }
        }

        public override string Value
        {
            get => base.Value;
            set
            {
                base.Value = value;
                rightCode = null;
            }
        }

        /// <summary>
        /// Reading DocumentCode and RightCode here fills their caches.
        /// </summary>
        public override string ToString()
        {
            return string.Format(
                           CultureInfo.CurrentCulture,
                           "BodyRightDocument: DocumentCode={0}, RightCode={1}, RefBody={2}",
                           DocumentCode,
                           RightCode,
                           BodyId);
        }

        /// <summary>
        /// Not read from JSON, so every deserialized instance gets a fresh GUID key.
        /// </summary>
        [PrimaryKey]
        [JsonIgnore]
        public string Id { get; set; } = Guid.NewGuid().ToString();
    }
}
