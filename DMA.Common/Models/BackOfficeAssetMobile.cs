using System.Collections.Generic;
using SQLite;

namespace DMA.Common.Models
{
    /// <summary>
    /// Asset (equipment, component, location or cost center) from the back office.
    /// </summary>
    public class BackOfficeAssetMobile<TBody, TMeter, TMeasure, TFile>
    {
        /// <summary>
        /// Identifier of the asset; primary key of its table.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }

        /// <summary>
        /// Code of the asset.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Name of the asset.
        /// </summary>
        public string Designation { get; set; }

        /// <summary>
        /// Kind of asset, the name of an EntityType value.
        /// </summary>
        public string EntityType { get; set; }

        /// <summary>
        /// Identifier of the parent asset.
        /// </summary>
        public string ParentId { get; set; }

        /// <summary>
        /// Identifier of the asset family.
        /// </summary>
        public string FamilyId { get; set; }

        /// <summary>
        /// Identifier of the asset brand.
        /// </summary>
        public string BrandId { get; set; }

        /// <summary>
        /// Identifier of the asset model.
        /// </summary>
        public string ModelId { get; set; }

        /// <summary>
        /// Identifier of the asset criticality.
        /// </summary>
        public string CriticalityId { get; set; }

        /// <summary>
        /// Identifier of the asset state.
        /// </summary>
        public string StateId { get; set; }

        /// <summary>
        /// Serial number of the asset.
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        /// Code of the asset it is identified with.
        /// </summary>
        public string RefIdentifie { get; set; }

        /// <summary>
        /// Whether the asset is shared by all bodies.
        /// </summary>
        public bool IsSharedData { get; set; }

        /// <summary>
        /// Bodies that can see the asset; stored in their own table.
        /// </summary>
        [Ignore]
        public List<TBody> Bodies { get; set; }

        /// <summary>
        /// Meters of the asset; stored in their own table.
        /// </summary>
        [Ignore]
        public List<TMeter> Meters { get; set; }

        /// <summary>
        /// Measure points of the asset; stored in their own table.
        /// </summary>
        [Ignore]
        public List<TMeasure> Measures { get; set; }

        /// <summary>
        /// Documents of the asset; stored in their own table.
        /// </summary>
        [Ignore]
        public List<TFile> Files { get; set; }
    }
}
