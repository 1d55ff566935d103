/*
 * Checks payroll data built from the loaded periods: period order and contents, which import key
 * links an ARX id to an employee in a given period, and payroll lists where saved rows replace the
 * originals. It also covers time records merged from several sources, hand punch users kept
 * matching the cloud copy, and splitting a date range into week pieces. The constructor loads the
 * periods before each test.
 */
using System;
using System.Linq;
using CMN;
using NEW_EMP;
using NEW_EMP.ARX;
using NEW_EMP.PAY;
using Xunit;

public class PayrollTests
{
    public PayrollTests()
    {
        TestDb.Init();
        Period.Load(new Utils.UI.ProgressForm());
    }

    [Fact]
    public void PeriodsAreLoadedWithTheirEmployeesCardsAndTransactions()
    {
        // Periods come newest first: 11, then 10.
        Assert.Equal(new uint[] { 11, 10 }, Period.Periods.Select(p => p.Id));
        Period p = Period.Get(10);
        Assert.Equal("01/04/2026 - 01/17/2026", p.Interval);
        Assert.Equal("Jones, Bob", p.Employees.Values.First().FullName);
        Assert.Equal(2, p.TimeCards.Count);
        Assert.Equal(TimeSpan.FromHours(8), p.TimeCards[900].EditReg);
        Assert.Equal(2, p.GetTransactions(500).Count);
        Assert.Single(Period.Get(11).GetTransactions(500));
    }

    [Fact]
    public void ImportKeysPickTheLatestLinkNotAfterThePeriod()
    {
        // ARX id 501 links to employee 2 in period 10 and to employee 3 in period 11, and has no
        // link yet in period 9, which gives null.
        Assert.Equal(2u, ImportKey.ByARX(501, 10).EmployeeId);
        Assert.Equal(3u, ImportKey.ByARX(501, 11).EmployeeId);
        Assert.Null(ImportKey.ByARX(501, 9));
        Assert.Single(ImportKey.EmployeeKeys(2, 11));
        Assert.Empty(ImportKey.EmployeeKeys(3, 10));
        // Without a period, all links are returned: two in total across employees 2 and 3.
        Assert.Equal(2, ImportKey.EmployeeKeys(2).Count + ImportKey.EmployeeKeys(3).Count);
    }

    [Fact]
    public void PayrollsOfAnEmployeeAreOverriddenBySavedOnes()
    {
        var list = Payroll.PayrollsForEmployee(1, new TimeRecordFilter());
        Assert.Equal(2, list.Count);
        // Period 10 shows its saved version, marked "(MOD)" with Reg -90. With Original set, the
        // same period shows as "№10" with Reg 480, which is eight hours in minutes, and rate 12.5.
        Assert.Equal("№11 01/18/2026 - 01/31/2026", list[0].Info);
        Assert.Equal("01/04/2026 - 01/17/2026 (MOD)", list[1].Info);
        Assert.Equal(-90, list[1].Reg);

        var originals = Payroll.PayrollsForEmployee(1, new TimeRecordFilter() { Original = true });
        Assert.Equal("№10 01/04/2026 - 01/17/2026", originals[1].Info);
        Assert.Equal(480, originals[1].Reg);
        Assert.Equal(12.5f, originals[1].Rate);
    }

    [Fact]
    public void RecordsMergeSavedHandPunchSignatureAndAcroprint()
    {
        Payroll pay = Payroll.PayrollsForEmployee(1, new TimeRecordFilter())[1];
        Assert.True(pay.LoadRecords(TestDb.Conn, new TimeRecordFilter()));
        // Records are ordered by code across ARX, hand punch ("hp_") and signature ("sign_in_")
        // sources. Record 1 carries the saved time 16:30 and a database id, while the original
        // filter gives back the ARX time 16:00.
        Assert.Equal(new[] { "arx01-05-2026_7000", "arx01-05-2026_7001", "hp_1_1", "hp_100_1", "sign_in_1" }, pay.Records.Select(r => r.Code));
        Assert.Equal(new DateTime(2026, 1, 5, 16, 30, 0), pay.Records[1].Time);
        Assert.True(pay.Records[1].Id > 0);
        Assert.True(pay.Records[4].IsPSS);
        Assert.Equal(HandPunchLocation.FRONTDESK, pay.Records[3].Location);

        Assert.True(pay.LoadRecords(TestDb.Conn, new TimeRecordFilter() { Original = true }));
        Assert.Equal(new DateTime(2026, 1, 5, 16, 0, 0), pay.Records[1].Time);
        Assert.True(pay.Records[1].IsARX);
    }

    [Fact]
    public void HandPunchUsersAreKeptInStepWithTheCloud()
    {
        string err = "";
        var user = new HandPunchUser(HandPunchLocation.CHINESE, "222-22-2222", "77");
        Assert.True(HandPunchHelper.AddUser(user, Employee.Get(2), ref err), err);
        Assert.True(HandPunchHelper.UpdateUserCode(user, "78", ref err), err);
        var cloud = HandPunchHelper.GetFromCloud().Single(x => x.SSN == "222-22-2222");
        Assert.Equal("78", cloud.Code);
        Assert.Equal("Jones", cloud.Lastname);

        // These rows are written straight into handpunch.employees, so Load with true must pick up
        // both the new row and the changed template. Location 2 is read back as AHOPE.
        TestDb.Exec("insert into handpunch.employees (Location, SSN, Code, Template) values (2, '333-33-3333', '5', 'T1')");
        TestDb.Exec("update handpunch.employees set Template = 'T2' where SSN = '222-22-2222'");
        Assert.True(HandPunchHelper.Load(TestDb.Conn, true));
        Assert.Equal("5", HandPunchHelper.GetUser(HandPunchLocation.AHOPE, "333-33-3333").Code);
        Assert.Equal("T2", HandPunchHelper.GetUser(HandPunchLocation.CHINESE, "222-22-2222").Template);

        // After the delete, the user is gone both from the list reloaded with Load and from the
        // cloud list.
        Assert.True(HandPunchHelper.DeleteUser(HandPunchHelper.GetUser(HandPunchLocation.CHINESE, "222-22-2222"), ref err), err);
        Assert.True(HandPunchHelper.Load(TestDb.Conn));
        Assert.False(HandPunchHelper.HasUser(HandPunchLocation.CHINESE, "222-22-2222"));
        Assert.DoesNotContain(HandPunchHelper.GetFromCloud(), x => x.SSN == "222-22-2222");
    }

    [Fact]
    public void PeriodsAreSplitByWeeks()
    {
        // Wednesday to the Wednesday two weeks later
        DateTime from = new DateTime(2026, 1, 7), to = new DateTime(2026, 1, 21);
        // January 7 2026 is a Wednesday. Payroll pieces end on Saturday and restart on Sunday,
        // giving 7–10, 11–17 and 18–21. Acroprint pieces end on Sunday and restart on Monday,
        // giving 7–11, 12–18 and 19–21.
        Assert.Equal(new[] { 7, 10, 11, 17, 18, 21 }, Payroll.SplitByWeeks(from, to).Select(d => d.Day));
        Assert.Equal(new[] { 7, 11, 12, 18, 19, 21 }, Acroprint.AcroprintWork.SplitByWeeks(from, to).Select(d => d.Day));
    }
}
