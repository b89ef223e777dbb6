/*
 * Counting helpers that read the entry arrays of the project's Hashtable and Counter directly
 * instead of enumerating them. One counts how many frequency lists in a table contain a given
 * item, and the other builds a histogram of item lengths together with a total length.
 */
namespace Cyvidex.Text
{
    using Cyvidex.Counters;

    public static partial class TextMath
    {
        public static int CountTypeInFrequencyListTable<K>(string type, Hashtable<K, FrequencyList> table)
        {
	        // An absent or empty table yields 1, not 0, and this check comes before the null check
	        // on type, so a null type with an empty table returns 1.
	        if(table == null || table.Count == 0)
		        return 1;

            if (type == null)
                throw new System.ArgumentNullException();

	        int unique = 0;

            Hashtable<K, FrequencyList>.Entry[] entries = table.entries;

	        // Only the first count slots are scanned, and slots with a null key or value are
	        // skipped; a non-negative FindEntry result means the list contains the item.
	        for (int i = 0; i < table.count; i++)
	        {
                Hashtable<K, FrequencyList>.Entry entry = entries[i];

		        if(entry.key != null && entry.value != null && entry.value.GetItemCounter().table.FindEntry(type) >= 0) unique++;
	        }
	
	        return unique;
        }

        internal static FrequencyList.ItemLengthCounts CountItemLengths(Counter<string> itemCounter, CounterFocus focus,
            int separatorCount)
        {
            // length of fragment.
            int fl;
            // fragment length's total occurrence count.
            int fo;

            // grand total length.
            int length = 0;

            Counter<int> itemLengthCounter = new Counter<int>();

            Hashtable<string, int>.Entry[] ientries
                = itemCounter.table.entries;
            Hashtable<string, int>.Entry ientry;

            switch (focus)
            {
                case CounterFocus.First:

                    // First weights each length by the item's count. A key "ab cd" with
                    // separatorCount 1 and count 3 adds 3 to length 4 and 12 to the total.
                    for (int i = 0; i < itemCounter.table.count; i++)
                    {
                        ientry = ientries[i];

                        if (ientry.key != null)
                        {
                            // remove separators.
                            fl = ientry.key.Length - separatorCount;

                            fo = ientry.value;

                            itemLengthCounter.Add(fl, fo);

                            length += (fl * fo);
                        }
                    }

                    break;

                case CounterFocus.Last:

                    // Last counts each distinct item once and ignores its count, so the same key
                    // adds 1 to length 4 and 4 to the total.
                    for (int i = 0; i < itemCounter.table.count; i++)
                    {
                        ientry = ientries[i];

                        if (ientry.key != null)
                        {
                            // remove separators.
                            fl = ientry.key.Length - separatorCount;

                            itemLengthCounter.Add(fl, 1);

                            length += fl;
                        }
                    }
                    break;
            }

            // A focus other than First or Last leaves the counter empty and the total at 0.
            return new FrequencyList.ItemLengthCounts(focus, itemLengthCounter, length);
        }
    }
}
