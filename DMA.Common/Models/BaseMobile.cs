using DMA.Common.Interfaces;
using SQLite;

namespace DMA.Common.Models
{
    /// <summary>
    /// Root of the mobile models: an entity known by its back-office Id, with one display value.
    /// </summary>
    public class BaseMobile : IBusinessEntity
    {
        /// <summary>
        /// Instanciates a new instance of the <see cref="BaseMobile"/> class.
        /// </summary>
        public BaseMobile()
        {
        }

        /// <summary>
        /// Back-office identifier; primary key of the row.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }

        /// <summary>
        /// Displayed value (label) of the entity.
        /// </summary>
        public string Value { get; set; }
    }
}
