// Stand-in for Android.Widget.IExpandableListAdapter: groups and their children for an expandable list.
using Android.Database;
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// Gives groups, their children and their views.
    /// </summary>
    public interface IExpandableListAdapter
    {
        /// <summary>Number of groups.</summary>
        int GroupCount { get; }

        /// <summary>True when ids stay the same when the data changes.</summary>
        bool HasStableIds { get; }

        /// <summary>Number of children of the group.</summary>
        int GetChildrenCount(int groupPosition);

        /// <summary>The group.</summary>
        Java.Lang.Object GetGroup(int groupPosition);

        /// <summary>The child of the group.</summary>
        Java.Lang.Object GetChild(int groupPosition, int childPosition);

        /// <summary>Id of the group.</summary>
        long GetGroupId(int groupPosition);

        /// <summary>Id of the child.</summary>
        long GetChildId(int groupPosition, int childPosition);

        /// <summary>The view of the group.</summary>
        View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent);

        /// <summary>The view of the child.</summary>
        View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent);

        /// <summary>Whether the child can be chosen.</summary>
        bool IsChildSelectable(int groupPosition, int childPosition);

        /// <summary>Starts telling the observer about changes.</summary>
        void RegisterDataSetObserver(DataSetObserver observer);

        /// <summary>Stops telling the observer about changes.</summary>
        void UnregisterDataSetObserver(DataSetObserver observer);
    }
}
