/*
 * Edits a date-and-time custom field through separate date and time dialogs. A LocalDate offset
 * holds the dialogs' starting value, set to now or to the stored ValueDate. Each dialog returns a
 * UTC DateTime, which the culture service converts to local time before it is stored as ValueDate
 * and both labels are re-raised. DateLabel and TimeLabel format ValueDate through the culture
 * service and are empty while no date is set.
 */
using System;
using System.Threading.Tasks;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.ViewModels.CustomFields;
using DMA.Common.Enums;
using DMA.Common.Models;
using MvvmCross.Commands;
using MvvmCross.Navigation;

namespace CyveRo.Mobile.Core.ViewModels.Common
	{
		public class CustomFieldDateMobileViewModel : BaseCustomFieldViewModel
		{
			/// <summary>
			/// Kept here as well because the base class holds its copies privately.
			/// </summary>
			private readonly ICultureAndGlobalizationService cultureAndGlobalizationService;
			private readonly IMessageDialog messageDialog;
			private readonly ITranslationsService transService;

			private IMvxAsyncCommand setDateCommand;
			private IMvxAsyncCommand setTimeCommand;

			public CustomFieldDateMobileViewModel(Action<BaseCustomFieldViewModel> customFieldsChanged,
				CustomFieldMobile resourceCustomFieldsMobile, IMvxNavigationService navigationService,
				Func<CustomFieldMobile, Task> chooseItemAsync, Func<CustomFieldMobile, Task> clearItemAsync, ITranslationsService transService, IMessageDialog messageDialog, ICultureAndGlobalizationService cultureAndGlobalizationService) : base(customFieldsChanged, resourceCustomFieldsMobile, null, navigationService, chooseItemAsync, clearItemAsync, messageDialog, transService, cultureAndGlobalizationService)
				{
					CustomFieldsMobile.LayoutType = LayoutType.Date;

					this.transService = transService;
					this.messageDialog = messageDialog;
					this.cultureAndGlobalizationService = cultureAndGlobalizationService;

					// Seeds the dialogs with the current moment when the model has no date yet.
					LocalDate = DateTime.Now;
					if (resourceCustomFieldsMobile.ValueDate.HasValue)
						LocalDate = resourceCustomFieldsMobile.ValueDate.Value;
				}

			/// <summary>
			/// Gets the start date
			/// </summary>
			/// <value>The start date.</value>
			public string DateLabel => ValueDate.HasValue ? cultureAndGlobalizationService.DisplayDate(ValueDate.Value) : string.Empty;

			/// <summary>
			/// Required stays true only until a date has been chosen.
			/// </summary>
			public override bool Required => base.Required && !ValueDate.HasValue;

			/// <summary>
			/// Gets the set start date command.
			/// </summary>
			/// <value>The set start date command.</value>
			public IMvxCommand SetDateCommand
				{
					get
					{
						// Created on first access and reused afterwards, so bindings always get
						// the same command instance.
						setDateCommand = setDateCommand ?? new MvxAsyncCommand(SetStartDate);
						return setDateCommand;
					}
				}

			/// <summary>
			/// Gets the set start time command.
			/// </summary>
			/// <value>The set start time command.</value>
			public IMvxCommand SetTimeCommand
				{
					get { return setTimeCommand = setTimeCommand ?? new MvxAsyncCommand(SetStartTime); }
				}

			/// <summary>
			/// Gets the expected start time.
			/// </summary>
			/// <value>The expected start time.</value>
			public string TimeLabel => ValueDate.HasValue ? cultureAndGlobalizationService.DisplayTime(ValueDate.Value) : string.Empty;

			/// <summary>
			/// Seed for both dialogs, passed to them as UTC.
			/// </summary>
			private DateTimeOffset LocalDate { get; set; }

			private void OnDateEdited(DateTime utcDateTime)
				{
					// A DateTime.MinValue result is ignored, leaving both LocalDate and ValueDate
					// unchanged.
					if (!utcDateTime.Equals(DateTime.MinValue))
						{
							// LocalDate and ValueDate are both updated here, so DateLabel,
							// TimeLabel and Required read the chosen date.
							LocalDate = cultureAndGlobalizationService.FromUtcAndLocalTimezone(utcDateTime);
							// The ValueDate setter already notifies and refreshes, but the two
							// labels are derived properties and need their own notifications.
							ValueDate = LocalDate.DateTime;

							RaisePropertyChanged(() => DateLabel);
							RaisePropertyChanged(() => TimeLabel);

							Refresh();
						}
				}

			private async Task SetStartDate()
				{
					// Both dialogs use the same start-date and selector-title labels.
					OnDateEdited(await messageDialog.AskDateAsync(LocalDate.UtcDateTime, transService.GetLabel(Label.StartDate), transService.GetLabel(Label.DateSelectorTitle)));
				}

			private async Task SetStartTime()
				{
					// The time dialog result replaces the whole value, date part included.
					OnDateEdited(await messageDialog.AskTimeAsync(LocalDate.UtcDateTime, transService.GetLabel(Label.StartDate), transService.GetLabel(Label.DateSelectorTitle)));
				}
		}
	}
