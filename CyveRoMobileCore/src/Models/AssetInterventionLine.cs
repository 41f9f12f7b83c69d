/*
 * Plain data row for one intervention on an asset, with no SQLite attributes; its end date comes
 * as a UTC DateTime and an offset.
 */
using DMA.Common.Models;
using CyveRo.Mobile.Core.Interfaces;
using SQLite;
using System;
using System.Net.Http;

namespace CyveRo.Mobile.Core.Models
{
    public class AssetInterventionLine
    {
        public string Code { get; set; }

        /// <summary>
        /// Together with EndDateUtc, this gives the end time; nothing here combines them.
        /// </summary>
        public TimeSpan EndDateOffset { get; set; }

        public DateTime EndDateUtc { get; set; }

        public string Id { get; set; }

        public string State { get; set; }

        public string TechnicianFirstName { get; set; }

        public string TechnicianLastName { get; set; }

        public string Technology { get; set; }

        public string Title { get; set; }

        public string WorkType { get; set; }
    }
}
