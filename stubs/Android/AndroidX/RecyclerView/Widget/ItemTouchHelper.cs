// Stand-in for AndroidX.RecyclerView.Widget.ItemTouchHelper: lets the user swipe (or drag) a list's rows. The
// stand-in's Swipe is the user's swipe gesture on a row.
using System;
using Android.Runtime;

namespace AndroidX.RecyclerView.Widget
{
    /// <summary>
    /// Swipe and drag of a list's rows.
    /// </summary>
    public class ItemTouchHelper : RecyclerView.ItemDecoration
    {
        /// <summary>Upwards.</summary>
        public const int Up = 1;

        /// <summary>Downwards.</summary>
        public const int Down = 2;

        /// <summary>To the left.</summary>
        public const int Left = 4;

        /// <summary>To the right.</summary>
        public const int Right = 8;

        private readonly Callback callback;
        private RecyclerView recyclerView;

        /// <summary>
        /// A helper asking the callback what rows may do.
        /// </summary>
        public ItemTouchHelper(Callback callback)
        {
            this.callback = callback;
        }

        /// <summary>
        /// Watches the list's rows.
        /// </summary>
        public void AttachToRecyclerView(RecyclerView view)
        {
            recyclerView?.RemoveItemDecoration(this);
            recyclerView = view;
            recyclerView?.AddItemDecoration(this);
        }

        /// <summary>
        /// The user swipes the row in the direction; true when the callback allows it (it is then told).
        /// </summary>
        public bool Swipe(RecyclerView.ViewHolder holder, int direction)
        {
            int swipeFlags = (callback.GetMovementFlags(recyclerView, holder) >> 8) & 0xFF;
            if ((swipeFlags & direction) == 0)
                return false;
            callback.OnSwiped(holder, direction);
            return true;
        }

        /// <summary>
        /// Says what rows may do and hears what they did.
        /// </summary>
        public abstract class Callback : Java.Lang.Object
        {
            /// <summary>
            /// Creates the callback.
            /// </summary>
            protected Callback()
            {
            }

            /// <summary>
            /// Creates the managed peer of a Java callback.
            /// </summary>
            protected Callback(IntPtr javaReference, JniHandleOwnership transfer)
                : base(javaReference, transfer)
            {
            }

            /// <summary>
            /// Drag directions (low byte) and swipe directions (second byte) of the row.
            /// </summary>
            public abstract int GetMovementFlags(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder);

            /// <summary>
            /// A row was dragged onto another; true when moved.
            /// </summary>
            public abstract bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target);

            /// <summary>
            /// A row was swiped away.
            /// </summary>
            public abstract void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction);

            /// <summary>
            /// Packs drag and swipe directions.
            /// </summary>
            public static int MakeMovementFlags(int dragFlags, int swipeFlags)
            {
                return dragFlags | (swipeFlags << 8);
            }
        }

        /// <summary>
        /// A callback with fixed drag and swipe directions.
        /// </summary>
        public abstract class SimpleCallback : Callback
        {
            private readonly int dragDirs;
            private readonly int swipeDirs;

            /// <summary>
            /// A callback allowing the drag and swipe directions.
            /// </summary>
            protected SimpleCallback(int dragDirs, int swipeDirs)
            {
                this.dragDirs = dragDirs;
                this.swipeDirs = swipeDirs;
            }

            /// <summary>
            /// Creates the managed peer of a Java callback.
            /// </summary>
            protected SimpleCallback(IntPtr javaReference, JniHandleOwnership transfer)
                : base(javaReference, transfer)
            {
            }

            /// <summary>
            /// Swipe directions of the row.
            /// </summary>
            public virtual int GetSwipeDirs(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder)
            {
                return swipeDirs;
            }

            /// <summary>
            /// Drag directions of the row.
            /// </summary>
            public virtual int GetDragDirs(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder)
            {
                return dragDirs;
            }

            /// <summary>
            /// The row's drag and swipe directions.
            /// </summary>
            public override int GetMovementFlags(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder)
            {
                return MakeMovementFlags(GetDragDirs(recyclerView, viewHolder), GetSwipeDirs(recyclerView, viewHolder));
            }
        }
    }
}
