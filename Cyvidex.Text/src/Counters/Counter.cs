namespace Cyvidex.Counters
{
    /// <summary>
    /// Counts items; an item whose count falls to 0 leaves the table.
    /// </summary>
    public class Counter<T>
    {
        public Hashtable<T, int> table = new Hashtable<T, int>();
        int tokenCount;

        public Hashtable<T, int> Table
        {
            get { return table; }
        }

        public void Add(T item)
        {
            Add(item, 1);
        }

        public void Add(T item, int count)
        {
            int i = table.FindEntry(item);
            if (i < 0)
                table.AddNew(item, count);
            else if ((table.entries[i].value += count) == 0)
                table.Remove(item);
            tokenCount += count;
        }

        public void Add(Counter<T> counter)
        {
            Merge(counter, 1);
        }

        public void Subtract(Counter<T> counter)
        {
            Merge(counter, -1);
        }

        /// <summary>
        /// Adds each live count of the other counter times sign; a freed slot holds 0.
        /// </summary>
        void Merge(Counter<T> counter, int sign)
        {
            for (int i = 0; i < counter.table.count; i++)
                if (counter.table.entries[i].value != 0)
                    Add(counter.table.entries[i].key, sign * counter.table.entries[i].value);
        }

        public void Reset()
        {
            table = new Hashtable<T, int>();
            tokenCount = 0;
        }

        /// <summary>
        /// 0 when the item is not counted.
        /// </summary>
        public int GetCountOf(T item)
        {
            int i = table.FindEntry(item);
            return i < 0 ? 0 : table.entries[i].value;
        }

        public int TypeCount
        {
            get { return table.Count; }
        }

        public int TokenCount
        {
            get { return tokenCount; }
        }

        public double TypeTokenRatio
        {
            get { return (double)TypeCount / TokenCount; }
        }
    }
}
