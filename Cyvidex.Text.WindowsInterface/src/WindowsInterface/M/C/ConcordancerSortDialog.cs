/*
 * Builds a ConcordanceComparer from a chosen order and a word offset relative to the match, and
 * hands it to whoever subscribes to SortRequested; the dialog sorts nothing itself. The Sort
 * button, also the accept button, does all the work, and the controls keep their values between
 * clicks. The target is always counted in words, whatever unit the concordances were searched
 * with.
 */
using System;
using System.Windows.Forms;
namespace Cyvidex.Text.WindowsInterface.M.C
{
    /// <summary>
    /// Modeless dialog that picks one of ConcordanceComparer's orders and the segment it looks at,
    /// relative to the match, and raises SortRequested with that comparer.
    /// </summary>
    public class ConcordancerSortDialog : Form
    {
        public event EventHandler<ConcordanceComparer> SortRequested;

        private System.ComponentModel.IContainer components;
        private Label orderLabel;
        private ComboBox orderComboBox;
        private Label targetLabel;
        private NumericUpDown targetUpDown;
        private Button sortButton;

        public ConcordancerSortDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The target index is relative to the match: 0 is the match, -1 the word before it.
        /// </summary>
        private void sortButton_Click(object sender, EventArgs e)
        {
            // The target up-down runs from -1000 to 1000 and starts at 0, the match itself.
            var comparer = new ConcordanceComparer(new Target(Unit.Word, (int)targetUpDown.Value));
            // Item 0, "Segment value", leaves Compare as the constructor set it; items 1 to 3 swap
            // in the matching method of the same comparer instance.
            switch (orderComboBox.SelectedIndex)
            {
                case 1: comparer.Compare = comparer.CompareByLength; break;
                case 2: comparer.Compare = comparer.CompareByFileName; break;
                case 3: comparer.Compare = comparer.CompareByDocumentUri; break;
            }
            // With no subscriber the comparer is built and dropped.
            if (SortRequested != null)
                SortRequested(this, comparer);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.orderLabel = new System.Windows.Forms.Label();
            this.orderComboBox = new System.Windows.Forms.ComboBox();
            this.targetLabel = new System.Windows.Forms.Label();
            this.targetUpDown = new System.Windows.Forms.NumericUpDown();
            this.sortButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.targetUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // orderLabel
            // 
            this.orderLabel.AutoSize = true;
            this.orderLabel.Location = new System.Drawing.Point(12, 15);
            this.orderLabel.Name = "orderLabel";
            this.orderLabel.Text = "&Order:";
            // 
            // orderComboBox
            // 
            this.orderComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.orderComboBox.Items.AddRange(new object[] {
            "Segment value",
            "Length",
            "File name",
            "Document URI"});
            this.orderComboBox.Location = new System.Drawing.Point(100, 12);
            this.orderComboBox.Name = "orderComboBox";
            this.orderComboBox.SelectedIndex = 0;
            this.orderComboBox.Size = new System.Drawing.Size(140, 21);
            this.orderComboBox.TabIndex = 0;
            // 
            // targetLabel
            // 
            this.targetLabel.AutoSize = true;
            this.targetLabel.Location = new System.Drawing.Point(12, 42);
            this.targetLabel.Name = "targetLabel";
            this.targetLabel.Text = "&Target:";
            // 
            // targetUpDown
            // 
            this.targetUpDown.Location = new System.Drawing.Point(100, 39);
            this.targetUpDown.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.targetUpDown.Minimum = new decimal(new int[] { 1000, 0, 0, -2147483648 });
            this.targetUpDown.Name = "targetUpDown";
            this.targetUpDown.Size = new System.Drawing.Size(60, 20);
            this.targetUpDown.TabIndex = 1;
            // 
            // sortButton
            // 
            this.sortButton.Location = new System.Drawing.Point(165, 65);
            this.sortButton.Name = "sortButton";
            this.sortButton.Size = new System.Drawing.Size(75, 23);
            this.sortButton.TabIndex = 2;
            this.sortButton.Text = "&Sort";
            this.sortButton.Click += new System.EventHandler(this.sortButton_Click);
            // 
            // ConcordancerSortDialog
            // 
            this.AcceptButton = this.sortButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(252, 100);
            this.Controls.Add(this.orderLabel);
            this.Controls.Add(this.orderComboBox);
            this.Controls.Add(this.targetLabel);
            this.Controls.Add(this.targetUpDown);
            this.Controls.Add(this.sortButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "ConcordancerSortDialog";
            this.Text = "Sort";
            ((System.ComponentModel.ISupportInitialize)(this.targetUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
