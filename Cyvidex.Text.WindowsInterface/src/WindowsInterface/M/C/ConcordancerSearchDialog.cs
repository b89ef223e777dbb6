/*
 * Collects search settings in a small fixed tool window and hands them to whoever subscribes to
 * SearchRequested; the dialog itself runs no search. Clicking Search, or pressing Enter since that
 * button is the accept button, builds a Regex from the pattern box and a Span from the unit and
 * both widths, then raises the event. Nothing is cleared between clicks, so each click sends the
 * current values again.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;
namespace Cyvidex.Text.WindowsInterface.M.C
{
    /// <summary>
    /// Modeless dialog that asks for a pattern, a unit and the widths of the context, and raises
    /// SearchRequested with them.
    /// </summary>
    public class ConcordancerSearchDialog : Form
    {
        public event EventHandler<ConcordanceSettings> SearchRequested;

        private System.ComponentModel.IContainer components;
        private Label patternLabel;
        private TextBox patternTextBox;
        private Label unitLabel;
        private ComboBox unitComboBox;
        private Label leftLabel;
        private NumericUpDown leftUpDown;
        private Label rightLabel;
        private NumericUpDown rightUpDown;
        private Button searchButton;

        public ConcordancerSearchDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The pattern is not checked here: an empty one is kept out by the concordancer.
        /// </summary>
        private void searchButton_Click(object sender, EventArgs e)
        {
            // Item 1 is "Word"; item 0, selected by default, gives Character.
            Unit unit = (unitComboBox.SelectedIndex == 1) ? Unit.Word : Unit.Character;
            // An invalid pattern makes the Regex constructor throw before the event is raised. The
            // widths come from up-downs running 0 to 1000 with 30 as default, so the int casts
            // stay in range.
            var settings = new ConcordanceSettings(new Regex(patternTextBox.Text),
                new Span(unit, (int)leftUpDown.Value, (int)rightUpDown.Value));
            // With no subscriber the click builds the settings and nothing more.
            if (SearchRequested != null)
                SearchRequested(this, settings);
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
            this.patternLabel = new System.Windows.Forms.Label();
            this.patternTextBox = new System.Windows.Forms.TextBox();
            this.unitLabel = new System.Windows.Forms.Label();
            this.unitComboBox = new System.Windows.Forms.ComboBox();
            this.leftLabel = new System.Windows.Forms.Label();
            this.leftUpDown = new System.Windows.Forms.NumericUpDown();
            this.rightLabel = new System.Windows.Forms.Label();
            this.rightUpDown = new System.Windows.Forms.NumericUpDown();
            this.searchButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.leftUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rightUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // patternLabel
            // 
            this.patternLabel.AutoSize = true;
            this.patternLabel.Location = new System.Drawing.Point(12, 15);
            this.patternLabel.Name = "patternLabel";
            this.patternLabel.Text = "&Pattern:";
            // 
            // patternTextBox
            // 
            this.patternTextBox.Location = new System.Drawing.Point(100, 12);
            this.patternTextBox.Name = "patternTextBox";
            this.patternTextBox.Size = new System.Drawing.Size(220, 20);
            this.patternTextBox.TabIndex = 0;
            // 
            // unitLabel
            // 
            this.unitLabel.AutoSize = true;
            this.unitLabel.Location = new System.Drawing.Point(12, 42);
            this.unitLabel.Name = "unitLabel";
            this.unitLabel.Text = "&Unit:";
            // 
            // unitComboBox
            // 
            this.unitComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.unitComboBox.Items.AddRange(new object[] {
            "Character",
            "Word"});
            this.unitComboBox.Location = new System.Drawing.Point(100, 39);
            this.unitComboBox.Name = "unitComboBox";
            this.unitComboBox.SelectedIndex = 0;
            this.unitComboBox.Size = new System.Drawing.Size(120, 21);
            this.unitComboBox.TabIndex = 1;
            // 
            // leftLabel
            // 
            this.leftLabel.AutoSize = true;
            this.leftLabel.Location = new System.Drawing.Point(12, 69);
            this.leftLabel.Name = "leftLabel";
            this.leftLabel.Text = "&Left width:";
            // 
            // leftUpDown
            // 
            this.leftUpDown.Location = new System.Drawing.Point(100, 66);
            this.leftUpDown.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.leftUpDown.Name = "leftUpDown";
            this.leftUpDown.Size = new System.Drawing.Size(60, 20);
            this.leftUpDown.TabIndex = 2;
            this.leftUpDown.Value = new decimal(new int[] { 30, 0, 0, 0 });
            // 
            // rightLabel
            // 
            this.rightLabel.AutoSize = true;
            this.rightLabel.Location = new System.Drawing.Point(12, 96);
            this.rightLabel.Name = "rightLabel";
            this.rightLabel.Text = "&Right width:";
            // 
            // rightUpDown
            // 
            this.rightUpDown.Location = new System.Drawing.Point(100, 93);
            this.rightUpDown.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.rightUpDown.Name = "rightUpDown";
            this.rightUpDown.Size = new System.Drawing.Size(60, 20);
            this.rightUpDown.TabIndex = 3;
            this.rightUpDown.Value = new decimal(new int[] { 30, 0, 0, 0 });
            // 
            // searchButton
            // 
            this.searchButton.Location = new System.Drawing.Point(245, 91);
            this.searchButton.Name = "searchButton";
            this.searchButton.Size = new System.Drawing.Size(75, 23);
            this.searchButton.TabIndex = 4;
            this.searchButton.Text = "&Search";
            this.searchButton.Click += new System.EventHandler(this.searchButton_Click);
            // 
            // ConcordancerSearchDialog
            // 
            this.AcceptButton = this.searchButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(332, 126);
            this.Controls.Add(this.patternLabel);
            this.Controls.Add(this.patternTextBox);
            this.Controls.Add(this.unitLabel);
            this.Controls.Add(this.unitComboBox);
            this.Controls.Add(this.leftLabel);
            this.Controls.Add(this.leftUpDown);
            this.Controls.Add(this.rightLabel);
            this.Controls.Add(this.rightUpDown);
            this.Controls.Add(this.searchButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "ConcordancerSearchDialog";
            this.Text = "Search";
            ((System.ComponentModel.ISupportInitialize)(this.leftUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rightUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
