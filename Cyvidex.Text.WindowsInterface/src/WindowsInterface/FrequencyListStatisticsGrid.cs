/*
 * Shows a table of text statistics in a virtual grid: a fixed label column, a fixed Overall
 * column, then one column per document in the table. No cell objects are stored per position;
 * GetCell hands out one shared header or data cell, and their value models compute each cell's
 * text from its row and column when asked. Data comes from a StatisticsCache built once for the
 * grid, whose indexer maps a column to an entry holding precomputed statistics and item-length
 * counts. The CounterFocus target decides whether the length rows exist and whether they count
 * tokens or types.
 */
using System;
using System.Collections.Generic;
using Cyvidex.Counters;
using SourceGrid.Cells;
using SourceGrid.Cells.Models;
using SourceGrid.Cells.Virtual;
using SourceGrid;
using DevAge.Drawing;

namespace Cyvidex.Text.WindowsInterface
{
    public class FrequencyListStatisticsGrid : SourceGrid.GridVirtual
    {
        internal FrequencyListStatisticsCell cell;
        internal FrequencyListStatisticsRowHeader rowHeader;
        internal FrequencyListStatisticsColumnHeader columnHeader;
        internal FrequencyList frequencyList;
        internal Hashtable<DocumentInfo, FrequencyList> table;
        internal StatisticsCache cache;
        /// <summary>
        /// Chooses the length breakdown: Running hides the length rows, while Tokens and Types
        /// label and fill them per token or per type.
        /// </summary>
        internal CounterFocus target;

        public FrequencyListStatisticsGrid 
            (FrequencyList list,
            string file,
            CounterFocus target, 
            Hashtable<DocumentInfo, FrequencyList> table)
            : base(true)
        {
            this.DefaultWidth = 100;
            this.target = target;
            this.frequencyList = list;
            this.table = table;
            // Must run before the data cell is built, because the value model copies grid.cache in
            // its constructor and would otherwise keep null. Target, list and table are stored
            // first so they are already set when the cache receives this grid.
            this.cache = new StatisticsCache(this, file);
            cell = new FrequencyListStatisticsCell(this);
            cell.View.TextAlignment = ContentAlignment.MiddleRight;
            columnHeader = new FrequencyListStatisticsColumnHeader(this);
            rowHeader = new FrequencyListStatisticsRowHeader(this);

            // Row 0 stays visible as the header, and columns 0 and 1 stay put so the labels and
            // the Overall figures remain beside scrolled document columns.
            base.Construct();
            base.FixedRows = 1;
            base.FixedColumns = 2;
        }

        protected override SourceGrid.RowsBase CreateRowsObject()
        {
            return new FrequencyListStatisticsRows(this);
        }
        protected override SourceGrid.ColumnsBase CreateColumnsObject()
        {
            return new FrequencyListStatisticsColumns(this);
        }
        /// <summary>
        /// Every position in row 0, including the corner, gets the column header, and the rest of
        /// column 0 gets the row header. All other positions share one data cell instance, so
        /// nothing here is per-cell state.
        /// </summary>
        public override SourceGrid.Cells.ICellVirtual GetCell(int p_iRow, int p_iCol)
        {
            if (p_iRow == 0)
            {
                return columnHeader;
            }
            if (p_iCol == 0)
            {
                return rowHeader;
            }

            return cell;
        }



        public class FrequencyListStatisticsColumnHeader : SourceGrid.Cells.Virtual.ColumnHeader
        {
            private FrequencyListStatisticsGrid grid;
            public FrequencyListStatisticsColumnHeader(FrequencyListStatisticsGrid grid)
            {
                this.grid = grid;
                // Column and row headers use the same value model type, which tells them apart
                // only by the position it is asked about.
                this.Model.ValueModel = new FrequencyListStatisticsHeaderValueModel(grid);
                this.View.TextAlignment = DevAge.Drawing.ContentAlignment.TopRight;
                base.AutomaticSortEnabled = false;
            }
        }
        public class FrequencyListStatisticsRowHeader : SourceGrid.Cells.Virtual.RowHeader
        {
            private FrequencyListStatisticsGrid grid;
            public FrequencyListStatisticsRowHeader(FrequencyListStatisticsGrid grid)
            {
                this.grid = grid;
                this.Model.ValueModel = new FrequencyListStatisticsHeaderValueModel(grid);
                this.View.TextAlignment = DevAge.Drawing.ContentAlignment.MiddleRight;
            }
        }
        public class FrequencyListStatisticsHeaderValueModel : IValueModel
        {
            /// <summary>
            /// These are overwritten on each GetValue call, so they describe only the cell most
            /// recently asked for.
            /// </summary>
            int row;
            int col;
            private FrequencyListStatisticsGrid grid;
            public FrequencyListStatisticsHeaderValueModel(FrequencyListStatisticsGrid grid)
            {
                this.grid = grid;
            }

