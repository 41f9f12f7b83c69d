/*
 * Contract that supplies an ISqlQueryHelper through CreateHelper.
 */
namespace CyveRo.Mobile.Core.Interfaces
{
    public interface ISqlQueryHelperFactory
    {
        ISqlQueryHelper CreateHelper();
    }
}
