/*
 * Prepares the shared test environment once. It rewrites the database port in environment.cfg
 * beside the test binaries and starts the program's service. It then inserts a fixed data set and
 * runs the program's object initialization. Test parallelization is disabled for the assembly
 * because every test uses this one database and the static state held here. Exec runs raw SQL and
 * Conn exposes the program's connection. AcceptNextDialog answers a modal dialog for tests that
 * open one.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Points the program at the tests' own database server and starts it as the program does
/// </summary>
static class TestDb
{
    /// <summary>
    /// This flag makes repeated Init calls from each test's constructor do nothing. It is not
    /// locked; it relies on tests running one at a time.
    /// </summary>
    static bool ready_ = false;
    public static Employees.HRApplicationService Service;

    public static void Init()
    {
        if (ready_) return;
        string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "environment.cfg");
        // The ENTERPRISE_TEST_DB_PORT environment variable overrides the default port 3307.
        string port = Environment.GetEnvironmentVariable("ENTERPRISE_TEST_DB_PORT") ?? "3307";
        // Only lines starting with "database_port=" are replaced, and all other lines are written
        // back unchanged. If the file has no such line, no port is set.
        File.WriteAllLines(path, File.ReadAllLines(path).Select(l => l.StartsWith("database_port=") ? "database_port=" + port : l));
        Service = new Employees.HRApplicationService();
        Service.Initialize();
        // Statements are split on ";\n", so each one in Seed must end with a semicolon and a
        // newline, except the last. A value containing ";\n" would be split wrongly. Each piece
        // goes through Exec.
        foreach (string q in Seed.Split(new[] { ";\n" }, StringSplitOptions.RemoveEmptyEntries)) Exec(q);
        // This runs after the seed rows are in place.
        NEW_EMP.ObjectsInit.Init();
        ready_ = true;
    }

    // employees 1 and 2 work in departments 1 and 2; 3 applies to department 1
    const string Seed = @"insert into departments (id, name) values (1, 'Personal Care'), (2, 'Day Care'), (3, 'Training');
insert into employees (id, firstname, lastname, mi, ssn, phone, birthday, rate) values
 (1, 'Ann', 'Smith', 'B', '111-11-1111', '555-1111', '1980-03-05', 12.5),
 (2, 'Bob', 'Jones', '', '222-22-2222', '555-2222', '1990-12-20', 10),
 (3, 'Cid', 'Adams', '', '333-33-3333', '555-3333', NULL, 9);
insert into departmentenrolls (employee, department, start_date, end_date) values
 (1, 1, '2020-01-01', NULL), (2, 2, '2021-06-01', NULL), (2, 1, '2019-01-01', '2019-12-31'), (3, 1, CURDATE() + INTERVAL 10 DAY, NULL);
insert into charttypes (id, title, text_value, expire_date, expire_period, optional, permissions, sort) values
 (1, 'CPR', 0, 1, 24, 0, '', 1), (2, 'License', 1, 1, NULL, 0, '', 2), (3, 'Background', 0, 0, NULL, 1, 'payroll', 3);
insert into equipmenttypes (id, name) values (1, 'Keys'), (2, 'Laptop');
insert into equipments (type, employee, date, dateto, comment) values (1, 1, '2024-01-02', '2025-01-02', 'front door');
insert into trainings (employee, title, date, initial, hours) values (1, 'First aid', '2024-05-01', 1, 90), (1, 'Safety', '2023-02-01', NULL, 60);
insert into exam_types (id, name) values (1, 'Written');
insert into exams (employee, type, title, date, score, pass) values (1, 1, 'Written', '2024-03-01', '90', 1), (1, NULL, 'Oral', '2022-01-01', NULL, NULL);
insert into chartitems (type, employee, date, value, expired, required) values (1, 1, '2024-01-10', NULL, NULL, 0), (2, 1, '2023-05-05', 'L-55', '2027-05-05', 2);
insert into employeeroles (EmployeeId, SFCGAid, PCSAid) values (1, 1, 1);
insert into arx_files (id, filename, changed) values (1, 'data1.mdb', '2026-02-01');
insert into arx_payperiods (dbid, payperiodid, PeriodStart, PeriodEnd) values (1, 10, '2026-01-04', '2026-01-17'), (1, 11, '2026-01-18', '2026-01-31');
insert into arx_employees (dbid, employeeid, Lastname, Firstname, MI, HireDate, Badge) values (1, 500, 'Smith', 'Ann', 'B', '2020-01-01', 'B500'), (1, 501, 'Jones', 'Bob', '', '2021-06-01', 'B501');
insert into arx_timecards (dbid, timecardid, employeeid, payperiodid, editreghours) values (1, 900, 500, 10, 480), (1, 901, 500, 11, 0), (1, 902, 501, 10, 0);
insert into arx_transactions (dbid, transactionid, timecardid, transdatetime, transtype) values
 (1, 7000, 900, '2026-01-05 08:00', 1), (1, 7001, 900, '2026-01-05 16:00', 2), (1, 7002, 901, '2026-01-19 08:00', 1), (1, 7003, 902, '2026-01-06 09:00', 1);
insert into importkeys (arx_id, employee, period, name) values (500, 1, 10, 'Smith, Ann B'), (501, 2, 10, 'Jones, Bob'), (501, 3, 11, 'Jones, Bob');
insert into payrolls (employee, start_date, end_date, reg) values (1, '2026-01-04', '2026-01-17', -90);
insert into timerecords (employee, time, code, comment) values (1, '2026-01-05 16:30', 'arx01-05-2026_7001', 'left late');
insert into handpunch_signs (employee, daterec, location) values (1, '2026-01-06 08:05', 1);
insert into handpunch.signs (ssn, tm, location) values ('111-11-1111', '2026-01-07 08:10', 100);
insert into signs (employee, type, location, daterec) values (1, 1, 2, '2026-01-08 09:00');
insert into pssemployeeinfos (ssn, pss_visit, supervisory_visit, admin) values ('111-11-1111', 1, 0, 1)";

    // answers Ok (or the answer given) to the next dialog that opens, after filling it
    public static void AcceptNextDialog(Action<System.Windows.Forms.Form> fill = null, System.Windows.Forms.DialogResult answer = System.Windows.Forms.DialogResult.OK)
    {
        // A Windows Forms timer ticks only while a message loop runs, such as the one inside
        // ShowDialog. So this must be called before the code that opens the dialog, because that
        // call blocks. The timer keeps polling every 200 ms until it finds a modal form.
        var t = new System.Windows.Forms.Timer { Interval = 200 };
        t.Tick += (s, e) =>
        {
            foreach (System.Windows.Forms.Form f in System.Windows.Forms.Application.OpenForms)
            {
                // Non-modal forms, such as a main window, are skipped.
                if (!f.Modal) continue;
                // The timer is stopped before fill runs, so later ticks do not act on the same or
                // another dialog.
                t.Stop();
                if (fill != null) fill(f);
                // Setting DialogResult on a modal form closes it, and ShowDialog returns this
                // value.
                f.DialogResult = answer;
                return;
            }
        };
        t.Start();
    }

    public static IDbConnection Conn { get { return sql.database.General.Open; } }

    public static long Exec(string query)
    {
        // "SELECT LAST_INSERT_ID()" is appended so the scalar returned is the last inserted id on
        // this connection, converted to long.
        IDbCommand cmd = SqlMacros.QueryCommand(query + "; SELECT LAST_INSERT_ID()", Conn, null);
        return Convert.ToInt64(cmd.ExecuteScalar());
    }
}
