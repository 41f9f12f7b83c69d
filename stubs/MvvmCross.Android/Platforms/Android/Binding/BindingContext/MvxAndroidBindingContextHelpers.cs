// Stand-in for MvvmCross.Platforms.Android.Binding.BindingContext.MvxAndroidBindingContextHelpers (MvvmCross Android
// binding): the binding context of the layout being inflated.
using System;
using System.Collections.Generic;

namespace MvvmCross.Platforms.Android.Binding.BindingContext
{
    /// <summary>
    /// The binding context inflating on this thread, for views and adapters made during the inflation.
    /// </summary>
    public static class MvxAndroidBindingContextHelpers
    {
        [ThreadStatic]
        private static Stack<IMvxAndroidBindingContext> current;

        /// <summary>The context inflating on this thread; null outside an inflation.</summary>
        public static IMvxAndroidBindingContext Current()
        {
            return current != null && current.Count > 0 ? current.Peek() : null;
        }

        /// <summary>Makes the context current until the result is disposed.</summary>
        public static IDisposable Push(IMvxAndroidBindingContext context)
        {
            (current ?? (current = new Stack<IMvxAndroidBindingContext>())).Push(context);
            return new Popper();
        }

        private sealed class Popper : IDisposable
        {
            public void Dispose()
            {
                current.Pop();
            }
        }
    }
}
