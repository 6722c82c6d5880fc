/*
 * Parses CSV text with DMCSVTable.TableFromText and reads cells by row index and column name,
 * covering line endings, gaps, numbered column lists, interpolation and culture.
 */
using System.Globalization;
using Xunit;

public class TableTests
{
    [Fact]
    public void IndexColumnHeaderAndEmptyIndexCells()
    {
        // Rows end in CRLF or LF and one line is blank; the blank is not counted, giving 3 items,
        // and the row with an empty id gets 4, one after 3.
        DMCSVTable table = DMCSVTable.TableFromText("id,name,hp\r\n3,slime,10\r\n,bat,12\n\n7,orc,30\r\n");

        Assert.Equal(3, table.NumberOfItems);
        Assert.Equal("slime", table.ValueForKey(3, "name"));
        Assert.Equal("bat", table.ValueForKey(4, "name"));
        // The CRLF of the last column is trimmed, so the number parses.
        Assert.Equal(30, table.IntValueForKey(7, "hp"));
        Assert.Equal(12f, table.FloatValueForKey(4, "hp"));
    }

    [Fact]
    public void MissingRowsAndColumnsReadEmpty()
    {
        DMCSVTable table = DMCSVTable.TableFromText("id,name,flag\n1,slime,Y\n2,bat\n");

        // A missing row, column or cell reads as an empty string, and a non-number read as an int
        // gives 0.
        Assert.Equal(string.Empty, table.ValueForKey(9, "name"));
        Assert.Equal(string.Empty, table.ValueForKey(1, "nothing"));
        Assert.Equal(string.Empty, table.ValueForKey(2, "flag"));
        Assert.Equal(0, table.IntValueForKey(1, "name"));
        Assert.True(table.BoolValueForKey(1, "flag"));
        Assert.False(table.BoolValueForKey(2, "flag"));
    }

    [Fact]
    public void TableWithoutIndexNumbersRowsFromZero()
    {
        // With the third argument false the first column is data, not an index, so rows are
        // numbered 0 and 1.
        DMCSVTable table = DMCSVTable.TableFromText("trigger,id\nfever,A\nclear,B\n", true, false);

        Assert.Equal("fever", table.ValueForKey(0, "trigger"));
        Assert.Equal("B", table.ValueForKey(1, "id"));
    }

    [Fact]
    public void IntListSkipsEmptyAndNonNumberCells()
    {
        DMCSVTable table = DMCSVTable.TableFromText("id,monster1,monster2,monster3,monster4,fire\n1,5,,x,9,31\n");

        // monster1 to monster4 hold 5, empty, x and 9, and the empty and x cells are dropped; with
        // a count of 1 the plain fire column is read.
        Assert.Equal(new[] { 5, 9 }, table.IntList(1, "monster", 4));
        Assert.Equal(new[] { 31 }, table.IntList(1, "fire", 1));
    }

    [Fact]
    public void MedianValueInterpolatesBetweenRows()
    {
        DMCSVTable table = DMCSVTable.TableFromText("rate\n0\n10\n20\n30\n40\n", true, false);

        // 0.6 of the way over five rows is position 2.4, between 20 and 30, so 24; 0 gives the
        // first row and 1.5 is held at the last, 40.
        Assert.Equal(24f, table.MedianValueForKey(0.6f, "rate"), 3);
        Assert.Equal(0f, table.MedianValueForKey(0f, "rate"));
        Assert.Equal(40f, table.MedianValueForKey(1.5f, "rate"));
    }

    [Fact]
    public void DecimalsReadTheSameWhateverTheDeviceCulture()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        // de-DE writes decimals with a comma, so a parse by the current culture would misread 0.8;
        // the finally restores the culture for later tests.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            DMCSVTable table = DMCSVTable.TableFromText("id,hp*\n1,0.8\n");
            Assert.Equal(0.8f, table.FloatValueForKey(1, "hp*"));
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }
}
