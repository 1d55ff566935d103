/*
 * Builds a paged report of employees who are enrolled today or one month from now and who have
 * required chart types that are missing, undated or expiring within a month. Create checks each
 * employee's enrollment across the selected departments. It indexes the employee's chart items by
 * type id and tests every chart type against that index. Each matching employee gets a bold name
 * and phone line, then one line per problem type, and a shared line counter starts new pages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;

using System.Data.OleDb;
using System.Runtime.InteropServices;

using TELBELIA.Report.PrintService.Common;


using System.Reflection;

namespace NEW_EMP.Reports
{
    class ExpiredChartReport : TELBELIA.Report.PrintService.Common.Document
    {
        public override string Name
        {
            get { return "Expired Chart Report"; }
        }

        public bool Word = false;
        /// <summary>
        /// Zero means every department counts. Any other value restricts enrollment checks and the
        /// page heading to the department with that Id.
        /// </summary>
        private uint department_ = 0;
        private object oMissing = System.Reflection.Missing.Value;
        private object oEndOfDoc = "\\endofdoc";

        public ExpiredChartReport(uint dep)
        {
            department_ = dep;
        }

        /// <summary>
        /// Defaults to 0, so the report covers all departments.
        /// </summary>
        public ExpiredChartReport() : this(0)
        {
        }

        public override void Create()
        {
            Style style = new Style();
            Landscape = false;
            int maxLines = 50;
            int lines = 0;
            DateTime today = DateTime.Now.Date;
            DateTime nextMonth = today.AddMonths(1);

            Page page = AddPage();
            page.Table.SetColumnWidth(Table.Column.SizePolicy.Expanding, new int[1]);

            foreach (Employee emp in Employee.AllEmployees())
            {
                bool enrolled = false;
                foreach (Department dep in Department.Deps.Values)
                {
                    if (department_ > 0 && dep.Id != department_)
                        continue;

                    // The flag is overwritten on each department and the loop stops at the first
                    // hit. If no department passes the filter, it stays false and the employee is
                    // skipped.
                    enrolled = emp.EnrollOn(today, dep.Id) != null || emp.EnrollOn(nextMonth, dep.Id) != null;
                    if (enrolled)
                        break;
                }

                if (!enrolled)
                    continue;

                List<IDateItem> items = emp.DateItems.GetItems(typeof(ChartItem));
                Dictionary<uint, ChartItem> byType = new Dictionary<uint, ChartItem>();
                CMN.DBItem<ChartType>.List_t expired = new CMN.DBItem<ChartType>.List_t();

                // When several items share a TypeId, the later one overwrites the earlier, so the
                // last item in the list is the one judged.
                foreach (ChartItem item in items)
                {
                    if (item != null)
                        byType[item.TypeId] = item;
                }

                foreach (ChartType type in ChartType.Types.Values)
                {
                    if (department_ == 3 && type.getString("permissions").Contains("training"))
                        continue;

                    ChartItem item = byType.ContainsKey(type.Id) ? byType[type.Id] : null;
                    // A missing Expires counts as never expiring. An expiry exactly one month from
                    // today fails the strict comparison and is listed, while one day later passes.
                    bool valid = item != null && item.Date != null && (item.Expires == null || item.Expires.Date > today.Date.AddMonths(1));
                    if (valid)
                        continue;

                    bool optional;
                    // The item's own optional flag overrides the type's default; the default
                    // applies only when the employee has no item of that type.
                    if (byType.ContainsKey(type.Id))
                        optional = byType[type.Id].IsRealOptional;
                    else
                        optional = type.Optional;
                    if (optional)
                        continue;

                    expired.Add(type);
                }

                if (expired.Count > 0)
                {
                    // The heading can print only once, at the very top. After any output lines is
                    // above zero, and each page break is followed at once by an append.
                    if (department_ > 0 && lines == 0)
                    {
                        page.Table.Append(Department.Deps[department_].Name + "\n", style.Resize(3f));
                        lines++;
                    }

                    if (lines >= maxLines)
                    {
                        page = AddPage();
                        page.Table.SetColumnWidth(Table.Column.SizePolicy.Expanding, new int[1]);
                        lines = 0;
                    }

                    // This spacer line is not counted in lines.
                    page.Table.Append("");
                    page.Table.Append(string.Format("{0} ({1})", emp.FullName, emp.Phone), style.Bold.Resize(1f));
                    lines++;

                    foreach (ChartType type in expired)
                    {
                        if (lines > maxLines)
                        {
                            page = AddPage();
                            page.Table.SetColumnWidth(Table.Column.SizePolicy.Expanding, new int[1]);
                            lines = 0;
                        }

                        string text = type.Title;
                        ChartItem item = byType.ContainsKey(type.Id) ? byType[type.Id] : null;
                        // Types with no item, or with an item lacking an expiry, print only their
                        // title.
                        if (item != null && item.Expires != null)
                            text = text + " ( " + DTime.ToMMddyyyy(item.Expires.Date, "/") + ") ";
                        page.Table.Append(text, style);
                        lines++;
                    }
                }
            }
        }
    }
}
