/*
 * Template service for Translation items that also initializes, loads and updates translations and
 * returns the label for a Label code.
 */
using System.Threading.Tasks;
using DMA.Common.Enums;
using CyveRo.Mobile.Core.Models;
namespace CyveRo.Mobile.Core.Interfaces
{
    public interface ITranslationsService : ITemplateService<Translation>
    {
        string GetLabel(Label code);
        Task InitTranslationsAsync();
        Task LoadTranslationsAsync();
        Task UpdateTranslationsAsync();
    }
}
