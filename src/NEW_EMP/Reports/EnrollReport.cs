/*
 * Builds a portrait report of employees enrolled today, in the constructor's department or in any
 * department when that id is 0, listing the start date of that enrollment. Create groups employees
 * by start date and orders them newest first. ReportSort.Order then rearranges them with the
 * SortingModel before 50 rows per page are written into a two-column table of name and date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELBELIA.Report.PrintService.Common;
using CMN;
using Employees.DataModel.Reports;

namespace NEW_EMP.Reports
{
    class EnrollReport : Document
    {
        public override string Name
        {
            get { return "Enroll Report"; }
        }

        private uint department_ = 0;
        private SortingModel sort_ = null;

        public EnrollReport(uint dep, SortingModel sort) { department_ = dep; sort_ = sort; }

        public override void Create()
        {
            Landscape = false;

            DateTime start = DateTime.Now.Date;
            DateTime end = start.AddMonths(1);

            Dictionary<DateTime, DBItem<Employee>.List_t> dates = new Dictionary<DateTime, DBItem<Employee>.List_t>();
            
            foreach (Employee emp in Employee.AllEmployees())
            {
                DepartmentEnroll enrollment = null;

                foreach (Department dep in Department.Deps.Values)
                {
                    // A department id of 0 checks every department; otherwise all others are
                    // skipped.
                    if (department_ > 0 && dep.Id != department_)
                        continue;

                    // Stops at the first department with an enrollment on today's date; that
                    // enrollment's StartDate is the date reported.
                    enrollment = emp.EnrollOn(start, dep.Id);
                    if (enrollment != null)
                        break;
                }

                if (enrollment != null)
                {
                    // Keys use only the date part, so start times on the same day share one list.
                    if (!dates.ContainsKey(enrollment.StartDate.Date))
                        dates[enrollment.StartDate.Date] = new DBItem<Employee>.List_t();
                    dates[enrollment.StartDate.Date].Add(emp);
                }
            }

            List<DateTime> datesList = new List<DateTime>(dates.Keys);
            // Sort followed by Reverse gives descending dates, the most recent start first.
            datesList.Sort();
            datesList.Reverse();

            Dictionary<Employee, DateTime> all = new Dictionary<Employee, DateTime>();
            foreach (DateTime d in datesList)
                foreach (Employee e in dates[d])
                    all.Add(e, d);
            // The lambdas read the previous dictionary, since ToDictionary runs fully before the
            // assignment replaces it; rows are later taken by position from this rebuilt
            // dictionary's keys.
            all = ReportSort.Order(all.Keys, e => all[e], sort_).ToDictionary(e => e, e => all[e]);

            int rws = 50;
            int pgs = all.Count / rws;
            if (all.Count % rws > 0)
                pgs++;
            Style bStyle = new Style();
            bStyle = bStyle.Center;
            
            for (int i = 0; i < all.Count; i += rws)
            {
                Page page = AddPage();

                // The department name heads the first page only.
                if (department_ > 0 && i == 0)
                    page.Table.Append(Department.Deps[department_].Name);

                Table table = page.Table.AppendTable();

                for (int j = i; j < i + rws && j < all.Count; j++)
                {
                    Employee e = new List<Employee>(all.Keys)[j];
                    table.Add(0, j - i + 1, e.FullName)[0].CellStyle.outerBorderWidth_ = 0.01f;
                    // The second column shows the start date formatted by DTime.ToMMddyyyy with a
                    // slash separator; rows start at 1 on each page.
                    table.Add(1, j - i + 1, DTime.ToMMddyyyy(all[e],"/"))[1].CellStyle.outerBorderWidth_ = 0.01f;
                }
                table.SetColumnWidth(Table.Column.SizePolicy.EqualDivision, 0); ;
            }
        }
    }
}
