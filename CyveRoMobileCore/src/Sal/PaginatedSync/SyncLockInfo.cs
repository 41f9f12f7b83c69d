/*
 * Holds shared state for one paginated sync: a list that collects downloaded items, a semaphore
 * that lets one holder in at a time, and an event that starts unsignaled. Explicit disposal
 * releases the semaphore and event and nulls them, while the list is cleared on both the Dispose
 * and finalizer paths.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using DMA.Common.Interfaces;
using CyveRo.Mobile.Core.Interfaces;

namespace CyveRo.Mobile.Core.Sal.PaginatedSync
{
	public class SyncLockInfo<TItem> : IDisposable
		where TItem : IBusinessEntity, IDeltaSyncItem
	{
		public SyncLockInfo()
		{
			DownloadedItems = new List<TItem>();
			Locker = new SemaphoreSlim(1);
			ResetEvent = new ManualResetEventSlim(false);
		}

		public List<TItem> DownloadedItems { get; private set; }
		public SemaphoreSlim Locker { get; private set; }
		public ManualResetEventSlim ResetEvent { get; private set; }

		~SyncLockInfo()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private bool disposedValue = false; // To detect redundant calls

		protected virtual void Dispose(bool disposing)
		{
			if (!disposedValue)
			{
				// The semaphore and event are released only from Dispose(), not from the
				// finalizer.
				if (disposing)
				{
					if (Locker != null)
					{
						Locker.Dispose();
						Locker = null;
					}

					if (ResetEvent != null)
					{
						ResetEvent.Dispose();
						ResetEvent = null;
					}
				}

				DownloadedItems.Clear();

				disposedValue = true;
			}
		}
	}
}
