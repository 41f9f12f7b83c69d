namespace DMA.Common.Models
{
    /// <summary>
    /// Right that the users of one body have on a kind of document.
    /// </summary>
    public abstract class BodyRightDocumentMobile : RightDocumentMobile
    {
        /// <summary>
        /// Identifier of the body.
        /// </summary>
        public virtual string BodyId { get; set; }
    }
}
