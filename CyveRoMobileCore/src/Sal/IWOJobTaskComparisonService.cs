/*
 * Adds a comparison of the file lists to the job-task back-office equality check.
 */
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal
{
    public interface IWOJobTaskComparisonService : IBackOfficeComparisonService<WOJobTask>
    {
        bool FilesAreEqual(WOJobTask currentInstance, WOJobTask backOfficeInstance);
    }
}
