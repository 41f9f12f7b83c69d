/*
 * Two read-only string paths: a back-office file location and a database.
 */
namespace CyveRo.Mobile.Core.Interfaces
{
    public interface IAppGMPath
    {
        string BackOfficeFilePath { get; }
        string DBPath { get; }
    }
}
