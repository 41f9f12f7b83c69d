/*
 * Compares a local instance of T with its back-office counterpart by running caller-supplied
 * checks that read the two stored instances.
 */
using System;
using System.Collections.Generic;

namespace CyveRo.Mobile.Core.Sal
{
    public class BackOfficeComparisonService<T> : IBackOfficeComparisonService<T> where T : class
    {
        public BackOfficeComparisonService()
        {

        }

        public T BackOfficeInstance { get; set; }

        public Dictionary<BackOfficeComparisonType, Func<bool>> Checks { get; set; }
       
        public T CurrentInstance { get; set; }

       
        /// <summary>
        /// Stores both instances first so the delegates in Checks can read them, and Checks must be
        /// assigned before the call. Returns false when either instance is null, or at the first
        /// failing check. Returns true when every check passes, or when there are no checks and
        /// both instances are present.
        /// </summary>
        public virtual bool IsEqual(T currentInstance, T backOfficeInstance)
        {
            CurrentInstance = currentInstance;
            BackOfficeInstance = backOfficeInstance;

            if (BackOfficeInstance != null && CurrentInstance != null)
            {
                var res = true;

                foreach (var check in Checks.Values)
                {
                    res = check.Invoke();

                    if (!res) return false;
                }

                return res;
            }
            else
            {
                return false;
            }
        }
    }
}
