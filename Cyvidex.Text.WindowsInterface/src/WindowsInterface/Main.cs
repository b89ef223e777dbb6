/*
 * Hosts the grid of open texts and the menus that run the text tools over them. Global.Files is
 * the list every tool reads: OpenTexts adds new texts to it and to the grid, deletions in the grid
 * remove them, and ReadFiles refills it from the grid before the word list, the concordancer or a
 * filter runs and whenever this window loses focus. Menu checkboxes only set flags on
 * Global.Wordlister, which take effect the next time a word list is built. The Filters menu gets
 * one item per filter in Global.Filters, built once at start.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Cyvidex.Counters;
using Cyvidex.Text.Filters;
using Cyvidex.Text.Segmentation;
using Cyvidex.Text.WindowsInterface.M.C;
namespace Cyvidex.Text.WindowsInterface
{
    /// <summary>
    /// Main window: the open texts in a grid, and the tools that read them through Global.Files.
    /// </summary>
    public class Main : Form
    {
        private System.ComponentModel.IContainer components;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem openTextsToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem exitToolStripMenuItem;
        private ToolStripMenuItem viewToolStripMenuItem;
        private ToolStripMenuItem advancedViewToolStripMenuItem;
        private ToolStripMenuItem toolsToolStripMenuItem;
        private ToolStripMenuItem wordListToolStripMenuItem;
        private ToolStripMenuItem clustersToolStripMenuItem;
        private ToolStripMenuItem lengthsOfTypesToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem concordancerToolStripMenuItem;
        private ToolStripMenuItem filtersToolStripMenuItem;
        private ToolStripMenuItem helpToolStripMenuItem;
        private ToolStripMenuItem checkForUpdatesToolStripMenuItem;
        internal DocumentInfoGrid documentInfoGrid;

        public Main()
        {
            InitializeComponent();
            Init();
        }

        void Init()
        {
            this.Text = UserInterface.Name;
            // Keeps Global.Files in step when rows are removed from the grid.
            documentInfoGrid.DocumentsDeleted += documentInfoGrid_DocumentsDeleted;

            // One item per filter loaded at start
            foreach (Filter filter in Global.Filters)
            {
                var item = new ToolStripMenuItem(filter.Name);
                // The Tag carries the filter so one shared click handler can tell which item was
                // picked.
                item.Tag = filter;
                item.Click += filterToolStripMenuItem_Click;
                filtersToolStripMenuItem.DropDownItems.Add(item);
            }
        }

        /// <summary>
        /// Null, as from a cancelled dialog, opens nothing.
        /// </summary>
        internal void OpenTexts(string[] paths)
        {
            if (paths == null)
                return;
            foreach (string path in paths)
            {
                var document = new DocumentInfo(path);
                // The same DocumentInfo object goes to both, so the documents the grid later
                // reports as deleted are the ones held in Global.Files.
                Global.Files.Add(document);
                documentInfoGrid.Add(document);
            }
        }

        void documentInfoGrid_DocumentsDeleted(HashSet<DocumentInfo> set)
        {
            foreach (DocumentInfo document in set)
                Global.Files.Remove(document);
        }

        /// <summary>
        /// Reads the texts back from the grid, with the encoding and culture chosen there, before
        /// a tool reads Global.Files.
        /// </summary>
        void ReadFiles()
        {
            // Clear then AddRange leaves Global.Files holding just what GetDocuments returns, so
            // no stale entry survives.
            Global.Files.Clear();
            Global.Files.AddRange(documentInfoGrid.GetDocuments());
        }

        /// <summary>
        /// One list per open text and their sum, shown in frequency order, in alphabetical order
        /// and with their statistics.
        /// </summary>
        internal Form CreateWordList()
        {
            // The segmenter type is resolved once; every list, overall and per text, then gets its
            // own enumerator from CreateEnumerator.
            Type segmenterType = Segmenter.CreateType(Global.Wordlister.SegmenterLogic);
            // overall is built without a text; each per-text list is added to it in the loop.
            var overall = new FrequencyList(CreateEnumerator(segmenterType));
            var table = new Hashtable<DocumentInfo, FrequencyList>();
            foreach (DocumentInfo document in Global.Files)
            {
                var list = new FrequencyList(CreateEnumerator(segmenterType), document.ReadAllTextForWordListing());
                // table keeps each text's own list, keyed by its DocumentInfo, for the grids and
                // statistics built below.
                table[document] = list;
                overall.Add(list);
            }

            var form = new Form();
            var tabs = new TabControl();
            tabs.Dock = DockStyle.Fill;
            AddTab(tabs, "Frequency", new FrequencyListGrid(overall, overall.GetFrequencyOrder(), table));
            AddTab(tabs, "Alphabetical", new FrequencyListGrid(overall, overall.GetAlphabeticalOrder(), table));
            // The Lengths of Types flag picks whether the statistics count types or tokens.
            AddTab(tabs, "Statistics", new FrequencyListStatisticsGrid(overall, "Overall",
                Global.Wordlister.ShowLengthsOfTypes ? CounterFocus.Types : CounterFocus.Tokens, table));
            form.Controls.Add(tabs);
            form.ClientSize = new Size(800, 560);
            form.Text = "Word List";
            return form;
        }

        /// <summary>
        /// With clustering on, the segmenter is wrapped in a LeftToRightClusterer of
        /// Global.Wordlister.ClusterSize; otherwise it is returned as is. Both flags are read at
        /// call time, so a menu change affects only word lists built afterwards.
        /// </summary>
        static ISegmentEnumerator<string> CreateEnumerator(Type segmenterType)
        {
            Segmenter segmenter = Segmenter.CreateInstance(segmenterType);
            if (Global.Wordlister.Cluster)
                return new LeftToRightClusterer(segmenter, Global.Wordlister.ClusterSize);
            return segmenter;
        }

        /// <summary>
        /// Docks the grid to fill a new tab page and appends the page, so tabs appear in call
        /// order.
        /// </summary>
        static void AddTab(TabControl tabs, string text, Control grid)
        {
            var tab = new TabPage(text);
            grid.Dock = DockStyle.Fill;
            tab.Controls.Add(grid);
            tabs.TabPages.Add(tab);
        }

        private void openTextsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenTexts(Global.OpenFiles());
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void advancedViewToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // CheckOnClick has already flipped Checked when Click fires, so this copies the new
            // state; the clusters and lengths items below rely on the same order.
            documentInfoGrid.AdvancedView = advancedViewToolStripMenuItem.Checked;
        }

        private void wordListToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ReadFiles();
            CreateWordList().Show();
        }

        private void clustersToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Global.Wordlister.Cluster = clustersToolStripMenuItem.Checked;
        }

        private void lengthsOfTypesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Global.Wordlister.ShowLengthsOfTypes = lengthsOfTypesToolStripMenuItem.Checked;
        }

        private void concordancerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The form is shown modelessly; once it takes focus, Main_Deactivate refreshes
            // Global.Files again.
            ReadFiles();
            new ConcordancerForm().Show();
        }

        /// <summary>
        /// Applies the filter to each open text and writes the text back in its own encoding.
        /// </summary>
        private void filterToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ReadFiles();
            // The sender is an item built in Init, whose Tag holds the filter.
            var filter = (Filter)((ToolStripItem)sender).Tag;
            // Each text is read, filtered and written back over itself, one document after
            // another.
            foreach (DocumentInfo document in Global.Files)
                document.WriteAllText(filter.ApplyTo(document.ReadAllText()));
        }

        /// <summary>
        /// Network and feed errors, which CheckForUpdate leaves to its caller, show as a message.
        /// </summary>
        private void checkForUpdatesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // A null release means nothing newer was found; anything thrown lands in the catch
                // below.
                UserInterface.Release release = UserInterface.Release.CheckForUpdate();
                if (release != null)
                    MessageBox.Show(release.DisplayName + " is available." + Environment.NewLine + release.NotesLink, UserInterface.Name);
                else
                    MessageBox.Show(UserInterface.Name + " " + UserInterface.Version + " is the latest version.", UserInterface.Name);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, UserInterface.Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// A window of the tools, such as the concordancer, may read Global.Files later on.
        /// </summary>
        private void Main_Deactivate(object sender, EventArgs e)
        {
            // Runs on every loss of focus, including to a message box or a tool window, so
            // Global.Files follows the grid's current choices.
            ReadFiles();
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
        /// The grid is added before the menu strip so docking lays out the strip first and the Fill
        /// grid takes only the space below it; Deactivate is wired to Main_Deactivate here.
        /// </summary>
        private void InitializeComponent()
        {
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openTextsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.advancedViewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.wordListToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.clustersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.lengthsOfTypesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.concordancerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.filtersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.checkForUpdatesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.documentInfoGrid = new Cyvidex.Text.WindowsInterface.DocumentInfoGrid();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.viewToolStripMenuItem,
            this.toolsToolStripMenuItem,
            this.filtersToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(640, 24);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openTextsToolStripMenuItem,
            this.toolStripSeparator1,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(35, 20);
            this.fileToolStripMenuItem.Text = "&File";
            // 
            // openTextsToolStripMenuItem
            // 
            this.openTextsToolStripMenuItem.Name = "openTextsToolStripMenuItem";
            this.openTextsToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.openTextsToolStripMenuItem.Text = "&Open Texts...";
            this.openTextsToolStripMenuItem.Click += new System.EventHandler(this.openTextsToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(149, 6);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.exitToolStripMenuItem.Text = "E&xit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // viewToolStripMenuItem
            // 
            this.viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.advancedViewToolStripMenuItem});
            this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            this.viewToolStripMenuItem.Size = new System.Drawing.Size(41, 20);
            this.viewToolStripMenuItem.Text = "&View";
            // 
            // advancedViewToolStripMenuItem
            // 
            this.advancedViewToolStripMenuItem.CheckOnClick = true;
            this.advancedViewToolStripMenuItem.Name = "advancedViewToolStripMenuItem";
            this.advancedViewToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.advancedViewToolStripMenuItem.Text = "&Advanced View";
            this.advancedViewToolStripMenuItem.Click += new System.EventHandler(this.advancedViewToolStripMenuItem_Click);
            // 
            // toolsToolStripMenuItem
            // 
            this.toolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.wordListToolStripMenuItem,
            this.clustersToolStripMenuItem,
            this.lengthsOfTypesToolStripMenuItem,
            this.toolStripSeparator2,
            this.concordancerToolStripMenuItem});
            this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
            this.toolsToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
            this.toolsToolStripMenuItem.Text = "&Tools";
            // 
            // wordListToolStripMenuItem
            // 
            this.wordListToolStripMenuItem.Name = "wordListToolStripMenuItem";
            this.wordListToolStripMenuItem.Size = new System.Drawing.Size(160, 22);
            this.wordListToolStripMenuItem.Text = "&Word List";
            this.wordListToolStripMenuItem.Click += new System.EventHandler(this.wordListToolStripMenuItem_Click);
            // 
            // clustersToolStripMenuItem
            // 
            this.clustersToolStripMenuItem.CheckOnClick = true;
            this.clustersToolStripMenuItem.Name = "clustersToolStripMenuItem";
            this.clustersToolStripMenuItem.Size = new System.Drawing.Size(160, 22);
            this.clustersToolStripMenuItem.Text = "&Clusters";
            this.clustersToolStripMenuItem.Click += new System.EventHandler(this.clustersToolStripMenuItem_Click);
            // 
            // lengthsOfTypesToolStripMenuItem
            // 
            this.lengthsOfTypesToolStripMenuItem.CheckOnClick = true;
            this.lengthsOfTypesToolStripMenuItem.Name = "lengthsOfTypesToolStripMenuItem";
            this.lengthsOfTypesToolStripMenuItem.Size = new System.Drawing.Size(160, 22);
            this.lengthsOfTypesToolStripMenuItem.Text = "&Lengths of Types";
            this.lengthsOfTypesToolStripMenuItem.Click += new System.EventHandler(this.lengthsOfTypesToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(157, 6);
            // 
            // concordancerToolStripMenuItem
            // 
            this.concordancerToolStripMenuItem.Name = "concordancerToolStripMenuItem";
            this.concordancerToolStripMenuItem.Size = new System.Drawing.Size(160, 22);
            this.concordancerToolStripMenuItem.Text = "C&oncordancer";
            this.concordancerToolStripMenuItem.Click += new System.EventHandler(this.concordancerToolStripMenuItem_Click);
            // 
            // filtersToolStripMenuItem
            // 
            this.filtersToolStripMenuItem.Name = "filtersToolStripMenuItem";
            this.filtersToolStripMenuItem.Size = new System.Drawing.Size(48, 20);
            this.filtersToolStripMenuItem.Text = "F&ilters";
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.checkForUpdatesToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(40, 20);
            this.helpToolStripMenuItem.Text = "&Help";
            // 
            // checkForUpdatesToolStripMenuItem
            // 
            this.checkForUpdatesToolStripMenuItem.Name = "checkForUpdatesToolStripMenuItem";
            this.checkForUpdatesToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            this.checkForUpdatesToolStripMenuItem.Text = "Check for &Updates";
            this.checkForUpdatesToolStripMenuItem.Click += new System.EventHandler(this.checkForUpdatesToolStripMenuItem_Click);
            // 
            // documentInfoGrid
            // 
            this.documentInfoGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.documentInfoGrid.Location = new System.Drawing.Point(0, 24);
            this.documentInfoGrid.Name = "documentInfoGrid";
            this.documentInfoGrid.Size = new System.Drawing.Size(640, 376);
            this.documentInfoGrid.TabIndex = 1;
            // 
            // Main
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(640, 400);
            this.Controls.Add(this.documentInfoGrid);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "Main";
            this.Text = "Main";
            this.Deactivate += new System.EventHandler(this.Main_Deactivate);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
