/*
 * Shows a corpus frequency list in a virtual SourceGrid, where no cell object exists per position:
 * GetCell hands back one column header, one row header or one shared data cell, and their value
 * models compute each text from the position being drawn. Data rows follow the caller's order
 * array. Values come from the frequency list's item counter and from a table of per-document
 * frequency lists. The row count is the list's type count plus the header row, and the column
 * count is fixed at eight. Reset retargets the grid and rebuilds the shared data cell, and key
 * releases are forwarded through a controller event.
 */
namespace Cyvidex.Text.WindowsInterface
{
    using System;
    using System.Linq;
    using System.Windows.Forms;
    using Cyvidex.Counters;
    using DevAge.Drawing;
    using SourceGrid.Cells.Models;
    using SourceGrid.Cells.Controllers;
    using SourceGrid.Cells.Virtual;
    using SourceGrid;

    /// <summary> Model for the headers of a frequency list grid. </summary>
    public class FrequencyListHeaderValueModel : IValueModel
    {
        int row;
        int col;

        public FrequencyListHeaderValueModel() { }

        /// <summary>
        /// Serves both header kinds: column 0 yields the row number itself, so data row 1 shows 1,
        /// while any other column yields its fixed title by column index; the top-left corner
        /// yields null.
        /// </summary>
        public object GetValue(SourceGrid.CellContext cellContext)
        {
            row = cellContext.Position.Row;
            col = cellContext.Position.Column;
            if (col == 0 && row == 0) return null;
            if (col == 0) return row;
            switch (col)
            {
                case 1: return "Item";
                case 2: return "Freq.";
                case 3: return "%";
                case 4: return "Texts";
                case 5: return "%";
                case 6: return "Lemmas";
                case 7: return "Set";
            }
            return null;
        }

        public void SetValue(SourceGrid.CellContext cellContext, object p_Value) { }
    }


    /// <summary> Column header for the frequency list grid. </summary>
    public class FrequencyListColumnHeader : SourceGrid.Cells.Virtual.ColumnHeader
    {

        public FrequencyListColumnHeader() : base()
        {
            Model.ValueModel = new FrequencyListHeaderValueModel();
            View.TextAlignment = DevAge.Drawing.ContentAlignment.TopRight;
            // Header clicks do not sort, since row order is taken from the order array given to
            // the grid.
            this.AutomaticSortEnabled = false;
        }
    }


    /// <summary> Row header for the frequency list grid  </summary>
    public class FrequencyListRowHeader : SourceGrid.Cells.Virtual.RowHeader
    {
        public FrequencyListRowHeader() : base()
        {
            Model.ValueModel = new FrequencyListHeaderValueModel();
            View.TextAlignment = DevAge.Drawing.ContentAlignment.TopRight;
        }
    }


    /// <summary> ValueModel for the FrequencyListCell class. </summary>
    public class FrequencyListValueModel : IValueModel
    {
        internal string[] order;
        FrequencyListGrid grid;
        Counter<string> itemCounter;
        int row;
        int col;

        public FrequencyListValueModel(FrequencyListGrid grid, string[] order)
        {
            this.grid = grid;
            // The item counter is fetched once here, so seeing another list's counts needs a new
            // value model, which Reset gets by building a new cell.
            this.itemCounter = grid.frequencyList.GetItemCounter();
            this.order = order;
        }

        public object GetValue(SourceGrid.CellContext cellContext)
        {
            // Subtracting one skips the fixed header row and column, so grid cell (1,1) shows
            // order[0]. order needs at least TypeCount entries, because the row count is derived
            // from TypeCount.
            row = cellContext.Position.Row - 1;
            col = cellContext.Position.Column - 1;
            switch (col)
            {
                case 0:
                    return order[row];
                case 1:
                    return FormatNumber(itemCounter.Table[order[row]]);
                case 2:
                    // Share of all tokens: an item seen 50 times among 1000 tokens gives 0.05,
                    // formatted with the current culture's percent pattern, e.g. 5.00 %.
                    return String.Format("{0:P}", (Double)itemCounter.Table[order[row]] / grid.frequencyList.TokenCount);
                case 3:
                    return FormatNumber(GetListCountOf(order[row]));
                case 4:
                    // Share of texts: the int count is divided by the double listcount, so an item
                    // found in 3 of 12 texts gives 0.25, shown as 25.00 %.
                    return String.Format("{0:P}", GetListCountOf(order[row]) / listcount);
            }
            return null;
        }

        /// <summary>
        /// Denominator for the text share: 0 without a frequency list, 1 without a per-document
        /// table, otherwise the number of documents in the table.
        /// </summary>
        Double listcount
        {
            get
            {
                if (grid.frequencyList == null) return 0d;
                if (grid.table == null) return 1d;
                else return grid.table.Count;
            }
        }

        public String FormatNumber(int value)
        {
            // Group separators and no decimals, e.g. 12345 becomes 12,345 under an English
            // culture.
            return String.Format("{0:n0}", value);
        }

        /// <summary>Counts how many texts contain a given item. </summary>
        /// <param name="type">An item class.</param>
        /// <returns>The number of texts with that item.</returns>
        public int GetListCountOf(string type)
        {
            // Reads grid.table on each call, so it follows a table swapped in by Reset.
            return TextMath.CountTypeInFrequencyListTable(type, grid.table);
        }

