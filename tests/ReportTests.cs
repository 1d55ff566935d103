/*
 * Builds each report and checks its rows, or the CSV it writes. Covered are birthday, enroll,
 * expired chart, trainings, chart and application reports, the badge page layout and the list of
 * export entries. Names picks out the rows that hold employee names.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using Employees.DataModel.Reports;
using NEW_EMP;
using NEW_EMP.Reports;
using Reports;
using TELBELIA.Report.PrintService.Common;
using Xunit;

public class ReportTests
{
    public ReportTests() { TestDb.Init(); }

    /// <summary>
    /// Names are the first cells that contain a comma, since employees are written "Last, First".
    /// </summary>
    static string[] Names(Document report)
    {
        report.Create();
        return report.Rows().Where(r => r.Length > 0 && r[0].Contains(",")).Select(r => r[0]).ToArray();
    }

    [Fact]
    public void BirthdayReportListsEnrolledEmployeesByNextBirthday()
    {
        Assert.Equal(new[] { "Smith, Ann B" }, Names(new BirthdayReport(1)));
        var report = new BirthdayReport(0);
        report.Create();
        var rows = report.Rows().Where(r => r.Length == 2).ToList();
        Assert.Equal(2, rows.Count);
        // next gives this year's birthday unless it is more than a month past, in which case it
        // gives next year's. Run in May 2026, March 5 becomes 2027-03-05 while December 20 stays
        // 2026-12-20, so Bob comes first. Age is the birthday's year minus 1980.
        Func<int, int, DateTime> next = (month, day) => new DateTime(DateTime.Now.Year, month, day) < DateTime.Now.AddMonths(-1) ? new DateTime(DateTime.Now.Year + 1, month, day) : new DateTime(DateTime.Now.Year, month, day);
        DateTime ann = next(3, 5), bob = next(12, 20);
        Assert.Equal(ann < bob ? "Smith, Ann B" : "Jones, Bob", rows[0][0]);
        Assert.Contains(rows, r => r[0] == "Smith, Ann B" && r[1] == "March 5, Age: " + (ann.Year - 1980));
    }

    [Fact]
    public void EnrollReportSortsByNameOrEnrollDate()
    {
        Assert.Equal(new[] { "Jones, Bob", "Smith, Ann B" }, Names(new EnrollReport(0, null)));
        // A null sorting orders by name ascending. Enroll date and descending name both put Ann
        // first.
        Assert.Equal(new[] { "Smith, Ann B", "Jones, Bob" }, Names(new EnrollReport(0, new SortingModel { Name = DepartmentReportExporter.ENROLL_DATE })));
        Assert.Equal(new[] { "Smith, Ann B", "Jones, Bob" }, Names(new EnrollReport(0, new SortingModel { Name = DepartmentReportExporter.CLIENT_NAME, Descending = true })));
        var report = new EnrollReport(1, null);
        report.Create();
        Assert.Equal("Personal Care", report.Rows()[0][0]);
        Assert.Equal("01/01/2020", report.Rows().Last()[1]);
    }

    [Fact]
    public void ExpiredChartReportListsWhatIsMissingOrExpiring()
    {
        string path = Path.GetTempFileName();
        new ExpiredChartReport(1).InCSV(path);
        string csv = File.ReadAllText(path);
        // Cells are quoted and may hold a newline. "CPR ( 01/10/2026) " is Ann's expiring item,
        // and no License line follows her name.
        Assert.StartsWith("\"Personal Care\n\"", csv);
        Assert.Contains("\"Smith, Ann B (555-1111)\"\n\"CPR ( 01/10/2026) \"\n", csv);
        Assert.DoesNotContain("License", csv.Substring(csv.IndexOf("Smith")));
        Assert.Contains("Adams, Cid", csv);

        var all = new ExpiredChartReport(0);
        all.Create();
        var rows = all.Rows().Select(r => r[0]).ToList();
        // Bob has no chart dates at all (row 1 of the chart report below is empty), so both CPR
        // and License follow his name.
        Assert.Equal(new[] { "Jones, Bob (555-2222)", "CPR", "License" }, rows.Skip(rows.IndexOf("Jones, Bob (555-2222)")).Take(3));
    }

    [Fact]
    public void TrainingsAreWrittenByEmployeeAndDate()
    {
        string path = Path.GetTempFileName();
        new TrainingsReport(1).TrainingInCSV(path);
        // The header's first cell is empty. Each employee takes a one-cell line with their
        // trainings after it, so Adams, who has none, is followed straight by Smith.
        Assert.Equal(new[] {
            "\"\",\"Date\",\"Type\",\"Hours\",\"Title\"",
            "\"Adams, Cid\"",
            "\"Smith, Ann B\"",
            "\"02/01/2023\",\"In Service\",\"01:00\",\"Safety\"",
            "\"05/01/2024\",\"Initial\",\"01:30\",\"First aid\"" }, File.ReadAllLines(path));
        var report = new TrainingsReport(0);
        report.Create();
        // One-cell rows are the employee names, in name order.
        Assert.Equal(new[] { "Adams, Cid", "Jones, Bob", "Smith, Ann B" }, report.Rows().Where(r => r.Length == 1).Select(r => r[0]));
    }

    [Fact]
    public void ChartReportShowsEachTypesDate()
    {
        var report = new ChartReport(0, null, null);
        report.Create();
        var rows = report.Rows();
        Assert.Equal(new[] { "Employee", "CPR", "License", "Background" }, rows[0]);
        Assert.Equal(new[] { "Jones, Bob", "", "", "" }, rows[1]);
        Assert.Equal(new[] { "Smith, Ann B", "01/10/2024", "05/05/2023", "" }, rows[2]);
        Assert.Equal(new[] { "Adams, Cid" }, Names(new ChartReport(1, null, new[] { 3 })));
    }

    [Fact]
    public void ApplicationReportListsFutureEnrollments()
    {
        var report = new ApplicationReport(1, new SortingModel { Name = DepartmentReportExporter.NAME });
        report.Create();
        // The last row holds the employee and the date ten days from now in MM/dd/yyyy.
        Assert.Equal(new[] { "Adams, Cid", DTime.ToMMddyyyy(DateTime.Now.Date.AddDays(10), "/") }, report.Rows().Last());
        Assert.Empty(Names(new ApplicationReport(2, null)));
    }

    [Fact]
    public void BadgePageHoldsUpToEightEmployees()
    {
        var badge = Badge35225.All.Single();
        Assert.Equal("Plain", badge.Name);
        Assert.Equal(new RectangleF(0.25f, 0.5f, 1.5f, 1.25f), Badge35225.ReadFromConfig("0.25, 0.5, 1.5, 1.25"));
        var emps = Enumerable.Repeat(Employee.Get(1), 9).ToArray();
        // One pixel per slot is sampled at 300 dots per inch, with two columns 3.5 inches apart
        // and rows 2.25 inches apart. Slot 5 is x = (1.5 + 3.5) × 300 = 1500 and y = (1.1 + 2.25 ×
        // 2) × 300 = 1680. A pixel that is not white counts as drawn.
        Func<Bitmap, int, bool> drawn = (img, slot) => img.GetPixel((int)((1.5 + 3.5 * (slot % 2)) * 300), (int)((1.1 + 2.25 * (slot / 2)) * 300)).ToArgb() != Color.White.ToArgb();
        var page = (Bitmap)EmployeeBadge.BadgePage35225(badge, emps, 0, "Personal Care");
        Assert.True(Enumerable.Range(0, 8).All(s => drawn(page, s)));
        // Starting at index 8 of nine employees leaves one, so only slot 0 is drawn, while a full
        // page fills all eight slots.
        page = (Bitmap)EmployeeBadge.BadgePage35225(badge, emps, 8, "Personal Care");
        Assert.True(drawn(page, 0));
        Assert.False(drawn(page, 1));
    }

    [Fact]
    public void ReportEntriesAreNamedByExport()
    {
        var all = DepartmentReportExporter.All();
        Assert.Equal(11, all.Count);
        Assert.Equal("Pdf", all[0].Name);
        Assert.Equal("Csv", all[3].Name);
        // The description of the first entry's type is its display name.
        Assert.Equal("Chart Check Report", Common.Extensions.EnumerationExtensions.Description(all[0].Type));
    }
}
