/*
 * Builds a training report for employees enrolled in one department, or in any department when the
 * id is 0, and renders it as printable pages, an Excel sheet or CSV. The Records property is the
 * shared source: it yields a one-cell row with each employee's name followed by four-cell rows for
 * that employee's trainings. Create, InExcel and TrainingInCSV each read Records afresh, so every
 * call re-queries employees against the current date.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using CMN;
using TELBELIA.Report.PrintService.Common;
using Excel = Microsoft.Office.Interop.Excel;

namespace NEW_EMP.Reports
{
    class TrainingsReport : Document
    {
        public override string Name
        {
            get { return "Training Report"; }
        }

        public bool Excel = false;

        /// <summary>
        /// Zero means no department filter; any other value restricts enrollment checks to the
        /// department with that id.
        /// </summary>
        uint department_ = 0;

        public TrainingsReport(uint dep) { department_ = dep; }
        public TrainingsReport() : this(0) { }

        public void InExcel()
        {
            Style style = new Style();

            List<string[]> records = Records;

            Excel.Application excel = null;
            Excel.Workbook excelWorkbook = null;
            Excel.Worksheet excelWorksheet = null;
            Excel.Range range = null;

            excel = new Excel.ApplicationClass();
            excel.Visible = true;
            excelWorkbook = excel.Workbooks.Add(Missing.Value);
            excelWorksheet = (Excel.Worksheet)excelWorkbook.ActiveSheet;
            excelWorksheet.get_Range("A1", "E1").Font.Bold = true;
            // Text format on columns A through E keeps Excel from reinterpreting the date and
            // hours strings.
            excelWorksheet.get_Range("A1", "E1").EntireColumn.NumberFormat = "@";

            excelWorksheet.Cells[1, 1] = "";
            excelWorksheet.Cells[1, 2] = "Date";
            excelWorksheet.Cells[1, 3] = "Type";
            excelWorksheet.Cells[1, 4] = "Hours";
            excelWorksheet.Cells[1, 5] = "Title";

            // Data starts on sheet row 2 because row 1 holds the header, so record i lands on row
            // i + 2.
            for (int i = 0; i < records.Count; i++)
            {
                for (int j = 0; j < records[i].Length; j++)
                    excelWorksheet.Cells[i + 2, j + 1] = " " + records[i][j] + " ";
                // One-cell rows are employee names and are bolded to separate each employee's
                // block.
                if (records[i].Length == 1)
                    excelWorksheet.get_Range("A" + (i + 2)).Font.Bold = true;
            }

            excelWorksheet.get_Range("A1", "E1").EntireColumn.AutoFit();
        }

        // the rows InExcel writes, into the file or one the user names
        public void TrainingInCSV(string path = null)
        {
            List<string[]> rows = new List<string[]>();
            rows.Add(new string[] { "", "Date", "Type", "Hours", "Title" });
            rows.AddRange(Records);
            WriteCSV(path, rows);
        }

        private List<string[]> Records
        {
            get
            {
                // Enrollment is tested at today's date and at one month later, so someone enrolled
                // at either point is included.
                DateTime start = DateTime.Now.Date;
                DateTime end = start.AddMonths(1);

                List<string[]> records = new List<string[]>();

                foreach (Employee emp in Employee.AllEmployees())
                {
                    bool enrolled = false;
                    bool cstm = false;

                    foreach (Department dep in Department.Deps.Values)
                    {
                        // With a filter set, every other department is skipped, so only that
                        // department's enrollment counts.
                        if (department_ > 0 && dep.Id != department_)
                            continue;

                        enrolled = emp.EnrollOn(start, dep.Id) != null || emp.EnrollOn(end, dep.Id) != null;
                        if (enrolled)
                            break;
                    }

                    if (enrolled || cstm) // cstm is always false
                    {
                        records.Add(new string[] {emp.FullName});

                        List<IDateItem> items = emp.DateItems.GetItems(typeof(Training));
                        // Trainings are grouped by date so they can be emitted in ascending date
                        // order; items sharing a date keep the order GetItems returned.
                        Dictionary<DateTime, DBItem<Training>.List_t> dat = new Dictionary<DateTime, DBItem<Training>.List_t>();
                        foreach (Training tra in items)
                        {
                            if (!dat.ContainsKey(tra.Date)) dat[tra.Date] = new DBItem<Training>.List_t();
                            dat[tra.Date].Add(tra);
                        }
                        DBItem<Training>.List_t trns = new DBItem<Training>.List_t();
                        List<DateTime> dates = new List<DateTime>(dat.Keys);
                        dates.Sort();
                        foreach (DateTime dt in dates)
                            trns.AddRange(dat[dt]);

                        foreach (Training t in trns)
                        {
                            // Null entries are skipped rather than producing an empty row.
                            if (t == null)
                                continue;

                            // Each training row has four cells: date, Initial or In Service,
                            // duration formatted from minutes, and title.
                            records.Add(new string[] {
                                DTime.ToMMddyyyy(t.Date, "/"),
                                t.Initial ? "Initial" : "In Service",
                                DTime.ToTime(TimeSpan.FromMinutes(t.Minutes)),
                                t.Title
                            });
                        }
                    }
                }
                return records;
            }
        }

        public override void Create()
        {
            Style style = new Style();

            Landscape = true;

            // A page is started at the first record and again after every 30 rows, so 65 records
            // give pages of 30, 30 and 5 rows; with no records no page is added.
            int rows = 30; // rows per page
            int tRows = 0;

            DateTime start = DateTime.Now.Date;
            DateTime end = start.AddMonths(1);

            Page page = null;

            List<string[]> records = Records;

            for (int i = 0; i < records.Count; i++)
            {
                if (tRows >= rows || tRows == 0)
                {
                    page = AddPage();
                    page.Table.SetColumnWidth(Table.Column.SizePolicy.EqualDivision, 0, 1, 2, 3);
                    tRows = 0;
                }

                string[] data = records[i];
                // Name rows are appended with 4 as their second argument, matching the four
                // columns sized equally above.
                if (data.Length == 1) // employee name
                {
                    page.Table.Append(data[0], 4);
                }
                else // employee trainings
                {
                    page.Table.Append(data[0], data[1], data[2], data[3]);
                }
                tRows++;
            }
        }
    }
}
