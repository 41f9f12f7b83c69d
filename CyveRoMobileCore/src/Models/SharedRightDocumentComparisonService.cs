/*
 * Treats a local SharedRightDocument as matching the back-office one when DocumentName and Value
 * agree under StringHelper.StringAreBackOfficeEqual; the generated Id is not compared, and a null
 * on either side gives false.
 */
using System;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Sal;
namespace CyveRo.Mobile.Core.Models
{
    public class SharedRightDocumentComparisonService : BackOfficeComparisonService<SharedRightDocument>
    {
        public override Boolean IsEqual(SharedRightDocument currentInstance, SharedRightDocument backOfficeInstance)
        {
            // Both inputs are kept in the inherited CurrentInstance and BackOfficeInstance before
            // comparing.
            this.CurrentInstance = currentInstance;
            this.BackOfficeInstance = backOfficeInstance;
            if (this.BackOfficeInstance != null && this.CurrentInstance != null)
            {
                return StringHelper.StringAreBackOfficeEqual(this.CurrentInstance.DocumentName, this.BackOfficeInstance.DocumentName) && StringHelper.StringAreBackOfficeEqual(this.CurrentInstance.Value, this.BackOfficeInstance.Value);
            }
            return false;
        }
    }
}
