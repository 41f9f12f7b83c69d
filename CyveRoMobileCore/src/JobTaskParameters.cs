/*
 * Job task parameter entity stored through SQLite with Id as its primary key, tagged with the
 * WSJobTaskParameter TypeToUrl value.
 */
using DMA.Common.Enums;
using DMA.Common.Interfaces;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Helpers;
using SQLite;

namespace CyveRo.Mobile.Core
{
    [TypeToUrl("WSJobTaskParameter")]
    public class JobTaskParameters : JobTaskParametersMobile, IBusinessEntity
    {
        /// <inheritdoc />
        [PrimaryKey]
        public string Id { get; set; }
    }
}
