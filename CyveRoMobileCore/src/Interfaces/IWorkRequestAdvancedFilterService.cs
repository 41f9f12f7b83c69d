/*
 * Holds an advanced work request filter: a recipient flag and a list of states. Selected states
 * are edited by id, summarised as a label, initialised, and saved asynchronously.
 */
using System.Collections.Generic;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Interfaces
{
    public interface IWorkRequestAdvancedFilterService
    {
        #region Properties

        bool AnyAdvancedFilterEnabled { get; }

        bool ImRecipient { get; set; }

        List<WorkRequestState> States { get; }

        #endregion

        #region Methods

        void EditSelectedStates(IList<string> newSelectedStateIds);

        string GetSelectedStatesLabel();

        void Init();

        System.Threading.Tasks.Task Save();

        #endregion
    }
}
