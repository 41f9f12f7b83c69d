/*
 * Shows the stored logs newest first and lets the user erase all of them. On Initialize and after
 * each delete, UpdateLogsAsync fetches the logs from the logs service, sorts them by LogDate
 * descending, replaces the held list and raises a change for Logs. The Logs getter then wraps each
 * entry in a GMLogVM and flags only the final one as IsLast. The clear command checks IsBusy
 * first, so a second tap while a delete is still running returns without doing anything.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using DMA.Common.Enums;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using CyveRo.Mobile.Core.ViewModels.Common;

#endregion

namespace CyveRo.Mobile.Core.ViewModels
{
    /// <summary>
    /// Wraps one GMLog for display, reading its text straight from the log and formatting its date
    /// through the culture service each time DateString is read.
    /// </summary>
    public class GMLogVM
    {
        private readonly ICultureAndGlobalizationService cultureAndGlobalizationService;
        private readonly GMLog gmLog;

        public GMLogVM(GMLog gmlog, bool isLast, ICultureAndGlobalizationService cultureAndGlobalizationService)
        {
            gmLog = gmlog;
            IsLast = isLast;
            this.cultureAndGlobalizationService = cultureAndGlobalizationService;
        }

        public string DateString => cultureAndGlobalizationService.DisplayDateAndTime(gmLog.LogDate);

        public bool IsLast { get; set; }

        public string TechMessage => gmLog.SubMessage;

        public string UserMessage => gmLog.Message;
    }

    public class LogsViewModel : LifeViewModel
    {
        private readonly ICultureAndGlobalizationService cultureAndGlobalizationService;
        private readonly ILogsService logsService;
        private MvxAsyncCommand clearCommand;
        private List<GMLog> logs = new List<GMLog>();

        public LogsViewModel(ICheckAuthService checkAuthService, IProgressView progressView, IMessageDialog messDial,
            ITranslationsService transService, IBackOfficeConfigService backOfficeConfigService,
            IMvxNavigationService navigationService, IMvxLogProvider mvxLogProvider, ILogsService logsService,
            ICultureAndGlobalizationService cultureAndGlobalizationService, INewControlService newControlService)
            : base(checkAuthService, progressView, messDial, transService, backOfficeConfigService, navigationService,
                mvxLogProvider, cultureAndGlobalizationService, newControlService)
        {
            this.logsService = logsService;
            this.cultureAndGlobalizationService = cultureAndGlobalizationService;
        }

        public override async Task Initialize()
        {
            await base.Initialize();
            await UpdateLogsAsync();
        }

        public List<GMLogVM> Logs
        {
            get
            {
                // A new list of new GMLogVM objects is built on every read, so a null or empty log
                // list yields an empty list rather than null. For example, three stored logs give
                // three items, and only the third has IsLast set to true.
                var result = new List<GMLogVM>();
                if (logs != null && logs.Count > 0)
                {
                    result.AddRange(logs.Select(x => new GMLogVM(x, false, cultureAndGlobalizationService)));
                    result.Last().IsLast = true;
                }

                return result;
            }
        }

        public string ClearLabel => TranslationsService.GetLabel(Label.DELETE_LOGS);
        public string TitleView => TranslationsService.GetLabel(Label.BURGER_MENU_CODE_STATE_LOGS);

        /// <summary>
        /// The command is created on the first read and the same instance is returned afterwards.
        /// </summary>
        public IMvxCommand ClearCommand =>
            clearCommand = clearCommand ?? new MvxAsyncCommand(ExecuteDeleteLogsCommand);

        public async Task ExecuteDeleteLogsCommand()
        {
            // Stops overlapping deletes when the command fires again before the previous one has
            // finished.
            if (IsBusy) return;
            IsBusy = true;
            try
            {
                await logsService.DeleteAllLogsAsync();
                await UpdateLogsAsync();
            }
            finally
            {
                // Runs even if the delete or the reload throws, so the view model is never left
                // busy.
                IsBusy = false;
            }
        }

        protected async Task UpdateLogsAsync()
        {
            // Because of this descending sort, the item flagged IsLast in Logs is the oldest
            // entry.
            var newLogs = (await logsService.GetLogsAsync()).OrderByDescending(x => x.LogDate).ToList();
            logs = newLogs;
            await RaisePropertyChanged(() => Logs);
        }
    }
}
