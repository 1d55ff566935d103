using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Data;
using System.Data.SqlClient;
using System.Drawing.Printing;
using System.Windows.Forms;
using TELBELIADataLib;
using TELBELIAWords;

namespace NEW_EMP.PAY {
    public class PayRollReport1 : PrintReport {

        // Tell the print engine to preload some of the data that we know we'll need to create the report.
        public override bool PreloadData(IDbConnection conn) {
            return true;
        }

        private List<TimeSheet> payrolls_ = new List<TimeSheet>();
        private string styleTitle = "fontFamily:Arial;fontSize:12;fontStyle:bold;align:center";
        private string style = "fontFamily:Arial;fontSize:10";
        private string styleSmall = "fontFamily:Arial;fontSize:8;align:center";
        private string styleBold = "fontFamily:Arial;fontSize:9;fontStyle:bold";
        private string styleData = "fontFamily:Arial;fontSize:10;fontStyle:bold";
        private string styleCheck = "fontFamily:Arial;fontSize:9;fontStyle:bold;align:right";

        private Pen pen = new Pen(Brushes.Black, 0.01f);
        private int currentCard = 0;
        private float rowHeight = 0.2f;
        private float sepWidth = 0.3f;
        private Random r = new Random();

        public PayRollReport1() : base("Pay Roll Report") {
        }

        public PayRollReport1(TimeSheet pr)
            : this() {
            payrolls_ = new List<TimeSheet>() { pr };
        }

        public PayRollReport1(List<TimeSheet> payrolls)
            : this() {
            payrolls_ = payrolls;
        }

