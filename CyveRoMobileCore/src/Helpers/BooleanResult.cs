using System;

namespace CyveRo.Mobile.Core.Helpers
{
    /// <summary>
    /// Gets a Boolean result.
    /// </summary>
    public class BooleanResult
    {
        /// <summary>
        /// Backing field for Result.
        /// </summary>
        private bool _Result;
        /// <summary>
        /// Instanciates a new instance of the <see cref="BooleanResult"/> class.
        /// </summary>
        public BooleanResult(bool result= true)
        {
            Result = result;
        }
        /// <summary>
        /// Gets or sets the answer about the confirmation.
        /// </summary>
        public bool Result { get => _Result; set => _Result = value; }
    }
}
