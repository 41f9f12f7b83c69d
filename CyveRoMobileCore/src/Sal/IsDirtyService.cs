/*
 * Base for dirty checks: IsDirty stores the instance in InstanceToCheck, then runs the Checks
 * delegates until one returns true. Checks must be assigned first, or IsDirty throws.
 */
using System;
using System.Collections.Generic;

using CyveRo.Mobile.Core.Interfaces;

namespace CyveRo.Mobile.Core.Sal
{
    public abstract class IsDirtyService<T> : IIsDirtyService<T> where T : class, new()
    {
        public Dictionary<IsDirtyType, Func<bool>> Checks { get; set; }

        public T InstanceToCheck { get; set; }

        public bool IsDirty(T instanceToCheck)
        {
            InstanceToCheck = instanceToCheck;

            var res = false;
            foreach (var check in Checks.Values)
            {
                res = check.Invoke();
                if (res)
                    return true;
            }
            return false;
        }
    }
}
