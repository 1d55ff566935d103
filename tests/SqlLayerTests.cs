/*
 * Tests the program's data layer against the seeded test database, along with several of its
 * helpers. xUnit builds a new instance for each test, and the constructor runs TestDb.Init every
 * time. Init does its real work only once, so all tests share one seeded database and the rows
 * earlier tests left in it. The DaysLimit and PrintRecord tests write rows through the program's
 * own Save and Create methods and then read them back. The other tests check query text, string
 * and tag helpers, report-table XML parsing and a time-span mask.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Xunit;

public class SqlLayerTests
{
    /// <summary>
    /// Init returns at once after its first call, so this does not reseed the database before each
    /// test.
    /// </summary>
    public SqlLayerTests() { TestDb.Init(); }

    [Fact]
    public void DaysLimitIsSavedReadUpdatedAndRemoved()
    {
        string err = "";
        // The null last argument still comes back as a DateTo of 31 Dec 2026. FullText is built
        // from the counts 10 and 5. Key 77 is what LoadList filters on below.
        var limit = new DaysLimit(77, 10, 5, new DateTime(2026, 1, 1), null);
        Assert.True(limit.Save(TestDb.Conn, null, ref err), err);

        var list = new DaysLimit.List_t();
        Assert.True(DaysLimit.LoadList(77, TestDb.Conn, null, list));
        Assert.Single(list);
        Assert.Equal("VAC:10,SICK:5", list[0].FullText);
        Assert.Equal(new DateTime(2026, 12, 31), list[0].DateTo);

        // Changing a loaded object and saving it again tests the update path; 12u is used because
        // Vacations compares as unsigned.
        list[0].Vacations = 12;
        Assert.True(list[0].Save(TestDb.Conn, null, ref err), err);
        // The list is cleared before each reload so the asserts see only what this LoadList call
        // adds.
        list.Clear();
        DaysLimit.LoadList(77, TestDb.Conn, null, list);
        Assert.Equal(12u, list[0].Vacations);

        Assert.True(list[0].Remove(TestDb.Conn, null, ref err), err);
        list.Clear();
        DaysLimit.LoadList(77, TestDb.Conn, null, list);
        Assert.Empty(list);
    }

    [Fact]
    public void PrintRecordIsFoundWithItsUser()
    {
        string err = "";
        // Two records share the key "badge", 5. LoadLastRecord must pick the one created second,
        // code "B", and return it with a user name and a print date filled in.
        var first = new PrintRecord("badge", 5, "A");
        Assert.True(first.Create(TestDb.Conn, null, ref err), err);
        var second = new PrintRecord("badge", 5, "B");
        Assert.True(second.Create(TestDb.Conn, null, ref err), err);

        PrintRecord last = null;
        Assert.True(PrintRecord.LoadLastRecord(TestDb.Conn, "badge", 5, ref last));
        Assert.Equal("B", last.PrintCode);
        Assert.Equal("Administrator", last.UserName);
        Assert.NotEqual("", last.PrintDate);

        var all = new PrintRecord.List_t();
        Assert.True(PrintRecord.LoadRecords(TestDb.Conn, "badge", 5, all));
        Assert.Equal(2, all.Count);
        PrintRecord none = null;
        // A key with no records makes LoadLastRecord return false.
        Assert.False(PrintRecord.LoadLastRecord(TestDb.Conn, "other", 5, ref none));
    }

    [Fact]
    public void CountiesAreLoaded()
    {
        // The county row is inserted with raw SQL. LoadList must then fill the static
        // County.Items, and FindName must map that row's id back to its name.
        TestDb.Exec("insert into county (name) values ('Fulton')");
        Assert.True(County.LoadList(TestDb.Conn, null));
        Assert.Contains(County.Items, c => c.Name == "Fulton");
        Assert.Equal("Fulton", DataModel.DictItem.FindName(County.Items.Find(c => c.Name == "Fulton").Id, County.Items));
    }

    [Fact]
    public void QueriesQuoteValuesAndLeaveOutExcluded()
    {
        // The "id" entry is the excluded key. The name value has a quote and a backslash, which
        // are escaped as \' and \\. DTime is written as 'yyyy-MM-dd HH:mm:ss', and a null value
        // becomes the literal null.
        var vals = new Dictionary<string, object> { { "id", 3u }, { "name", "O'Neil\\x" }, { "n", 4 }, { "d", new DTime(new DateTime(2026, 2, 3, 4, 5, 6)) }, { "e", null } };
        Assert.Equal("INSERT INTO t (name,n,d,e) VALUES('O\\'Neil\\\\x',4,'2026-02-03 04:05:06',null); SELECT LAST_INSERT_ID()", SqlMacros.InsertQuery("t", vals, "id"));
        // The exclusion list "id;name d" is split on both ';' and space, so id, name and d are all
        // left out of the SET list.
        Assert.Equal("update t set n=4,e=null where id = 3", SqlMacros.UpdateQuery("t", vals, 3, "id;name d"));
        Assert.Equal("update t set name='O\\'Neil\\\\x' where id = 3", SqlMacros.UpdateFieldsQuery("t", vals, 3, "name"));
        // When every field is excluded, no query is built and the result is an empty string.
        Assert.Equal("", SqlMacros.UpdateQuery("t", new Dictionary<string, object> { { "id", 1 } }, 1, "id"));
        // A field typed Str in the TableFormat is quoted even when its value is the integer 4.
        var format = new DataModel.TableFormat();
        format.FieldTypes["n"] = DataModel.TableFormat.Type.Str;
        Assert.Equal("'4'", SqlMacros.SqlValue(4, "n", format));
        format.FieldTypes["d"] = DataModel.TableFormat.Type.DateTime;
        Assert.Equal("'2026-02-03 04:05:06'", SqlMacros.SqlValue(new DateTime(2026, 2, 3, 4, 5, 6), "d", format));
        // de-DE writes 1.5 as "1,5", so this checks that numbers are formatted without the thread
        // culture. The finally block restores the culture for later tests.
        var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
        System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        try { Assert.Equal("update t set x=1.5 where id = 3", SqlMacros.UpdateQuery("t", new Dictionary<string, object> { { "x", 1.5 } }, 3, "id")); }
        finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; }
    }

    [Fact]
    public void StrFindsSubstringsAndTags()
    {
        string html = "ddddd<P>aaa<TABLE><TBODY><b>bbb</b></TBODY><TABLE>dddd</P>";
        // getOuterString returns the whole <TBODY>…</TBODY> block that contains "bb", delimiters
        // included.
        Assert.Equal("<TBODY><b>bbb</b></TBODY>", Str.getOuterString(html, "<TBODY>", "</TBODY>", "bb", 0));
        Assert.Equal("<b>bbb</b>", Str.getSubstring(html, "<b>", "</b>", 0));
        Assert.Equal("bbb", Str.getInnerString(html, "<b>", "</b>", 0));
        Assert.Equal("", Str.getSubstring(html, "<i>", "</i>", 0));
        // ExportTags keeps a nested <a> inside its outer element and also matches an opening tag
        // that has attributes.
        var tags = Str.ExportTags("<a><a>1</a></a><a x=1>2</a>", "a", 0);
        Assert.Equal(new[] { "<a><a>1</a></a>", "<a x=1>2</a>" }, tags);
        // The round trip uses a non-ASCII character, so encoding and decoding must agree on how
        // text becomes bytes.
        Assert.Equal("héllo", Str.Base64Decode(Str.Base64Encode("héllo")));
    }

    [Fact]
    public void ReportTableParsesNestedCellsAndReportsBadRows()
    {
        var r = new XmlTextReader(new System.IO.StringReader("<table><tr><td colspan='2'>A</td><td type='table'><table><tr><td>B</td></tr></table></td></tr></table>"));
        // Read moves the reader onto the <table> element before LoadXml takes over.
        r.Read();
        var t = new Reports.Design.ReportTable();
        Assert.True(t.LoadXml(r));
        // Three columns: the colspan of 2 on the first cell plus the nested-table cell.
        Assert.Equal(3, t.Rows[0].ColumnCount);
        Assert.Equal("A", t.Rows[0].Cells[0].Text);
        Assert.Equal("B", t.Rows[0].Cells[1].Table.Rows[0].Cells[0].Text);

        var row = Reports.Design.ReportTable.Row.FromString("<tr><td type='edit'/><td>C</td></tr>");
        Assert.Equal("C", row.Cells[1].Text);

        // The <td> is never closed. FromString reports this as a cell whose text begins with
        // "Error" and does not throw.
        var bad = Reports.Design.ReportTable.Row.FromString("<tr><td>x</tr>");
        Assert.StartsWith("Error", bad.Cells[0].Text);
    }

    [Fact]
    public void TimeSpanMaskTakesSignAndMinutes()
    {
        var p = new TimeSpanMaskProvider();
        System.ComponentModel.MaskedTextResultHint hint;
        // Position 0 takes a sign but rejects a digit. Position 4 takes 5 but not 6, and position
        // 5 takes any digit, as for minutes 00–59.
        Assert.True(p.VerifyChar('-', 0, out hint));
        Assert.False(p.VerifyChar('1', 0, out hint));
        Assert.True(p.VerifyChar('5', 4, out hint));
        Assert.False(p.VerifyChar('6', 4, out hint));
        Assert.True(p.VerifyChar('9', 5, out hint));
    }
}
