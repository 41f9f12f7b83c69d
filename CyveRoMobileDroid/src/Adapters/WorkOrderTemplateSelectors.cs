/*
 * Picks row layouts for work order lists shown through MvvmCross RecyclerView templates. Each
 * selector fills a dictionary in its constructor. GetItemViewType looks up the item's layout
 * resource id and uses it as the view type, and GetItemLayoutId hands that id straight back. Three
 * selectors key on the item's runtime type, and CustomFieldTemplateSelector keys on the LayoutType
 * of the item's custom field. Keys that map to the same layout also share a view type.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.ViewModels.Common;
using CyveRo.Mobile.Core.ViewModels.WorkOrders;
using MvvmCross.DroidX.RecyclerView.ItemTemplates;

namespace CyveRo.Mobile.Droid.Adapters
{
	/// <summary>
	/// The view type is the layout resource id itself, which is why GetItemLayoutId passes it
	/// through unchanged.
	/// </summary>
	class WReqRecipientTemplateSelector : IMvxTemplateSelector
	{
		private readonly Dictionary<Type, int> layoutForType;

		public WReqRecipientTemplateSelector()
		{
			// Both recipient kinds map to one layout, so the recycler counts them as a single view
			// type and can reuse a row made for one kind for the other.
			layoutForType = new Dictionary<Type, int>
			{
				{ typeof(RecipientVM), Resource.Layout.item_work_request_recipient },
				{ typeof(NewRecipientVM<WRNewWorkRequestRecipient>), Resource.Layout.item_work_request_recipient },
			};
		}

		public int ItemTemplateId { get; set; }

		public int GetItemLayoutId(int fromViewType)
		{
			return fromViewType;
		}

		public int GetItemViewType(Object forItemObject)
		{
			// This looks up the exact runtime type, so subclasses and unlisted types throw
			// KeyNotFoundException. A null item throws before the lookup.
			return layoutForType[forItemObject.GetType()];
		}
	}

	class WOTechnicianTemplateSelector : IMvxTemplateSelector
	{
		private readonly Dictionary<Type, int> layoutForType;

		public WOTechnicianTemplateSelector()
		{
			// Each closed generic NewTechnicianVM needs its own entry because the lookup matches
			// exact types. A NewTechnicianVM with any other type argument throws on lookup.
			layoutForType = new Dictionary<Type, int>
			{
				{ typeof(WOTechnicianVM), Resource.Layout.item_wo_technician },
				{ typeof(NewTechnicianVM<WRNewTechnician>), Resource.Layout.item_new_technician },
				{ typeof(NewTechnicianVM<AppWOTechnician>), Resource.Layout.item_new_technician },
			};
		}

		public int ItemTemplateId { get; set; }

		public int GetItemLayoutId(int fromViewType)
		{
			return fromViewType;
		}

		/// <summary>
		/// Same exact-type lookup as the recipient selector: WOTechnicianVM subclasses aren't
		/// matched.
		/// </summary>
		public int GetItemViewType(Object forItemObject)
		{
			return layoutForType[forItemObject.GetType()];
		}
	}

	class WOPartTemplateSelector : IMvxTemplateSelector
	{
		private readonly Dictionary<Type, int> layoutForType;

		public WOPartTemplateSelector()
		{
			layoutForType = new Dictionary<Type, int>
			{
				{ typeof(WOPartVM), Resource.Layout.item_wo_part },
				{ typeof(NewPartVM), Resource.Layout.item_new_part },
			};
		}

		public int ItemTemplateId { get; set; }

		public int GetItemLayoutId(int fromViewType)
		{
			return fromViewType;
		}

		public int GetItemViewType(Object forItemObject)
		{
			// Only WOPartVM and NewPartVM items resolve here.
			return layoutForType[forItemObject.GetType()];
		}
	}

	public class CustomFieldTemplateSelector : IMvxTemplateSelector
	{
		private readonly Dictionary<LayoutType, int> layoutForType;

		public CustomFieldTemplateSelector()
		{
			// Default and Text share a layout. For example, a field with LayoutType.Text gets view
			// type item_workOrder_customField_default and reuses Default rows.
			layoutForType = new Dictionary<LayoutType, int>
			{
				{ LayoutType.Default, Resource.Layout.item_workOrder_customField_default },
				{ LayoutType.Text, Resource.Layout.item_workOrder_customField_default },
				{ LayoutType.Numeric, Resource.Layout.item_customfield_numeric },
				{ LayoutType.Choice, Resource.Layout.item_workOrder_customField_choice },
				{ LayoutType.Gauge, Resource.Layout.item_workOrder_customField_gauge },
				{ LayoutType.Thermo, Resource.Layout.item_workOrder_customField_thermo },
				{ LayoutType.Weather, Resource.Layout.item_workOrder_customField_weather },
			};
		}

		public int ItemTemplateId { get; set; }

		public int GetItemLayoutId(int fromViewType)
		{
			return fromViewType;
		}

		public int GetItemViewType(Object forItemObject)
		{
			// Only CustomFieldVM<BaseCustomFieldViewModel> items are accepted. A LayoutType
			// missing from the map throws KeyNotFoundException.
			if (!(forItemObject is CustomFieldVM<BaseCustomFieldViewModel> field))
				throw new NotSupportedException();

			return layoutForType[field.CustomField.LayoutType];
		}
	}
}
