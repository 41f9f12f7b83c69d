/*
 * Base for activities that show the children of a ParentViewModel as fragments in a ViewPager,
 * with an optional tab indicator. When TabViewVisible is set, OnCreate wires up the toolbar, an
 * empty pager adapter and the indicator. CreateChilds then fills the adapter with one fragment per
 * child, choosing each fragment class through FragmentTypeForViewmodelType. Children that are not
 * loaded yet are picked up through the ChildLoaded event. Page changes go from the pager's
 * PageSelected event to UpdateSelected, which marks only the shown child as selected.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Android.Accounts;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using AndroidX.ViewPager.Widget;
using CyveRo.Mobile.Core.ViewModels.Common;
using CyveRo.Mobile.Droid.Adapters;
using CyveRo.Mobile.Droid.ViewPagerIndicator;
using Java.Interop;
using MvvmCross.Binding.BindingContext;
using Action = System.Action;

namespace CyveRo.Mobile.Droid.Activities
{
	public abstract class ParentBaseActivity<TViewModel, TChildVM> : LifeFragmentActivity<TViewModel>
		where TViewModel : ParentViewModel<TChildVM>
		where TChildVM : IChildViewModel
	{
		protected ParentBaseActivity()
		{
			FragmentTypeForViewmodelType = new Dictionary<Type, Type>();

			TabViewVisible = false;
		}

		protected GmMvxFragmentPagerAdapter tabAdapter;

		protected ViewPager viewPager;

		protected abstract int LayoutResource { get; }

		protected bool TabViewVisible { get; set; }

		/// <summary>
		/// Maps a child view model's runtime type to the fragment type that shows it; subclasses
		/// must fill it before CreateChilds runs, because a missing key makes the indexer throw.
		/// </summary>
		protected Dictionary<Type, Type> FragmentTypeForViewmodelType { get; private set; }

		private TabPageIndicator pageIndicator;

		/// <summary>
		/// Makes CreateChilds run only once, so a later call such as one from ChildLoaded returns
		/// early.
		/// </summary>
		bool childCreated;

		protected virtual void CreateChilds()
		{
			if (childCreated)
				return;

			var tabs = new List<GmMvxFragmentPagerAdapter.FragmentInfo>();

			lock (ViewModel.Childs)
			{
				foreach (var item in ViewModel.Childs)
				{
					tabs.Add(new GmMvxFragmentPagerAdapter.FragmentInfo(FragmentTypeForViewmodelType[item.GetType()], item));
				}
			}

			tabAdapter.UpdateFragments(tabs);

			if (TabViewVisible)
			{
				pageIndicator.NotifyDataSetChanged();
				for (int i = 0; i < ViewModel.Childs.Count; i++)
				{
					// Copied on each pass because all closures share the for variable and would
					// otherwise see its final value.
					var index = i;
					var v = pageIndicator.TabViewList[index];
					this.CreateBinding(v).For(v => v.Required).To((ParentViewModel<IChildViewModel> vm) => vm.Childs[index].Required).Apply();
				}
			}

			this.CreateBinding(SupportActionBar).For(v => v.Title).To((TViewModel vm) => vm.TitleView).Apply();

			childCreated = true;
		}

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			// Subclasses that set TabViewVisible to true in their constructor get this setup,
			// because derived constructors run after the base one.
			if (TabViewVisible)
			{
				SetContentView(LayoutResource);

				AndroidX.AppCompat.Widget.Toolbar toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
				SetSupportActionBar(toolbar);

				var tabs = new List<GmMvxFragmentPagerAdapter.FragmentInfo>();
				tabAdapter = new GmMvxFragmentPagerAdapter(ApplicationContext, SupportFragmentManager, tabs);

				viewPager = FindViewById<AndroidX.ViewPager.Widget.ViewPager>(Resource.Id.pager);
				viewPager.PageSelected += OnViewPagerPageSelected;
				viewPager.OffscreenPageLimit = tabAdapter.Count;

				viewPager.Adapter = tabAdapter;

				pageIndicator = FindViewById<TabPageIndicator>(Resource.Id.indicator);
				
				pageIndicator.SetViewPager(viewPager);
                pageIndicator.CurrentItem = 0;
				if (Window != null)
				{
					Window.SetSoftInputMode(SoftInput.AdjustPan);
				}

				if (ViewModel.AreChildLoaded)
				{
					CreateChilds();
				}
				else
				{
					ViewModel.ChildLoaded += OnViewModelChildLoaded;
				}
			}
		}

		protected void OnViewModelChildLoaded(object sender, EventArgs e)
		{
			// Posts the work to the UI thread because CreateChilds updates the adapter and views.
			RunOnUiThread(() => CreateChilds());
		}

		protected void OnViewPagerPageSelected(object sender, ViewPager.PageSelectedEventArgs e)
		{
			var position = e.Position;
			UpdateSelected(position);
		}

		protected virtual void UpdateSelected(int position)
		{
			// With three fragments and position 1, this sets Selected to false, true, false.
			for (int i = 0; i < tabAdapter.Fragments.Count; i++)
			{
				tabAdapter.Fragments[i].ViewModel.Selected = (i == position);
			}
		}

	}
}