        public override void PrintPage(PrintPageEventArgs e) {
            float top_ = page.Top;
            if (currentPage_ == 1) {
                currentCard = 0;
            }
            
            RepTable.Table tbl = new RepTable.Table();
            tbl.Location = new PointF(page.Left, top_ + 0.1f);
            tbl.Width = page.Width;
            tbl.margin = 0;

            RectangleF bounds = new RectangleF();
    
            tbl.AddObjectRow(0, tbl.Rows.Count, new object[] { "Time Card Report", styleTitle }, e.Graphics);
            
            float lkOffset = 0.2f;

            TimeSheet pr = payrolls_[currentCard];
            DateTime now = DateTime.Now;
            Payroll prd = pr.Period;

            Employee emp = Employee.Get(prd.EmployeeId);
            if (prd.EndDate < now.AddMonths(-1)) {
                now = prd.EndDate.AddDays(1 + r.Next(3));
                while (now.DayOfWeek == DayOfWeek.Saturday || now.DayOfWeek == DayOfWeek.Sunday) {
                    now = now.AddDays(1);
                }
                now = new DateTime(now.Year, now.Month, now.Day, 11 + r.Next(5), r.Next(60), r.Next(60));
            }
            
            RepTable.Table tb = tbl.AddTable(0, 5, 2);
            tb.Width = tbl.Width;
            tb.Add(0, 0, "Date: " + DTime.ToMMddyy(now, "/"), style);
            tb.Add(0, 1, "Time: " + DTime.ToPM_AM_Time(now), style);

            tb.Add(2, 0, " ", style);
            tb.Add(2, 1, "(Selected Employees)", style);

            tb.Add(4, 1, "Page   1  of   1", style);
            tb.Columns[0].AdjustWidthByCell(0, e.Graphics);
            tb.Columns[0].AdjustWidthByCell(1, e.Graphics);
            tb.Columns[2].AdjustWidthByCell(1, e.Graphics);
            tb.Columns[4].AdjustWidthByCell(1, e.Graphics);

            tb = tbl.AddTable(0, 1, 1);
            tb.Width = tbl.Width;
            tb.Add(0, 0, " ", "");
            tb.Rows[0].Height = 0.1f;
            tb.bottomBorderWidth = 0.03f;

            tb = tbl.AddTable(0, 15, 2);
            tb.Width = tbl.Width;
            string s1 = styleBold + ";cellBackColor:pink";
            string s2 = style + ";cellBackColor:pink";

            string eid = emp.Id.ToString();
            if (eid.Length < 9) eid = new string('0', 9 - eid.Length) + eid;
            RepTable.Table nameRow = tb.AddObjectRow(0, 0, new object[] { "Name:", s1, emp.FullName, s2, 
                "#"+eid+" Badge: ", s1, prd.Badge, s2,
                "Shift: ", s1, "1", s2,
                "Period Ending:", s1, DTime.ToMMddyyyy(prd.EndDate, "/"), s2
            }, e.Graphics);
            nameRow.Width = tb.Width;
            nameRow.Columns[0].AdjustWidthByCell(0, e.Graphics);
            nameRow.Columns[1].AdjustWidthByCell(0, e.Graphics);
            nameRow.Columns[2].AdjustWidthByCell(0, e.Graphics);
            nameRow.Columns[3].AdjustWidthByCell(0, e.Graphics);
            nameRow.Columns[4].AdjustWidthByCell(0, e.Graphics);
            nameRow.Columns[6].AdjustWidthByCell(0, e.Graphics);
            nameRow.Columns[7].AdjustWidthByCell(0, e.Graphics);
             
            s2 = style + ";cellBackColor:aliceblue";

            tb.Add(0, 1, "Date", s2);
            tb.Add(2, 1, "In", s2);
            tb.Add(4, 1, "Out", s2);
            tb.Add(6, 1, "Hours", s2);

            tb.Add(8, 1, "REG", s2);
            tb.Add(10, 1, "OT1", s2);
            tb.Add(12, 1, "OT2", s2);
            tb.Add(14, 1, "  Total Hrs", s2 + ";align:right");

            for (int i = 0; i < tb.Columns.Count; i++) {
                if (tb.GetCell(i, 1) == null) {
                    tb.Add(i, 1, " ", s2);
                }
                else tb.Columns[i].AdjustWidthByCell(1, e.Graphics);
            }

            int y = 1;

            if (currentPage_ == 1) {
                int DayPy = 30;

                List<TimeSheet.Week> weeks = new List<TimeSheet.Week>();
                List<string> Holldays = new List<string>();
                foreach (TimeSheet.Week week in pr.Weeks) {
                }
            }

            foreach (TimeSheet.Week week in pr.Weeks) {
                foreach (TimeVisit record in week.Records) {
                    y++;
                    tb.Add(0, y, DTime.ToMMddyy(record.Date, "/"), style);
                    if (record.Special == null) {
                        tb.Add(2, y, record.In == null? "Missing": DTime.ToPM_AM_Time(record.In.Date), style);
                        tb.Add(4, y, record.Out == null? "Missing": DTime.ToPM_AM_Time(record.Out.Date), style);
                        tb.Add(6, y, DTime.ToTime(record.Hours), style);
                    }
                    else {
                        tb.Add(2, y, record.Special.TypeName, style);
                        tb.Add(4, y, DTime.ToTime(record.SpecialTime), style);
                        tb.Add(6, y, DTime.ToTime(record.SpecialTime), style);
                    }
                    for (int j = 0; j < tb.Columns.Count; j++) {
                        if (tb.GetCell(j, y) != null) tb.Columns[j].AdjustWidthByCell(y, e.Graphics);
                    }
                    tb.Add(8, y, DTime.ToTime(record.Reg), style);
                    tb.Add(10, y, DTime.ToTime(record.Ot1), style);
                    tb.Add(12, y, DTime.ToTime(record.Ot2), style);
                    tb.Add(14, y, DTime.ToTime(record.Total + record.PaidSpecial), style + ";align:right");
                }
                y++;
                tb.Add(4, y, "Weekly Totals", styleBold + ";align:center");
                tb.GetCell(4, y).ColSpan = 3;
                tb.Add(8, y, DTime.ToTime(week.RegTotal), style);
                tb.Add(10, y, DTime.ToTime(week.OT1Total), style);
                tb.Add(12, y, DTime.ToTime(week.OT2Total), style);
                tb.Add(14, y, DTime.ToTime(week.HoursTotal), style + ";align:right");

                for (int i = 0; i < tb.Columns.Count; i++) {
                    if (tb.GetCell(i, y) == null) {
                        tb.Add(i, y, " ", "");
                    } else {
                        if (i > 4) tb.Columns[i].AdjustWidthByCell(y, e.Graphics);
                    }
                    if (i >= 4) {
                        tb.GetCell(i, y).bottomBorderWidth = 0.03f;
                        tb.GetCell(i, y).topBorderWidth = 0.03f;
                    }
                }
            }

            s1 = styleBold + ";cellBackColor:aliceblue";
            tb.Add(0, " ", "");
            int t = tb.Rows.Count;
            tb.Add(0, t+3, " ", "");
            tb.GetCell(0, t+3).ColSpan = 6;
            tb.GetCell(0, t + 3).bottomBorderWidth = 0.01f;
            tb.Add(0, t + 4, "Manager's Signature", style + ";align:center");
            tb.GetCell(0, t + 4).ColSpan = 6;
            tb.Add(0, t + 7, " ", "");
            tb.GetCell(0, t + 7).ColSpan = 6;
            tb.GetCell(0, t + 7).bottomBorderWidth = 0.01f;
            tb.Add(0, t + 8, "Employee's Signature", style + ";align:center");
            tb.GetCell(0, t + 8).ColSpan = 6;

            tb.Add(6, t, "Pay Period Totals", s1);
            tb.GetCell(6, t).ColSpan = 3;
            tb.Add(9, t, " ", s1);
            tb.Add(10, t, "Hours", s1);
            tb.Add(11, t, "(+/-)Edits", s1 + ";align:right");
            tb.GetCell(11, t).ColSpan = 2;
            tb.Add(13, t, " ", s1);
            tb.Add(14, t, "Total", s1 + ";align:right");

            for (int i = 10; i <= 14; i++) tb.Columns[i].AdjustWidthByCell(t, e.Graphics);
            tb.Rows[t].Height = 0.18f;
            t++;
            tb.Add(6, t, "Regular", style);
            tb.Add(10, t, DTime.ToTime(pr.RegHours), style);
            tb.Add(12, t, DTime.ToTime(pr.RegEdit), style);
            tb.Add(14, t, DTime.ToTime(pr.RegTotal), style + ";align:right");
            for (int i = 6; i <= 14; i++) tb.Columns[i].AdjustWidthByCell(t, e.Graphics);
            t++;
            tb.Add(6, t, "OT1", style);
            tb.Add(10, t, DTime.ToTime(pr.Ot1Hours), style);
            tb.Add(12, t, DTime.ToTime(pr.Ot1Edit), style);
            tb.Add(14, t, DTime.ToTime(pr.Ot1Total), style + ";align:right");
            for (int i = 6; i <= 14; i++) tb.Columns[i].AdjustWidthByCell(t, e.Graphics);

            t++;
            tb.Add(6, t, "OT2", style);
            tb.Add(10, t, DTime.ToTime(pr.Ot2Hours), style);
            tb.Add(12, t, DTime.ToTime(pr.Ot2Edit), style);
            tb.Add(14, t, DTime.ToTime(pr.Ot2Total), style + ";align:right");
            for (int i = 6; i <= 14; i++) tb.Columns[i].AdjustWidthByCell(t, e.Graphics);

            t++;
            tb.Add(6, t, "Sick", style);
            tb.Add(10, t, DTime.ToTime(pr.Sick), style);
            tb.Add(14, t, DTime.ToTime(pr.Sick), style + ";align:right");
            for (int i = 6; i <= 14; i++) tb.Columns[i].AdjustWidthByCell(t, e.Graphics);

            t++;
            tb.Add(6, t, "Vacation", style);
            tb.Add(10, t, DTime.ToTime(pr.Vac), style);
            tb.Add(14, t, DTime.ToTime(pr.Vac), style + ";align:right");
            for (int i = 6; i <= 14; i++) tb.Columns[i].AdjustWidthByCell(t, e.Graphics);

            t++;
            tb.Add(6, t, "Holiday", style);
            tb.Add(10, t, DTime.ToTime(pr.Holiday), style);
            tb.Add(14, t, DTime.ToTime(pr.Holiday), style + ";align:right");
            for (int i = 6; i <= 14; i++) tb.Columns[i].AdjustWidthByCell(t, e.Graphics);

            t++;
            tb.Add(6, t, "FMLA", style);
            tb.Add(10, t, DTime.ToTime(pr.Family), style);
            tb.Add(14, t, DTime.ToTime(pr.Family), style + ";align:right");
            for (int i = 6; i <= 14; i++) tb.Columns[i].AdjustWidthByCell(t, e.Graphics);

            t++;
            tb.Add(6, t, "Other", style);
            tb.Add(10, t, DTime.ToTime(pr.Other), style);
            tb.Add(14, t, DTime.ToTime(pr.Other), style + ";align:right");

            tbl.Print(e.Graphics, ref bounds);

            if (currentCard < payrolls_.Count - 1) {
                currentCard++;
                e.HasMorePages = true;
            }
        }
    }
}
