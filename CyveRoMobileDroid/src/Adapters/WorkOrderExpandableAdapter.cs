/*
 * Two expandable list adapters for work order screens that inflate bound item views through
 * GmExpandableListAdapter.GetBindableView. The related-files adapter uses one file layout for
 * every child. The task adapter picks each child's layout by the item's view model type and
 * expands groups as they are drawn unless their WOJobVM is marked collapsed.
 */
using System;
using Android.Views;
using Android.Widget;
using CyveRo.Mobile.Core.ViewModels.Common;
using CyveRo.Mobile.Core.ViewModels.WorkOrders;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace CyveRo.Mobile.Droid.Adapters
{
	public class WorkOrderRelatedFilesExpandableAdapter : GmExpandableListAdapter
	{
		public WorkOrderRelatedFilesExpandableAdapter(Android.Content.Context context) : base(context)
		{
		}

		public WorkOrderRelatedFilesExpandableAdapter(Android.Content.Context context, IMvxAndroidBindingContext bindingContext) : base(context, bindingContext)
		{
		}

		public override global::Android.Views.View GetChildView(int groupPosition, int childPosition, bool isLastChild, global::Android.Views.View convertView, global::Android.Views.ViewGroup parent)
		{
			object item = GetRawItem(groupPosition, childPosition);

			return GetBindableView(convertView, item, parent, Resource.Layout.item_workOrder_related_file);
		}
	}

	public class WorkOrderTaskExpandableAdapter : GmExpandableListAdapter
	{
		public WorkOrderTaskExpandableAdapter(Android.Content.Context context) : base(context)
		{
		}

		public WorkOrderTaskExpandableAdapter(Android.Content.Context context, IMvxAndroidBindingContext bindingContext) : base(context, bindingContext)
		{
		}

		protected WorkOrderTaskExpandableAdapter(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent)
		{
			object item = GetRawItem(groupPosition, childPosition);

			// Checked in order: job tasks get the choice layout, downloaded files get the related
			// file layout, and anything else gets the adapter's ItemTemplateId.
			if (item is WOJobTaskVM)
				return GetBindableView(convertView, item, parent, Resource.Layout.item_wo_job_task_choice);
			else if (item is DownloadedFileVM)
				return GetBindableView(convertView, item, parent, Resource.Layout.item_workOrder_related_file);
			else
				return GetBindableView(convertView, item, parent, ItemTemplateId);
		}

		public override View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
		{
			object rawGroup = GetRawGroup(groupPosition);
			View groupView = GetBindableView(convertView, rawGroup, parent, GroupTemplateId);

			// The adapter must be attached to an ExpandableListView, or this cast throws.
			ExpandableListView listViewParent = (ExpandableListView)parent;

			// Every group is cast to WOJobVM, so any other group type throws; groups open by
			// default and stay closed only when IsCollapsed is true.
			if (!isExpanded && !(((WOJobVM)GetRawGroup(groupPosition)).IsCollapsed))
			{
				listViewParent.ExpandGroup(groupPosition, true);
			}

			return groupView;
		}
	}
}
