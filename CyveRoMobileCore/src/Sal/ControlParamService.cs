/*
 * Template service for control parameters that decides when two items count as the same parameter.
 */
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal
{
    public class ControlParamService : TemplateService<ControlParam>
    {
        public ControlParamService(IDBService db, IBackOfficeComFactory boComFact, ISyncService<ControlParam> syncService, IBackOfficeComparisonService<ControlParam> backOfficeComparisonService) : base(db, boComFact, syncService, backOfficeComparisonService) { }

        /// <summary>
        /// Two items count as the same when both Name and StateId match through
        /// StringAreBackOfficeEqual. Id is not part of the test.
        /// </summary>
        public override bool Predicate(ControlParam item, ControlParam newItem)
        {
            return item.Name.StringAreBackOfficeEqual(newItem.Name) &&
                item.StateId.StringAreBackOfficeEqual(newItem.StateId);
        }
    }
}
