/*
 * Shows the list behind WreqsViewModel with the drawer enabled and a search field that takes the
 * place of the bottom bar while searching. OnCreateView takes the bound layout from the base
 * class, adds dividers and swipe handling to the list, and subscribes to the view model's
 * PropertyChanged. The view state is applied from IsSearching at creation and then on each change.
 * ShowSearchBar and HideSearchBar swap the two views and show or hide the soft keyboard.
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
    [Register("jalsario.gmao.mobile.droid.fragments.WreqsFragment")]
    public class WreqsFragment : BaseMainActivityFragment<WreqsViewModel>
    {
        /// <summary>
        /// Both fields are filled in OnCreateView; the show and hide methods read them, so they
        /// must not run before it.
        /// </summary>
        private EditText searchView;
        private ViewGroup bottomView;
        protected override bool DrawerEnabled => true;
        protected override int ResourceLayout => Resource.Layout.fragment_wreqs_directlink;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Although named ignored, this is the bound root inflated by the base class, and it is
            // the view returned.
            var ignored = base.OnCreateView(inflater, container, savedInstanceState);

            var recyclerView = ignored.FindViewById<MvxRecyclerView>(Resource.Id.recyclerView);
            var itemDecoration = new CustomControls.SimpleDividerItemDecoration(Context);
            recyclerView.AddItemDecoration(itemDecoration);
            var simpleItemTouchCallback = new CustomControls.Swipe2DismissTouchHelperCallback();
            var itemTouchHelper = new ItemTouchHelper(simpleItemTouchCallback);
            itemTouchHelper.AttachToRecyclerView(recyclerView);

            ViewModel.PropertyChanged += OnViewModelPropertyChanged;

            searchView = ignored.FindViewById<EditText>(Resource.Id.searchWreqs);
            bottomView = ignored.FindViewById<ViewGroup>(Resource.Id.wreqsBottomView);

            // Change notifications cover only later updates, so the current IsSearching value is
            // applied here at creation.
            if (ViewModel.IsSearching)
                ShowSearchBar();
            else
                HideSearchBar();

            return ignored;
        }

        private void ForceHideKeyboard()
        {
            // Hiding the keyboard requires the focused view's window token; when no view has
            // focus, the step is skipped.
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
                inputMethodManager.ShowSoftInput(searchView, Android.Views.InputMethods.ShowFlags.Implicit);
        }

        private void HideSearchBar()
        {
            bottomView.Visibility = ViewStates.Visible;
            searchView.Visibility = ViewStates.Gone;

            ForceHideKeyboard();
        }

        private void OnViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // This is a plain string match on the property name; other property changes leave the
            // bars as they are.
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
            searchView.Visibility = ViewStates.Visible;
            // Focus moves to the search field first, since the keyboard is then shown for that
            // view.
            searchView.RequestFocus();

            ForceShowKeyboard();
        }
    }

}
