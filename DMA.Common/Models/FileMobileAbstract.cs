using System;
using SQLite;

namespace DMA.Common.Models
{
    /// <summary>
    /// File of a document (photo, signature, attachment), stored on the device under <see cref="FileName"/>.
    /// </summary>
    public abstract class FileMobileAbstract
    {
        /// <summary>
        /// A file made on the device gets its own identifier at once; a downloaded or stored one takes its own
        /// when read.
        /// </summary>
        protected FileMobileAbstract()
        {
            Id = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Identifier of the file; primary key of the row.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }

        /// <summary>
        /// Name of the local file.
        /// </summary>
        public string FileName { get; set; }
    }
}
