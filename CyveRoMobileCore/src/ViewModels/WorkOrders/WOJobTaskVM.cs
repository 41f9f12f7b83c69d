/*
 * Wraps one work order job task for display as a list row, exposing its title, description,
 * comment and a value label, and reporting whether it has been answered. How the value is shown
 * depends on the task type. Measure, scale reading and meter tasks format their numeric values in
 * the current culture. Other types look up the chosen response label in a dictionary keyed by task
 * type. The caller supplies readable measure and meter names, the not-feasible text and the row
 * flags through the constructor.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CyveRo.Mobile.Core.Models;
using DMA.Common.Models;
using MvvmCross.ViewModels;

namespace CyveRo.Mobile.Core.ViewModels.WorkOrders
{
    public class WOJobTaskVM : MvxNotifyPropertyChanged, IBaseVMLine
    {
		public WOJobVM JobVM;
		/// <summary>
		/// Per task type, the list of response labels that ChoiceValue indexes into; the reference
		/// passed to the constructor is kept.
		/// </summary>
		private readonly IDictionary<JobTaskType, List<TaskResponse>> taskResponses;
		public WorkOrderJobTask task;
		private Func<DMA.Common.Models.JobTaskType, string, string> getReadableNameFunc;
		private string notFeasibleLabel;

		public string Comment { get => !string.IsNullOrEmpty(task.Comment) ? task.Comment : string.Empty; }
		public bool CommentVisible { get => !string.IsNullOrEmpty(task.Comment); }
		/// <summary>
		/// A null task is never complete. Measure tasks need a MeasureValue. Choice-based types
		/// need a ChoiceValue other than null or 0, so 0 acts as "no answer".
		/// </summary>
		public bool Completed { get
			{
				var res = false;
				if (task == null)
					res = false;
				else if (task.TaskType == DMA.Common.Models.JobTaskType.Measure)
					res = task.MeasureValue.HasValue;
				else if (task.TaskType == DMA.Common.Models.JobTaskType.ScaleReading || task.TaskType == DMA.Common.Models.JobTaskType.Meter)
				{
					// Not-feasible counts as done only for scale reading and meter tasks; a
					// not-feasible measure task still needs a value.
					if (task.NotFeasible)
						return true;
					if (task.TaskType == DMA.Common.Models.JobTaskType.ScaleReading)
						res = task.MeasureValue.HasValue;
					else if (task.TaskType == DMA.Common.Models.JobTaskType.Meter)
						res = task.MeterValue.HasValue;
				}
				else
					res = (task.ChoiceValue != null) && (task.ChoiceValue != 0);
				return res;
			}
		}
		public string Description { get => !string.IsNullOrEmpty(task.Description) ? task.Description : string.Empty; }
		public bool DescriptionVisible { get => !string.IsNullOrEmpty(task.Description); }
		public bool IsEven { get; set; }
		public bool IsLast { get; set; }
		public string Name { get => task.DisplayablePosition + " - " + task.Title; }
		public bool ResponseEnabled { get; private set; }
		public JobTaskType TaskType { get => task.TaskType; }

		public string ValueLabel
		{
			get
			{
				if (task.TaskType == JobTaskType.Measure)
				{
					// A missing value shows as "--" rather than an empty string.
					return task.MeasureValue?.ToString(System.Globalization.CultureInfo.CurrentCulture) ?? "--";
				}
				else if (task.TaskType == JobTaskType.ScaleReading)
				{
					var sb = new StringBuilder();
					// Called with the task type and the measure id; a null or empty result drops
					// the "name : " prefix, so 21.5 with name "Temp" gives "Temp : 21.5" and
					// without a name just "21.5".
					var measureName = getReadableNameFunc(task.TaskType, task.MeasureId);
					if (!string.IsNullOrEmpty(measureName))
					{
						sb.Append(measureName);
						sb.Append(" : ");
					}
					// The not-feasible label replaces the value entirely, even if a value was
					// entered.
					if (task.NotFeasible)
						sb.Append(notFeasibleLabel);
					else
						sb.Append(task.MeasureValue?.ToString(System.Globalization.CultureInfo.CurrentCulture) ?? "--");
					return sb.ToString();
				}
				else if (task.TaskType == JobTaskType.Meter)
				{
					var sb = new StringBuilder();
					var meterName = getReadableNameFunc(task.TaskType, task.MeterId);
					if (!string.IsNullOrEmpty(meterName))
					{
						sb.Append(meterName);
						sb.Append(" : ");
					}
					if (task.NotFeasible)
						sb.Append(notFeasibleLabel);
					else
						sb.Append(task.MeterValue?.ToString(System.Globalization.CultureInfo.CurrentCulture) ?? "--");
					return sb.ToString();
				}
				else
				{
					if (taskResponses.ContainsKey(task.TaskType))
					{
						var listOfLabels = taskResponses[task.TaskType];
						// Index 0 and a missing choice both fall through to "--", matching
						// Completed; with three labels, ChoiceValue 2 returns the third label and
						// 3 returns "--".
						var index = task.ChoiceValue ?? -1;
						if (index > 0 && index < listOfLabels.Count)
							return listOfLabels[index].Label;
					}
					return "--";
				}
			}
		}
		public bool ValueVisible { get => true; }

		public WOJobTaskVM(WorkOrderJobTask task, IDictionary<JobTaskType, List<TaskResponse>> taskResponses,
			WOJobVM woJobVM, bool iseven, bool responseEnabled, Func<DMA.Common.Models.JobTaskType, string, string> getReadableNameFunc, string notFeasibleLabel)
		{
			this.task = task;
			this.taskResponses = taskResponses;
			JobVM = woJobVM;
			IsEven = iseven;
			// IsLast starts false and is left for the list owner to set through its public setter.
			IsLast = false;
			ResponseEnabled = responseEnabled;
			this.getReadableNameFunc = getReadableNameFunc;
			this.notFeasibleLabel = notFeasibleLabel;
		}
	}
}