            public object GetValue(SourceGrid.CellContext cellContext)
            {
                row = cellContext.Position.Row;
                col = cellContext.Position.Column;

                // Row labels are indexed by row - 1, matching the data model's offset: grid row 1
                // is "source", and grid row 16 is the last label shown under the Running target's
                // 17 rows.
                if (col == 0 && row == 0)
                    return "N";
                else if (col == 0)
                    switch (row - 1)
                    {
                        case 0: return "source";
                        case 1: return "source size in bytes";
                        case 2: return "tokens (running items) in text";
                        case 3: return "tokens used for word list";
                        case 4: return "types (distinct items)";
                        case 5: return "token/type percentage (TTP)";
                        case 6: return "standardized TTP";
                        case 7: return "[---]";
                        case 8: return "standardized TTP basis";
                        case 9: return "mean token length in chars";
                        case 10: return "[---]";
                        case 11: return "sentences";
                        case 12: return "mean (in tokens)";
                        case 13: return "[---]";
                        case 14: return "paragraphs";
                        case 15: return "mean (in tokens)";
                        // Grid row 17 exists only when the target is Tokens or Types; Running
                        // returns null.
                        case 16:
                            switch (grid.target)
                            {
                                case CounterFocus.Running: return null;
                                case CounterFocus.Tokens: return "total character length for all tokens";
                                case CounterFocus.Types: return "total character length for all types";
                            }
                            break;
                        // Grid rows 18 to 67 label item lengths 1 to 50, so row 18 gives
                        // "1-character long tokens". The data model reaches the same length index
                        // 1 through its own offsets.
                        default:
                            switch (grid.target)
                            {
                                case CounterFocus.Running: return null;
                                case CounterFocus.Tokens: return "" + (row-17) + "-character long tokens";
                                case CounterFocus.Types: return "" + (row - 17) + "-character long types";
                            }
                            
                        break;
                    }

                // In the header row, column 1 is Overall and later columns show a 1-based number
                // as an int, so grid column 2 shows 1 for the first document.
                if (row == 0)
                    switch (col)
                    {
                        case 1: return "Overall";
                        default: return col - 1;
                    }

                return null;
            }

            public void SetValue(SourceGrid.CellContext cellContext, object p_Value)
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public class FrequencyListStatisticsCell : SourceGrid.Cells.Virtual.CellVirtual
        {
            private FrequencyListStatisticsGrid grid;
            public FrequencyListStatisticsCell(FrequencyListStatisticsGrid grid)
            {
                this.grid = grid;
                this.Model.ValueModel = new FrequencyListStatisticsValueModel(grid);
                this.View.TextAlignment = ContentAlignment.MiddleRight;
                this.View.Border = new RectangleBorder();
            }
        }
        public class FrequencyListStatisticsValueModel : IValueModel
        {
            FrequencyListStatisticsGrid grid;
            StatisticsCache cache;
            int row, col;

            public FrequencyListStatisticsValueModel(FrequencyListStatisticsGrid grid)
            {
                this.grid = grid;
                cache = grid.cache;
            }

            public object GetValue(SourceGrid.CellContext cellContext)
            {
                // Both indexes are shifted by one to skip the header row and the label column.
                // After the shift, col matches the cache indexer, where 0 is the overall entry and
                // 1 the first document.
                row = cellContext.Position.Row - 1;
                col = cellContext.Position.Column - 1;

                // Rows without a case, among them the [---] separators, the mean rows and
                // paragraphs, end at the final return null and show empty.
                switch (row)
                {
                    case 0: return cache[col].Name;
                    case 1: return "pre-alpha";
                    case 2: return FormatNumber(cache[col].Statistics.TokenCount);
                    case 3: return FormatNumber(cache[col].Statistics.TokenCount);
                    case 4: return FormatNumber(cache[col].Statistics.TypeCount);
                    case 5: return cache[col].TTP;
                    case 6: return cache[col].STTP;
                    case 8: return FormatNumber(cache[col].Statistics.StandardizationBasis);
                    case 11: return FormatNumber(cache[col].Statistics.SentenceCount);
                    case 16:
                        switch (grid.target)
                        {
                            case CounterFocus.Running: return null;
                            default: return FormatNumber(cache[col].itemLengthCounts.TotalLength);
                        }
                    default:
                        if (row > 16)
                        {
                            switch (grid.target)
                            {
                                case CounterFocus.Running: return null;
                                // Row 17 maps to length 1 and row 66 to length 50, the highest the
                                // row count allows.
                                default: return FormatNumber(cache[col].itemLengthCounts[row - 16]);
                            }
                        }
                        break;
                }
                return null;
            }
            public string FormatNumber(int value)
            {
                // Uses group separators and no decimals, following the current culture: 1234567
                // shows as "1,234,567" in an English culture.
                return string.Format("{0:n0}", value);
            }
            public void SetValue(SourceGrid.CellContext cellContext, object p_Value)
            {
            }
        }

