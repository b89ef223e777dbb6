// Stand-in for the grid control library SourceGrid: the virtual grid with its rows, columns and
// cell context, with only what Cyvidex Text calls. It paints the visible cells, scrolls, and
// hands key presses on to its controllers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SourceGrid.Cells;
using SourceGrid.Cells.Controllers;

namespace SourceGrid
{
    /// <summary>
    /// Only None exists here, and no row or column is ever sized to its content or stretched to
    /// fill the grid; SourceGrid's AutoSizeMode also has flags that enable autosizing and
    /// stretching.
    /// </summary>
    public enum AutoSizeMode
    {
        None
    }

    public struct Position
    {
        public readonly int Row;
        public readonly int Column;

        public Position(int row, int column)
        {
            Row = row;
            Column = column;
        }
    }

    public struct CellContext
    {
        public readonly GridVirtual Grid;
        public readonly Position Position;
        public readonly ICellVirtual Cell;

        public CellContext(GridVirtual grid, Position position, ICellVirtual cell)
        {
            Grid = grid;
            Position = position;
            Cell = cell;
        }
    }

    public abstract class RowsBase
    {
        readonly GridVirtual grid;

        protected RowsBase(GridVirtual grid)
        {
            this.grid = grid;
        }

        public abstract int Count { get; }

        /// <summary>
        /// Counts the rows again and repaints.
        /// </summary>
        public void RowsChanged()
        {
            grid.UpdateScroll();
        }
    }

    public abstract class RowsSimpleBase : RowsBase
    {
        protected RowsSimpleBase(GridVirtual grid)
            : base(grid)
        {
        }

        public virtual AutoSizeMode GetAutoSizeMode(int row)
        {
            return AutoSizeMode.None;
        }
    }

    public abstract class ColumnsBase
    {
        readonly GridVirtual grid;

        protected ColumnsBase(GridVirtual grid)
        {
            this.grid = grid;
        }

        public abstract int Count { get; }
        public abstract int GetWidth(int column);
        public abstract void SetWidth(int column, int width);
        public abstract AutoSizeMode GetAutoSizeMode(int column);

        public void PerformLayout()
        {
            grid.UpdateScroll();
        }
    }

    /// <summary>
    /// A grid that asks GetCell for the cell at each position. Only the visible cells are painted:
    /// the fixed rows and columns, then those from the scroll bars' positions on.
    /// </summary>
    public abstract class GridVirtual : ScrollableControl
    {
        /// <summary>
        /// Every row here is drawn at this height, and scrolling moves by whole rows; SourceGrid
        /// lets each row have its own height.
        /// </summary>
        const int RowHeight = 20;

        readonly VScrollBar vScroll = new VScrollBar();
        readonly HScrollBar hScroll = new HScrollBar();
        readonly ControllerContainer controller = new ControllerContainer();
        RowsBase rows;
        ColumnsBase columns;
        int fixedRows;
        int fixedColumns;
        int defaultWidth = 60;
        Position focusPosition;

