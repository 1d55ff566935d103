/*
 * Builds a portrait report of employees enrolled today, either in the department passed to the
 * constructor or, when that id is 0, in any department. Each row lists the employee's next
 * birthday and the age reached on it. Create groups employees by birthday in a SortedList, so the
 * dates come out ascending. It then flattens them into an employee-to-date map and writes 50 rows
 * per page into a two-column table.
 */
using System;
using System.Collections.Generic;
using CMN;
using TELBELIA.Report.PrintService.Common;

namespace NEW_EMP.Reports
{
    class BirthdayReport : Document
    {
        public override string Name
        {
            get { return "Birthday Report"; }
        }

        private uint department_ = 0;

        public BirthdayReport(uint dep) { department_ = dep; }

        public override void Create()
        {
            Landscape = false;

            DateTime start = DateTime.Now.Date;
            DateTime end = start.AddMonths(1);

            SortedList<DateTime, DBItem<Employee>.List_t> birthday = new SortedList<DateTime, DBItem<Employee>.List_t>();

            foreach (Employee emp in Employee.AllEmployees())
            {
                DepartmentEnroll enrollment = null;

                foreach (Department dep in Department.Deps.Values)
                {
                    // A department id of 0 turns the filter off; otherwise only the matching
                    // department is checked.
                    if (department_ > 0 && dep.Id != department_)
                        continue;

                    // The first department with an enrollment on today's date is enough; if every
                    // department returns null, the employee is left out.
                    enrollment = emp.EnrollOn(start, dep.Id);
                    if (enrollment != null)
                        break;
                }

                if (enrollment != null && emp.Birthday != null)
                {
                    // Clamps the day to the length of that month in the current year, so a 29
                    // February birthday becomes the 28th in a non-leap year rather than making the
                    // DateTime constructor throw.
                    int day = Math.Min(emp.Birthday.Date.Day, DateTime.DaysInMonth(DateTime.Now.Year, emp.Birthday.Date.Month));
                    DateTime bday = new DateTime(DateTime.Now.Year, emp.Birthday.Date.Month, day);
                    // Birthdays more than one month in the past roll to next year: one three weeks
                    // ago stays this year, while one two months ago moves on.
                    if (bday < DateTime.Now.AddMonths(-1))
                        bday = bday.AddYears(1);

                    if (!birthday.ContainsKey(bday)) birthday[bday] = new DBItem<Employee>.List_t();
                    birthday[bday].Add(emp);
                }
            }

            Dictionary<Employee, DateTime> all = new Dictionary<Employee, DateTime>();
            foreach (DateTime d in birthday.Keys)
                foreach (Employee e in birthday[d])
                    all.Add(e, d);

            // Each page holds 50 rows, so 120 employees give pages starting at 0, 50 and 100, the
            // last with 20 rows.
            int rws = 50;
            int pgs = all.Count / rws;
            if (all.Count % rws > 0) pgs++;
            Style bStyle = new Style();
            bStyle = bStyle.Center;

            for (int i = 0; i < all.Count; i += rws)
            {
                Page page = AddPage();

                // The department name heads only the first page.
                if (department_ > 0 && i == 0)
                    page.Table.Append(Department.Deps[department_].Name);

                Table table = page.Table.AppendTable();

                for (int j = i; j < i + rws && j < all.Count; j++)
                {
                    Employee e = new List<Employee>(all.Keys)[j];
                    // Rows start at 1 on every page. Column 0 holds the name, and column 1 the
                    // date and the age, which is the listed date's year minus the birth year, so
                    // the age turned on that date.
                    table.Add(0, j - i + 1, e.FullName)[0].CellStyle.outerBorderWidth_ = 0.01f;
                    table.Add(1, j - i + 1, String.Format("{0} {1}, Age: {2}",
                        DTime.Months[all[e].Month - 1],
                        all[e].Day,
                        all[e].Year - e.Birthday.Date.Year)
                    )[1].CellStyle.outerBorderWidth_ = 0.01f;
                }
                
                table.SetColumnWidth(Table.Column.SizePolicy.EqualDivision, 0); ;
            }
        }
    }
}
