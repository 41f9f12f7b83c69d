/*
 * Shows the work order list with the drawer enabled and a search field that replaces the bottom
 * bar while searching. OnCreateView uses the bound layout from the base class, adds dividers and
 * swipe handling to the list, and then listens to the view model's PropertyChanged. The view
 * model's IsSearching value decides the view state. It is applied once at creation, and again each
 * time it changes, through ShowSearchBar or HideSearchBar, which swap the views and show or hide
 * the soft keyboard.
 */
using Android.Animation;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using AndroidX.RecyclerView.Widget;
using Android.Text;
using Android.Views;
using Android.Widget;
using CyveRo.Mobile.Core.ViewModels;
using CyveRo.Mobile.Droid.Extensions;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Serilog;

namespace CyveRo.Mobile.Droid.Fragments
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, AddToBackStack = true)]
    [Register("jalsario.gmao.mobile.droid.fragments.WosFragment")]
    public class WosFragment : BaseMainActivityFragment<WosViewModel>
    {
        /// <summary>
        /// These fields are assigned in OnCreateView, and the show and hide methods use them, so
        /// those methods cannot run earlier.
        /// </summary>
        private EditText searchWosView;
        private ViewGroup bottomView;
        protected override bool DrawerEnabled => true;
        protected override int ResourceLayout => Resource.Layout.fragment_wos_directlink;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Named ignored, but this is the root the base inflated from ResourceLayout, and it is
            // returned at the end.
            var ignored = base.OnCreateView(inflater, container, savedInstanceState);

            var recyclerView = ignored.FindViewById<MvxRecyclerView>(Resource.Id.recyclerView);
            var itemDecoration = new CustomControls.SimpleDividerItemDecoration(Context);
            recyclerView.AddItemDecoration(itemDecoration);
            var simpleItemTouchCallback = new CustomControls.Swipe2DismissTouchHelperCallback();
            var itemTouchHelper = new ItemTouchHelper(simpleItemTouchCallback);
            itemTouchHelper.AttachToRecyclerView(recyclerView);

            ViewModel.PropertyChanged += OnViewModelPropertyChanged;

            searchWosView = ignored.FindViewById<EditText>(Resource.Id.searchWos);
            bottomView = ignored.FindViewById<ViewGroup>(Resource.Id.wosBottomView);

            // PropertyChanged reports only later changes, so the current IsSearching value is
            // applied here once.
            if (ViewModel.IsSearching)
                ShowSearchBar();
            else
                HideSearchBar();

            return ignored;
        }

        private void ForceHideKeyboard()
        {
            // The soft keyboard is hidden by the focused view's window token; with no focused
            // view, nothing is done.
            if (Activity.CurrentFocus != null)
            {
                var inputMethodManager = Activity.GetSystemService(Context.InputMethodService) as Android.Views.InputMethods.InputMethodManager;
                if (inputMethodManager != null)
                    inputMethodManager.HideSoftInputFromWindow(Activity.CurrentFocus.WindowToken, Android.Views.InputMethods.HideSoftInputFlags.NotAlways);
            }
        }

        private void ForceShowKeyboard()
        {
            var inputMethodManager = Activity.GetSystemService(Context.InputMethodService) as Android.Views.InputMethods.InputMethodManager;
            if (inputMethodManager != null)
                inputMethodManager.ShowSoftInput(searchWosView, Android.Views.InputMethods.ShowFlags.Implicit);
        }

        private void HideSearchBar()
        {
            bottomView.Visibility = ViewStates.Visible;
            searchWosView.Visibility = ViewStates.Gone;

            ForceHideKeyboard();
        }

        private void OnViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The property name must match the view model's IsSearching exactly; any other
            // property change is ignored.
            if (e.PropertyName == "IsSearching")
            {
                if (ViewModel.IsSearching)
                    ShowSearchBar();
                else
                    HideSearchBar();
            }
        }

        private void ShowSearchBar()
        {
            bottomView.Visibility = ViewStates.Gone;
            searchWosView.Visibility = ViewStates.Visible;
            // The search field is focused first because the keyboard is then requested for that
            // same view.
            searchWosView.RequestFocus();

            ForceShowKeyboard();
        }
    }

}
