/*
 * Drives a ConcordancerForm through its menus and dialogs to check concordance search and sorting,
 * reading and setting private controls by reflection. Each test gets a fresh temporary folder
 * holding two UTF-8 texts registered in Global.Files, plus a shown form. Dispose closes the form
 * and then deletes the folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Cyvidex.Text;
using Cyvidex.Text.WindowsInterface;
using Cyvidex.Text.WindowsInterface.M.C;
using Xunit;

public class ConcordancerTests : IDisposable
{
    readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
    readonly ConcordancerForm form = new ConcordancerForm();

    public ConcordancerTests()
    {
        Directory.CreateDirectory(folder);
        // Cleared so the form searches only these two files. b.txt is registered before a.txt, and
        // the expected rows follow that order, not the order of the file names.
        Global.Files.Clear();
        foreach (var text in new[] { new[] { "b.txt", "One\r\ncat sat." }, new[] { "a.txt", "A cat" } })
        {
            File.WriteAllText(Path.Combine(folder, text[0]), text[1], Encoding.UTF8);
            Global.Files.Add(new DocumentInfo(Path.Combine(folder, text[0])));
        }
        form.Show();
    }

    public void Dispose()
    {
        form.Dispose();
        Directory.Delete(folder, true);
    }

    /// <summary>
    /// If no private instance field has this name, GetField returns null and the test fails here
    /// with a NullReferenceException.
    /// </summary>
    static T Field<T>(object owner, string name)
    {
        return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
    }

    /// <summary>
    /// unit is the unit combo box index, 0 for characters and 1 for words as the expectations below
    /// show; left and right set the context widths.
    /// </summary>
    void Search(string pattern, int unit, int left, int right)
    {
        ProgramTests.Click(form, "File", "New", "Search...");
        var dialog = Field<ConcordancerSearchDialog>(form, "searchDialog");
        Field<TextBox>(dialog, "patternTextBox").Text = pattern;
        Field<ComboBox>(dialog, "unitComboBox").SelectedIndex = unit;
        Field<NumericUpDown>(dialog, "leftUpDown").Value = left;
        Field<NumericUpDown>(dialog, "rightUpDown").Value = right;
        Field<Button>(dialog, "searchButton").PerformClick();
    }

    string[] Lines()
    {
        // Brackets around the match let one string show the context on both sides.
        return Field<DataGridView>(form, "concordanceGrid").Rows.Cast<DataGridViewRow>()
            .Select(r => (DataGridViewConcordanceCell)r.Cells[0])
            .Select(c => c.LeftText + "[" + c.MatchText + "]" + c.RightText).ToArray();
    }

    [Fact]
    public void SearchesTheTextsByCharactersAndByWords()
    {
        // With four characters on each side, the right context is " sat" without the period, and
        // the expected left context shows b.txt's line break as "/ ".
        Search("cat", 0, 4, 4);
        Assert.Equal(new[] { "ne/ [cat] sat", "A [cat]" }, Lines());
        Assert.Equal(2, Field<ConcordanceList>(form, "list").Count);

        // By words, "at" matches inside cat and sat, the whole word is shown as the match, and one
        // word of context sits on each side.
        Search("at", 1, 1, 1);
        Assert.Equal(new[] { "One/ [cat] sat", "cat [sat]", "A [cat]" }, Lines());

        Search("", 0, 5, 5);
        Assert.Equal(3, Lines().Length);
    }

    [Fact]
    public void SortsTheLinesInTheOrderChosen()
    {
        // A right width of 0 leaves no context after the match.
        Search("at", 1, 1, 0);
        Assert.Equal(new[] { "One/ [cat]", "cat [sat]", "A [cat]" }, Lines());
        ProgramTests.Click(form, "File", "Sort...");
        var dialog = Field<ConcordancerSortDialog>(form, "sortDialog");
        Field<ComboBox>(dialog, "orderComboBox").SelectedIndex = 2;
        Field<Button>(dialog, "sortButton").PerformClick();
        Assert.Equal("A [cat]", Lines()[0]);

        // The same dialog object is reused for a second sort without going through the menu again.
        Field<ComboBox>(dialog, "orderComboBox").SelectedIndex = 0;
        Field<NumericUpDown>(dialog, "targetUpDown").Value = -1;
        Field<Button>(dialog, "sortButton").PerformClick();
        Assert.Equal(new[] { "A [cat]", "cat [sat]", "One/ [cat]" }, Lines());
    }
}
