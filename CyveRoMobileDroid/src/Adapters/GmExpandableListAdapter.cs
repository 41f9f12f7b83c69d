using System;
using System.Collections;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.Extensions;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;

namespace CyveRo.Mobile.Droid.Adapters
{
    /// <summary>
    /// Expandable list adapter over a bound list of groups: each item of ItemsSource is a group and
    /// the items it enumerates are its children. Groups show GroupTemplateId and children
    /// ItemTemplateId, each bound to its item.
    /// </summary>
    public class GmExpandableListAdapter : MvxAdapter, IExpandableListAdapter
    {
        private int groupTemplateId;

        public GmExpandableListAdapter(Context context)
            : base(context)
        {
        }

        public GmExpandableListAdapter(Context context, IMvxAndroidBindingContext bindingContext)
            : base(context, bindingContext)
        {
        }

        protected GmExpandableListAdapter(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Layout of the group rows; a change redraws the list.
        /// </summary>
        public int GroupTemplateId
        {
            get => groupTemplateId;
            set
            {
                if (groupTemplateId == value)
                {
                    return;
                }

                groupTemplateId = value;
                if (ItemsSource != null)
                {
                    NotifyDataSetChanged();
                }
            }
        }

        /// <summary>
        /// Number of groups: the items of ItemsSource (none while it is unset).
        /// </summary>
        public int GroupCount => ItemsSource == null ? 0 : Count;

        public bool HasStableIds => false;

        /// <summary>
        /// The group at the position, as bound (not wrapped for Java).
        /// </summary>
        public object GetRawGroup(int groupPosition)
        {
            return GetRawItem(groupPosition);
        }

        /// <summary>
        /// The child at childPosition of the group; null when the group has no children.
        /// </summary>
        public object GetRawItem(int groupPosition, int childPosition)
        {
            return (GetRawGroup(groupPosition) as IEnumerable)?.ElementAt(childPosition);
        }

        public int GetChildrenCount(int groupPosition)
        {
            return (GetRawGroup(groupPosition) as IEnumerable)?.Count() ?? 0;
        }

        public Java.Lang.Object GetGroup(int groupPosition)
        {
            return GetItem(groupPosition);
        }

        public Java.Lang.Object GetChild(int groupPosition, int childPosition)
        {
            return JavaObject.Wrap(GetRawItem(groupPosition, childPosition));
        }

        public long GetGroupId(int groupPosition)
        {
            return groupPosition;
        }

        public long GetChildId(int groupPosition, int childPosition)
        {
            return childPosition;
        }

        public bool IsChildSelectable(int groupPosition, int childPosition)
        {
            return true;
        }

        /// <summary>
        /// The group row, bound to the group.
        /// </summary>
        public virtual View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
        {
            return GetBindableView(convertView, GetRawGroup(groupPosition), parent, GroupTemplateId);
        }

        /// <summary>
        /// The child row, bound to the child.
        /// </summary>
        public virtual View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent)
        {
            return GetBindableView(convertView, GetRawItem(groupPosition, childPosition), parent, ItemTemplateId);
        }
    }
}
