/*
 * Builds the applicants report: for every employee it finds the earliest enrollment start after
 * today, in the chosen department or in any when the department is 0. Those employees are sorted
 * by that date or by name, and each gets a row of name and date, 50 rows to a page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Employees.DataModel.Reports;
using TELBELIA.Report.PrintService.Common;

namespace NEW_EMP.Reports
{
    /// <summary>
    /// The people whose enrollment in the department starts after today, with that date
    /// </summary>
    class ApplicationReport : Document
    {
        public override string Name
        {
            get { return "Applicants Report"; }
        }

        /// <summary>
        /// 0 means every department.
        /// </summary>
        private uint department_ = 0;
        private SortingModel sort_ = null;

        public ApplicationReport(uint dep, SortingModel sort)
        {
            department_ = dep;
            sort_ = sort;
        }

        public override void Create()
        {
            Landscape = false;
            int rows = 50;
            DateTime today = DateTime.Now.Date;
            Dictionary<Employee, DateTime> starts = new Dictionary<Employee, DateTime>();
            foreach (Employee emp in Employee.AllEmployees())
            {
                foreach (DepartmentEnroll e in DepartmentEnroll.ForEmployee(emp.Id))
                {
                    // Keeps the earliest future start per employee: with today 4/1 and starts 5/10
                    // and 4/20, 4/20 is kept; a start on today itself is left out.
                    if ((department_ == 0 || e.DepartmentId == department_) && e.StartDate != null && e.StartDate.Date > today
                        && (!starts.ContainsKey(emp) || starts[emp] > e.StartDate.Date))
                        starts[emp] = e.StartDate.Date;
                }
            }
            // Only employees with a future start are keys, so no one else appears; with no sort,
            // the order is as the dictionary gives it.
            List<Employee> emps = ReportSort.Order(starts.Keys, e => starts[e], sort_);

            Table table = null;
            for (int i = 0; i < emps.Count; i++)
            {
                // A page starts at rows 0, 50, 100 and so on, each with a fresh table; the
                // department name heads only the first page.
                if (i % rows == 0)
                {
                    Page page = AddPage();
                    if (department_ > 0 && i == 0)
                        page.Table.Append(Department.Deps[department_].Name);
                    table = page.Table.AppendTable();
                    table.SetColumnWidth(Table.Column.SizePolicy.EqualDivision, 0, 1);
                }
                // The date is printed as MM/dd/yyyy.
                table.Append(emps[i].FullName, DTime.ToMMddyyyy(starts[emps[i]], "/"));
            }
        }
    }
}