        public class FrequencyListStatisticsRows : RowsSimpleBase
        {
            private FrequencyListStatisticsGrid grid;
            public FrequencyListStatisticsRows(FrequencyListStatisticsGrid grid)
                : base(grid)
            {
                this.grid = grid;
            }
            public override SourceGrid.AutoSizeMode GetAutoSizeMode(int row)
            {
                return SourceGrid.AutoSizeMode.None;
            }
            /// <summary>
            /// Running stops at grid row 16. Otherwise 51 more rows add the total-length row and
            /// lengths 1 to 50, for 68 rows in all.
            /// </summary>
            public override int Count
            {
                get 
                {
                    switch (grid.target)
                    {
                        case CounterFocus.Running: return 17;
                        default: return 17 + (67 - 16);
                    }
                }
            }
        }
        public class FrequencyListStatisticsColumns : SourceGrid.ColumnsBase
        {
            int[] widths;
            int count;
            private FrequencyListStatisticsGrid grid;
            public FrequencyListStatisticsColumns(FrequencyListStatisticsGrid grid) : base(grid)
            {
                this.grid = grid;
                // One label column and one Overall column, plus one per document; with no table
                // only those two remain. This reads grid.table and grid.DefaultWidth, so both must
                // be set on the grid before this runs.
                count = grid.table != null ? grid.table.Count + 2 : 2;
                this.widths = new int[count];
                for (int i = 0; i < count; i++) widths[i] = grid.DefaultWidth;
                // The label column is wider to fit the long row descriptions; the other columns
                // start at the grid's default of 100.
                this.widths[0] = 200;

            }
            public override int Count
            {
                get { return count; }
            }
            public override int GetWidth(int column)
            {
                return widths[column];
            }
            public override void SetWidth(int column, int width)
            {
                // Layout is redone only when the width actually changes.
                if (widths[column] != width)
                {
                    widths[column] = width;
                    PerformLayout();
                }
            }
            public override SourceGrid.AutoSizeMode GetAutoSizeMode(int column)
            {
                return SourceGrid.AutoSizeMode.None;
            }
        }

    }

    internal partial class StatisticsCache
    {
        internal FrequencyListStatisticsGrid grid;
        internal List<Entry> entries;
        private string file;
        private Entry overall;
        
        /// <summary>
        /// Refresh runs inside this constructor, which the grid calls from its own constructor.
        /// Only grid fields assigned before that call are set at this point.
        /// </summary>
        public StatisticsCache(FrequencyListStatisticsGrid grid, string file)
        {
            this.grid = grid;
            this.file = file;
            Refresh();
        }

        /// <summary>
        /// Index 0 is the overall entry and index k is document entry k - 1, matching the data
        /// model's column shift.
        /// </summary>
        public Entry this[int index]
        {
            get
            {
                if (index == 0)
                    return overall;

                return entries[index - 1];
            }
        }

        /// <summary>
        /// Holds one column's figures. Statistics and the two ratio strings are computed once,
        /// while only itemLengthCounts can be recomputed through Refresh for the grid's current
        /// target.
        /// </summary>
        internal struct Entry
        {
            internal FrequencyListStatisticsGrid grid;
            internal string Name;
            internal FrequencyList List;
            internal FrequencyList.ItemLengthCounts itemLengthCounts;
            internal FrequencyListStatistics Statistics;
            internal string TTP;
            internal string STTP;
            
            public Entry(string name, FrequencyList list, FrequencyListStatisticsGrid grid)
            {
                this.grid = grid;
                this.Name = name;
                this.List = list;
                this.itemLengthCounts = list.GetLengthCountsOf(grid.target);
                this.Statistics = list.GetStatistics();
                // Formatted as percentages here so the grid only returns strings: a ratio of
                // 0.4523 shows as about 45.23 %, depending on culture.
                this.TTP = string.Format("{0:P}", Statistics.TypeTokenRatio);
                this.STTP = string.Format("{0:P}", Statistics.StandardizedTypeTokenRatio);
            }

            public void Refresh()
            {
                itemLengthCounts = List.GetLengthCountsOf(grid.target);
            }
        }
    }
}