        public void SetValue(SourceGrid.CellContext cellContext, object p_Value) { }
    }


    /// <summary> Cell for a frequency list grid. </summary>
    public class FrequencyListCell : CellVirtual
    {
        internal FrequencyListGrid grid;
        internal FrequencyListValueModel model;

        public FrequencyListCell(FrequencyListGrid grid, string[] order)
        {
            this.grid = grid;
            // This one cell and its value model answer for every data position in the grid.
            model = new FrequencyListValueModel(grid, order);
            Model.ValueModel = model;
            View.TextAlignment = DevAge.Drawing.ContentAlignment.TopRight;
            View.Border = new RectangleBorder();
        }
    }

    public class KeyController : ControllerBase
    {
        public KeyController() : base() { }
        public override void OnKeyUp(SourceGrid.CellContext sender, KeyEventArgs e)
        {
            // Raised only when a handler is attached; sender is the context of the cell where the
            // key was released.
            if (KeyUp != null) KeyUp(sender, e);
        }
        public event SimpleEventHandler<SourceGrid.CellContext, KeyEventArgs> KeyUp;
    }

    /// <summary> A grid showing the frequency list for a corpus. </summary>
    public class FrequencyListGrid : GridVirtual
    {
        internal FrequencyListCell cell;
        internal FrequencyListColumnHeader columnHeader;
        internal FrequencyListRowHeader rowHeader;
        internal FrequencyListStatistics statistics;
        internal FrequencyList frequencyList;
        internal Hashtable<DocumentInfo, FrequencyList> table;
        internal KeyController keyController;

        public FrequencyListGrid(FrequencyList list, string[] order, Hashtable<DocumentInfo, FrequencyList> table)
            : base(true)
        {
            // frequencyList is set first because the rows object reads its TypeCount for the row
            // count.
            frequencyList = list;
            statistics = list.GetStatistics();
            this.table = table;
            cell = new FrequencyListCell(this, order);
            columnHeader = new FrequencyListColumnHeader();
            rowHeader = new FrequencyListRowHeader();
            Construct();
            // One fixed row and column hold the headers, matching the minus-one offset in
            // FrequencyListValueModel.
            this.FixedRows = 1;
            this.FixedColumns = 1;
            keyController = new KeyController();
            // Key releases then reach subscribers of keyController.KeyUp.
            this.Controller.AddController(keyController);
        }

        /// <summary>Retargets the grid, so that it gets its data from a different frequency list. </summary>
        public void Reset(FrequencyList list, string[] order, Hashtable<DocumentInfo, FrequencyList> table)
        {
            // References are compared, not contents, so changing the same list in place and
            // passing it again refreshes nothing. Only the data cell is rebuilt; the headers are
            // kept.
            if (frequencyList != list || cell.model.order != order || this.table != table)
            {
                frequencyList = list;
                statistics = list.GetStatistics();
                this.table = table;
                cell = new FrequencyListCell(this, order);
                // RowsChanged makes the grid recount rows from the new TypeCount before Update
                // repaints.
                Rows.RowsChanged();
                Update();
            }
        }

        public class FrequencyListGridRows : RowsSimpleBase
        {
            FrequencyListGrid grid;

            public FrequencyListGridRows(FrequencyListGrid grid)
                : base(grid)
            {
                this.grid = grid;
            }

            public override SourceGrid.AutoSizeMode GetAutoSizeMode(int row)
            {
                return SourceGrid.AutoSizeMode.None;
            }

            public override int Count
            {
                // One extra row for the column header: a list with 40 types gives 41 rows.
                get { return grid.frequencyList.TypeCount + 1; }
            }
        }

        protected override RowsBase CreateRowsObject()
        {
            return new FrequencyListGridRows(this);
        }


        /// <summary> Columns base. </summary>
        public class FrequencyListGridColumns : ColumnsBase
        {
            /// <summary>
            /// The row header plus seven columns, matching the titles in
            /// FrequencyListHeaderValueModel.
            /// </summary>
            const int count = 8;
            int[] widths;

            public FrequencyListGridColumns(GridVirtual grid)
                : base(grid)
            {
                widths = new int[count];
                for (int c = 0; c < count; c++) widths[c] = grid.DefaultWidth + 10;
                // The item text column is wider than the numeric columns.
                widths[1] = 200; // item column
            }

            public override int Count
            {
                get { return count; }
            }

            public override int GetWidth(int column)
            {
                // Indexes the array directly, so only columns 0 to 7 are valid.
                return widths[column];
            }

            public override void SetWidth(int column, int width)
            {
                widths[column] = width;
                // Lays the grid out again so the new width shows at once.
                PerformLayout();
            }

            public override SourceGrid.AutoSizeMode GetAutoSizeMode(int column)
            {
                return SourceGrid.AutoSizeMode.None;
            }
        }

        protected override ColumnsBase CreateColumnsObject()
        {
            return new FrequencyListGridColumns(this);
        }

        public override SourceGrid.Cells.ICellVirtual GetCell(int p_iRow, int p_iCol)
        {
            // Row 0 is tested first, so the corner (0,0) gets the column header, whose value model
            // returns null there.
            if (p_iRow == 0) return columnHeader;
            if (p_iCol == 0) return rowHeader;
            return this.cell;
        }
    }
}
