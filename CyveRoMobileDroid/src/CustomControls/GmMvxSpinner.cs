/*
 * MvxSpinner with three additions. It keeps its padding when the background changes. It keeps the
 * selected item selected across ItemsSource replacements when that item is still in the new list.
 * On the first selection that has a view, it applies the spinner's Enabled state to that view's
 * subviews. Each constructor subscribes OnItemSelected, which unsubscribes itself after the first
 * run that finds a SelectedView.
 */
#region Using Directives

using System;
using System.Collections;
using System.Linq;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.Extensions;
using MvvmCross.Platforms.Android.Binding.Views;
using CyveRo.Mobile.Droid.Extensions;

#endregion

namespace CyveRo.Mobile.Droid.CustomControls
{
    /// <summary>
    /// https://stackoverflow.com/questions/41569405/is-it-possible-to-disable-items-in-a-spinner
    /// </summary>
    [global::Android.Runtime.Register("GmMvxSpinner")]
    public class GmMvxSpinner : MvxSpinner
    {
        #region Constructors and Destructors

        public GmMvxSpinner(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            ItemSelected += OnItemSelected;
        }

        public GmMvxSpinner(Context context, IAttributeSet attrs, IMvxAdapter adapter)
            : base(context, attrs, adapter)
        {
            ItemSelected += OnItemSelected;
        }

        public GmMvxSpinner(IntPtr javaRef, global::Android.Runtime.JniHandleOwnership transfer)
            : base(javaRef, transfer)
        {
            ItemSelected += OnItemSelected;
        }

        #endregion

        #region Public Properties

        public override Drawable Background
        {
            get { return base.Background; }
            set
            {
                // Padding is saved before the new background is applied and restored afterwards,
                // because a background drawable can supply its own padding and replace the view's.
                var paddingTop = PaddingTop;
                var paddingLeft = PaddingLeft;
                var paddingRight = PaddingRight;
                var paddingBottom = PaddingBottom;
                base.Background = value;
                SetPadding(paddingLeft, paddingTop, paddingRight, paddingBottom);
            }
        }

        /// <summary>
        /// Gets or sets ItemsSource bound to this adapter
        /// </summary>
        public new IEnumerable ItemsSource
        {
            get { return base.ItemsSource; }
            set
            {
                // Adapter.ItemsSource still holds the list being replaced at this point.
                var toBeSelected = Adapter.ItemsSource;
                if (toBeSelected != null)
                {
                    // Selection is carried over only when the new value is an IList and the old
                    // list has items. Otherwise the source is simply assigned below.
                    if (value is IList newItems && toBeSelected.Count() > 0)
                    {
                        // Get old selected item's position
                        var oldItemPosition = SelectedItemPosition;
                        // With no current selection (a negative position) there is nothing to
                        // carry over.
                        if (oldItemPosition < 0)
                        {
                            base.ItemsSource = value;
                            return;
                        }
                        // Example: old list [A, B, C] with B selected and new list [C, B] gives
                        // oldItemPosition 1, oldItem B, IndexOf 1, and then SetSelection(1).
                        // IndexOf matches with Equals.
                        var oldItem = toBeSelected.ElementAt(oldItemPosition);
                        // assign the new ItemSource
                        base.ItemsSource = value;
                        // If previous item exists in new ItemSource then set that row as selected
                        var newItemPosition = newItems.IndexOf(oldItem);
                        // When the old item is missing from the new list, the selection is left as
                        // the new source sets it.
                        if (newItemPosition != -1)
                        {
                            SetSelection(newItemPosition);
                        }
                        return;
                    }
                }

                base.ItemsSource = value;
            }
        }

        #endregion

        #region Public Methods and Operators

        public override void SetBackgroundDrawable(Drawable background)
        {
            // Same padding save and restore as the Background setter, for the older setter path.
            var paddingTop = PaddingTop;
            var paddingLeft = PaddingLeft;
            var paddingRight = PaddingRight;
            var paddingBottom = PaddingBottom;
            base.SetBackgroundDrawable(background);
            SetPadding(paddingLeft, paddingTop, paddingRight, paddingBottom);
        }


        #endregion


        #region Methods

        private void OnItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // Until a selected view exists, nothing is done and the handler stays attached for the
            // next selection.
            if (SelectedView != null)
            {
                // Uses the spinner's Enabled value at the time of this first selection. Later
                // changes are not pushed, because the handler is removed next.
                SelectedView.EnableSubViews(Enabled);
                ItemSelected -= OnItemSelected;
            }
        }

        #endregion
    }
}
