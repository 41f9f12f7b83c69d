/*
 * Treats a local Translation as matching the back-office one when Id and Value agree under
 * StringHelper.StringAreBackOfficeEqual, the two fields TranslationSyncService copies. Inputs are
 * stored in the inherited CurrentInstance and BackOfficeInstance, and a null on either side gives
 * false.
 */
using System;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Sal;
namespace CyveRo.Mobile.Core.Models
{
    public class TranslationComparisonService : BackOfficeComparisonService<Translation>
    {
        public override Boolean IsEqual(Translation currentInstance, Translation backOfficeInstance)
        {
            this.CurrentInstance = currentInstance;
            this.BackOfficeInstance = backOfficeInstance;
            if (this.BackOfficeInstance != null && this.CurrentInstance != null)
            {
                return StringHelper.StringAreBackOfficeEqual(this.CurrentInstance.Id, this.BackOfficeInstance.Id)
                       && StringHelper.StringAreBackOfficeEqual(this.CurrentInstance.Value, this.BackOfficeInstance.Value);
            }
            return false;
        }
    }
}
