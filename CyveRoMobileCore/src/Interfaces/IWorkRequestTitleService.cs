/*
 * Extends ITemplateService for WorkRequestTitle with a list property and an asynchronous
 * LoadAsync.
 */
using CyveRo.Mobile.Core.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.Interfaces
{
    public interface IWorkRequestTitleService : ITemplateService<WorkRequestTitle>
    {
        IList<WorkRequestTitle> WorkRequestTitles { get; }
        Task LoadAsync();
    }
}
