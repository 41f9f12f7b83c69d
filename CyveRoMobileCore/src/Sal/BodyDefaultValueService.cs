/*
 * Supplies BodyDefaultValue handling on top of TemplateService, passing its four dependencies
 * straight to the base.
 */
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal
{
    public class BodyDefaultValueService : TemplateService<BodyDefaultValue>
    {
        public BodyDefaultValueService(IDBService db, IBackOfficeComFactory boComFact, ISyncService<BodyDefaultValue> syncService, IBackOfficeComparisonService<BodyDefaultValue> backOfficeComparisonService) : base(db, boComFact, syncService, backOfficeComparisonService)
        {
        }

        /// <summary>
        /// Two items match when ValueType, RefBody and RefValue are all equal. Items that differ
        /// only in other fields count as the same.
        /// </summary>
        public override bool Predicate(BodyDefaultValue item, BodyDefaultValue newItem)
        {
            return item.ValueType == newItem.ValueType &&
                   item.RefBody == newItem.RefBody && item.RefValue == newItem.RefValue;
        }
    }
}
