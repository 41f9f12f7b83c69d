/*
 * Contract for progress display: indeterminate views with a message, determinate views with a
 * maximum and an UpdateValue setter, and calls to hide one view or all of them.
 */
namespace CyveRo.Mobile.Core.Interfaces
{
	public interface IProgressView
	{
		void HideAllProgressViews();
		void HideProgressView();
        void HideProgressView(bool isHideKeyboard);
        bool IsShowingProgressView();
		void ShowDeterminateProgressView(string message, int max);
		void ShowDeterminateProgressView(int max);
		void ShowLatestProgressView();
		void ShowProgressView(string message);
		void UpdateValue(int value);
	}
}
