/*
 * Reads the Sample Schedule resource through CSVReader and checks its shape: eighteen rows whose
 * IDs run 0 to 17 in order, every row keyed by the same seventeen columns in header order, and two
 * values taken as read, including one with an ampersand.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class CSVReaderTests
{
    [Fact]
    public void ReadsSampleScheduleAsEighteenRowsWithEveryColumnThatStartReads()
    {
        string[] columns = { "ID", "Name", "Planned Duration", "Planned Start", "Planned End", "Actual Duration", "Actual Start", "Actual End",
            "Total Cost P", "Total Cost A", "Predecessors", "Custom1", "Custom2", "Custom3", "Custom4", "Custom5", "Custom6" };

        List<Dictionary<string, object>> rows = CSVReader.Read("Sample Schedule");

        Assert.Equal(Enumerable.Range(0, 18).Select(i => i.ToString()), rows.Select(row => row["ID"]));
        Assert.All(rows, row => Assert.Equal(columns, row.Keys));
        Assert.Equal("Bored Piles & Pile Caps", rows[1]["Name"]);
        Assert.Equal("2019-08-15T17:00:00", rows[17]["Planned End"]);
    }
}
