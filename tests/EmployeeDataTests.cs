/*
 * Checks the equipment widget and the PSS enroll text, and runs one Equipment record through save,
 * update, reload and delete. It also checks chart type permissions, config reading and number
 * parsing. Grid is shared with the chart tests.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using NEW_EMP;
using Xunit;

public class EmployeeDataTests
{
    public EmployeeDataTests() { TestDb.Init(); }

    /// <summary>
    /// Each column gets c as both its name and header. Because AllowUserToAddRows is false,
    /// Rows.Count counts only the rows the widget adds.
    /// </summary>
    public static DataGridView Grid(params string[] columns)
    {
        var gv = new DataGridView { AllowUserToAddRows = false };
        foreach (string c in columns) gv.Columns.Add(c, c);
        return gv;
    }

    [Fact]
    public void EquipmentWidgetShowsARowPerType()
    {
        var gv = Grid("eqTitle", "eqDate", "eqDateTo", "eqComment");
        new EmployeeEquipmentWidget(gv).SetEmployee(Employee.Get(1));
        Assert.Equal(2, gv.Rows.Count);
        Assert.Equal("Keys", gv["eqTitle", 0].Value);
        Assert.Equal("01/02/2024", gv["eqDate", 0].Value);
        Assert.Equal("01/02/2025", gv["eqDateTo", 0].Value);
        Assert.Equal("front door", gv["eqComment", 0].Value);
        Assert.Equal("Laptop", gv["eqTitle", 1].Value);
        Assert.Null(gv["eqDate", 1].Value);
    }

    [Fact]
    public void PSSEnrollInfoListsVisits()
    {
        Assert.Equal("Visits: PSS, Administrative", new PSSEnrollInfo(Employee.Get(1)).Text);
        Assert.Equal("", new PSSEnrollInfo(Employee.Get(2)).Text);
    }

    [Fact]
    public void ItemIsSavedAndUpdated()
    {
        var eq = new Equipment(2, 2);
        eq.set("date", new DTime(new DateTime(2026, 4, 5)));
        // The save must give the record a positive Id, which the update and the reload below rely
        // on.
        Assert.True(eq.DBSaveMessage(TestDb.Conn));
        Assert.True(eq.Id > 0);
        Assert.True(eq.DBUpdateMessage(TestDb.Conn, "comment", "it's new"));
        var list = new Equipment.List_t();
        // The record is reloaded by id, so the apostrophe in "it's new" and the date must both
        // come back unchanged.
        Equipment.LoadList(CMN.DB.QueryCommand("select * from equipments where id = " + eq.Id, TestDb.Conn), list);
        Assert.Equal("it's new", list[0].Comment);
        Assert.Equal(new DateTime(2026, 4, 5), list[0].Date);
        Assert.True(list[0].DBDeleteMessage(TestDb.Conn));
    }

    [Fact]
    public void ChartTypePermissionNeedsARoleOfTheUser()
    {
        // Type 1 is permitted and type 3 is not for the current user, who has the "training" role.
        Assert.True(ChartType.Types[1].HasPermission());
        Assert.False(ChartType.Types[3].HasPermission());
        Assert.True(CMN.User.Current.HasRole("training"));
    }

    [Fact]
    public void ConfigIsRead()
    {
        string path = Path.GetTempFileName();
        // Lines are key=value. A color can be #rrggbb hex or a color name, and the "junk" line has
        // no '='; the other three values must still be read.
        File.WriteAllLines(path, new[] { "visitedbgcolor=#102030", "plannedfcolor=Blue", "server=db.local", "junk" });
        Global.Config.Path = path;
        Global.Config.Reconfig();
        Assert.Equal(Color.FromArgb(0x10, 0x20, 0x30), Global.Config.VisitedBGColor);
        Assert.Equal(Color.Blue, Global.Config.PlannedFColor);
        Assert.Equal("db.local", Global.Server);
    }

    [Fact]
    public void DoubleTakesEitherDecimalMark()
    {
        // Comma and dot both give 1.5, and an empty string gives 0.
        Assert.Equal(1.5, Global.ToDouble("1,5"));
        Assert.Equal(1.5, Global.ToDouble("1.5"));
        Assert.Equal(0, Global.ToDouble(""));
    }
}
