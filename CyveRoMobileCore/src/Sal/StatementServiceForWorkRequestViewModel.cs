/*
 * Ties the generic statement service to work-request view models by supplying the object that
 * reads each named property.
 */
using DMA.Common.Enums;
using DMA.Common.Interfaces;
using CyveRo.Mobile.Core.Interfaces;

namespace CyveRo.Mobile.Core.Sal
{
    public class StatementServiceForWorkRequestViewModel : StatementService<IMobileWorkRequestViewModelProperties, WorkRequestViewModelProperties>
    {
        public StatementServiceForWorkRequestViewModel(IMessageDialog messageDialog, ITranslationsService transService, ILogsService logsService) : base(messageDialog, transService, logsService)
        { }

        protected override IStatementAble GetPropertySubClass(WorkRequestViewModelProperties statement)
        {
            // Each call builds a new reader over the service's current ViewModel.
            return new PropertyOfWorkRequestViewModel(ViewModel, statement);
        }
    }
}
