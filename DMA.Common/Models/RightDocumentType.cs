namespace DMA.Common.Models
{
    /// <summary>
    /// Level of a right on a document as a number to compare, ordered like
    /// <see cref="DMA.Common.Enums.RightDocumentTypes"/> (a higher level grants what the lower ones grant).
    /// No level is named by the code; a value is read from <see cref="RightDocumentMobile.RightDocumentType"/>.
    /// </summary>
    public enum RightDocumentType
    {
    }
}
