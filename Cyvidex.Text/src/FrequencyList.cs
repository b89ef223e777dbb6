namespace Cyvidex.Text
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Xml.Linq;
    using Cyvidex.Counters;
    using Cyvidex.Text.Segmentation;

    public partial class FrequencyList
    {
        /// <summary>
        /// Instance of IsegmentEnumerator, that is embedded in a segmenter or a
        /// clusterer instance.
        /// </summary>
        protected internal ISegmentEnumerator<string> _enumerator;
        private Counter<string> _itemBufferCounter;
        protected internal Counter<string> _itemCounter;
        internal SttrInfo _sttrInfo;
        protected internal int _sttrBasis;
        protected internal Clusterer _clusterer;
        protected internal Segmenter _segmenter;

        public FrequencyList() 
            : this(Segmenter.CreateInstance(Common.DefaultSegmenterType)) { }

        public FrequencyList(string text) 
            : this(Segmenter.CreateInstance(Common.DefaultSegmenterType), text) { }

        public FrequencyList(ISegmentEnumerator<string> enumerator)
        {
            _itemBufferCounter = new Counter<string>();
            _itemCounter = new Counter<string>();
            // Chunk size, in tokens, for the standardized type-token ratio.
            _sttrBasis = 1000;
            SetEnumerator(enumerator);
        }

        public FrequencyList(ISegmentEnumerator<string> enumerator, string text) 
            : this(enumerator) {
            Add(text);
        }
        
        public int this [string type] {
            get { return _itemCounter.GetCountOf(type); }
        }
        
        /// <summary>
        /// Tokens fill a buffer; each time it reaches _sttrBasis tokens, its type-token ratio is
        /// recorded and it is merged into the totals. With basis 1000, 2500 tokens record two
        /// ratios, and the last 500 only enter the totals. The chunk count restarts on every call,
        /// so a partial chunk never carries over to the next call.
        /// </summary>
        public unsafe void Add(char* pointer, int length)
        {
            this.ResetEnumerator(pointer, length);
            int chunkTokenCount = 0;
            if (_enumerator is Segmenter) {
                while (_enumerator.MoveNext()) {
                    chunkTokenCount++;
                    _itemBufferCounter.Add(this._segmenter.CurrentString);
                    if (chunkTokenCount == this._sttrBasis) {
                        _itemCounter.Add(this._itemBufferCounter);
                        this._sttrInfo.Add(this._itemBufferCounter.TypeTokenRatio);
                        this._itemBufferCounter.Reset();
                        chunkTokenCount = 0;
                    }
                }
            }
            if (_enumerator is Clusterer) {
                while (_enumerator.MoveNext()) {
                    chunkTokenCount++;
                    _itemBufferCounter.Add(_clusterer.Current);
                    if (chunkTokenCount == _sttrBasis) {
                        _itemCounter.Add(_itemBufferCounter);
                        _sttrInfo.Add(_itemBufferCounter.TypeTokenRatio);
                        _itemBufferCounter.Reset();
                        chunkTokenCount = 0;
                    }
                }
            }
            // Flushes the partial chunk without a ratio and leaves the buffer empty for the next
            // call.
            _itemCounter.Add(this._itemBufferCounter);
            _itemBufferCounter.Reset();
        }
        
        /// <summary>
        /// Adds the specified frequency list to the current frequency list.
        /// </summary>
        /// <param name="list">The frequency list to add.</param>
        /// <exception cref="ArgumentException"> occurs when two frequency lists
        /// were not built on the same basis.</exception>
        public void Add(FrequencyList list)
        {
            // The other list's ratio enters as one value, like a single chunk. The sentence setter
            // throws NullReferenceException when this list has no segmenter.
            if (!Compatible(this, list)) {
                throw new ArgumentException("Target and source frequency lists are not compatible.");
            }
            this._itemCounter.Add(list._itemCounter);
            this._sttrInfo.Add(list._sttrInfo.Ratio);
            this.SentenceCount += list.SentenceCount;
        }
        
        /// <summary>
        /// Subtracts the specified frequency list from the current frequency list.
        /// </summary>
        /// <param name="list">The frequency list to subtract.</param>
        public void Subtract(FrequencyList list)
        {
            if (!Compatible(this, list)) {
                throw new ArgumentException("Target and source frequency lists are not compatible.");
            }
            this._itemCounter.Subtract(list._itemCounter);
            this._sttrInfo.Subtract(list._sttrInfo.Ratio);
            // The sentence setter clamps a negative difference to 0.
            this.SentenceCount -= list.SentenceCount;
        }
        
        /// <summary>
        /// Lists match only with the same chunk size and the same CurrentSegmentCount.
        /// </summary>
        private static bool Compatible(FrequencyList target, FrequencyList source)
        {
            return target._sttrBasis == source._sttrBasis && 
                target._enumerator.CurrentSegmentCount == source._enumerator.CurrentSegmentCount;
        }
        
        public void Clear()
        {
            _itemBufferCounter.Reset();
            _itemCounter.Reset();
            _sttrInfo.Reset();
            _enumerator.Reset();
        }
        
        public ItemLengthCounts GetLengthCountsOf(CounterFocus target)
        {
            if (_clusterer != null && _clusterer.IsVariableSized) {
                throw new NotSupportedException
                    ("This method is not supported on frequency lists which use a variable-sized clusterer as enumerator.");
            }
            // TextMath receives CurrentSegmentCount - 1 (2 for three-segment items), a value only
            // a fixed-size enumerator keeps the same for every item.
            return TextMath.CountItemLengths(_itemCounter, target, _enumerator.CurrentSegmentCount - 1);
        }
        
        /// <summary>
        /// Gets the alphabetical order based on ordinal code comparison.
        /// </summary>
        public string[] GetAlphabeticalOrder()
        {
            return _itemCounter.table.GetKeyOrder();
        }

        /// <summary>
        /// Gets the alphabetical order based on the given <see cref="System.Comparison{T}"/> instance.
        /// </summary>
        public string[] GetAlphabeticalOrder(Comparison<string> comparison)
        {
            return _itemCounter.table.GetKeyOrder(comparison);
        }

        public Counter<string> GetItemCounter()
        {
            return _itemCounter;
        }
        
        /// <summary>
        /// Gets the frequency order by the default <see cref="System.Comparison{T}"/>
        /// delegate (descending order) and the default behavior 
        /// (skipAlphabeticalResort = false). This overridden method is slower than 
        /// the other ones.
        /// </summary>
        /// <returns>a frequency-ordered string array of words.</returns>
        public string[] GetFrequencyOrder()
        {
            return GetFrequencyOrder(false, descending);
        }

        /// <summary>
        /// Gets the frequency order by the <see cref="System.Comparison{T}"/> delegate 
        /// specified by <paramref name="comparison"/> and the default behavior 
        /// (skipAlphabeticalResort = false). This overridden method is slower than 
        /// the other ones.
        /// </summary>
        public string[] GetFrequencyOrder(Comparison<int> comparison)
        {
            return GetFrequencyOrder(false, comparison);
        }

        /// <summary>
        /// Gets the frequency order by the default <see cref="System.Comparison{T}"/>
        /// delegate (descending order) and the specified value of 
        /// <paramref name="skipAlphabeticalResort"/>.
        /// </summary>
        public string[] GetFrequencyOrder(bool skipAlphabeticalResort) {
            return GetFrequencyOrder(skipAlphabeticalResort, descending);
        }

        /// <summary>
        /// Gets the frequency order by the <see cref="System.Comparison{T}"/> delegate
        /// specified by <paramref name="comparison"/> and the behavior specified 
        /// by <paramref name="skipAlphabeticalResort"/>.
        /// </summary>
        public string[] GetFrequencyOrder(bool skipAlphabeticalResort, Comparison<int> comparison)
        {
            // For each count in valueOrder, every key with that count is appended. Each count must
            // therefore appear there once, or the Table.Count slots overflow. Each count costs one
            // full pass over the entries.
            int[] valueOrder;
            // When skipping, tied keys keep the table's entry order.
            if (skipAlphabeticalResort) {
                valueOrder = _itemCounter.Table.GetValueOrder(comparison);
                var order = new string[this._itemCounter.Table.Count];
                int index = 0;
                var table = _itemCounter.Table;
                for (int i = 0; i < valueOrder.Length; i++) {
                    for (int j = 0; j < table.count; j++) {
                        if (table.entries[j].value == valueOrder[i]) {
                            order[index++] = table.entries[j].key;
                        }
                    }
                }
                return order;
            }
            
            valueOrder = _itemCounter.Table.GetValueOrder(comparison);
            string[] array = new string[_itemCounter.Table.Count];
            int startIndex;
            int length = 0;
            Hashtable<string, int> itemTable = _itemCounter.Table;
            for (int i = 0; i < valueOrder.Length; i++) {
                startIndex = length;
                for (int j = 0; j < itemTable.count; j++) {
                    if (itemTable.entries[j].value == valueOrder[i]) {
                        array[length++] = itemTable.entries[j].key;
                    }
                }
                // Ties are sorted with the default string comparer, which is culture-sensitive;
                // runs of one are left alone. With descending counts {the:5, a:5, cat:2}, the
                // result is a, the, cat.
                if (length - startIndex > 1) {
                    Array.Sort<string>(array, startIndex, (length - startIndex));
                }
            }
            return array;
        }

        /// <summary>
        /// Uses CompareTo rather than subtraction, so extreme counts cannot overflow.
        /// </summary>
        private static int descending(int x, int y) { return y.CompareTo(x); }
        
        /// <summary>
        /// Gets the current statistics of the items that have been added 
        /// to the list.
        /// </summary>
        public FrequencyListStatistics GetStatistics() {
            FrequencyListStatistics stats = new FrequencyListStatistics(
                this._itemCounter.TypeCount, 
                this._itemCounter.TokenCount, 
                this.SentenceCount, 
                this._enumerator.CurrentSegmentCount,
                this._sttrBasis,
                this._sttrInfo.Ratio );
            return stats;
        }


        
        /// <summary>
        /// Resets the enumerator with the new buffer, respecting the stop set
        /// that was already set before this method was called.
        /// </summary>
        private unsafe void ResetEnumerator(char* pointer, int length)
        {
            // A clusterer reads through its inner segmenter, so the buffer goes there. Any other
            // enumerator is only reset and never sees the buffer.
            if (this._segmenter != null) {
                this._segmenter.Reset(pointer, length, false);
            }
            else if (this._clusterer != null) {
                this._clusterer.segmenter.Reset(pointer, length, false);
            }
            else {
                this._enumerator.Reset();
            }
        }
        
        /// <summary>
        /// Sets the current enumerator to the specified enumerator.
        /// </summary>
        /// <param name="enumerator">To escape from the unsafe calling, you have to create a
        /// <see cref="Cyvidex.Text.Segmentation.Segmenter"/> or 
        /// <see cref="Cyvidex.Text.Segmentation.Clusterer"/> to specify its buffer before giving
        /// the instance as the argument.</param>
        public void SetEnumerator(ISegmentEnumerator<string> enumerator)
        {
            if (enumerator == null) {
                throw new ArgumentNullException("enumerator");
            }
            // For an enumerator that is neither type, both fields stay null and Add(char*, int)
            // counts no tokens.
            this._enumerator = enumerator;
            this._segmenter = enumerator as Segmenter;
            this._clusterer = enumerator as Clusterer;
        }
        
        public int TokenCount {
            get { return _itemCounter.TokenCount; }
        }
        
        public int TypeCount {
            get { return _itemCounter.TypeCount; }
        }
        
        protected internal Segmenter Segmenter {
            get {
                return (this._segmenter != null) ? this._segmenter 
                        : (this._clusterer != null) ? this._clusterer.segmenter : null;
            }
        }
        
        /// <summary>
        /// Taken from the segmenter, or the clusterer's inner one, and 0 when there is none. The
        /// setter clamps negatives to 0 and throws when there is no segmenter.
        /// </summary>
        public int SentenceCount {
            get {
                return (this.Segmenter == null) ? 0 : this.Segmenter.SentenceCount; 
            }
            protected internal set {
                if (this.Segmenter != null) {
                    this.Segmenter.SentenceCount = (value <= 0) ? 0 : value;
                }
                else {
                    throw new NullReferenceException();
                }
            }
        }
        
        /// <summary>
        /// Any other format writes nothing. Every key in order is looked up in this list's counter,
        /// so order should come from this list.
        /// </summary>
        public void Save(string path, string[] order, DataExportFormat format)
        {
            switch (format)
            {
            case DataExportFormat.PlainText: SaveAsPlainText(path, this, order); break;
            case DataExportFormat.Xml: SaveAsXml(path, this, order); break;
            }
        }

        private static void SaveAsPlainText(string path, 
            FrequencyList list, string[] order)
        {
            var counter = list._itemCounter;
            var stringBuilder = new StringBuilder();
            foreach (var item in order) {
                var count = counter.table[item];
                stringBuilder.Append(item);
                stringBuilder.Append(",");
                stringBuilder.Append(count);
                stringBuilder.AppendLine();
            }
            // Drops the final line break so the file does not end with one; an empty order writes
            // an empty file.
            if (stringBuilder.Length > 0) {
                stringBuilder.Remove(stringBuilder.Length - Environment.NewLine.Length, Environment.NewLine.Length);
            }
            File.WriteAllText(path, stringBuilder.ToString());
        }

        /// <summary>
        /// Writes a Wordlist root with one item element per key, in the given order, with its count
        /// as an attribute.
        /// </summary>
        private static void SaveAsXml(string path, FrequencyList list, 
            string[] order)
        {
            var counter = list._itemCounter;
            var itemElement = new XElement("Wordlist");
            for (int i = 0; i < order.Length; i++) {
                string item = order[i];
                int count = counter.table[item];
                XElement valueElement = new XElement("item", new XAttribute("count", count), item);
                itemElement.Add(valueElement);
            }
            var document = new XDocument(itemElement);
            document.Save(path);
        }

        /// <summary>
        /// !!! This method can only be called by you when the current 
        /// enumerator of this instance is fixed-size !!!
        /// </summary>
        public class ItemLengthCounts {
            int totalLength;
            Counter<int> lengthCounter;
            CounterFocus focus;

            public ItemLengthCounts(CounterFocus focus, Counter<int> lengthCounter, int totalCharCount) {
                this.focus = focus;
                this.lengthCounter = lengthCounter;
                this.totalLength = totalCharCount;
            }

            public CounterFocus Focus { get { return focus; } }

            /// <summary>
            /// Number of items of the given length.
            /// </summary>
            public int this [int length] { get { return lengthCounter.GetCountOf(length); } }

            public int TotalLength { get { return totalLength; } }
        }
    }

}
