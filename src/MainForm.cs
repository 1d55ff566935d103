/*
 * Builds the main window of the personnel program. It has an employee list on the left, a
 * department picker with badge printing on top, and tabs for chart, equipment, exams and
 * trainings, enroll info, payroll and department reports. Choosing an employee runs SetEmployee,
 * which hands the selection to each widget, refreshes the enroll texts and the payroll list, and
 * then calls ShowRecords to fill in the time records of the chosen payroll. Editors re-run
 * SetEmployee or ShowRecords after a successful edit. The selected employee, payroll, report and
 * department are read from the controls on each use instead of being kept in fields.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Common.Extensions;
using Employees.DataModel.Reports;
using NEW_EMP;
using NEW_EMP.ARX;
using NEW_EMP.PAY;
using Reports;

namespace Employees
{
    /// <summary>
    /// The employees, and for the chosen one the chart, equipment, exams, enroll info and payroll; badges and department reports
    /// </summary>
    public class MainForm : Form
    {
        private ListBox employees_ = new ListBox();
        private ComboBox departments_ = new ComboBox();
        private EmployeeChartWidget chart_;
        private EmployeeEquipmentWidget equipment_;
        private EmployeeExamsWidget exams_;
        private Label pssText_ = new Label();
        private Label roleText_ = new Label();
        private ListBox payrolls_ = new ListBox();
        private DataGridView records_;
        private ComboBox reports_ = new ComboBox();
        private ComboBox sorting_ = new ComboBox();
        private CheckBox descending_ = new CheckBox();
        private TextBox ids_ = new TextBox();

        public MainForm(HRApplicationService service)
        {
            Text = "Personal - " + service.CurrentUserName;
            Width = 1100;
            Height = 700;

            TabControl tabs = new TabControl();
            tabs.Dock = DockStyle.Fill;
            Controls.Add(tabs);

            employees_.Name = "lstEmployees";
            employees_.Dock = DockStyle.Left;
            employees_.Width = 250;
            // Multiple selection serves badge printing. The tabs use SelectedItem, which is the
            // first of the selected employees.
            employees_.SelectionMode = SelectionMode.MultiExtended;
            employees_.DisplayMember = "FullName";
            // The employee list is filled once, when the form is built.
            employees_.Items.AddRange(Employee.AllEmployees().ToArray());
            employees_.SelectedIndexChanged += (s, e) => SetEmployee();
            Controls.Add(employees_);

            FlowLayoutPanel top = Flow(DockStyle.Top);
            top.Controls.Add(new Label() { Text = "Department", AutoSize = true, Anchor = AnchorStyles.Left });
            departments_.DropDownStyle = ComboBoxStyle.DropDownList;
            departments_.Width = 200;
            // Index 0 is "All", so department names start at index 1. The Department property
            // subtracts one to map the index back into Deps.Values.
            departments_.Items.Add("All");
            departments_.Items.AddRange(Department.Deps.Values.Select(d => d.Name).ToArray());
            departments_.SelectedIndex = 0;
            top.Controls.Add(departments_);
            top.Controls.Add(Button("Print Badges", PrintBadges));
            Controls.Add(top);

            // Grid takes pairs, each a column's name followed by its header text.
            DataGridView chart = Grid("gvChart", "ccTitle", "Title", "ccDate", "Date", "ccValue", "Value", "ccExpired", "Expires", "cRequired", "Required", "ccFiles", "Files");
            chart_ = new EmployeeChartWidget(chart);
            Tab(tabs, "Chart", chart);

            DataGridView equipment = Grid("gvEquipment", "eqTitle", "Equipment", "eqDate", "Date", "eqDateTo", "Date To", "eqComment", "Comment");
            equipment_ = new EmployeeEquipmentWidget(equipment);
            Tab(tabs, "Equipment", equipment);

            DataGridView exams = Grid("gvExams", "ceDate", "Date", "ceTitle", "Exam", "ceScore", "Score", "cePass", "Result");
            DataGridView trainings = Grid("gvTrainings", "ctDate", "Date", "ctType", "Type", "ctHours", "Hours", "ctTitle", "Training");
            // Only the exams and trainings grids get a new-row line; Grid turns it off for every
            // other grid.
            exams.AllowUserToAddRows = trainings.AllowUserToAddRows = true;
            exams_ = new EmployeeExamsWidget(exams, trainings);
            SplitContainer split = new SplitContainer() { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
            split.Panel1.Controls.Add(exams);
            split.Panel2.Controls.Add(trainings);
            Tab(tabs, "Exams and Trainings", split);

            FlowLayoutPanel enroll = Flow(DockStyle.Fill);
            enroll.FlowDirection = FlowDirection.TopDown;
            pssText_.Name = "lblPSS";
            roleText_.Name = "lblRoles";
            pssText_.AutoSize = roleText_.AutoSize = true;
            enroll.Controls.Add(pssText_);
            // The enroll info objects are built at click time, so they use the employee selected
            // then. Edit ignores the click when no employee is selected.
            enroll.Controls.Add(Button("Edit PSS Visits", () => Edit(new PSSEnrollInfo(Employee))));
            enroll.Controls.Add(roleText_);
            enroll.Controls.Add(Button("Edit Roles", () => Edit(new EmployeeRoleInfo(Employee))));
            Tab(tabs, "Enroll", enroll);

            records_ = Grid("gvRecords", "trTime", "Time", "trCode", "Code", "trLocation", "Location", "trComment", "Comment");
            records_.CellDoubleClick += (s, e) =>
            {
                // Header cells give a RowIndex of -1. Those cells, and rows without a TimeRecord
                // tag, are ignored.
                TimeRecord rec = e.RowIndex < 0 ? null : records_.Rows[e.RowIndex].Tag as TimeRecord;
                if (rec != null && new EditTimeRecord(rec).Execute()) ShowRecords();
            };
            payrolls_.Name = "lstPayrolls";
            payrolls_.Dock = DockStyle.Left;
            payrolls_.Width = 300;
            payrolls_.DisplayMember = "Info";
            payrolls_.SelectedIndexChanged += (s, e) => ShowRecords();
            FlowLayoutPanel payButtons = Flow(DockStyle.Top);
            // SetEmployee sits outside the if, so the tabs reload even when no employee is
            // selected.
            payButtons.Controls.Add(Button("Acroprint Import", () => { if (Employee != null) using (ImportForm f = new ImportForm(Employee)) f.ShowDialog(); SetEmployee(); }));
            payButtons.Controls.Add(Button("Edit Reg", () => { if (Payroll != null && new EditReg(Payroll).Execute()) { Payroll.Add(Payroll); SetEmployee(); } }));
            Tab(tabs, "Payroll", records_, payrolls_, payButtons);

            FlowLayoutPanel reports = Flow(DockStyle.Fill);
            reports_.DropDownStyle = sorting_.DropDownStyle = ComboBoxStyle.DropDownList;
            reports_.Width = 300;
            // Each report is wrapped in a KeyItem keyed by its type number, with the report model
            // kept as the item's value. The Report property casts that value back.
            reports_.Items.AddRange(DepartmentReportExporter.All().Select(r => new Utils.Dialog.KeyItem((int)r.Type, r.Type.Description() + " - " + r.Name, r)).ToArray());
            reports_.SelectedIndexChanged += (s, e) =>
            {
                sorting_.Items.Clear();
                // A report without sorting options gets an empty list, and its sorting and
                // descending controls are disabled. The ids box is enabled only for the chart
                // check report.
                sorting_.Items.AddRange(Report.Sorting ?? new string[0]);
                sorting_.Enabled = descending_.Enabled = Report.Sorting != null;
                ids_.Enabled = Report.Type == DepartmentReportType.ChartCheckReport;
            };
            descending_.Text = "Descending";
            reports.Controls.Add(reports_);
            reports.Controls.Add(sorting_);
            reports.Controls.Add(descending_);
            reports.Controls.Add(new Label() { Text = "Employee ids", AutoSize = true });
            reports.Controls.Add(ids_);
            reports.Controls.Add(Button("Export", Export));
            // This is set after the handler is attached, so the first report's controls are set up
            // as well.
            reports_.SelectedIndex = 0;
            Tab(tabs, "Department Reports", reports);
        }

        Employee Employee { get { return employees_.SelectedItem as Employee; } }
        Payroll Payroll { get { return payrolls_.SelectedItem as Payroll; } }
        /// <summary>
        /// The cast needs a selected item. The constructor selects the first report for that
        /// reason.
        /// </summary>
        DepartmentReportModel Report { get { return (DepartmentReportModel)((Utils.Dialog.KeyItem)reports_.SelectedItem).Value; } }
        /// <summary>
        /// ElementAt relies on Deps.Values enumerating in the same order it had when the combo box
        /// was filled.
        /// </summary>
        Department Department { get { return departments_.SelectedIndex > 0 ? Department.Deps.Values.ElementAt(departments_.SelectedIndex - 1) : null; } }

        static DataGridView Grid(string name, params string[] columns)
        {
            DataGridView gv = new DataGridView();
            gv.Name = name;
            gv.Dock = DockStyle.Fill;
            gv.AllowUserToAddRows = false;
            gv.ReadOnly = true;
            gv.RowHeadersVisible = false;
            gv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            // Columns come in name and header pairs: four strings give two columns.
            for (int i = 0; i < columns.Length; i += 2) gv.Columns.Add(columns[i], columns[i + 1]);
            return gv;
        }

        static FlowLayoutPanel Flow(DockStyle dock)
        {
            return new FlowLayoutPanel() { Dock = dock, AutoSize = true };
        }

        static Button Button(string text, Action click)
        {
            Button b = new Button() { Text = text, AutoSize = true };
            b.Click += (s, e) => click();
            return b;
        }

        static void Tab(TabControl tabs, string title, params Control[] controls)
        {
            TabPage page = new TabPage(title);
            page.Controls.AddRange(controls);
            tabs.TabPages.Add(page);
        }

        void SetEmployee()
        {
            Employee emp = Employee;
            chart_.SetEmployee(emp);
            equipment_.SetEmployee(emp);
            exams_.SetEmployee(emp);
            // With no employee the texts are cleared and the payroll list stays empty, so
            // ShowRecords also clears the records grid.
            pssText_.Text = emp == null ? "" : "PSS: " + new PSSEnrollInfo(emp).Text;
            roleText_.Text = emp == null ? "" : "Roles: " + new EmployeeRoleInfo(emp).Text;
            payrolls_.Items.Clear();
            if (emp != null) payrolls_.Items.AddRange(Payroll.PayrollsForEmployee(emp.Id, new TimeRecordFilter()).ToArray());
            ShowRecords();
        }

        void Edit(EnrollInfo info)
        {
            if (Employee != null && info.OpenEditor()) SetEmployee();
        }

        void ShowRecords()
        {
            records_.Rows.Clear();
            if (Payroll == null) return;
            // The records of the chosen payroll are reloaded on each call, with an empty filter.
            Payroll.LoadRecords(sql.database.General.Open, new TimeRecordFilter());
            foreach (TimeRecord rec in Payroll.Records)
            {
                // The time is shown as MM/dd/yyyy with seconds, and the location by its hand punch
                // name. The row's Tag keeps the record for the double-click editor.
                int i = records_.Rows.Add(DTime.ToMMddyyyyHHmmSS(new DTime(rec.Time), "/"), rec.Code, HandPunchHelper.LocationsName(rec.Location), rec.Comment);
                records_.Rows[i].Tag = rec;
            }
        }

        void PrintBadges()
        {
            Employee[] list = employees_.SelectedItems.Cast<Employee>().ToArray();
            // Badge35225.Ask is read only when some employees are selected. A null from it also
            // ends printing.
            Badge35225 badge = list.Length == 0 ? null : Badge35225.Ask;
            if (badge == null) return;
            List<Image> pages = new List<Image>();
            // There is one page for each eight employees: 19 selected employees give pages
            // starting at 0, 8 and 16.
            for (int start = 0; start < list.Length; start += 8)
                pages.Add(EmployeeBadge.BadgePage35225(badge, list, start, Department == null ? "" : Department.Name));
            new ImagesPrint(pages.ToArray()).Preview();
        }

        void Export()
        {
            // Sorting applies only when an option is chosen. Its text serves as both the name and
            // the title.
            SortingModel sort = sorting_.SelectedItem == null ? null : new SortingModel() { Name = (string)sorting_.SelectedItem, Title = (string)sorting_.SelectedItem, Descending = descending_.Checked };
            // A department id of 0 stands for all departments. The ids text is passed on as typed.
            Report.Export(Department == null ? 0 : (int)Department.Id, sort, ids_.Text);
        }
    }
}
