/*
 * Presents a list of ObjectId values as a list of cells that are built only when first read. The
 * indexer and the enumerator both go through GetCell, which looks up the cell by the id's Id
 * string in a cache and calls the supplied load function only on a miss. Assigning ObjectIds swaps
 * the backing list, drops every cached cell and raises a Reset event so bound views re-read
 * everything.
 */
using CyveRo.Mobile.Core.Models;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace CyveRo.Mobile.Core.ViewModels.Common
{
    public class LazyLoadCellCollection<TCell> : IList<TCell>, IList, INotifyCollectionChanged
        where TCell : ILazyLoadCell
    {
        /// <summary>
        /// Builds the cell for an id; it runs once per distinct Id between cache clears, unless it
        /// throws.
        /// </summary>
        private Func<ObjectId, TCell> loadCellFunc = null;
        private IList<ObjectId> objectIds = null;
        /// <summary>
        /// Cells keyed by ObjectId.Id, so two entries in objectIds with the same Id share one cell
        /// instance.
        /// </summary>
        private Dictionary<string, TCell> cache = new Dictionary<string, TCell>();

        #region Constructor
        /// <summary>
        /// Both arguments must be non-null. The list is held by reference, and edits made to it
        /// later raise no event; assign ObjectIds to have listeners rebuild.
        /// </summary>
        public LazyLoadCellCollection(Func<ObjectId, TCell> loadCellFunc, IList<ObjectId> objectIds)
        {
            this.loadCellFunc = loadCellFunc ?? throw new ArgumentNullException("loadCellFunc");
            this.objectIds = objectIds ?? throw new ArgumentNullException("objectIds");
        }
        #endregion

        #region INotifyCollectionChanged
        public event NotifyCollectionChangedEventHandler CollectionChanged;
        #endregion

        #region ICollection
        /// <summary>
        /// Count follows the id list, not the cache, so it is correct before any cell has been
        /// loaded.
        /// </summary>
        public int Count => objectIds.Count;
        #endregion

        #region IList
        public IList<ObjectId> ObjectIds
        {
            get { return objectIds; }
            set
            {
                if (value == null) throw new ArgumentNullException("value");
                objectIds = value;
                // The cache is cleared before the event so handlers that read cells during Reset
                // get cells built for the new list, not ones keyed by the old ids.
                cache.Clear();
                CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        /// <summary>
        /// Looks up the id at index, then returns its cached or newly loaded cell; an index out of
        /// range fails on the id list before any load happens.
        /// </summary>
        public TCell this[int index]
        {
            get
            {
                var oId = objectIds[index];
                return GetCell(oId);
            }
            set
            {
                throw new NotImplementedException();
            }
        }
        object IList.this[int index]
        {
            get
            {
                return this[index];
            }
            set
            {
                throw new NotImplementedException();
            }
        }
        #endregion

        #region IEnumerable<TCell>
        public IEnumerator<TCell> GetEnumerator()
        {
            // The enumerator is given GetCell, so cells loaded while enumerating land in the same
            // cache the indexer uses.
            return new LazyLoadCellEnumerator<TCell>(objectIds, GetCell);
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
        #endregion

        #region private methods
        /// <summary>
        /// Example: ids with Id "a", "b", "a": reading index 0 loads and caches the cell for "a",
        /// index 1 loads "b", and index 2 finds "a" in the cache and returns the first cell. A
        /// default value returned by the load function is cached like any other; if the function
        /// throws, nothing is stored and the next read tries again.
        /// </summary>
        private TCell GetCell(ObjectId oId)
        {
            var key = oId.Id;
            TCell c = default(TCell);
            if (!cache.ContainsKey(key))
            {
                c = loadCellFunc.Invoke(oId);
                cache[key] = c;
            }
            else
            {
                c = cache[key];
            }

            return c;
        }
        #endregion

        #region Not implemented

        public bool IsFixedSize => throw new NotImplementedException();

        public bool IsReadOnly => throw new NotImplementedException();

        public bool IsSynchronized => throw new NotImplementedException();

        public object SyncRoot => throw new NotImplementedException();

        public int Add(object value)
        {
            throw new NotImplementedException();
        }
        public void Add(TCell item)
        {
            throw new NotImplementedException();
        }
        public void Clear()
        {
            throw new NotImplementedException();
        }
        public bool Contains(object value)
        {
            throw new NotImplementedException();
        }
        public bool Contains(TCell item)
        {
            throw new NotImplementedException();
        }
        public void CopyTo(Array array, int index)
        {
            throw new NotImplementedException();
        }
        public void CopyTo(TCell[] array, int arrayIndex)
        {
            throw new NotImplementedException();
        }
        public int IndexOf(object value)
        {
            throw new NotImplementedException();
        }
        public int IndexOf(TCell item)
        {
            throw new NotImplementedException();
        }
        public void Insert(int index, object value)
        {
            throw new NotImplementedException();
        }
        public void Insert(int index, TCell item)
        {
            throw new NotImplementedException();
        }
        public void Remove(object value)
        {
            throw new NotImplementedException();
        }
        public bool Remove(TCell item)
        {
            throw new NotImplementedException();
        }
        public void RemoveAt(int index)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
