/*
 * Shows a list of documents in a three-column SourceGrid table (path, encoding, culture), with a
 * header in row 0 and one document per later row. Callers add DocumentInfo values through Add,
 * which builds display cells holding a name followed by a code between angle marks. GetDocument
 * and GetDocuments read them back by parsing the code out of each cell's current text. Pressing
 * Delete removes the selected rows and raises DocumentsDeleted with the documents they held. The
 * advanced view shows the encoding and culture columns, while the plain view shows only the path;
 * column widths are recomputed on load, on resize, on a view change and after each Add.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using SourceGrid;
using SourceGrid.Cells;
using System.Collections.Generic;
using System.Globalization;

namespace Cyvidex.Text.WindowsInterface
{
    using DocumentSet = HashSet<DocumentInfo>;

    public class DocumentInfoGrid : UserControl
    {
        /// <summary>
        /// Handlers receive the set of documents read from the rows that were just removed.
        /// </summary>
        internal delegate void DeletedEventHandler(DocumentSet set);

        // Displays text between <> e.g. "Culture <Code>"
        internal static string prefix = " ‹";
        /// <summary>
        /// GetTagValue depends on these exact marks: it searches for the prefix, which includes a
        /// leading space, and trims exactly the suffix's length from the end.
        /// </summary>
        internal static string suffix = "›";

        // Lists of culture and encoding names
        private static string[] EncodingNames = getEncodingNames();
        /// <summary>
        /// Static initializers run in textual order, so these lists are built after prefix and
        /// suffix exist; both are sorted alphabetically by display text and shared by every grid.
        /// </summary>
        private static string[] CultureNames = getCultureNames();

        // The actual grid object
        private Grid grid;

        // Single selection in combo boxes
        private readonly SourceGrid.Cells.Editors.ComboBox EncodingEditor = getEncodingEditor();
        /// <summary>
        /// Each grid instance has one editor per column, shared by all of its rows, offering the
        /// full sorted list of encodings or cultures.
        /// </summary>
        private readonly SourceGrid.Cells.Editors.ComboBox CultureEditor = getCultureEditor();

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// True while the encoding and culture columns are shown; ResizeColumns reads it to choose
        /// a layout.
        /// </summary>
        private bool advancedView;

        /// <summary>
        /// Raised once per Delete key press that removed at least one data row.
        /// </summary>
        internal event DeletedEventHandler DocumentsDeleted;

        public DocumentInfoGrid()
        {
            InitializeComponent();
            Init();
        }


        /// <summary>
        /// Returns the text after the first prefix, minus the suffix's length at the end. For "X
        /// ‹12›" the prefix sits at index 1, so the start is 3 and the length is 6 - 3 - 1 = 2,
        /// giving "12".
        /// </summary>
        private static String GetTagValue(String displayText)
        {
            // Want to get the value between "<" and ">"
            // e.g. "\<65001\>"

            // Get length of information inbetween "<" and ">"
            int startPosition = displayText.IndexOf(prefix) + prefix.Length;
            int termPosition = displayText.Length - suffix.Length - startPosition;
            return displayText.Substring(startPosition, termPosition);
        }

        protected override void OnLoad(EventArgs e)
        {
            ResizeColumns();
            base.OnLoad(e);
        }

        void Init()
        {
            grid = new Grid();

            // Columns
            grid.Columns.InsertRange(0, 3);
            grid.Columns[0].AutoSizeMode = SourceGrid.AutoSizeMode.None;
            grid.Columns[1].AutoSizeMode = SourceGrid.AutoSizeMode.None;
            grid.Columns[2].AutoSizeMode = SourceGrid.AutoSizeMode.None;

            // Rows
            grid.Rows.Insert(0);

            // Header
            grid[0, 0] = new Header("Path");
            grid[0, 1] = new Header("Encoding");
            grid[0, 2] = new Header("Culture");

            // Other settings
            grid.SelectionMode = GridSelectionMode.Row;
            grid.Selection.EnableMultiSelection = true;
            grid.KeyUp += new KeyEventHandler(grid_KeyUp);

            // Overall view
            DisableAdvancedView();
            // The extra columns start hidden, then the grid takes the view stored in
            // Global.AdvancedSelectFilesView.
            AdvancedView = Global.AdvancedSelectFilesView;

            // Add grid
            grid.Dock = DockStyle.Fill;
            grid.AutoScroll = false;
            this.Controls.Add(grid);
        }

        private void InvokeDocumentsDeleted(DocumentSet set)
        {
            // Raising is skipped when nobody has subscribed, because invoking a null delegate
            // would throw.
            if (DocumentsDeleted != null)
            {
                DocumentsDeleted(set);
            }
        }


        void grid_KeyUp(object sender, KeyEventArgs e)
        {
            // User wants to delete a mapping
            if (e.KeyCode == Keys.Delete)
            {
                var deletedDocuments = new DocumentSet();
                var selection = grid.Selection;
                var region = selection.GetSelectionRegion();
                int[] selectionIndices = region.GetRowsIndex();

                // Sort indices to be deleted
                Array.Sort(selectionIndices);

                // Index for decrementing deleted row
                int count = 0;

                // Each removal shifts the later rows up by one, so count is subtracted. With rows
                // 2 and 5 selected, row 2 is removed first, and the original row 5 is then removed
                // at index 4.
                for (int i = 0; i < selectionIndices.Length; i++)
                {
                    // Row to be deleted
                    int row = selectionIndices[i];

                    // Decrement row number to account for those previously deleted
                    row -= count;

                    // Can't delete header row
                    if (row > 0)
                    {
                        // The document is read before its row is removed, while its cells still
                        // exist.
                        deletedDocuments.Add(GetDocument(row));
                        grid.Rows.Remove(row);
                        count++;
                    }
                }

                // Other stuff
                if (deletedDocuments.Count > 0)
                {
                    if (grid.Rows.Count > 1)
                    {
                        // After a deletion the last remaining data row is selected; if only the
                        // header is left, nothing is selected.
                        grid.Selection.SelectRow(grid.Rows.Count - 1, true);
                    }
                    InvokeDocumentsDeleted(deletedDocuments);
                }
            }
        }

        private void ResizeColumns()
        {
            if (advancedView)
            {
                // Integer division leaves the remainder unassigned: a 505-pixel grid gives a width
                // of 50 and columns of 200, 150 and 150 pixels, 500 in all.
                int width = grid.Width / 10;
                grid.Columns[0].Width = width * 4;
                grid.Columns[1].Width = width * 3;
                grid.Columns[2].Width = width * 3;
            }
            else // Not in advanced mode
            {
                // Only the path column is visible in this view, so it takes the full width.
                grid.Columns[0].Width = grid.Width;
            }
        }

        private void EnableAdvancedView()
        {
            advancedView = true;
            grid.Columns[1].Visible = true;
            grid.Columns[2].Visible = true;
            ResizeColumns();
        }

        private void DisableAdvancedView()
        {
            advancedView = false;
            grid.Columns[1].Visible = false;
            grid.Columns[2].Visible = false;
            ResizeColumns();
        }

        internal bool AdvancedView
        {
            get { return advancedView; }
            // Either value reapplies column visibility and widths, even when the view is
            // unchanged.
            set
            {
                if (value)
                {
                    EnableAdvancedView();
                }
                else
                {
                    DisableAdvancedView();
                }
            }
        }

        protected override void OnResize(EventArgs e)
        {
            ResizeColumns();
            base.OnResize(e);
        }

        #region Populating the editor's combo box

        private static string GetEncodingDisplayText(string displayName, int codePage)
        {
            // e.g. "Unicode <65,001>"
            return displayName + prefix + codePage + suffix;
        }

        private static string GetCultureDisplayText(string displayName, string name)
        {
            return displayName + prefix + name + suffix;
        }

        /// <summary>
        /// Builds one display string per encoding the platform reports, with the code page between
        /// the marks so that GetCodePage can parse the number back out.
        /// </summary>
        private static string[] getEncodingNames()
        {
            EncodingInfo[] infos = Encoding.GetEncodings();
            String[] names = new string[infos.Length];

            for (int i = 0; i < names.Length; i++)
            {
                names[i] = GetEncodingDisplayText(infos[i].DisplayName, infos[i].CodePage);
            }
            Array.Sort(names);
            return names;
        }

        /// <summary>
        /// Covers every culture type, showing EnglishName with the culture Name between the marks.
        /// The invariant culture has an empty Name, which GetDocument treats as no culture.
        /// </summary>
        private static string[] getCultureNames()
        {
            CultureInfo[] cultures = CultureInfo.GetCultures(CultureTypes.AllCultures);
            String[] names = new string[cultures.Length];

            for (int i = 0; i < names.Length; i++)
            {
                names[i] = GetCultureDisplayText(cultures[i].EnglishName, cultures[i].Name);
            }
            Array.Sort(names);
            return names;
        }

        #endregion

        #region Instance editors for row population

        /// <summary>
        /// Called from an instance field initializer, which runs after the static name lists are
        /// ready.
        /// </summary>
        private static SourceGrid.Cells.Editors.ComboBox getEncodingEditor()
        {
            return new SourceGrid.Cells.Editors.ComboBox(typeof(String), EncodingNames, true);
        }

        private static SourceGrid.Cells.Editors.ComboBox getCultureEditor()
        {
            return new SourceGrid.Cells.Editors.ComboBox(typeof(String), CultureNames, true);
        }

        #endregion



        /// <summary>
        /// Appends one row; because the header is row 0, the current row count is the index of the
        /// new row.
        /// </summary>
        internal void Add(DocumentInfo document)
        {
            // Get new row index
            int row = grid.Rows.Count;

            // Create place for new row data 
            grid.Rows.Insert(row);

            // Add to the new row index
            add(row, document);

            ResizeColumns();
        }

        internal void Add(ICollection<DocumentInfo> documents)
        {
            // A null or empty collection leaves the grid untouched. Otherwise the rows are
            // inserted in one block, filled in the collection's enumeration order, and the columns
            // are resized once.
            if (documents != null && documents.Count > 0)
            {
                // Get new row index
                int row = grid.Rows.Count;

                // Get number of new rows
                int count = documents.Count;

                // Create place for new row data
                grid.Rows.InsertRange(row, count);

                // Add to new row indices
                foreach (var document in documents)
                {
                    add(row++, document);
                }

                ResizeColumns();
            }
        }

        /// <summary>
        /// Edits existing cells or adds to empty cells that already exist
        /// </summary>
        /// <param name="i">Row</param>
        /// <param name="doc">Document</param>
        private void add(int i, DocumentInfo doc)
        {
            // Fill path field
            grid[i, 0] = new Cell(doc.Uri, typeof(String));

            // Encoding / culture display information
            String encodingDisplayText = (doc.Encoding != null) ? GetEncodingDisplayText(doc.Encoding.EncodingName, doc.Encoding.CodePage) : null;
            // A missing Encoding or Culture leaves that cell with a null value.
            String cultureDisplayName = (doc.Culture != null) ? GetCultureDisplayText(doc.Culture.EnglishName, doc.Culture.Name) : null;
            
            // Encoding / culture actual codes
            int? encodingCode = (doc.Encoding != null) ? (int?)doc.Encoding.CodePage : default(int?);
            string cultureCode = (doc.Culture != null) ? doc.Culture.Name : null;

            // Encoding column
            grid[i, 1] = new Cell(encodingDisplayText, EncodingEditor);

            // Culture column
            grid[i, 2] = new Cell(cultureDisplayName, CultureEditor);

            // Encoding / culture tag information
            grid[i, 1].Tag = (encodingCode);
            // The tags hold the raw codes, but GetCodePage and GetCulture parse the cell's display
            // text, so a value picked in the combo box is what gets read back.
            grid[i, 2].Tag = (cultureCode);
        }

        /// <summary>
        /// Any exception from extracting the text between the marks or parsing it as an integer
        /// yields null.
        /// </summary>
        internal int? GetCodePage(int index)
        {
            try
            {
                // E.g. "UTF-8 <65125>"
                return Int32.Parse(GetTagValue(grid[index, 1].DisplayText));
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the text between the marks unparsed; any exception yields null.
        /// </summary>
        internal String GetCulture(int index)
        {
            try
            {
                // E.g. "Arabic Unitied Arab Emiritates <ar-ae>"
                return GetTagValue(grid[index, 2].DisplayText);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Rebuilds a DocumentInfo from the row's current cells. The Encoding and CultureInfo
        /// lookups sit outside any try block, so a code page or culture name the platform does not
        /// recognize raises an exception to the caller.
        /// </summary>
        internal DocumentInfo GetDocument(int index)
        {
            Encoding enc = null;
            CultureInfo ci = null;
            String uri = grid[index, 0].DisplayText;
            int? codePage = GetCodePage(index); // Display text of cell 1
            String culture = GetCulture(index); // Display text of cell 2

            if (codePage.HasValue)
            {
                enc = Encoding.GetEncoding(codePage.Value);
            }
            if (culture != null && culture != String.Empty)
            {
                ci = CultureInfo.GetCultureInfo(culture);
            }
            DocumentInfo info = new DocumentInfo(uri, enc, ci);

            return info;
        }

        /// <summary>
        /// Starts at row 1 to skip the header and returns the documents in row order.
        /// </summary>
        internal DocumentList GetDocuments()
        {
            DocumentList list = new DocumentList();
            for (int i = 1; i < grid.Rows.Count; i++)
            {
                list.Add(GetDocument(i));
            }
            return list;
        }

        internal void Clear()
        {
            // Removes every data row but keeps the header in row 0.
            if (grid.Rows.Count > 1)
            {
                grid.Rows.RemoveRange(1, grid.Rows.Count - 1);
            }
        }

        /// <summary>
        /// Disposes the designer container created in InitializeComponent before the base control
        /// cleans up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the designer container and sets font-based scaling; the constructor calls this
        /// before Init.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
    }
}
