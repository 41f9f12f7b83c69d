/*
 * Template service for body right documents that keeps the shared construction and overrides only
 * Predicate, the rule for treating two documents as the same item.
 */
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;

#nullable disable
namespace CyveRo.Mobile.Core.Sal
{
  public class BodyRightDocumentService : TemplateService<BodyRightDocument>
  {
    public BodyRightDocumentService(
      IDBService db,
      IBackOfficeComFactory boComFact,
      ISyncService<BodyRightDocument> syncService,
      IBackOfficeComparisonService<BodyRightDocument> backOfficeComparisonService)
      : base(db, boComFact, syncService, backOfficeComparisonService)
    {
    }

    /// <summary>
    /// A match needs an equal document name, compared with ordinal case-sensitive string equality,
    /// and an equal body id.
    /// </summary>
    public override bool Predicate(BodyRightDocument item, BodyRightDocument newItem)
    {
      return item.DocumentName == newItem.DocumentName && item.BodyId == newItem.BodyId;
    }
  }
}