        protected GridVirtual(bool doubleBuffered)
        {
            SetStyle(ControlStyles.Selectable | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            DoubleBuffered = doubleBuffered;
            BackColor = SystemColors.Window;
            vScroll.Dock = DockStyle.Right;
            hScroll.Dock = DockStyle.Bottom;
            vScroll.ValueChanged += delegate { Invalidate(); };
            hScroll.ValueChanged += delegate { Invalidate(); };
            Controls.Add(vScroll);
            Controls.Add(hScroll);
        }

        /// <summary>
        /// Makes the rows and columns objects; call it once the subclass can count them.
        /// </summary>
        public void Construct()
        {
            rows = CreateRowsObject();
            columns = CreateColumnsObject();
            UpdateScroll();
        }

        protected abstract RowsBase CreateRowsObject();
        protected abstract ColumnsBase CreateColumnsObject();
        public abstract ICellVirtual GetCell(int row, int column);

        public RowsBase Rows
        {
            get { return rows; }
        }

        public ColumnsBase Columns
        {
            get { return columns; }
        }

        public int FixedRows
        {
            get { return fixedRows; }
            set { fixedRows = value; UpdateScroll(); }
        }

        public int FixedColumns
        {
            get { return fixedColumns; }
            set { fixedColumns = value; UpdateScroll(); }
        }

        public int DefaultWidth
        {
            get { return defaultWidth; }
            set { defaultWidth = value; }
        }

        public ControllerContainer Controller
        {
            get { return controller; }
        }

        /// <summary>
        /// Sets the scroll bars to the rows and columns that do not fit, and repaints.
        /// </summary>
        internal void UpdateScroll()
        {
            if (rows == null || columns == null)
                return;
            int fixedRowCount = Math.Min(fixedRows, rows.Count);
            int fixedColumnCount = Math.Min(fixedColumns, columns.Count);
            SetRange(vScroll, rows.Count - fixedRowCount, (ClientSize.Height - (hScroll.Visible ? hScroll.Height : 0)) / RowHeight - fixedRowCount);

            // The last page of columns is as many as fit, counted back from the last column.
            int width = ClientSize.Width - (vScroll.Visible ? vScroll.Width : 0), page = 0;
            for (int c = 0; c < fixedColumnCount; c++)
                width -= columns.GetWidth(c);
            for (int c = columns.Count - 1; c >= fixedColumnCount && (width -= columns.GetWidth(c)) >= 0; c--)
                page++;
            SetRange(hScroll, columns.Count - fixedColumnCount, page);
            Invalidate();
        }

        static void SetRange(ScrollBar bar, int count, int page)
        {
            page = Math.Max(1, page);
            bar.Visible = count > page;
            bar.Value = Math.Min(bar.Value, Math.Max(0, count - page));
            bar.Maximum = Math.Max(0, count - 1);
            bar.LargeChange = page;
        }

        static IEnumerable<int> Visible(int count, int fixedCount, int first)
        {
            for (int i = 0; i < Math.Min(count, fixedCount); i++)
                yield return i;
            for (int i = fixedCount + first; i < count; i++)
                yield return i;
        }

        IEnumerable<KeyValuePair<Position, Rectangle>> VisibleCells()
        {
            if (rows == null || columns == null)
                yield break;
            int y = 0;
            foreach (int row in Visible(rows.Count, fixedRows, vScroll.Value))
            {
                if (y >= ClientSize.Height)
                    yield break;
                int x = 0;
                foreach (int column in Visible(columns.Count, fixedColumns, hScroll.Value))
                {
                    if (x >= ClientSize.Width)
                        break;
                    int width = columns.GetWidth(column);
                    if (width > 0)
                        yield return new KeyValuePair<Position, Rectangle>(new Position(row, column), new Rectangle(x, y, width, RowHeight));
                    x += width;
                }
                y += RowHeight;
            }
        }

        internal bool TryGetPosition(Point point, out Position position)
        {
            foreach (var cell in VisibleCells())
            {
                if (cell.Value.Contains(point))
                {
                    position = cell.Key;
                    return true;
                }
            }
            position = new Position(-1, -1);
            return false;
        }

        internal Rectangle GetBounds(Position position)
        {
            foreach (var cell in VisibleCells())
            {
                if (cell.Key.Row == position.Row && cell.Key.Column == position.Column)
                    return cell.Value;
            }
            return Rectangle.Empty;
        }

        internal virtual bool IsSelected(int row)
        {
            return false;
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            UpdateScroll();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            foreach (var cell in VisibleCells())
                PaintCell(e.Graphics, cell.Key, cell.Value);
        }

        /// <summary>
        /// Paints the text of the cell's value model for this position, placed by its view.
        /// </summary>
        void PaintCell(Graphics graphics, Position position, Rectangle bounds)
        {
            ICellVirtual cell = GetCell(position.Row, position.Column);
            if (cell == null)
                return;
            var valueModel = cell.Model.ValueModel;
            object value = valueModel == null ? null : valueModel.GetValue(new CellContext(this, position, cell));
            bool selected = !cell.View.Header && IsSelected(position.Row);
            if (cell.View.Header)
            {
                graphics.FillRectangle(SystemBrushes.Control, bounds);
                ControlPaint.DrawBorder3D(graphics, bounds, Border3DStyle.RaisedInner);
            }
            else if (selected)
                graphics.FillRectangle(SystemBrushes.Highlight, bounds);
            if (cell.View.Border != null)
                cell.View.Border.Draw(graphics, bounds);
            using (StringFormat format = cell.View.GetStringFormat())
            {
                graphics.DrawString(Convert.ToString(value), Font,
                    selected ? SystemBrushes.HighlightText : SystemBrushes.ControlText,
                    Rectangle.Inflate(bounds, -2, -1), format);
            }
        }

        /// <summary>
        /// The focused cell changes only when a cell is clicked, and before any click it is row 0,
        /// column 0; SourceGrid also moves the focus with the arrow keys.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            Position position;
            if (TryGetPosition(e.Location, out position))
                focusPosition = position;
            base.OnMouseDown(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            int last = Math.Max(0, vScroll.Maximum - vScroll.LargeChange + 1);
            vScroll.Value = Math.Max(0, Math.Min(last, vScroll.Value - e.Delta / 40));
        }

        /// <summary>
        /// Key-up reaches the controllers with the focused cell, which is null when no cell is at
        /// that position; other key events are not passed on here.
        /// </summary>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            controller.OnKeyUp(new CellContext(this, focusPosition, GetCell(focusPosition.Row, focusPosition.Column)), e);
        }
    }
}
