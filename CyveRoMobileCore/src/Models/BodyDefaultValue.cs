/*
 * Default value entry for a body, with its own SQLite primary key set to a new GUID per instance
 * and a ToString of the form RefBody.ValueType => RefValue.
 */
using DMA.Common.Interfaces;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Helpers;
using SQLite;
using System;
using System.Globalization;

namespace CyveRo.Mobile.Core.Models
{
    [TypeToUrl("WSBodyDefaultValue")]
    public class BodyDefaultValue : BodyDefaultValueMobile, IBusinessEntity
    {
        public override string ToString()
        {
            return string.Format(CultureInfo.CurrentCulture, "{0}.{1} => {2}", RefBody, ValueType, RefValue);
        }

        [PrimaryKey]
        public string Id { get; set; } = Guid.NewGuid().ToString();
    }
}
