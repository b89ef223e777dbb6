/*
 * Runs a concordance search over every document in Global.Files and shows the matching lines in a
 * grid on the first tab. The search and sort dialogs are modeless and raise events back to this
 * window: a search refills the shared ConcordanceList and redraws it, while a sort reorders that
 * same list in place and redraws it. Each search hides the tabs, rebuilds the results, then shows
 * the tabs again, in that order. Both dialogs are rebuilt and subscribed again whenever the old
 * one has been disposed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
namespace Cyvidex.Text.WindowsInterface.M.C
{
    /// <summary>
    /// Window that runs a concordance search from a modeless search dialog and shows the results on
    /// tabs.
    /// </summary>
    public class ConcordancerForm : Form
    {
        #region Private state

        /// <summary>
        /// Reused across searches; CreateView resets it before starting so the reported time covers
        /// only the latest search.
        /// </summary>
        private Stopwatch watch;
        private ConcordancerSearchDialog searchDialog;
        private ConcordancerSortDialog sortDialog;
        /// <summary>
        /// Holds the current results; searches refill it, sorts reorder it, and ShowLines renders
        /// whatever it holds.
        /// </summary>
        private ConcordanceList list;

        #endregion

        private System.ComponentModel.IContainer components;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem newToolStripMenuItem;
        private ToolStripMenuItem searchToolStripMenuItem;
        private ToolStripMenuItem sortToolStripMenuItem;
        private ToolStripMenuItem fastExitToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel statusLabel;
        private TabControl tabs;
        private TabPage concordanceTab;
        private DataGridView concordanceGrid;
        private DataGridViewTextBoxColumn concordanceColumn;
        private TabPage collocatesTab;
        private TabPage plotTab;
        private TabPage patternsTab;
        private TabPage clustersTab;
        private TabPage filenamesTab;
        private TabPage sourceTextTab;
        private TabPage notesTab;

        public ConcordancerForm()
        {
            InitializeComponent();
            Init();
        }

        void Init()
        {
            // The first dialogs are created and subscribed here, and the menu handlers only
            // replace them after disposal, so each live dialog has exactly one subscription.
            list = new ConcordanceList();
            watch = new Stopwatch();
            searchDialog = new ConcordancerSearchDialog();
            searchDialog.SearchRequested += searchDialog_SearchRequested;
            sortDialog = new ConcordancerSortDialog();
            sortDialog.SortRequested += sortDialog_SortRequested;
        }

        /// <summary>
        /// The tabs are shown again even when CreateView rejects the pattern, so the window never
        /// stays blank.
        /// </summary>
        void searchDialog_SearchRequested(object sender, ConcordanceSettings e)
        {
            // Hide current view
            HideView();

            // Create concordance
            CreateView(e);

            // Show created view
            ShowView();
        }

        void HideView()
        {
            tabs.Hide();
        }

        void CreateView(ConcordanceSettings settings)
        {
            // A rejected pattern leaves the previous results in the list untouched.
            if (Common.PatternIsOk(settings.Pattern))
            {
                Global.Boost();
                // Cleared only once the pattern has passed, so the list never mixes results from
                // two searches.
                list.Clear();
                watch.Reset();
                watch.Start();
                // Documents are read in full, one after another, and their lines are appended in
                // the order of Global.Files.
                foreach (DocumentInfo document in Global.Files)
                    list.AddRange(document.Uri, document.ReadAllText(), settings.Pattern, settings.Span);
                // The watch stops before ShowLines runs, so the status time covers searching only,
                // not building the grid rows.
                watch.Stop();
                ShowLines();
                statusLabel.Text = String.Format("{0} lines found in {1} ms", list.Count, watch.ElapsedMilliseconds);
            }
        }

        /// <summary>
        /// One row per concordance, its left context, match and right context. The left contexts
        /// end where the widest one ends, so the matches stand in one column.
        /// </summary>
        void ShowLines()
        {
            var rows = new List<DataGridViewRow>();
            var cells = new List<DataGridViewConcordanceCell>();
            // Starts empty, so with no concordances nothing is measured and the grid is simply
            // emptied.
            SizeF widest = SizeF.Empty;
            // Measured with the grid's own Graphics so widths match how its cells draw; the using
            // block disposes it.
            using (Graphics graphics = concordanceGrid.CreateGraphics())
            {
                foreach (Concordance concordance in list)
                {
                    Segment match = concordance.MatchSegment;
                    // The line splits at the match: for text "the cat sat" with a match at index 4
                    // of length 3, left is "the " and right is " sat", with the middle taken from
                    // match.ToString.
                    var cell = new DataGridViewConcordanceCell(concordance.Text.Substring(0, match.Index),
                        match.ToString(concordance.Text), concordance.Text.Substring(match.Index + match.Length));
                    SizeF size = DataGridViewConcordanceCell.FixedMeasureString(graphics, cell.LeftText, cell.Style.Font);
                    // Only widths are compared, so widest keeps the size of the longest left
                    // context measured.
                    if (size.Width > widest.Width)
                        widest = size;
                    cells.Add(cell);
                }
            }
            // A second pass is needed because the widest left size is known only after every cell
            // has been measured.
            foreach (DataGridViewConcordanceCell cell in cells)
            {
                cell.MaxLeftSize = widest;
                var row = new DataGridViewRow();
                row.Cells.Add(cell);
                rows.Add(row);
            }
            // Old rows are removed only now, once the new rows are ready, and are replaced in a
            // single AddRange call.
            concordanceGrid.Rows.Clear();
            concordanceGrid.Rows.AddRange(rows.ToArray());
        }

        /// <summary>
        /// A comparison the lines can't take, such as by segment on a character concordance, shows
        /// as a message and leaves the lines as they were.
        /// </summary>
        void sortDialog_SortRequested(object sender, ConcordanceComparer comparer)
        {
            try
            {
                list.Sort(comparer.Compare);
                ShowLines();
            }
            catch (InvalidOperationException ex)
            {
                // When the sort wraps the comparer's own error, its inner message is shown;
                // otherwise the outer message is.
                MessageBox.Show((ex.InnerException ?? ex).Message, UserInterface.Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        void ShowView()
        {
            tabs.Show();
        }

        private void searchToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Closing a dialog opened with Show disposes it, so a fresh one is built and its event
            // subscribed again.
            if (searchDialog == null || searchDialog.IsDisposed)
            {
                searchDialog = new ConcordancerSearchDialog();
                searchDialog.SearchRequested += searchDialog_SearchRequested;
            }
            // Show is modeless, so this window stays usable while the dialog is open; as its owner,
            // this window closes it too.
            searchDialog.Owner = this;
            searchDialog.Show();
        }

        private void sortToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (sortDialog == null || sortDialog.IsDisposed)
            {
                sortDialog = new ConcordancerSortDialog();
                sortDialog.SortRequested += sortDialog_SortRequested;
            }
            sortDialog.Owner = this;
            sortDialog.Show();
        }

        private void fastExitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Closing this window also closes the dialogs it owns.
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the designer layout: Search sits under File &gt; New, and Sort and Fast Exit sit
        /// under File. Only the Concordance tab holds a control, a read-only grid with one column,
        /// no headers, that fills its tab.
        /// </summary>
        private void InitializeComponent()
        {
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.searchToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sortToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.fastExitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.statusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.tabs = new System.Windows.Forms.TabControl();
            this.concordanceTab = new System.Windows.Forms.TabPage();
            this.concordanceGrid = new System.Windows.Forms.DataGridView();
            this.concordanceColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.collocatesTab = new System.Windows.Forms.TabPage();
            this.plotTab = new System.Windows.Forms.TabPage();
            this.patternsTab = new System.Windows.Forms.TabPage();
            this.clustersTab = new System.Windows.Forms.TabPage();
            this.filenamesTab = new System.Windows.Forms.TabPage();
            this.sourceTextTab = new System.Windows.Forms.TabPage();
            this.notesTab = new System.Windows.Forms.TabPage();
            this.menuStrip1.SuspendLayout();
            this.tabs.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.concordanceGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(830, 24);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newToolStripMenuItem,
            this.sortToolStripMenuItem,
            this.toolStripSeparator1,
            this.fastExitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(35, 20);
            this.fileToolStripMenuItem.Text = "&File";
            // 
            // newToolStripMenuItem
            // 
            this.newToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.searchToolStripMenuItem});
            this.newToolStripMenuItem.Name = "newToolStripMenuItem";
            this.newToolStripMenuItem.Size = new System.Drawing.Size(116, 22);
            this.newToolStripMenuItem.Text = "&New";
            // 
            // searchToolStripMenuItem
            // 
            this.searchToolStripMenuItem.Name = "searchToolStripMenuItem";
            this.searchToolStripMenuItem.Size = new System.Drawing.Size(119, 22);
            this.searchToolStripMenuItem.Text = "&Search...";
            this.searchToolStripMenuItem.Click += new System.EventHandler(this.searchToolStripMenuItem_Click);
            // 
            // sortToolStripMenuItem
            // 
            this.sortToolStripMenuItem.Name = "sortToolStripMenuItem";
            this.sortToolStripMenuItem.Size = new System.Drawing.Size(116, 22);
            this.sortToolStripMenuItem.Text = "S&ort...";
            this.sortToolStripMenuItem.Click += new System.EventHandler(this.sortToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(113, 6);
            // 
            // fastExitToolStripMenuItem
            // 
            this.fastExitToolStripMenuItem.Name = "fastExitToolStripMenuItem";
            this.fastExitToolStripMenuItem.Size = new System.Drawing.Size(116, 22);
            this.fastExitToolStripMenuItem.Text = "Fast E&xit";
            this.fastExitToolStripMenuItem.Click += new System.EventHandler(this.fastExitToolStripMenuItem_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.statusLabel});
            this.statusStrip1.Location = new System.Drawing.Point(0, 575);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(830, 22);
            this.statusStrip1.TabIndex = 1;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // statusLabel
            // 
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(0, 17);
            // 
            // tabs
            // 
            this.tabs.Controls.Add(this.concordanceTab);
            this.tabs.Controls.Add(this.collocatesTab);
            this.tabs.Controls.Add(this.plotTab);
            this.tabs.Controls.Add(this.patternsTab);
            this.tabs.Controls.Add(this.clustersTab);
            this.tabs.Controls.Add(this.filenamesTab);
            this.tabs.Controls.Add(this.sourceTextTab);
            this.tabs.Controls.Add(this.notesTab);
            this.tabs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabs.Location = new System.Drawing.Point(0, 24);
            this.tabs.Name = "tabs";
            this.tabs.SelectedIndex = 0;
            this.tabs.Size = new System.Drawing.Size(830, 551);
            this.tabs.TabIndex = 2;
            // 
            // concordanceTab
            // 
            this.concordanceTab.Controls.Add(this.concordanceGrid);
            this.concordanceTab.Location = new System.Drawing.Point(4, 22);
            this.concordanceTab.Name = "concordanceTab";
            this.concordanceTab.Padding = new System.Windows.Forms.Padding(3);
            this.concordanceTab.Size = new System.Drawing.Size(822, 525);
            this.concordanceTab.TabIndex = 0;
            this.concordanceTab.Text = "Concordance";
            this.concordanceTab.UseVisualStyleBackColor = true;
            // 
            // concordanceGrid
            // 
            this.concordanceGrid.AllowUserToAddRows = false;
            this.concordanceGrid.AllowUserToDeleteRows = false;
            this.concordanceGrid.ColumnHeadersVisible = false;
            this.concordanceGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.concordanceColumn});
            this.concordanceGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.concordanceGrid.Location = new System.Drawing.Point(3, 3);
            this.concordanceGrid.Name = "concordanceGrid";
            this.concordanceGrid.ReadOnly = true;
            this.concordanceGrid.RowHeadersVisible = false;
            this.concordanceGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.concordanceGrid.Size = new System.Drawing.Size(816, 519);
            this.concordanceGrid.TabIndex = 0;
            // 
            // concordanceColumn
            // 
            this.concordanceColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.concordanceColumn.Name = "concordanceColumn";
            this.concordanceColumn.ReadOnly = true;
            // 
            // collocatesTab
            // 
            this.collocatesTab.Location = new System.Drawing.Point(4, 22);
            this.collocatesTab.Name = "collocatesTab";
            this.collocatesTab.Padding = new System.Windows.Forms.Padding(3);
            this.collocatesTab.Size = new System.Drawing.Size(822, 525);
            this.collocatesTab.TabIndex = 1;
            this.collocatesTab.Text = "Collocates";
            this.collocatesTab.UseVisualStyleBackColor = true;
            // 
            // plotTab
            // 
            this.plotTab.Location = new System.Drawing.Point(4, 22);
            this.plotTab.Name = "plotTab";
            this.plotTab.Padding = new System.Windows.Forms.Padding(3);
            this.plotTab.Size = new System.Drawing.Size(822, 525);
            this.plotTab.TabIndex = 2;
            this.plotTab.Text = "Plot";
            this.plotTab.UseVisualStyleBackColor = true;
            // 
            // patternsTab
            // 
            this.patternsTab.Location = new System.Drawing.Point(4, 22);
            this.patternsTab.Name = "patternsTab";
            this.patternsTab.Padding = new System.Windows.Forms.Padding(3);
            this.patternsTab.Size = new System.Drawing.Size(822, 525);
            this.patternsTab.TabIndex = 3;
            this.patternsTab.Text = "Patterns";
            this.patternsTab.UseVisualStyleBackColor = true;
            // 
            // clustersTab
            // 
            this.clustersTab.Location = new System.Drawing.Point(4, 22);
            this.clustersTab.Name = "clustersTab";
            this.clustersTab.Padding = new System.Windows.Forms.Padding(3);
            this.clustersTab.Size = new System.Drawing.Size(822, 525);
            this.clustersTab.TabIndex = 4;
            this.clustersTab.Text = "Clusters";
            this.clustersTab.UseVisualStyleBackColor = true;
            // 
            // filenamesTab
            // 
            this.filenamesTab.Location = new System.Drawing.Point(4, 22);
            this.filenamesTab.Name = "filenamesTab";
            this.filenamesTab.Padding = new System.Windows.Forms.Padding(3);
            this.filenamesTab.Size = new System.Drawing.Size(822, 525);
            this.filenamesTab.TabIndex = 5;
            this.filenamesTab.Text = "File Names";
            this.filenamesTab.UseVisualStyleBackColor = true;
            // 
            // sourceTextTab
            // 
            this.sourceTextTab.Location = new System.Drawing.Point(4, 22);
            this.sourceTextTab.Name = "sourceTextTab";
            this.sourceTextTab.Padding = new System.Windows.Forms.Padding(3);
            this.sourceTextTab.Size = new System.Drawing.Size(822, 525);
            this.sourceTextTab.TabIndex = 6;
            this.sourceTextTab.Text = "Source Text";
            this.sourceTextTab.UseVisualStyleBackColor = true;
            // 
            // notesTab
            // 
            this.notesTab.Location = new System.Drawing.Point(4, 22);
            this.notesTab.Name = "notesTab";
            this.notesTab.Padding = new System.Windows.Forms.Padding(3);
            this.notesTab.Size = new System.Drawing.Size(822, 525);
            this.notesTab.TabIndex = 7;
            this.notesTab.Text = "Notes";
            this.notesTab.UseVisualStyleBackColor = true;
            // 
            // ConcordancerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(830, 597);
            this.Controls.Add(this.tabs);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "ConcordancerForm";
            this.Text = "ConcordancerForm";
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.tabs.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.concordanceGrid)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
