/*
 * Display line for an inventory list. It adds a creation date, name, state, store name and a
 * modified flag to BaseLine, and holds values only, with no logic.
 */
using System;
using DMA.Common.Helpers;
using DMA.Common.Models;
using DMA.Common.Models.Inventory;
using CyveRo.Mobile.Core.Interfaces;
using Newtonsoft.Json;
using SQLite;

namespace CyveRo.Mobile.Core.Models
{
    public class InventoryLine : BaseLine
    {
        public DateTime CreationDate { get; set; }

        public bool IsModified { get; set; }

        public string Name { get; set; }

        public string State { get; set; }

        public string StoreName { get; set; }
    }
}
