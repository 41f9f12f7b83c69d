/*
 * Answers whether syncing a WO to the server is wanted by looking up a fixed table of 36 rows. The
 * constructor calls PopulateMatrix, which hands off to PopulateValueMatrix to fill ValueMatrix.
 * ValidateValue then scans those rows for an exact match on situation, required-field flag and the
 * user's three-state choice. Within this class the table is written only during construction, so
 * every call reads the same rows. A combination with no row makes ValidateValue throw instead of
 * returning a default.
 */
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using DMA.Common.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyveRo.Mobile.Core.Sal
{
    /// <summary>
    /// This class should manage if an WO should be saved on server once is Synchronized.
    /// The answer is looked up in a fixed matrix keyed by the screen situation, whether required fields
    /// are missing (isRequiredFieldsNok) and the value checked by the user (true, false or not set).
    /// </summary>
    public class WOSyncWantedService : IWOSyncWantedService
    {
        /// <summary>
        /// Values are declared bool? so that a failed lookup can be told apart from a stored false.
        /// A failed lookup yields a default pair whose Value is null, while every row added here
        /// holds a non-null value.
        /// </summary>
        IDictionary<WOSyncWantedBaseElement, bool?> ValueMatrix;

        /// <summary>
        /// Fills the matrix first, so ValidateValue never reads a null field on a constructed
        /// instance.
        /// </summary>
        public WOSyncWantedService() 
        {
            PopulateMatrix();
        }


        /// <summary>
        /// Returns the stored answer for the exact triple given. Example: OnSetValue with
        /// isRequiredFieldsNok false and userCheckedValue false finds the row holding false, while
        /// OnInitValue with the same arguments returns true.
        /// </summary>
        public bool ValidateValue(WOSyncWantedSituation situation, bool isRequiredFieldsNok, bool? userCheckedValue )
        {
            // A linear scan compares the three key properties directly instead of using the
            // dictionary's hashed lookup, so the match does not depend on how
            // WOSyncWantedBaseElement defines equality. A null userCheckedValue matches only rows
            // whose UserCheckedValue is also null.
            var result = ValueMatrix.Where(o => o.Key.Situation == situation && 
                                                o.Key.IsRequiredFieldsNok == isRequiredFieldsNok &&
                                                o.Key.UserCheckedValue == userCheckedValue).FirstOrDefault();

            // With no match, FirstOrDefault returns a default KeyValuePair whose Value is null.
            // That marks a combination absent from the table, such as a situation with no rows,
            // and it is reported by throwing.
            if (result.Value == null)
                throw new NotImplementedException();

            // Value is non-null here, so unwrapping the nullable gives the stored bool.
            return result.Value.Value;
        }


        /// <summary>
        /// Called only from the constructor; it builds nothing itself and delegates to
        /// PopulateValueMatrix.
        /// </summary>
        void PopulateMatrix()
        {
            PopulateValueMatrix();
        }
        void PopulateValueMatrix()
        {
            // Each call starts from a fresh dictionary. Rows come six per situation: the
            // required-field flag false and then true, each paired with a user choice of null,
            // true and false.
            ValueMatrix = new Dictionary<WOSyncWantedBaseElement, bool?>();
            // OnInitValue: the answer is true unless required fields are missing and the user has
            // made no choice. With missing fields, an explicit true or false still yields true.
            ValueMatrix.Add(new WOSyncWantedBaseElement { Situation = WOSyncWantedSituation.OnInitValue, IsRequiredFieldsNok =  false, UserCheckedValue = null }, true);
            ValueMatrix.Add(new WOSyncWantedBaseElement { Situation = WOSyncWantedSituation.OnInitValue, IsRequiredFieldsNok = false, UserCheckedValue = true}, true);
            ValueMatrix.Add(new WOSyncWantedBaseElement { Situation = WOSyncWantedSituation.OnInitValue, IsRequiredFieldsNok = false, UserCheckedValue = false }, true);
            ValueMatrix.Add(new WOSyncWantedBaseElement { Situation = WOSyncWantedSituation.OnInitValue, IsRequiredFieldsNok = true, UserCheckedValue = null}, false);
            ValueMatrix.Add(new WOSyncWantedBaseElement { Situation = WOSyncWantedSituation.OnInitValue, IsRequiredFieldsNok = true, UserCheckedValue = true}, true);
            ValueMatrix.Add(new WOSyncWantedBaseElement { Situation = WOSyncWantedSituation.OnInitValue, IsRequiredFieldsNok = true, UserCheckedValue = false}, true);
            
            // OnSetValue: true only when required fields are complete and the user choice is null
            // or true.
            ValueMatrix.Add(new WOSyncWantedBaseElement { Situation = WOSyncWantedSituation.OnSetValue, IsRequiredFieldsNok =  false, UserCheckedValue = null}, true);
            ValueMatrix.Add(new WOSyncWantedBaseElement { Situation = WOSyncWantedSituation.OnSetValue, IsRequiredFieldsNok = false, UserCheckedValue = true }, true);
            ValueMatrix.Add(new WOSyncWantedBaseElement { Situation = WOSyncWantedSituation.OnSetValue, IsRequiredFieldsNok = false, UserCheckedValue = false}, false);
            ValueMatrix.Add(new WOSyncWantedBaseElement { Situation = WOSyncWantedSituation.OnSetValue, IsRequiredFieldsNok = true, UserCheckedValue = null }, false);
            ValueMatrix.Add(new WOSyncWantedBaseElement { Situation = WOSyncWantedSituation.OnSetValue, IsRequiredFieldsNok = true, UserCheckedValue = true}, false);
            ValueMatrix.Add(new WOSyncWantedBaseElement { Situation = WOSyncWantedSituation.OnSetValue, IsRequiredFieldsNok = true, UserCheckedValue = false}, false);
        
            
            // OnWOCardSyncButtonClick: the user choice is ignored, and the answer is true exactly
            // when required fields are complete.
            ValueMatrix.Add(new WOSyncWantedBaseElement { Situation = WOSyncWantedSituation.OnWOCardSyncButtonClick, IsRequiredFieldsNok =  false, UserCheckedValue = null}, true);
            ValueMatrix.Add(new WOSyncWantedBaseElement { Situation = WOSyncWantedSituation.OnWOCardSyncButtonClick, IsRequiredFieldsNok = false, UserCheckedValue = true}, true);
            ValueMatrix.Add(new WOSyncWantedBaseElement { Situation = WOSyncWantedSituation.OnWOCardSyncButtonClick, IsRequiredFieldsNok = false, UserCheckedValue = false}, true);
            ValueMatrix.Add(new WOSyncWantedBaseElement { Situation = WOSyncWantedSituation.OnWOCardSyncButtonClick, IsRequiredFieldsNok = true, UserCheckedValue = null}, false);
            ValueMatrix.Add(new WOSyncWantedBaseElement { Situation = WOSyncWantedSituation.OnWOCardSyncButtonClick, IsRequiredFieldsNok = true, UserCheckedValue = true}, false);
            ValueMatrix.Add(new WOSyncWantedBaseElement { Situation = WOSyncWantedSituation.OnWOCardSyncButtonClick, IsRequiredFieldsNok = true, UserCheckedValue = false}, false);
            
            // OnSyncError: false for all six combinations.
            ValueMatrix.Add(new WOSyncWantedBaseElement { Situation = WOSyncWantedSituation.OnSyncError, IsRequiredFieldsNok =  false, UserCheckedValue = null}, false);
            ValueMatrix.Add(new WOSyncWantedBaseElement { Situation = WOSyncWantedSituation.OnSyncError, IsRequiredFieldsNok = false, UserCheckedValue = true}, false);
            ValueMatrix.Add(new WOSyncWantedBaseElement { Situation = WOSyncWantedSituation.OnSyncError, IsRequiredFieldsNok = false, UserCheckedValue = false}, false);
            ValueMatrix.Add(new WOSyncWantedBaseElement { Situation = WOSyncWantedSituation.OnSyncError, IsRequiredFieldsNok = true, UserCheckedValue = null}, false);
            ValueMatrix.Add(new WOSyncWantedBaseElement { Situation = WOSyncWantedSituation.OnSyncError, IsRequiredFieldsNok = true, UserCheckedValue = true}, false);
            ValueMatrix.Add(new WOSyncWantedBaseElement { Situation = WOSyncWantedSituation.OnSyncError, IsRequiredFieldsNok = true, UserCheckedValue = false}, false);
            
            // OnPlay: false for all six combinations.
            ValueMatrix.Add(new WOSyncWantedBaseElement { Situation = WOSyncWantedSituation.OnPlay, IsRequiredFieldsNok =  false, UserCheckedValue = null}, false);
            ValueMatrix.Add(new WOSyncWantedBaseElement { Situation = WOSyncWantedSituation.OnPlay, IsRequiredFieldsNok = false, UserCheckedValue = true}, false);
            ValueMatrix.Add(new WOSyncWantedBaseElement { Situation = WOSyncWantedSituation.OnPlay, IsRequiredFieldsNok = false, UserCheckedValue = false}, false);
            ValueMatrix.Add(new WOSyncWantedBaseElement { Situation = WOSyncWantedSituation.OnPlay, IsRequiredFieldsNok = true, UserCheckedValue = null}, false);
            ValueMatrix.Add(new WOSyncWantedBaseElement { Situation = WOSyncWantedSituation.OnPlay, IsRequiredFieldsNok = true, UserCheckedValue = true}, false);
            ValueMatrix.Add(new WOSyncWantedBaseElement { Situation = WOSyncWantedSituation.OnPlay, IsRequiredFieldsNok = true, UserCheckedValue = false}, false);
            
            // OnPause: the same pattern as OnSetValue, true only with complete required fields and
            // a user choice of null or true.
            ValueMatrix.Add(new WOSyncWantedBaseElement { Situation = WOSyncWantedSituation.OnPause, IsRequiredFieldsNok =  false, UserCheckedValue = null}, true);
            ValueMatrix.Add(new WOSyncWantedBaseElement { Situation = WOSyncWantedSituation.OnPause, IsRequiredFieldsNok = false, UserCheckedValue = true}, true);
            ValueMatrix.Add(new WOSyncWantedBaseElement { Situation = WOSyncWantedSituation.OnPause, IsRequiredFieldsNok = false, UserCheckedValue = false}, false);
            ValueMatrix.Add(new WOSyncWantedBaseElement { Situation = WOSyncWantedSituation.OnPause, IsRequiredFieldsNok = true, UserCheckedValue = null}, false);
            ValueMatrix.Add(new WOSyncWantedBaseElement { Situation = WOSyncWantedSituation.OnPause, IsRequiredFieldsNok = true, UserCheckedValue = true}, false);
            ValueMatrix.Add(new WOSyncWantedBaseElement { Situation = WOSyncWantedSituation.OnPause, IsRequiredFieldsNok = true, UserCheckedValue = false}, false);
        }
    }
}
