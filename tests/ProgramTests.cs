/*
 * Drives the main form as a user would, through menu clicks, grid cells and key events, and checks
 * the shared Global file and filter lists and the grids built from them. Global.Files and
 * Global.Filters are static and shared by every test, so each test starts by clearing them and
 * reloading the filters, and the test assembly turns off parallel runs. Every test gets its own
 * temporary folder, which Dispose deletes along with the form.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Cyvidex.Counters;
using Cyvidex.Text;
using Cyvidex.Text.Filters;
using Cyvidex.Text.WindowsInterface;
using SourceGrid;
using Xunit;

public class ProgramTests : IDisposable
{
    readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
    readonly Main main;

    public ProgramTests()
    {
        Directory.CreateDirectory(folder);
        Global.Files.Clear();
        Global.Filters.Clear();
        // Filters are read from Filters.xml in the test's base directory, so menu clicks on
        // filters depend on that file.
        Global.Filters.AddRange(FilterList.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Filters.xml")));
        main = new Main();
    }

    public void Dispose()
    {
        main.Dispose();
        Directory.Delete(folder, true);
    }

    string Text(string name, string text, Encoding encoding)
    {
        string path = Path.Combine(folder, name);
        File.WriteAllText(path, text, encoding);
        return path;
    }

    Grid DocumentsGrid
    {
        // The grid of documents is the first child control of documentInfoGrid.
        get { return (Grid)main.documentInfoGrid.Controls[0]; }
    }

    static object Value(GridVirtual grid, int row, int column)
    {
        var cell = grid.GetCell(row, column);
        // Reads the value through the cell's value model within a CellContext for that position,
        // the same route the grid uses to show it.
        return cell.Model.ValueModel.GetValue(new CellContext(grid, new Position(row, column), cell));
    }

    internal static void Click(Form form, params string[] path)
    {
        var items = form.MainMenuStrip.Items;
        ToolStripMenuItem item = null;
        foreach (string text in path)
        {
            // Ampersands are dropped from the item text before comparing, since they only mark
            // access keys; First throws if no item matches.
            item = items.OfType<ToolStripMenuItem>().First(i => i.Text.Replace("&", "") == text);
            items = item.DropDownItems;
        }
        // Only the last item named in the path is clicked.
        item.PerformClick();
    }

    [Fact]
    public void OpeningAndDeletingTextsKeepTheGridAndTheFilesEqual()
    {
        string[] paths = { Text("a.txt", "a", Encoding.UTF8), Text("b.txt", "b", Encoding.UTF8), Text("c.txt", "c", Encoding.UTF8) };
        main.OpenTexts(paths);
        // The next assertion expects the three texts opened above to be left unchanged by this
        // call.
        main.OpenTexts(null);
        Assert.Equal(paths, Global.Files.Select(d => d.Uri));
        Assert.Equal(Global.Files, main.documentInfoGrid.GetDocuments());

        // Row 0 is the header, so rows 1 and 3 are "a.txt" and "c.txt".
        DocumentsGrid.Selection.SelectRow(1, true);
        DocumentsGrid.Selection.SelectRow(3, true);
        // OnKeyUp is protected on Control, so it is called through reflection to send the Delete
        // key.
        typeof(Control).GetMethod("OnKeyUp", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(DocumentsGrid, new object[] { new KeyEventArgs(Keys.Delete) });

        Assert.Equal(new[] { paths[1] }, Global.Files.Select(d => d.Uri));
        Assert.Equal(Global.Files, main.documentInfoGrid.GetDocuments());
        // After the deletion the selection falls on the one row left.
        Assert.Equal(new[] { 1 }, DocumentsGrid.Selection.GetSelectionRegion().GetRowsIndex());

        // The header row, selected with the rest, is left and does not move the rows after it.
        DocumentsGrid.Selection.SelectRow(0, true);
        typeof(Control).GetMethod("OnKeyUp", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(DocumentsGrid, new object[] { new KeyEventArgs(Keys.Delete) });
        // The remaining file is deleted, even with the header row in the selection.
        Assert.Empty(Global.Files);
    }

    [Fact]
    public void AFilterRewritesATextInTheEncodingChosenInTheAdvancedView()
    {
        // Encoding.Unicode is UTF-16 little-endian and writes its byte-order mark.
        string path = Text("a.txt", "<P>Hello   <i>big</i>  world</P>", Encoding.Unicode);
        main.OpenTexts(new[] { path });
        Click(main, "View", "Advanced View");
        Assert.True(main.documentInfoGrid.AdvancedView);
        // The encoding cell takes the encoding's name followed by its code page in ‹›, and the
        // culture cell takes a display name followed by the culture name.
        DocumentsGrid[1, 1].Value = Encoding.Unicode.EncodingName + " ‹1200›";
        DocumentsGrid[1, 2].Value = "Czech (Czechia) ‹cs-CZ›";

        Click(main, "Filters", "Strip Markup");

        // The filter drops the tags and collapses the spaces, and the file is rewritten with the
        // chosen UTF-16 preamble.
        Assert.Equal(Encoding.Unicode.GetPreamble().Concat(Encoding.Unicode.GetBytes("Hello big world")), File.ReadAllBytes(path));
        Assert.Equal(1200, Global.Files[0].Encoding.CodePage);
        Assert.Equal("cs-CZ", Global.Files[0].Culture.Name);
    }

    [Fact]
    public void TheWordListShowsEachItemAndTheStatistics()
    {
        // Together the texts hold 7 tokens: five in "a.txt" and two in "b.txt".
        main.OpenTexts(new[] { Text("a.txt", "The students' e-mail. The cat!", Encoding.UTF8), Text("b.txt", "the cat", Encoding.UTF8) });

        var tabs = (TabControl)main.CreateWordList().Controls[0];
        var frequency = (FrequencyListGrid)tabs.TabPages[0].Controls[0];
        // Items are upper-cased; "THE" occurs 3 times out of 7 and in both texts, so 2 texts make
        // up 100 percent.
        Assert.Equal(new object[] { "THE", "3", String.Format("{0:P}", 3 / 7.0), "2", String.Format("{0:P}", 1.0) },
            Enumerable.Range(1, 5).Select(c => Value(frequency, 1, c)));
        Assert.Equal(new object[] { "CAT", "E-MAIL", "STUDENTS'", "THE" },
            Enumerable.Range(1, 4).Select(r => Value((FrequencyListGrid)tabs.TabPages[1].Controls[0], r, 1)));

        var statistics = (FrequencyListStatisticsGrid)tabs.TabPages[2].Controls[0];
        Assert.Equal(new object[] { "Overall", "a.txt", "b.txt" }, Enumerable.Range(1, 3).Select(c => Value(statistics, 1, c)));
        // In the "Overall" column, 7 tokens make 4 types.
        Assert.Equal(new object[] { "7", "4", "2" }, new[] { 3, 5, 12 }.Select(r => Value(statistics, r, 1)));
        Assert.Equal("3-character long tokens", Value(statistics, 20, 0));
        // 30 is the length of all seven tokens (3+9+6+3+3+3+3), and five of them have 3
        // characters.
        Assert.Equal(new object[] { "30", "5" }, new[] { 17, 20 }.Select(r => Value(statistics, r, 1)));

        Click(main, "Tools", "Lengths of Types");
        statistics = (FrequencyListStatisticsGrid)((TabControl)main.CreateWordList().Controls[0]).TabPages[2].Controls[0];
        Click(main, "Tools", "Lengths of Types");
        Assert.Equal("3-character long types", Value(statistics, 20, 0));
        // For types the total is 3+6+9+3 = 21, and two of the four types, "CAT" and "THE", have 3
        // characters.
        Assert.Equal(new object[] { "21", "2" }, new[] { 17, 20 }.Select(r => Value(statistics, r, 1)));
    }
}
