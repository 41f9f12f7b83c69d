/*
 * Steps through an id list by position and asks the supplied function for the cell of the current
 * id on every read of Current, so nothing is cached in the enumerator itself. Position starts at
 * -1, so MoveNext must return true before Current is read.
 */
using CyveRo.Mobile.Core.Models;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CyveRo.Mobile.Core.ViewModels.Common
{
    public class SuperLazyLoadCellEnumerator<TCell> : IEnumerator<TCell>
        where TCell : ILazyLoadCell
    {
        #region Constructor
        public SuperLazyLoadCellEnumerator(IList<ObjectId> objectIds, Func<ObjectId, TCell> getCellFunc)
        {
            this.objectIds = objectIds;
            this.getCellFunc = getCellFunc;
            position = -1;
        }
        #endregion

        #region Private properties
        private Func<ObjectId, TCell> getCellFunc = null;
        private IList<ObjectId> objectIds = null;
        private int position = -1;
        #endregion

        #region IEnumerator<TCell> implementation
        public TCell Current
        {
            get
            {
                // Each read calls the function again; with GetCell this is a cache lookup after
                // the first load.
                return getCellFunc.Invoke(objectIds[position]);
            }
        }

        object IEnumerator.Current
        {
            get
            {
                return Current;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public bool MoveNext()
        {
            position++;
            // Count is read on each call, so the end tracks the list as it is at that moment.
            return (position < objectIds.Count);
        }

        public void Reset()
        {
            position = -1;
        }
        #endregion

        /// <summary>
        /// Clears both references; the enumerator cannot be used after disposal.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // free managed ressources
                objectIds = null;
                getCellFunc = null;
            }
        }
    }
}
