/*
 * Keeps the advanced work-request filter, made of the selected states and the recipient flag. Init
 * loads the non-archived states sorted by value and selects those whose ids are saved in the main
 * settings. EditSelectedStates reselects from that list, and Save writes the ids and the flag
 * back. Init must run before EditSelectedStates, because only Init fills AllWorkRequestState.
 */
using DMA.Common.Models;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.Sal
{
    public class WorkRequestAdvancedFilterService : IWorkRequestAdvancedFilterService
    {
        public List<Models.WorkRequestState> states;

        private readonly IDBService _DBService;
        private readonly IMainSettings _MainSettings;
        private List<Models.WorkRequestState> AllWorkRequestState;
        private bool _ImRecipient;
        public WorkRequestAdvancedFilterService(IDBService dbService, IMainSettings mainSettings)
        {
            _DBService = dbService;
            _MainSettings = mainSettings;
        }

        /// <summary>
        /// Reads the saved settings, so edits that have not been saved do not change it.
        /// </summary>
        public bool AnyAdvancedFilterEnabled => AnyTheFilters();

        public bool ImRecipient
        {
            get => _ImRecipient;
            set => _ImRecipient = value;
        }

        public List<WorkRequestState> States => states;

        public void EditSelectedStates(IList<string> newSelectedStateIds)
        {
            // Ids that are not among the loaded non-archived states are dropped, and the order
            // follows AllWorkRequestState rather than the given list.
            states = AllWorkRequestState.Where(c => newSelectedStateIds.Contains(c.Id)).ToList();
        }


        public string GetSelectedStatesLabel()
        {
            string result = string.Empty;

            if (states?.Count > 0)
            {
                foreach (Models.WorkRequestState eachState in states)
                {
                    // For selected states A and B this yields "A, B", using each state's string
                    // form; with no selection it stays empty.
                    result = result.Equals(string.Empty) ? $"{eachState}" : $"{result}, {eachState}";
                }
            }

            return result;
        }

        public void Init()
        {
            // Any exception is caught, so on failure the lists keep their previous values.
            try
            {
                AllWorkRequestState = _DBService.GetAllWorkRequestState().Where(c => (c.IsArchived == false)).OrderBy(c => c.Value).ToList();
                states = AllWorkRequestState.Where(c => _MainSettings.WorkRequestAdvancedFilterState.Contains(c.Id)).ToList();

                ImRecipient = _MainSettings.WorkRequestFilteredOnImRecipient;
            }
            catch (Exception)
            {
            }
        }

        public async Task Save()
        {
            // Only the ids are saved, as a set, so duplicates collapse.
            await _MainSettings.Save_WorkRequestAdvancedFilterState_Async(new HashSet<string>(states.Select(c => c.Id).ToList()));

            _MainSettings.WorkRequestFilteredOnImRecipient = ImRecipient;
        }

        private bool AnyTheFilters()
        {
            return _MainSettings.WorkRequestFilteredOnImRecipient || _MainSettings.WorkRequestAdvancedFilterState.Count > 0;
        }
    }
}
