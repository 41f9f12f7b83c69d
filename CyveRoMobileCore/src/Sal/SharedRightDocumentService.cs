/*
 * Template service for shared right documents that overrides only Predicate, the rule for treating
 * two documents as the same item.
 */
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;

#nullable disable
namespace CyveRo.Mobile.Core.Sal
{
  public class SharedRightDocumentService : TemplateService<SharedRightDocument>
  {
    public SharedRightDocumentService(
      IDBService db,
      IBackOfficeComFactory boComFact,
      ISyncService<SharedRightDocument> syncService,
      IBackOfficeComparisonService<SharedRightDocument> backOfficeComparisonService)
      : base(db, boComFact, syncService, backOfficeComparisonService)
    {
    }

    /// <summary>
    /// Matching uses the document name alone, compared through
    /// StringHelper.StringAreBackOfficeEqual. Unlike body right documents, no body id is involved.
    /// </summary>
    public override bool Predicate(SharedRightDocument item, SharedRightDocument newItem)
    {
      return StringHelper.StringAreBackOfficeEqual(item.DocumentName, newItem.DocumentName);
    }
  }
}
