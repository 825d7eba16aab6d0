using System;
using System.Collections.Generic;

namespace ZallaRia.cache
{
    /// <summary>
    /// A dictionary whose values are held through weak handles, so cached values can be collected.
    /// A key whose value was collected reads as absent.
    /// </summary>
    public class WeakDictionary<TKey, TValue> where TValue : class
    {
        private Dictionary<TKey, ExtendedGCHandle> items = new Dictionary<TKey, ExtendedGCHandle>();

        public int Count
        {
            get { return this.items.Count; }
        }

        public bool ContainsKey(TKey key)
        {
            ExtendedGCHandle handle;
            return this.items.TryGetValue(key, out handle) && handle.IsAlive;
        }

        public TValue this[TKey key]
        {
            get { return (TValue)this.items[key].Target; }
        }

        /// <summary>
        /// Throws for a key whose value is still alive; a collected one is replaced.
        /// </summary>
        public void Add(TKey key, TValue value)
        {
            ExtendedGCHandle old;
            if (this.items.TryGetValue(key, out old))
            {
                if (old.IsAlive)
                {
                    throw new ArgumentException("An item with the same key has already been added.");
                }
                old.Free();
            }
            this.items[key] = new ExtendedGCHandle(value);
        }

        public void Clear()
        {
            foreach (ExtendedGCHandle handle in this.items.Values)
            {
                handle.Free();
            }
            this.items.Clear();
        }
    }
}
