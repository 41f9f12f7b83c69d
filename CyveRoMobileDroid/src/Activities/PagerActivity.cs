/*
 * Hosts a set of child view models as pages in a ViewPager that the user steps through with
 * previous and next buttons instead of a tab indicator. TabViewVisible stays false, so the base
 * OnCreate skips its tab setup, and this OnCreate builds the toolbar, an empty pager adapter and
 * the two buttons itself. The inherited CreateChilds fills the pages, either at once when the
 * children are loaded or later on ChildLoaded. Each page change or button press refreshes which
 * buttons are enabled.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;
using CyveRo.Mobile.Core.ViewModels.Common;
using CyveRo.Mobile.Droid.Adapters;
using MvvmCross.Binding.BindingContext;

namespace CyveRo.Mobile.Droid.Activities
{
	public abstract class PagerActivity<TViewModel, TChildVM> : ParentBaseActivity<TViewModel, TChildVM>
	where TViewModel : ParentViewModel<TChildVM>
	where TChildVM : IChildViewModel
	{
		/// <summary>
		/// This runs after the base constructor, and keeping the flag false makes
		/// ParentBaseActivity.OnCreate do nothing beyond its own base call.
		/// </summary>
		protected PagerActivity()
		{
			TabViewVisible = false;
		}

		protected override void CreateChilds()
		{
			base.CreateChilds();
		}

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			SetContentView(LayoutResource);

			AndroidX.AppCompat.Widget.Toolbar toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
			SetSupportActionBar(toolbar);

			var tabs = new List<GmMvxFragmentPagerAdapter.FragmentInfo>();
			tabAdapter = new GmMvxFragmentPagerAdapter(ApplicationContext, SupportFragmentManager, tabs);

			viewPager = FindViewById<AndroidX.ViewPager.Widget.ViewPager>(Resource.Id.pager);
			viewPager.PageSelected += OnViewPagerPageSelected;
			viewPager.OffscreenPageLimit = tabAdapter.Count;
			viewPager.Adapter = tabAdapter;


			previousButton = FindViewById<ImageButton>(Resource.Id.previousButton);
			previousButton.Click += PreviousButton_Click;

			nextButton = FindViewById<ImageButton>(Resource.Id.nextButton);
			nextButton.Click += NextButton_Click;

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

		ImageButton nextButton;
		ImageButton previousButton;

		/// <summary>
		/// Disables previous on the first child and next on the last one; with three children and
		/// SelectedChild 2, previous is enabled and next is disabled.
		/// </summary>
		protected void UpdateButton()
		{
			previousButton.Enabled = ViewModel.SelectedChild != 0;
			nextButton.Enabled = ViewModel.SelectedChild != ViewModel.Childs.Count - 1;
		}

		protected override void UpdateSelected(int position)
		{
			base.UpdateSelected(position);

			UpdateButton();
		}

		private void NextButton_Click(object sender, EventArgs e)
		{
			// ViewPager clamps the index to the valid range, so pressing next on the last page
			// leaves the page unchanged.
			viewPager.SetCurrentItem(viewPager.CurrentItem + 1, true);
            UpdateButton();
		}

		private void PreviousButton_Click(object sender, EventArgs e)
		{
			viewPager.SetCurrentItem(viewPager.CurrentItem - 1, true);
            UpdateButton();
        }
	}
}
