// Stand-in for the grid control library SourceGrid: its cells, with their value models, views,
// controllers and editors, with only what Cyvidex Text calls.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevAge.Drawing;

namespace SourceGrid.Cells
{
    public interface ICellVirtual
    {
        Models.ModelContainer Model { get; }
        Views.View View { get; }
    }

    /// <summary>
    /// A cell of <see cref="Grid"/> that holds its own value; the value is kept as given.
    /// </summary>
    public class Cell : Virtual.CellVirtual
    {
        object value;
        object tag;
        readonly Editors.ComboBox editor;

        /// <summary>
        /// The type argument is ignored here; the cell always keeps its value in a plain value
        /// model, and without a ComboBox it has no editor.
        /// </summary>
        public Cell(object value, Type type)
        {
            this.value = value;
            Model.ValueModel = new CellValueModel();
        }

        public Cell(object value, Editors.ComboBox editor)
            : this(value, typeof(string))
        {
            this.editor = editor;
        }

        public object Value
        {
            get { return value; }
            set { this.value = value; }
        }

        public object Tag
        {
            get { return tag; }
            set { tag = value; }
        }

        public string DisplayText
        {
            get { return value == null ? null : value.ToString(); }
        }

        internal Editors.ComboBox Editor
        {
            get { return editor; }
        }

        class CellValueModel : Models.IValueModel
        {
            public object GetValue(CellContext cellContext)
            {
                return ((Cell)cellContext.Cell).Value;
            }

            public void SetValue(CellContext cellContext, object value)
            {
                ((Cell)cellContext.Cell).Value = value;
            }
        }
    }

    public class Header : Cell
    {
        public Header(string text)
            : base(text, typeof(string))
        {
            View.Header = true;
        }
    }
}

namespace SourceGrid.Cells.Models
{
    public interface IValueModel
    {
        object GetValue(CellContext cellContext);
        void SetValue(CellContext cellContext, object value);
    }

    public class ModelContainer
    {
        IValueModel valueModel;

        public IValueModel ValueModel
        {
            get { return valueModel; }
            set { valueModel = value; }
        }
    }
}

namespace SourceGrid.Cells.Views
{
    /// <summary>
    /// Painting here uses only the text alignment, the border and the header flag; a SourceGrid
    /// view also carries colours, a font and padding that affect how a cell is drawn.
    /// </summary>
    public class View
    {
        DevAge.Drawing.ContentAlignment textAlignment = DevAge.Drawing.ContentAlignment.MiddleLeft;
        RectangleBorder border;
        internal bool Header;

        public DevAge.Drawing.ContentAlignment TextAlignment
        {
            get { return textAlignment; }
            set { textAlignment = value; }
        }

        public RectangleBorder Border
        {
            get { return border; }
            set { border = value; }
        }

        internal StringFormat GetStringFormat()
        {
            var format = new StringFormat(StringFormatFlags.NoWrap);
            string name = textAlignment.ToString();
            format.LineAlignment = name.StartsWith("Top") ? StringAlignment.Near : StringAlignment.Center;
            format.Alignment = name.EndsWith("Right") ? StringAlignment.Far : StringAlignment.Near;
            format.Trimming = StringTrimming.EllipsisCharacter;
            return format;
        }
    }
}

namespace SourceGrid.Cells.Virtual
{
    /// <summary>
    /// A cell that a virtual grid may show at many positions; its value model works out the
    /// value from the position.
    /// </summary>
    public class CellVirtual : ICellVirtual
    {
        readonly Models.ModelContainer model = new Models.ModelContainer();
        readonly Views.View view = new Views.View();

        public Models.ModelContainer Model
        {
            get { return model; }
        }

        public Views.View View
        {
            get { return view; }
        }
    }

    public class ColumnHeader : CellVirtual
    {
        /// <summary>
        /// The flag is only stored: nothing here sorts when a column header is clicked, whereas in
        /// SourceGrid an enabled column header sorts by its column on a click.
        /// </summary>
        bool automaticSortEnabled = true;

        public ColumnHeader()
        {
            View.Header = true;
        }

        public bool AutomaticSortEnabled
        {
            get { return automaticSortEnabled; }
            set { automaticSortEnabled = value; }
        }
    }

    public class RowHeader : CellVirtual
    {
        public RowHeader()
        {
            View.Header = true;
        }
    }
}

namespace SourceGrid.Cells.Controllers
{
    /// <summary>
    /// Controllers here receive only key-up; SourceGrid controllers also receive mouse, focus,
    /// value-change and editing events.
    /// </summary>
    public class ControllerBase
    {
        public virtual void OnKeyUp(CellContext sender, KeyEventArgs e)
        {
        }
    }

    public class ControllerContainer
    {
        readonly List<ControllerBase> controllers = new List<ControllerBase>();

        public void AddController(ControllerBase controller)
        {
            controllers.Add(controller);
        }

        internal void OnKeyUp(CellContext sender, KeyEventArgs e)
        {
            foreach (ControllerBase controller in controllers)
                controller.OnKeyUp(sender, e);
        }
    }
}

namespace SourceGrid.Cells.Editors
{
    /// <summary>
    /// Edits a cell in place, in a drop-down of the standard values; with exclusive set, only
    /// those values can be chosen.
    /// </summary>
    public class ComboBox
    {
        readonly string[] standardValues;
        readonly bool exclusive;

        public ComboBox(Type type, string[] standardValues, bool exclusive)
        {
            this.standardValues = standardValues;
            this.exclusive = exclusive;
        }

        internal void Edit(Control grid, Cell cell, Rectangle bounds)
        {
            var box = new System.Windows.Forms.ComboBox();
            box.DropDownStyle = exclusive ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown;
            box.Items.AddRange(standardValues);
            box.Bounds = bounds;
            box.SelectedItem = cell.DisplayText;
            box.SelectionChangeCommitted += delegate { grid.Focus(); };
            box.Leave += delegate
            {
                if (box.SelectedIndex >= 0 || !exclusive)
                    cell.Value = box.Text;
                grid.BeginInvoke(new MethodInvoker(delegate { grid.Controls.Remove(box); box.Dispose(); grid.Invalidate(); }));
            };
            grid.Controls.Add(box);
            box.Focus();
            box.DroppedDown = true;
        }
    }
}
