// Stand-in for MvvmCross.Exceptions.MvxIoCResolveException (MvvmCross core): raised when the container cannot build a type.
using System;

namespace MvvmCross.IoC
{
    /// <summary>
    /// A type is not registered, or none of its constructors can be satisfied.
    /// </summary>
    public class MvxIoCResolveException : Exception
    {
        /// <summary>Creates the exception with its message.</summary>
        public MvxIoCResolveException(string message) : base(message)
        {
        }
    }
}
