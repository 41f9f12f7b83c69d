/*
 * Keeps an in-memory list of work request titles. LoadAsync fills it from the inherited
 * GetItemsAsync, and WorkRequestTitles exposes it, while storage, back-office and sync work stay
 * with the TemplateService base built from the injected services.
 */
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.Sal
{
    public class WorkRequestTitleService : TemplateService<WorkRequestTitle>, IWorkRequestTitleService
    {
        public WorkRequestTitleService(IDBService db, IBackOfficeComFactory boComFact, ISyncService<WorkRequestTitle> syncService, IBackOfficeComparisonService<WorkRequestTitle> backOfficeComparisonService) 
            : base(db, boComFact, syncService, backOfficeComparisonService)
        {
        }

        #region Les propriétés
        private List<WorkRequestTitle> workRequestTitles;
        /// <summary>
        /// Null until LoadAsync completes; each load replaces the whole list.
        /// </summary>
        public IList<WorkRequestTitle> WorkRequestTitles => workRequestTitles;
        #endregion Les propriétés

        #region les publics
        public async Task LoadAsync()
        {
            workRequestTitles = await GetItemsAsync();
        }
        #endregion les publics
    }
}
