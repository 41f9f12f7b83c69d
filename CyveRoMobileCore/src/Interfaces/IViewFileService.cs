/*
 * Contract for viewing and editing a mobile file, and for checking whether a file can be edited.
 */
using DMA.Common.Models;

namespace CyveRo.Mobile.Core.Interfaces
{
	public interface IViewFileService
	{
		bool CanEditFile(FileMobileAbstract f);
		void EditFile(FileMobileAbstract f);
		void ViewFile(FileMobileAbstract f);
	}
}
