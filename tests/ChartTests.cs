/*
 * Checks that the chart widget fills a grid with one row per chart type, showing dates, expiry,
 * required text, files text and a row color. It also checks that a file added through
 * NetworkFilePackage shows up in the files column of its type's row.
 */
using System;
using System.Drawing;
using System.IO;
using NEW_EMP;
using Utils;
using Xunit;

public class ChartTests
{
    public ChartTests() { TestDb.Init(); }

    /// <summary>
    /// Builds a bare grid with the column names the widget writes to, then lets the widget fill it
    /// for emp.
    /// </summary>
    static System.Windows.Forms.DataGridView Chart(Employee emp)
    {
        var gv = EmployeeDataTests.Grid("ccTitle", "ccDate", "ccValue", "ccExpired", "cRequired", "ccFiles");
        new EmployeeChartWidget(gv).SetEmployee(emp);
        return gv;
    }

    [Fact]
    public void ChartWidgetShowsARowPerType()
    {
        var gv = Chart(Employee.Get(1));
        Assert.Equal(3, gv.Rows.Count);
        Assert.Equal("CPR", gv["ccTitle", 0].Value);
        Assert.Equal("01/10/2024", gv["ccDate", 0].Value);
        Assert.Equal("01/10/2026", gv["ccExpired", 0].Value);
        Assert.Equal("Required (default)", gv["cRequired", 0].Value);
        Assert.Equal(Color.LightGreen, gv.Rows[0].DefaultCellStyle.BackColor);

        Assert.Equal("L-55", gv["ccValue", 1].Value);
        Assert.Equal("05/05/2027", gv["ccExpired", 1].Value);
        Assert.Equal("Optional", gv["cRequired", 1].Value);
        Assert.Equal(Color.Gray, gv.Rows[1].DefaultCellStyle.BackColor);

        Assert.Equal("Background", gv["ccTitle", 2].Value);
        Assert.Null(gv["ccDate", 2].Value);
        // The expected texts keep the widget's own spacing, so "Optional( default)" differs from
        // "Required (default)" on purpose.
        Assert.Equal("Optional( default)", gv["cRequired", 2].Value);
        Assert.Equal("", gv["ccFiles", 2].Value);
    }

    [Fact]
    public void AddedFilesShowInTheFilesColumn()
    {
        Employee emp = Employee.Get(2);
        string file = Path.GetTempFileName();
        File.WriteAllText(file, "scan");
        TestDb.AcceptNextDialog();
        Assert.True(NetworkFilePackage.AddWithDate(new NetworkFileParams(ChartItem.FileSection, ChartItem.FilesUID(emp.SSN, 1)), new[] { file }, false));

        var gv = Chart(emp);
        // The file was added under chart type 1, and that type is row 0. Its cell reads the count
        // and today's date in MM/dd/yyyy form, while row 1 stays empty.
        Assert.Equal("1 file(s), " + DTime.ToMMddyyyy(DateTime.Today, "/"), gv["ccFiles", 0].Value);
        Assert.Equal("", gv["ccFiles", 1].Value);
        NetworkFile stored = ChartItem.Files(emp, ChartType.Types[1]).Files(null)[0];
        Assert.Equal("scan", File.ReadAllText(stored.FullPath));
        // The source file still exists after the add, and the stored copy holds its text.
        Assert.True(File.Exists(file));
    }
}
