// Stand-in for the customer's back office: what its own users change in the paginated lists (items added, changed,
// deleted), that the app learns of at its next sync.
using System;
using System.Linq;
using System.Text.Json.Nodes;
using static BackOffice.Wire;

namespace BackOffice
{
    public sealed partial class BackOfficeStore
    {
        #region Properties
        /// <summary>
        /// How far the back office's clock is ahead of this machine's.
        /// </summary>
        public TimeSpan ClockOffset { get; set; }

        /// <summary>
        /// The back office's time.
        /// </summary>
        public DateTimeOffset Now => DateTimeOffset.Now + ClockOffset;
        #endregion

        #region Methods
        /// <summary>
        /// Adds an item to a list, or sets the given properties of the item of the same Id.
        /// </summary>
        public void PutItem(string collection, JsonObject item)
        {
            var old = Find(collection, Str(item, "Id"));
            if (old == null)
            {
                Collection(collection).Add(item);
                Touch(item);
                return;
            }

            foreach (var property in item.ToList())
                old[property.Key] = property.Value?.DeepClone();
            Touch(old);
        }

        /// <summary>
        /// Deletes an item of a list; the pages of a later sync name it among the deleted ones.
        /// False when the list has no such item.
        /// </summary>
        public bool RemoveItem(string collection, string id)
        {
            var item = Find(collection, id);
            if (item == null)
                return false;
            Collection(collection).Remove(item);
            deletions.Add((collection, id, Now));
            return true;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// The date a paginated list is answered from: none for the stores and work-request types, which the app syncs
        /// in full on every product but OM, whatever last sync date their address carries.
        /// </summary>
        private static DateTimeOffset? SyncedSince(string name, Session session, DateTimeOffset? since)
            => session?.Flavour != "om" && (name == "Stores" || name == "WorkingRequestTypes") ? null : since;

        /// <summary>
        /// Whether an item changed since the date (any item when there is none); an item seeded
        /// at start counts as changed at the clock's origin.
        /// </summary>
        private static bool ChangedSince(JsonNode item, DateTimeOffset? since)
            => since == null || (Date(item, "_Changed") ?? DateTimeOffset.MinValue) >= since;

        /// <summary>
        /// Marks an item changed now, by the back office's clock: the next differential sync
        /// brings it.
        /// </summary>
        private void Touch(JsonObject item)
        {
            if (item != null)
                item["_Changed"] = Iso(Now);
        }
        #endregion
    }
}
