namespace CyveRo.Mobile.Core.Interfaces
{
    /// <summary>
    /// Gets the asking text result.
    /// </summary>
    public class AskTextResult
    {
        /// <summary>
        /// Backing field for Comment; stays null until a caller sets it.
        /// </summary>
        private string _Comment;
        /// <summary>
        /// Gets or sets the comment..
        /// </summary>
        public string Comment{ get => _Comment; set => _Comment = value; }
    }
}
