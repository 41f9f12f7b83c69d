// Stand-in for MvvmCross.Base.MvxValueEventArgs<T> (MvvmCross core): event arguments carrying one value.
using System;

namespace MvvmCross.Base
{
    /// <summary>
    /// Event arguments that carry a value, e.g. an interaction's request.
    /// </summary>
    public class MvxValueEventArgs<T> : EventArgs
    {
        /// <summary>Creates the arguments for the value.</summary>
        public MvxValueEventArgs(T value)
        {
            Value = value;
        }

        /// <summary>The carried value.</summary>
        public T Value { get; private set; }
    }
}
