/*
 * Creates an IGMTimer from a callback plus the dueTime and period Change also takes.
 */
using System;

namespace CyveRo.Mobile.Core.Interfaces
{
    public interface IGMTimerFactory
    {
        IGMTimer CreateTimer(Action callback, int dueTime, int period);
    }
}
