// Stand-in for Android.App.IntentFilterAttribute: the implicit intents a component handles.
using System;

namespace Android.App
{
    /// <summary>
    /// Declares the actions, categories and data a component handles.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        /// <summary>
        /// A filter of the actions.
        /// </summary>
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        /// <summary>Actions handled.</summary>
        public string[] Actions { get; }

        /// <summary>Categories the intent may have.</summary>
        public string[] Categories { get; set; }

        /// <summary>URI scheme of the data.</summary>
        public string DataScheme { get; set; }

        /// <summary>URI host of the data.</summary>
        public string DataHost { get; set; }
    }
}
