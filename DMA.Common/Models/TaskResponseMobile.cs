using SQLite;

namespace DMA.Common.Models
{
    /// <summary>
    /// Answer that can be chosen for a job task of a given type.
    /// </summary>
    public class TaskResponseMobile
    {
        /// <summary>
        /// Back-office identifier of the answer; primary key of the row.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }

        /// <summary>
        /// Label of the answer.
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// Value stored in the task's ChoiceValue.
        /// </summary>
        public int Value { get; set; }

        /// <summary>
        /// Position of the answer in the list.
        /// </summary>
        public int Order { get; set; }

        /// <summary>
        /// Type of the tasks the answer applies to.
        /// </summary>
        public JobTaskType TaskType { get; set; }
    }
}
