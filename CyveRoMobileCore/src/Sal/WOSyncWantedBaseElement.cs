/*
 * Plain settable data holder carrying a required-fields-failed flag, a sync situation value and an
 * optional user check choice.
 */
using System;
using CyveRo.Mobile.Core.Helpers;

namespace CyveRo.Mobile.Core.Sal
{
    #region WOSyncWanted brique de base
    public class WOSyncWantedBaseElement
    {
        public Boolean IsRequiredFieldsNok { get; set; }
        public WOSyncWantedSituation Situation { get; set; }
        public Boolean? UserCheckedValue { get; set; }
    }
    #endregion WOSyncWanted brique de base
}
