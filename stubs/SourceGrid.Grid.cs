// Stand-in for the grid control library SourceGrid: the grid with real cells, its rows, columns
// and row selection, with only what Cyvidex Text calls.
using System.Collections.Generic;
using System.Windows.Forms;
using SourceGrid.Cells;

namespace SourceGrid
{
    public enum GridSelectionMode
    {
        Cell,
        Row
    }

    /// <summary>
    /// A grid that holds a cell per position. A click takes the focus and selects the row under
    /// the mouse, Ctrl adds it to the selection, and a double-click edits a cell with an editor.
    /// </summary>
    public class Grid : GridVirtual
    {
        internal readonly List<List<Cell>> cells = new List<List<Cell>>();
        readonly Selection selection;
        GridSelectionMode selectionMode;

        public Grid()
            : base(true)
        {
            selection = new Selection(this);
            Construct();
        }

        public new GridRows Rows
        {
            get { return (GridRows)base.Rows; }
        }

        public new GridColumns Columns
        {
            get { return (GridColumns)base.Columns; }
        }

        public Selection Selection
        {
            get { return selection; }
        }

        public GridSelectionMode SelectionMode
        {
            get { return selectionMode; }
            set { selectionMode = value; }
        }

        public Cell this[int row, int column]
        {
            get { return cells[row][column]; }
            set { cells[row][column] = value; Invalidate(); }
        }

        protected override RowsBase CreateRowsObject()
        {
            return new GridRows(this);
        }

        protected override ColumnsBase CreateColumnsObject()
        {
            return new GridColumns(this);
        }

        public override ICellVirtual GetCell(int row, int column)
        {
            if (row < 0 || row >= cells.Count || column < 0 || column >= cells[row].Count)
                return null;
            return cells[row][column];
        }

        internal override bool IsSelected(int row)
        {
            return selection.rows.Contains(row);
        }

        /// <summary>
        /// A click clears the selection, or with Ctrl and multiselection adds the row. Unlike
        /// SourceGrid, Shift does not select a range, and in cell mode a click selects nothing.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Position position;
            if (selectionMode == GridSelectionMode.Row && TryGetPosition(e.Location, out position))
            {
                if ((ModifierKeys & Keys.Control) == 0 || !selection.EnableMultiSelection)
                    selection.rows.Clear();
                selection.SelectRow(position.Row, true);
            }
        }

        /// <summary>
        /// Editing starts here only from a double-click on a cell that has an editor; in SourceGrid
        /// the editor's EditableMode chooses which actions start editing, such as F2 or a key
        /// press.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            Position position;
            if (TryGetPosition(e.Location, out position))
            {
                var cell = (Cell)GetCell(position.Row, position.Column);
                if (cell != null && cell.Editor != null)
                    cell.Editor.Edit(this, cell, GetBounds(position));
            }
        }
    }

    public class GridRows : RowsBase
    {
        readonly Grid grid;

        public GridRows(Grid grid)
            : base(grid)
        {
            this.grid = grid;
        }

        public override int Count
        {
            get { return grid.cells.Count; }
        }

        public void Insert(int index)
        {
            InsertRange(index, 1);
        }

        public void InsertRange(int index, int count)
        {
            for (int i = 0; i < count; i++)
                grid.cells.Insert(index, new List<Cell>(new Cell[grid.Columns.Count]));
            grid.Selection.Shift(index, count);
            RowsChanged();
        }

        public void Remove(int index)
        {
            RemoveRange(index, 1);
        }

        public void RemoveRange(int index, int count)
        {
            grid.cells.RemoveRange(index, count);
            grid.Selection.rows.RemoveAll(row => row >= index && row < index + count);
            grid.Selection.Shift(index + count, -count);
            RowsChanged();
        }
    }

    public class GridColumns : ColumnsBase
    {
        readonly Grid grid;
        readonly List<ColumnInfo> columns = new List<ColumnInfo>();

        public GridColumns(Grid grid)
            : base(grid)
        {
            this.grid = grid;
        }

        public ColumnInfo this[int index]
        {
            get { return columns[index]; }
        }

        public override int Count
        {
            get { return columns.Count; }
        }

        public void InsertRange(int index, int count)
        {
            for (int i = 0; i < count; i++)
            {
                columns.Insert(index, new ColumnInfo(this, grid.DefaultWidth));
                foreach (List<Cell> row in grid.cells)
                    row.Insert(index, null);
            }
            PerformLayout();
        }

        /// <summary>
        /// A hidden column takes no width.
        /// </summary>
        public override int GetWidth(int column)
        {
            return columns[column].Visible ? columns[column].Width : 0;
        }

        public override void SetWidth(int column, int width)
        {
            columns[column].Width = width;
        }

        public override AutoSizeMode GetAutoSizeMode(int column)
        {
            return columns[column].AutoSizeMode;
        }
    }

    public class ColumnInfo
    {
        readonly GridColumns columns;
        int width;
        bool visible = true;
        AutoSizeMode autoSizeMode;

        internal ColumnInfo(GridColumns columns, int width)
        {
            this.columns = columns;
            this.width = width;
        }

        public int Width
        {
            get { return width; }
            set { width = value; columns.PerformLayout(); }
        }

        public bool Visible
        {
            get { return visible; }
            set { visible = value; columns.PerformLayout(); }
        }

        public AutoSizeMode AutoSizeMode
        {
            get { return autoSizeMode; }
            set { autoSizeMode = value; }
        }
    }

    /// <summary>
    /// The selected rows; they follow the rows as rows are inserted and removed.
    /// </summary>
    public class Selection
    {
        readonly Grid grid;
        internal readonly List<int> rows = new List<int>();
        bool enableMultiSelection;

        internal Selection(Grid grid)
        {
            this.grid = grid;
        }

        public bool EnableMultiSelection
        {
            get { return enableMultiSelection; }
            set { enableMultiSelection = value; }
        }

        public RangeRegion GetSelectionRegion()
        {
            return new RangeRegion(rows.ToArray());
        }

        public void SelectRow(int row, bool select)
        {
            rows.Remove(row);
            if (select)
                rows.Add(row);
            grid.Invalidate();
        }

        internal void Shift(int from, int count)
        {
            for (int i = 0; i < rows.Count; i++)
                if (rows[i] >= from)
                    rows[i] += count;
        }
    }

    public class RangeRegion
    {
        readonly int[] rows;

        internal RangeRegion(int[] rows)
        {
            this.rows = rows;
        }

        public int[] GetRowsIndex()
        {
            return rows;
        }
    }
}
