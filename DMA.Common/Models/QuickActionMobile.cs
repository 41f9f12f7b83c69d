using DMA.Common.Enums;
using SQLite;

namespace DMA.Common.Models
{
    /// <summary>
    /// Quick action offered on a screen of the application.
    /// </summary>
    public class QuickActionMobile
    {
        /// <summary>
        /// Back-office identifier of the quick action; primary key of the row.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }

        /// <summary>
        /// Label of the action.
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// Position of the action in the menu.
        /// </summary>
        public int Order { get; set; }

        /// <summary>
        /// Screen that offers the action.
        /// </summary>
        public AppScreen Screen { get; set; }

        /// <summary>
        /// Origin recorded when the action is run.
        /// </summary>
        public AppQuickActionOrigin ActionOrigin { get; set; }

        /// <summary>
        /// True when the action is shown.
        /// </summary>
        public bool Visible { get; set; }

        /// <summary>
        /// True when the action is shown but cannot be run.
        /// </summary>
        public bool ReadOnly { get; set; }

        /// <summary>
        /// Predicates of visibility, separated by '|'.
        /// </summary>
        public string VisiblePredicateFlat { get; set; }

        /// <summary>
        /// Arguments of the visibility predicates, separated by '|'.
        /// </summary>
        public string VisibleArgumentsFlat { get; set; }

        /// <summary>
        /// Predicates of read-only state, separated by '|'.
        /// </summary>
        public string ReadOnlyPredicateFlat { get; set; }

        /// <summary>
        /// Arguments of the read-only predicates, separated by '|'.
        /// </summary>
        public string ReadOnlyArgumentsFlat { get; set; }
    }
}
