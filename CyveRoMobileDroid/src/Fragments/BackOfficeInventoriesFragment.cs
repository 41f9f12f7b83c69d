/*
 * Shows the back-office inventories list with the drawer enabled and a search field that takes the
 * place of a bottom bar. OnCreateView takes the bound layout from the base class, adds dividers
 * and swipe handling to the list, and subscribes to the view model's PropertyChanged. Each time
 * IsSearching changes, and once at creation to match its current value, ShowSearchBar or
 * HideSearchBar swaps the two views and opens or closes the soft keyboard.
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
using CyveRo.Mobile.Core.ViewModels.BackOfficeInventories;
using CyveRo.Mobile.Droid.Extensions;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Serilog;

namespace CyveRo.Mobile.Droid.Fragments
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, AddToBackStack = true)]
    [Register("jalsario.gmao.mobile.droid.fragments.BackOfficeInventoriesFragment")]
    public class BackOfficeInventoriesFragment : BaseMainActivityFragment<BackOfficeInventoriesViewModel>
    {
        /// <summary>
        /// Both fields are set in OnCreateView, and the show and hide methods depend on them, so
        /// those methods must not run before then.
        /// </summary>
        private EditText searchBackOfficeInventoriesView;
        private ViewGroup bottomView;
        protected override bool DrawerEnabled => true;
        protected override int ResourceLayout => Resource.Layout.fragment_backoffice_inventories;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Despite its name, this is the root the base class inflated from ResourceLayout, and
            // it is the view this method returns.
            var ignored = base.OnCreateView(inflater, container, savedInstanceState);

            var recyclerView = ignored.FindViewById<MvxRecyclerView>(Resource.Id.recyclerView);
            recyclerView.AddItemDecoration(new CustomControls.SimpleDividerItemDecoration(this.Context));
            var simpleItemTouchCallback = new CustomControls.Swipe2DismissTouchHelperCallback();
            var itemTouchHelper = new ItemTouchHelper(simpleItemTouchCallback);
            itemTouchHelper.AttachToRecyclerView(recyclerView);

            ViewModel.PropertyChanged += OnViewModelPropertyChanged;

            searchBackOfficeInventoriesView = ignored.FindViewById<EditText>(Resource.Id.searchBackOfficeInventories);
            bottomView = ignored.FindViewById<ViewGroup>(Resource.Id.bottomView);

            // PropertyChanged only reports later changes, so the bars are set here to match
            // IsSearching as it stands now.
            if (ViewModel.IsSearching)
                ShowSearchBar();
            else
                HideSearchBar();

            return ignored;
        }

        private void ForceHideKeyboard()
        {
            // Hiding the keyboard needs the window token of the focused view; when nothing has
            // focus, the call is skipped.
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
                inputMethodManager.ShowSoftInput(searchBackOfficeInventoriesView, Android.Views.InputMethods.ShowFlags.Implicit);
        }

        private void HideSearchBar()
        {
            bottomView.Visibility = ViewStates.Visible;
            searchBackOfficeInventoriesView.Visibility = ViewStates.Gone;

            ForceHideKeyboard();
        }

        private void OnViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The name is compared as a plain string, so it must match the view model property
            // exactly; changes to other properties are ignored.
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
            searchBackOfficeInventoriesView.Visibility = ViewStates.Visible;
            // The field gets focus first because the keyboard is shown for that view.
            searchBackOfficeInventoriesView.RequestFocus();

            ForceShowKeyboard();
        }
    }
}
