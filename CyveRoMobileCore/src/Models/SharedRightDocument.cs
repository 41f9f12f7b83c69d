/*
 * Shared rights document stored under its own generated key, with DocumentCode and RightCode
 * derived lazily from DocumentName and Value. Each derived value is cached in a nullable field
 * that the matching setter resets to null, so the next read recomputes it from the new text.
 */
using System;
using DMA.Common.Enums;
using DMA.Common.Interfaces;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Helpers;
using Newtonsoft.Json;
using SQLite;
namespace CyveRo.Mobile.Core.Models
{
    [TypeToUrl("WSSharedRightsDocument")]
    public class SharedRightDocument : RightDocumentMobile, IBusinessEntity
    {
        #region Fields

        private DMA.Common.Enums.RightDocumentCode? documentCode;
        private DMA.Common.Enums.RightDocumentTypes? rightCode;
        #endregion

        #region Public Properties

        [JsonIgnore] [Ignore]
        public override RightDocumentCode DocumentCode
        {
            get
            {
                if (!this.documentCode.HasValue)
                {
                    // After DocumentName is set, the first read converts it with
                    // BackofficeCodeToRightDocumentCode and later reads reuse the cache; a null or
                    // empty name gives RightDocumentCode.None.
                    this.documentCode = !String.IsNullOrEmpty(this.DocumentName) ? this.DocumentName.BackofficeCodeToRightDocumentCode() : RightDocumentCode.None;
                }
                return this.documentCode.Value;
            }
        }

        /// <summary>
        /// Each instance gets a fresh GUID string as its SQLite primary key, and the key is left
        /// out of JSON.
        /// </summary>
        [PrimaryKey] [JsonIgnore]
        public string Id { get; set; } = Guid.NewGuid().ToString();

        /// <summary>
        /// Marked unique in SQLite, so two rows cannot share a DocumentName.
        /// </summary>
        [SQLite.Unique]
        public override String DocumentName
        {
            get => base.DocumentName;
            set
            {
                base.DocumentName = value;
                this.documentCode = null;
            }
        }

        [JsonIgnore] [Ignore]
        public override RightDocumentTypes RightCode
        {
            get
            {
                if (!this.rightCode.HasValue)
                {
                    // As with DocumentCode, a null or empty Value gives RightDocumentTypes.None
                    // without conversion.
                    this.rightCode = !String.IsNullOrEmpty(this.Value) ? this.Value.BackofficeCodeToRightDocumentTypes() : RightDocumentTypes.None;
                }
                return this.rightCode.Value;
            }
        }

        public override String Value
        {
            get => base.Value;
            set
            {
                base.Value = value;
                this.rightCode = null;
            }
        }
        #endregion

        #region Methods

        public override String ToString()
        {
            return $"SharedRightDocument: DocumentCode={this.DocumentCode}, RightCode={this.RightCode}";
        }
        #endregion
    }
}
