// Stand-in for AndroidX.DrawerLayout.Widget.DrawerLayout: a layout with side drawers that open and close (unless
// locked).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace AndroidX.DrawerLayout.Widget
{
    /// <summary>
    /// Content with side drawers.
    /// </summary>
    public class DrawerLayout : ViewGroup
    {
        /// <summary>The user may open and close the drawer.</summary>
        public const int LockModeUnlocked = 0;

        /// <summary>The drawer stays closed.</summary>
        public const int LockModeLockedClosed = 1;

        /// <summary>The drawer stays open.</summary>
        public const int LockModeLockedOpen = 2;

        private readonly HashSet<View> open = new HashSet<View>();
        private readonly Dictionary<View, int> lockModes = new Dictionary<View, int>();

        /// <summary>
        /// Creates the layout in the context.
        /// </summary>
        public DrawerLayout(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Creates the layout from layout attributes.
        /// </summary>
        public DrawerLayout(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        /// <summary>
        /// Creates the managed peer of a Java layout.
        /// </summary>
        protected DrawerLayout(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// True when the drawer is open.
        /// </summary>
        public bool IsDrawerOpen(View drawerView)
        {
            return open.Contains(drawerView);
        }

        /// <summary>
        /// Opens the drawer.
        /// </summary>
        public void OpenDrawer(View drawerView)
        {
            open.Add(drawerView);
        }

        /// <summary>
        /// Closes the drawer.
        /// </summary>
        public void CloseDrawer(View drawerView)
        {
            open.Remove(drawerView);
        }

        /// <summary>
        /// Lock mode of the drawer.
        /// </summary>
        public int GetDrawerLockMode(View drawerView)
        {
            return lockModes.TryGetValue(drawerView, out int mode) ? mode : LockModeUnlocked;
        }

        /// <summary>
        /// Locks or unlocks the drawer (a locked mode opens or closes it).
        /// </summary>
        public void SetDrawerLockMode(int lockMode, View drawerView)
        {
            lockModes[drawerView] = lockMode;
            if (lockMode == LockModeLockedClosed)
                CloseDrawer(drawerView);
            else if (lockMode == LockModeLockedOpen)
                OpenDrawer(drawerView);
        }
    }
}
