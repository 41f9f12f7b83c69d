/*
 * Pager adapter that builds each page's fragment lazily from a FragmentInfo holding its fragment
 * type and child view model. On first request, GetItem instantiates the fragment by its Java class
 * name, gives it the view model through IMvxView and caches it on the FragmentInfo, so later
 * requests reuse it. UpdateFragments replaces the whole list and notifies the pager, which then
 * reads Count and the pages again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using CyveRo.Mobile.Core.ViewModels.Common;
using Java.Lang;
using MvvmCross.ViewModels;
using MvvmCross.Views;
using Object = Java.Lang.Object;

namespace CyveRo.Mobile.Droid.Adapters
{
	public class GmMvxFragmentPagerAdapter : FragmentPagerAdapter
	{
		public GmMvxFragmentPagerAdapter(Context context, FragmentManager fragmentManager, IList<FragmentInfo> fragments) : base(fragmentManager)
		{
			_context = context;
			Fragments = fragments;
		}

		/// <summary>
		/// Runtime-wrapping constructor; it leaves Fragments and the context unset.
		/// </summary>
		protected GmMvxFragmentPagerAdapter(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public override int Count => Fragments.Count();

		public IList<FragmentInfo> Fragments { get; private set; }

		public override AndroidX.Fragment.App.Fragment GetItem(int position)
		{
			FragmentInfo fragmentInformation = Fragments.ElementAt(position);

			if (fragmentInformation.CachedFragment == null)
			{
				fragmentInformation.CachedFragment = AndroidX.Fragment.App.Fragment.Instantiate(_context, FragmentJavaName(fragmentInformation.FragmentType));
				((IMvxView)fragmentInformation.CachedFragment).ViewModel = fragmentInformation.ViewModel;
			}

			return fragmentInformation.CachedFragment;
		}

		public override ICharSequence GetPageTitleFormatted(int position)
		{
			return new Java.Lang.String(Fragments.ElementAt(position).ViewModel.ViewTitle);
		}

		/// <summary>
		/// Overrides the base with an empty body, so no state is restored through it.
		/// </summary>
		public override void RestoreState(IParcelable state, ClassLoader loader)
		{
		}

		public void UpdateFragments(IList<FragmentInfo> fragments)
		{
			Fragments = fragments;
			NotifyDataSetChanged();
		}

		/// <summary>
		/// Lowercases the namespace and keeps the type name, so a type Ab.Cd.MyFragment gives
		/// ab.cd.MyFragment, which Instantiate resolves as a Java class.
		/// </summary>
		protected static string FragmentJavaName(Type fragmentType)
		{
			var ns = fragmentType.Namespace ?? "";
			if (ns.Length > 0)
				ns = ns.ToLowerInvariant() + ".";

			return ns + fragmentType.Name;
		}

		public class FragmentInfo
		{
			public FragmentInfo(Type fragmentType, IChildViewModel viewModel)
			{
				FragmentType = fragmentType;
				ViewModel = viewModel;
			}

			public AndroidX.Fragment.App.Fragment CachedFragment { get; set; }

			public Type FragmentType { get; private set; }

			public IChildViewModel ViewModel { get; private set; }
		}

		private readonly Context _context;
	}
}
