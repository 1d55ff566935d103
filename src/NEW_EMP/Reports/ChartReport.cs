/*
 * Builds a landscape table with one row per employee and one column per chart type, showing the
 * date of the employee's chart item of that type or a blank. The employees are those whose ids are
 * given, or else those enrolled today in the department, or in any when it is 0. They are sorted
 * by name and laid out 40 rows to a page, with the header repeated on each page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Employees.DataModel.Reports;
using TELBELIA.Report.PrintService.Common;

namespace NEW_EMP.Reports
{
    /// <summary>
    /// The date of each chart type for the department's employees, or for the employees whose ids are given
    /// </summary>
    class ChartReport : Document
    {
        public override string Name
        {
            get { return "Chart Check Report"; }
        }

        private uint department_ = 0;
        private SortingModel sort_ = null;
        private int[] ids_ = null;

        public ChartReport(uint dep, SortingModel sort, int[] ids)
        {
            department_ = dep;
            sort_ = sort;
            ids_ = ids;
        }

        public override void Create()
        {
            Landscape = true;
            int rows = 40;
            // A non-empty id list overrides the department: those employees are taken whatever
            // their enrollment.
            List<Employee> emps = ids_ != null && ids_.Length > 0 ?
                Employee.AllEmployees().Where(e => ids_.Contains((int)e.Id)).ToList() : ReportSort.Enrolled(department_, DateTime.Now.Date);
            // The date function gives the same value for everyone, so an enroll-date sort falls
            // back to name order, and Descending reverses it.
            emps = ReportSort.Order(emps, e => DateTime.MinValue, sort_);
            // One column per chart type, in the order the type dictionary gives.
            List<ChartType> types = ChartType.Types.Values.ToList();

            Table table = null;
            for (int i = 0; i < emps.Count; i++)
            {
                if (i % rows == 0)
                {
                    Page page = AddPage();
                    if (department_ > 0 && i == 0)
                        page.Table.Append(Department.Deps[department_].Name);
                    table = page.Table.AppendTable();
                    table.Append(new string[] { "Employee" }.Concat(types.Select(t => t.Title)).ToArray());
                }
                Dictionary<uint, ChartItem> byType = new Dictionary<uint, ChartItem>();
                // If an employee has two items of one type, the one listed later wins.
                foreach (ChartItem item in emps[i].DateItems.GetItems(typeof(ChartItem))) byType[item.TypeId] = item;
                // A type with no item gets an empty cell, so the columns stay aligned with the
                // header.
                table.Append(new string[] { emps[i].FullName }.Concat(types.Select(t => byType.ContainsKey(t.Id) ? DTime.ToMMddyyyy(byType[t.Id].Date, "/") : "")).ToArray());
            }
        }
    }
}
