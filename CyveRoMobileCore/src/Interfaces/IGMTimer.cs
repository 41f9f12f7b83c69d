/*
 * Disposable timer whose due time and period can be reset through Change.
 */
using System;

namespace CyveRo.Mobile.Core.Interfaces
{
    public interface IGMTimer : IDisposable
    {
        void Change(int dueTime, int period);
    }
}
