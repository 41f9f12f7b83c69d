/*
 * A log entry that is stored in a SQLite table, with a new GUID string key for each instance and
 * null text fields turned into empty strings.
 */
using DMA.Common.Interfaces;
using SQLite;
using System;

namespace CyveRo.Mobile.Core.Models
{
    public class GMLog : IBusinessEntity
    {
        /// <summary>
        /// Goes through the constructor chain, so it gets empty texts and a UtcNow timestamp.
        /// </summary>
        public GMLog()
            : this(string.Empty, string.Empty, string.Empty)
        {
        }

        public GMLog(string message, string subMessage, string additionalInfo)
            : this(message, subMessage, additionalInfo, DateTime.UtcNow)
        {
        }

        public GMLog(string message, string subMessage, string additionalInfo, DateTime logDate)
        {
            // Each construction makes a new key, so identical messages still become separate rows.
            Id = Guid.NewGuid().ToString();
            Message = message ?? string.Empty;
            SubMessage = subMessage ?? string.Empty;
            AdditionalInfo = additionalInfo ?? string.Empty;
            // The date is stored as given, with no conversion to UTC.
            LogDate = logDate;
        }

        /// <summary>
        /// Declares the column size as 1024 characters.
        /// </summary>
        [MaxLength(1024)]
        public string AdditionalInfo { get; set; }

        [PrimaryKey]
        public string Id { get; set; }

        public DateTime LogDate { get; set; }

        [MaxLength(1024)]
        public string Message { get; set; }

        [MaxLength(1024)]
        public string SubMessage { get; set; }
    }
}
