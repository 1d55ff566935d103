using System.Linq;
using System.Windows.Forms;
using NEW_EMP;
using NEW_EMP.PAY;
using Xunit;

public class MainFormTests
{
    public MainFormTests()
    {
        TestDb.Init();
        NEW_EMP.ARX.Period.Load(new Utils.UI.ProgressForm());
    }

    static T Find<T>(Form form, string name) where T : Control
    {
        return (T)form.Controls.Find(name, true).Single();
    }

    [Fact]
    public void ChoosingAnEmployeeFillsTheTabs()
    {
        var form = new Employees.MainForm(TestDb.Service);
        form.Show();
        var employees = Find<ListBox>(form, "lstEmployees");
        employees.SelectedItem = Employee.Get(1);

        Assert.Equal(3, Find<DataGridView>(form, "gvChart").Rows.Count);
        Assert.Equal("01/10/2024", Find<DataGridView>(form, "gvChart")["ccDate", 0].Value);
        Assert.Equal("front door", Find<DataGridView>(form, "gvEquipment")["eqComment", 0].Value);
        Assert.Equal(2, Find<DataGridView>(form, "gvExams").Rows.Count);
        Assert.Equal("Safety", Find<DataGridView>(form, "gvTrainings")["ctTitle", 0].Value);
        Assert.Equal("PSS: Visits: PSS, Administrative", Find<Label>(form, "lblPSS").Text);
        Assert.StartsWith("Roles: Visits: SFCG, PSS", Find<Label>(form, "lblRoles").Text);
        Assert.Equal(2, Find<ListBox>(form, "lstPayrolls").Items.Count);
        form.Close();
    }

    [Fact]
    public void EditRegSavesTheSignedTime()
    {
        Payroll pay = Payroll.PayrollsForEmployee(2, new TimeRecordFilter()).Single();
        TestDb.AcceptNextDialog(f => f.Controls[0].Controls.OfType<MaskedTextBox>().Single().Text = "-01:30");
        Assert.True(new EditReg(pay).Execute());
        Assert.True(pay.Id > 0);
        var saved = new Payroll.List_t();
        Payroll.LoadList(CMN.DB.QueryCommand("select * from payrolls where id = " + pay.Id, TestDb.Conn), saved);
        Assert.Equal(-90, saved[0].Reg);
    }
}
