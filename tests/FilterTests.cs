/*
 * Loads a filters file from XML and applies its filter, whose regex layers may hold sublayers.
 * FilterList.Load reads only from a path, so the Load helper goes through a temporary file.
 */
using System.IO;
using System.Xml;
using Cyvidex.Text.Filters;
using Xunit;

public class FilterTests
{
    /// <summary>
    /// Two top-level layers: the first strips "&lt;P&gt;" at each line start and holds a sublayer
    /// that collapses runs of spaces, and the second turns "--" into "-".
    /// </summary>
    const string Filters = @"<?xml version=""1.0""?>
<!DOCTYPE filters>
<filters>
  <filter name=""Tags"" regex.options=""None"" target=""text"">
    <head><description>Drops tags.</description></head>
    <body>
      <layer type=""regex.replace"" regex.options=""IgnoreCase, Multiline"">
        <description>Tags</description>
        <pattern>^&lt;P&gt;</pattern>
        <replacement></replacement>
        <layer type=""regex.replace"">
          <description>Spaces left behind</description>
          <pattern> {2,}</pattern>
          <replacement xml:space=""preserve""> </replacement>
        </layer>
      </layer>
      <layer type=""regex.replace"">
        <description>Dashes</description>
        <pattern>--</pattern>
        <replacement>-</replacement>
      </layer>
    </body>
  </filter>
</filters>";

    static FilterList Load(string xml)
    {
        // The file is deleted in finally, so it is removed even when loading throws.
        string path = Path.GetTempFileName();
        try
        {
            File.WriteAllText(path, xml);
            return FilterList.Load(path);
        }
        finally
        {
            File.Delete(path);
        }
    }

    [Fact]
    public void LoadsAFiltersFileAndAppliesItsNestedLayers()
    {
        var filter = Load(Filters)[0];

        Assert.Equal("Tags", filter.Name);
        Assert.Equal("Drops tags.", filter.Description);
        // The sublayer runs only where its layer changed the text.
        Assert.Equal("a b\nc d-e", filter.ApplyTo("<p>a  b\n<p>c d--e"));
        // With no tag, the first layer changes nothing and its space sublayer is skipped, leaving
        // the double space, while the dash layer still runs.
        Assert.Equal("a  b-c", filter.ApplyTo("a  b--c"));
    }

    [Fact]
    public void RefusesAnotherDocumentType()
    {
        // Loading checks the DOCTYPE name and rejects any name other than "filters".
        Assert.Throws<XmlException>(() => Load(Filters.Replace("<!DOCTYPE filters>", "<!DOCTYPE sieves>")));
    }
}
