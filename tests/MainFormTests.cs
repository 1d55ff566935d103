/*
 * Drives the main window through its controls. Choosing an employee in the list fills the grids,
 * labels and payroll list. Double-clicking the new row of the exams or trainings grid adds a
 * record after dialogs are answered, and the record is then read back from its table. EditReg is
 * run with a typed signed time. The constructor also loads the periods before each test.
 */
using System;
using System.Linq;
using System.Reflection;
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
        // Find searches nested controls too, and Single throws if the name is missing or appears
        // more than once.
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
        Assert.Equal(3, Find<DataGridView>(form, "gvExams").Rows.Count);
        Assert.Equal("Safety", Find<DataGridView>(form, "gvTrainings")["ctTitle", 0].Value);
        Assert.Equal("PSS: Visits: PSS, Administrative", Find<Label>(form, "lblPSS").Text);
        Assert.StartsWith("Roles: Visits: SFCG, PSS", Find<Label>(form, "lblRoles").Text);
        Assert.Equal(2, Find<ListBox>(form, "lstPayrolls").Items.Count);
        form.Close();
    }

    // double-clicks a cell of a grid of the main window, as the mouse does
    static void DoubleClick(DataGridView gv, string column, int row)
    {
        // OnCellMouseDoubleClick is protected, so it is called through reflection. The event
        // carries the column's index, the row, a zero mouse position and a left button with a
        // click count of 2.
        typeof(DataGridView).GetMethod("OnCellMouseDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(gv,
            new object[] { new DataGridViewCellMouseEventArgs(gv.Columns[column].Index, row, 0, 0, new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0)) });
    }

    // answers the type question with the item at index, then the date question with the date
    static void AnswerTypeAndDate(int index, DateTime date)
    {
        // The date answer is queued only while the type dialog is being handled, so the two
        // answers come in the order the dialogs open. Both reach their control through
        // Controls[0].Controls[0], which depends on each dialog's layout.
        TestDb.AcceptNextDialog(f =>
        {
            ((ListBox)f.Controls[0].Controls[0]).SelectedIndex = index;
            TestDb.AcceptNextDialog(d => ((DateTimePicker)d.Controls[0].Controls[0]).Value = date);
        });
    }

    [Fact]
    public void ExamsAndTrainingsAreListedByDateAndAddedOnTheNewRow()
    {
        var form = new Employees.MainForm(TestDb.Service);
        form.Show();
        var employees = Find<ListBox>(form, "lstEmployees");
        var ex = Find<DataGridView>(form, "gvExams");
        var tr = Find<DataGridView>(form, "gvTrainings");
        employees.SelectedItem = Employee.Get(1);
        // NewRowIndex 2 means two exams are listed above the new row, which the form keeps.
        Assert.Equal(2, ex.NewRowIndex);
        Assert.Equal("Oral", ex["ceTitle", 0].Value);
        Assert.Equal("", ex["cePass", 0].Value);
        Assert.Equal("03/01/2024", ex["ceDate", 1].Value);
        Assert.Equal("Pass", ex["cePass", 1].Value);
        Assert.Equal("90", ex["ceScore", 1].Value);
        Assert.Equal(2, tr.NewRowIndex);
        Assert.Equal("Safety", tr["ctTitle", 0].Value);
        Assert.Equal("In Service", tr["ctType", 0].Value);
        Assert.Equal("Initial", tr["ctType", 1].Value);
        // Hours show as hh:mm, so an hour and a half reads "01:30".
        Assert.Equal("01:30", tr["ctHours", 1].Value);

        // the new row of an employee with none adds an exam and a training; Cancel adds nothing
        employees.ClearSelected();
        employees.SelectedItem = Employee.Get(2);
        // Cancelling the first dialog must add nothing, so the new row stays at index 0.
        TestDb.AcceptNextDialog(null, DialogResult.Cancel);
        DoubleClick(ex, "ceDate", ex.NewRowIndex);
        Assert.Equal(0, ex.NewRowIndex);
        // Index 1 in the exam type list gives "Written", stored as type 1; index 0 in the training
        // list gives "In Service", stored as type 0.
        AnswerTypeAndDate(1, new DateTime(2026, 6, 1));
        DoubleClick(ex, "ceDate", ex.NewRowIndex);
        Assert.Equal("06/01/2026", ex["ceDate", 0].Value);
        Assert.Equal("Written", ex["ceTitle", 0].Value);
        Assert.Equal(1, ex.NewRowIndex);
        AnswerTypeAndDate(0, new DateTime(2026, 7, 2));
        DoubleClick(tr, "ctDate", tr.NewRowIndex);
        Assert.Equal("In Service", tr["ctTitle", 0].Value);
        Assert.Equal("In Service", tr["ctType", 0].Value);
        Assert.Equal(1, tr.NewRowIndex);
        form.Close();

        // The rows are read straight from the tables after the form closes, showing the adds were
        // stored and not only shown.
        var exams = new Exam.List_t();
        Exam.LoadList(CMN.DB.QueryCommand("select * from exams where employee = 2", TestDb.Conn), exams);
        Assert.Equal(new DateTime(2026, 6, 1), exams.Single().Date);
        Assert.Equal("Written", exams.Single().Title);
        Assert.Equal(1u, exams.Single().getUInt("type"));
        var trainings = new Training.List_t();
        Training.LoadList(CMN.DB.QueryCommand("select * from trainings where employee = 2", TestDb.Conn), trainings);
        Assert.Equal(new DateTime(2026, 7, 2), trainings.Single().Date);
        Assert.Equal("In Service", trainings.Single().Title);
        Assert.Equal(0u, trainings.Single().Type);
    }

    [Fact]
    public void EditRegSavesTheSignedTime()
    {
        Payroll pay = Payroll.PayrollsForEmployee(2, new TimeRecordFilter()).Single();
        // "-01:30" typed into the masked box is saved as -90: one hour thirty is 90 minutes, and
        // the sign is kept.
        TestDb.AcceptNextDialog(f => f.Controls[0].Controls.OfType<MaskedTextBox>().Single().Text = "-01:30");
        Assert.True(new EditReg(pay).Execute());
        Assert.True(pay.Id > 0);
        var saved = new Payroll.List_t();
        Payroll.LoadList(CMN.DB.QueryCommand("select * from payrolls where id = " + pay.Id, TestDb.Conn), saved);
        Assert.Equal(-90, saved[0].Reg);
    }
}
