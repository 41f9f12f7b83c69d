/*
 * Asset picker binding: the displayed name plus asynchronous select and clear commands.
 */
using MvvmCross.Commands;

namespace CyveRo.Mobile.Core.ViewModels.Common
{
    public interface IAssetSearch
    {
        string AssetName { get; set; }

        IMvxAsyncCommand ClearAssetCommand { get; }
        IMvxAsyncCommand SelectAssetCommand { get; }
    }
}
