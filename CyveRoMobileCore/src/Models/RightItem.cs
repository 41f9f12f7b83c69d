/*
 * Right entry tagged WSRights whose ControlIdentifier is derived from its Id on first read and
 * then cached in a private nullable field.
 */
using System;
using DMA.Common.Interfaces;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Helpers;
using Newtonsoft.Json;
using SQLite;
namespace CyveRo.Mobile.Core.Models
{
    [TypeToUrl("WSRights")]
    public class RightItem : RightMobile, IBusinessEntity   
    {
        #region Fields

        /// <summary>
        /// Null means not yet computed; the first read of ControlIdentifier fills it.
        /// </summary>
        private DMA.Common.Enums.ControlIdentifier? controlIdentifier;
        #endregion

        #region Public Properties

        /// <summary>
        /// Excluded from JSON and from the SQLite table, because the value is derived from Id
        /// rather than stored.
        /// </summary>
        [JsonIgnore]
        [Ignore]
        public DMA.Common.Enums.ControlIdentifier ControlIdentifier
        {
            get
            {
                if (!this.controlIdentifier.HasValue)
                {
                    // A null or empty Id yields ControlIdentifier.None without calling
                    // BackofficeCodeToControlIdentifier.
                    this.controlIdentifier = !String.IsNullOrEmpty(this.Id) ? this.Id.BackofficeCodeToControlIdentifier() : DMA.Common.Enums.ControlIdentifier.None;
                }
                return this.controlIdentifier.Value;
            }
        }
        #endregion

        #region Methods

        public override String ToString()
        {
            return $"RightItem: ControlIdentifier={this.ControlIdentifier}, Visible={this.Visible}, ReadOnly={this.ReadOnly}";
        }
        #endregion

        #region Properties

        String IBusinessEntity.Id { get => this.Id; set => this.Id = value; }
        #endregion
    }
}
