/*
 * Maps keys to values with separate chaining. buckets holds the index of the first slot in each
 * chain, and each Entry links to the next slot of the same bucket through next. Removing a key
 * unlinks its slot and pushes it onto a free list threaded through that same next field, and
 * AddNew takes slots from this list before it grows the arrays. The ordering methods build sorted
 * snapshots of the live slots.
 */
namespace Cyvidex.Counters
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A hash table whose slots can be walked directly: the first count entries are the slots used
    /// so far, and a freed slot has its key and value back at their defaults.
    /// </summary>
    public class Hashtable<TKey, TValue>
    {
        public struct Entry
        {
            /// <summary>
            /// Holds the key's masked hash, which is never negative, or -1 once the slot is freed;
            /// LiveSlots uses the sign to skip freed slots.
            /// </summary>
            internal int hashCode;
            /// <summary>
            /// For a slot in use, this is the next slot in the same bucket chain; for a freed slot,
            /// it is the next free slot. -1 ends either list.
            /// </summary>
            internal int next;
            public TKey key;
            public TValue value;
        }

        public Entry[] entries;
        public int count;
        /// <summary>
        /// Has the same length as entries; each element is the first slot of a chain, or -1 for an
        /// empty bucket.
        /// </summary>
        int[] buckets;
        /// <summary>
        /// Holds the most recently freed slot, or -1 when none is free; freed slots are reused
        /// before count grows.
        /// </summary>
        int freeList;
        int freeCount;
        IEqualityComparer<TKey> comparer;

        public Hashtable()
        {
            comparer = EqualityComparer<TKey>.Default;
            buckets = new int[7];
            entries = new Entry[7];
            for (int i = 0; i < buckets.Length; i++) buckets[i] = -1;
            freeList = -1;
        }

        public int Count
        {
            // count includes freed slots, so those are subtracted: after 3 adds and 1 remove,
            // count is 3 and Count is 2.
            get { return count - freeCount; }
        }

        public TValue this[TKey key]
        {
            get
            {
                int i = FindEntry(key);
                if (i < 0) throw new KeyNotFoundException();
                return entries[i].value;
            }
            set { Insert(key, value, false); }
        }

        public void Add(TKey key, TValue value)
        {
            Insert(key, value, true);
        }

        /// <summary>
        /// Gives the slot index of the key, or -1 when it is not in the table.
        /// </summary>
        public int FindEntry(TKey key)
        {
            // The sign bit is masked so the remainder below is a valid bucket index even for a
            // negative hash code.
            int hashCode = comparer.GetHashCode(key) & 0x7FFFFFFF;
            for (int i = buckets[hashCode % buckets.Length]; i >= 0; i = entries[i].next)
            {
                if (entries[i].hashCode == hashCode && comparer.Equals(entries[i].key, key))
                    return i;
            }
            return -1;
        }

        void Insert(TKey key, TValue value, bool add)
        {
            int i = FindEntry(key);
            if (i >= 0)
            {
                // Add rejects an existing key, while the indexer setter goes through the same path
                // and overwrites the value.
                if (add) throw new ArgumentException("An item with the same key has already been added.");
                entries[i].value = value;
                return;
            }
            AddNew(key, value);
        }

        /// <summary>
        /// Adds a key that FindEntry has not found, in a freed slot first.
        /// </summary>
        internal void AddNew(TKey key, TValue value)
        {
            int i;
            // A reused slot lies below count, so no growth is needed.
            if (freeCount > 0)
            {
                i = freeList;
                freeList = entries[i].next;
                freeCount--;
            }
            else
            {
                // Growth happens only when every slot is in use; Resize replaces buckets, so the
                // bucket below must be computed after this call.
                if (count == entries.Length) Resize();
                i = count++;
            }
            int hashCode = comparer.GetHashCode(key) & 0x7FFFFFFF;
            int bucket = hashCode % buckets.Length;
            entries[i].hashCode = hashCode;
            entries[i].next = buckets[bucket];
            entries[i].key = key;
            entries[i].value = value;
            buckets[bucket] = i;
        }

        void Resize()
        {
            // Capacity goes 7, 15, 31 and so on. Every chain is rebuilt from the stored hash
            // codes, with no further comparer calls.
            Array.Resize(ref entries, count * 2 + 1);
            buckets = new int[entries.Length];
            for (int i = 0; i < buckets.Length; i++) buckets[i] = -1;
            // Resize is reached only when no slot is free, so every slot is live.
            for (int i = 0; i < count; i++)
            {
                int bucket = entries[i].hashCode % buckets.Length;
                entries[i].next = buckets[bucket];
                buckets[bucket] = i;
            }
        }

        public bool Remove(TKey key)
        {
            int hashCode = comparer.GetHashCode(key) & 0x7FFFFFFF;
            int bucket = hashCode % buckets.Length;
            // last trails i so the predecessor's link can be redirected around the removed slot.
            for (int i = buckets[bucket], last = -1; i >= 0; last = i, i = entries[i].next)
            {
                if (entries[i].hashCode == hashCode && comparer.Equals(entries[i].key, key))
                {
                    if (last < 0) buckets[bucket] = entries[i].next;
                    else entries[last].next = entries[i].next;
                    // -1 marks the slot as freed for LiveSlots. Clearing the key and value also
                    // drops the references the slot held.
                    entries[i].hashCode = -1;
                    entries[i].next = freeList;
                    entries[i].key = default(TKey);
                    entries[i].value = default(TValue);
                    freeList = i;
                    freeCount++;
                    return true;
                }
            }
            return false;
        }

        List<int> LiveSlots()
        {
            var slots = new List<int>(Count);
            for (int i = 0; i < count; i++)
                if (entries[i].hashCode >= 0) slots.Add(i);
            return slots;
        }

        /// <summary>
        /// The keys in ordinal order.
        /// </summary>
        public TKey[] GetKeyOrder()
        {
            // Strings are compared ordinally instead of with the culture-aware default comparer;
            // the cast through object gives both branches one type.
            var comparer = (IComparer<TKey>)(typeof(TKey) == typeof(string) ? StringComparer.Ordinal : (object)Comparer<TKey>.Default);
            return GetKeyOrder(comparer.Compare);
        }

        public TKey[] GetKeyOrder(Comparison<TKey> comparison)
        {
            TKey[] keys = LiveSlots().ConvertAll(i => entries[i].key).ToArray();
            Array.Sort(keys, comparison);
            return keys;
        }

        /// <summary>
        /// Each distinct value once, in the order of the comparison.
        /// </summary>
        public TValue[] GetValueOrder(Comparison<TValue> comparison)
        {
            // The HashSet drops duplicate values using TValue's default equality, so the result
            // can be shorter than Count.
            var values = new List<TValue>(new HashSet<TValue>(LiveSlots().ConvertAll(i => entries[i].value)));
            values.Sort(comparison);
            return values.ToArray();
        }
    }
}
