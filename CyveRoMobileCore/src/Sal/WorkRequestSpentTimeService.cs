/*
 * Tracks the time spent on a work request as the model's stored span plus the time since a timer
 * start held in CurrentState. Each update folds the time since that start into SpentTimeSpan,
 * back-dates BeginDate, and restarts the timer at now, so every call adds only the interval since
 * the previous one. CurrentState points to the static Platform object, so writing its Begin
 * affects every instance of the service. Its Begin starts at default, so the first update adds
 * nothing.
 */
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using System;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.Sal
{
    public class WorkRequestSpentTimeService : IWorkRequestSpentTimeService
    {
        private static readonly Models.SpentTimeServiceState Platform = new Models.SpentTimeServiceState()
        {
            Id = MainSettings.SpentTime_RegByPlatformKey,
            Begin = default,
            IsStarted = false,
            RefWO = string.Empty,
            TypeName = string.Empty
        };

        private Models.SpentTimeServiceState CurrentState = Platform;
        private TimeSpan MaxTimeSpanValue = new TimeSpan(NumericHelper.MaxTimeSpanInteger, 00, 00);

        private readonly ICultureAndGlobalizationService _ICultureAndGlobalizationService;
        private readonly ICurrentEditingDocument _ICurrentEditingDocument;
        private readonly IDBService _IDBService;
        private readonly IMessageDialog _IMessageDialog;
        private readonly ITranslationsService _ITranslationsService;


        public WorkRequestSpentTimeService(IMessageDialog messDial, IDBService dbService, ICultureAndGlobalizationService cultureAndGlobalizationService, ICurrentEditingDocument currentEditingDocument, ITranslationsService transService)
        {
            _IMessageDialog = messDial;
            _IDBService = dbService;
            _ICultureAndGlobalizationService = cultureAndGlobalizationService;
            _ITranslationsService = transService;
            _ICurrentEditingDocument = currentEditingDocument;
        }

        private DateTime GetDateTimeNow()
        {
            return _ICultureAndGlobalizationService.GetDateTimeNow();
        }

        public TimeSpan GetTotalDuration(IWorkRequestSpentTimeModel model)
        {
            if (model != null)
            {
                // With Begin at 10:00, now at 10:15 and a stored span of 30 minutes, the result is
                // 45 minutes.
                TimeSpan fromTimerresult = CurrentState.Begin == default ? TimeSpan.Zero : GetDateTimeNow() - CurrentState.Begin;
                var fromTimer = TimeSpan.FromSeconds(fromTimerresult.TotalSeconds);

                return fromTimer.Add(model.SpentTimeSpan);
            }

            // A null model yields TimeSpan.Zero.
            return default;
        }

        public void UpdateCurrentWorkRequestBeginDate(IWorkRequestSpentTimeModel model)
        {
            if (model is not null)
            {
                // A begin date forced on the model is left untouched.
                if (!model.IsForceBeginDate)
                {
                    // The begin date is set so that it plus the spent span equals now; at 11:00
                    // with 45 minutes spent it becomes 10:15.
                    model.BeginDate = _ICultureAndGlobalizationService.GetDateTimeOffsetNow() - model.SpentTimeSpan;
                }
            }
        }

        public async Task UpdateCurrentWorkRequestSpentTimeAsync(IWorkRequestSpentTimeModel model)
        {
            try
            {
                if (model is not null)
                {
                    // The total is taken before Begin is reset; in the other order the elapsed
                    // interval would be lost.
                    model.SpentTimeSpan = GetTotalDuration(model);
                    UpdateCurrentWorkRequestBeginDate(model);

                    // Restarting at now keeps the next update from counting the same interval
                    // twice.
                    CurrentState.Begin = GetDateTimeNow();
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
