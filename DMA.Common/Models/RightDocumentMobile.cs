using DMA.Common.Enums;
using Newtonsoft.Json;
using SQLite;

namespace DMA.Common.Models
{
    /// <summary>
    /// Right of the user on a kind of document: the back office sends the document's code and the
    /// right's code, and the subclass maps them to <see cref="DocumentCode"/> and <see cref="RightCode"/>.
    /// </summary>
    public abstract class RightDocumentMobile
    {
        /// <summary>
        /// Back-office code of the document.
        /// </summary>
        public virtual string DocumentName { get; set; }

        /// <summary>
        /// Back-office code of the right.
        /// </summary>
        public virtual string Value { get; set; }

        /// <summary>
        /// Document the right applies to.
        /// </summary>
        public abstract RightDocumentCode DocumentCode { get; }

        /// <summary>
        /// Level of the right.
        /// </summary>
        public abstract RightDocumentTypes RightCode { get; }

        /// <summary>
        /// Level of the right as a comparable number (the value of <see cref="RightCode"/>).
        /// </summary>
        [JsonIgnore]
        [Ignore]
        public RightDocumentType RightDocumentType => (RightDocumentType)(int)RightCode;
    }
}
