/*
 * Holds a started flag, a begin time, a RefWO and a TypeName under a SQLite primary key, with
 * every field given a non-null starting value.
 */
using System;
using DMA.Common.Interfaces;
using SQLite;
namespace CyveRo.Mobile.Core.Models
{
    public class SpentTimeServiceState : IBusinessEntity
    {
        #region Constructors and Destructors

        public SpentTimeServiceState()
        {
            // Every default-constructed instance gets the same key "1", so all of them map to one
            // primary-key row.
            this.Id = "1";
            this.RefWO = String.Empty;
            this.IsStarted = false;
            // Begin starts at DateTime.MinValue, the value new DateTime() gives.
            this.Begin = new DateTime();
            this.TypeName = String.Empty;
        }
        #endregion

        #region Public Properties

        public DateTime Begin { get; set; }

        [PrimaryKey]
        public String Id { get; set; }

        public Boolean IsStarted { get; set; }

        public String RefWO { get; set; }

        public String TypeName { get; set; }
        #endregion
    }
}
