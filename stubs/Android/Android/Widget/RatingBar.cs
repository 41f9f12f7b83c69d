// Stand-in for Android.Widget.RatingBar: a rating in stars.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Widget
{
    /// <summary>
    /// A star rating.
    /// </summary>
    public class RatingBar : ProgressBar
    {
        private float rating;

        /// <summary>
        /// Creates the bar in the context.
        /// </summary>
        public RatingBar(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Creates the bar from layout attributes.
        /// </summary>
        public RatingBar(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        /// <summary>
        /// Creates the managed peer of a Java bar.
        /// </summary>
        protected RatingBar(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Raised when the rating changes.
        /// </summary>
        public event EventHandler<RatingBarChangeEventArgs> RatingBarChange;

        /// <summary>
        /// The rating in stars.
        /// </summary>
        public virtual float Rating
        {
            get
            {
                return rating;
            }
            set
            {
                if (rating == value)
                    return;
                rating = value;
                RatingBarChange?.Invoke(this, new RatingBarChangeEventArgs(this, value, false));
            }
        }

        /// <summary>
        /// A change of the rating.
        /// </summary>
        public class RatingBarChangeEventArgs : EventArgs
        {
            /// <summary>
            /// Creates the arguments.
            /// </summary>
            public RatingBarChangeEventArgs(RatingBar ratingBar, float rating, bool fromUser)
            {
                RatingBar = ratingBar;
                Rating = rating;
                FromUser = fromUser;
            }

            /// <summary>The bar.</summary>
            public RatingBar RatingBar { get; }

            /// <summary>The new rating.</summary>
            public float Rating { get; }

            /// <summary>Whether the user changed it.</summary>
            public bool FromUser { get; }
        }
    }
}
