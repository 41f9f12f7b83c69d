/*
 * Presents an observable collection of ObjectId values as a list of cells built on first read and
 * cached by Id. The collection owns ObjectIds and listens to its changes: each change evicts the
 * cached cells of the added and removed ids, or all cells on Reset, and then re-raises the same
 * event args as its own CollectionChanged, so indices in the event match indices in this list.
 * ResetCellCollection forces every cell to be rebuilt without touching the ids.
 */
using CyveRo.Mobile.Core.Models;
using MvvmCross.ViewModels;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace CyveRo.Mobile.Core.ViewModels.Common
{
    public class SuperLazyLoadCellCollection<TCell> : IList<TCell>, IList, INotifyCollectionChanged
        where TCell : ILazyLoadCell
    {
        private Func<ObjectId, TCell> loadCellFunc = null;
        /// <summary>
        /// Only assigned by this initializer, so the handler attached in the constructor stays on
        /// the list that callers edit.
        /// </summary>
        public MvxObservableCollection<ObjectId> ObjectIds { get; private set; } = new MvxObservableCollection<ObjectId>();
        /// <summary>
        /// Cells keyed by ObjectId.Id; entries sharing an Id share one cell.
        /// </summary>
        private Dictionary<string, TCell> cache = new Dictionary<string, TCell>();

        #region Constructor
        public SuperLazyLoadCellCollection(Func<ObjectId, TCell> loadCellFunc)
        {
            this.loadCellFunc = loadCellFunc ?? throw new ArgumentNullException("loadCellFunc");
            // Attached in the constructor, so every edit made through ObjectIds passes through the
            // eviction handler.
            this.ObjectIds.CollectionChanged += OnObjectIdsCollectionChanged;
        }
        #endregion

        #region INotifyCollectionChanged
        public event NotifyCollectionChangedEventHandler CollectionChanged;
        #endregion

        #region ICollection
        /// <summary>
        /// Count comes from the ids, so it is right before any cell is loaded.
        /// </summary>
        public int Count => ObjectIds.Count;
        #endregion

        #region IList
        public TCell this[int index]
        {
            get
            {
                var oId = ObjectIds[index];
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
            // The enumerator is given GetCell, so enumeration shares the indexer's cache.
            return new SuperLazyLoadCellEnumerator<TCell>(ObjectIds, GetCell);
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
        #endregion

        #region public methods
        /// <summary>
        /// Drops all cached cells and raises Reset while ObjectIds stays as is, so listeners
        /// re-read every index and each cell is rebuilt by the load function on first access.
        /// </summary>
        public void ResetCellCollection()
        {
            cache.Clear();
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
        #endregion

        #region private methods
        /// <summary>
        /// Returns the cached cell for the Id or loads and stores one; a load that throws stores
        /// nothing, so the next read retries.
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
        /// <summary>
        /// Eviction runs before the event is forwarded so handlers reading the affected indices get
        /// cells loaded for the current ids. Example: a Replace of id "x" by id "y" at index 2
        /// carries "x" in OldItems and "y" in NewItems, so both cached cells are removed and index
        /// 2 reloads on its next read. A Move lists the same item in both, so its cell is rebuilt
        /// too.
        /// </summary>
        private void OnObjectIdsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                cache.Clear();
            }
            else
            {
                // Evicting added ids means an id whose Id already had a cell, for instance one
                // shared with another entry, gets a freshly loaded cell.
                if (e.NewItems != null && e.NewItems.Count > 0)
                {
                    var newOids = e.NewItems.Cast<ObjectId>();
                    foreach (var newOId in newOids)

                    {
                        if (cache.ContainsKey(newOId.Id)) cache.Remove(newOId.Id);
                    }
                }
                if (e.OldItems != null && e.OldItems.Count > 0)
                {
                    var oldOids = e.OldItems.Cast<ObjectId>();
                    foreach (var oldOId in oldOids)
                    {
                        if (cache.ContainsKey(oldOId.Id)) cache.Remove(oldOId.Id);
                    }
                }
            }

            // The original args are passed on unchanged, with this collection as sender.
            CollectionChanged?.Invoke(this, e);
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
