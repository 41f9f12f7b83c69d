/*
 * Position flags of a list line: even row and last row.
 */
namespace CyveRo.Mobile.Core.ViewModels
{
    public interface IBaseVMLine
    {
        bool IsEven { get; set; }
        bool IsLast { get; set; }
    }
}
