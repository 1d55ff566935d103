using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TELBELIAWords;
using EmpPrint;

namespace NEW_EMP.PAY {
    public class PayRollReport : PrintEngine {
        private static Style arial = new Style("fontFamily:Arial");
        private static Style style = arial.Size(10);
        private static Style styleTitle = arial.Size(12).Bold.Center;
        private static Style styleBold = arial.Size(9).Bold;

        private List<TimeSheet> payrolls_ = new List<TimeSheet>();
        private Pen pen = new Pen(Brushes.Black, 0.01f);

        private int currentCard = 0;
        private float rowHeight = 0.2f;
        private float sepWidth = 0.3f;
        private Random r = new Random();

        public PayRollReport() {
        }

        public PayRollReport(TimeSheet pr)
            : this() {
            payrolls_ = new List<TimeSheet>() { pr };
        }

        public PayRollReport(List<TimeSheet> payrolls)
            : this() {
            payrolls_ = payrolls;
        }

        public EmpPrint.Document Document {
            get {
                Document report = new Document();
                foreach (TimeSheet pr in payrolls_) {
                    Page page = report.AddPage();
                    Table tbl = page.Table;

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

                    tbl.Append(new object[] { "Time Card Report", styleTitle });

                    Table tb = tbl.AppendTable();
                    tb.Add(0, 0, new object[] { "Date: " + DTime.ToMMddyy(now, "/") + "\nTime: " + DTime.ToPM_AM_Time(now), style + ";align:left" });
                    tb.Add(1, 0, new object[] { "\n(Selected Employees)", style + ";align:center" });
                    tb.Add(2, 0, new object[] { "\nPage 1 of 1", style + ";align:right" });

                    tb = tbl.AppendTable();
                    tb.CellStyle.bottomBorderWidth_ = 0.03f;

                    tb = tbl.AppendTable();
                    tb.DefaultColumnSizePolicy = Table.Column.SizePolicy.Autosize;
                    Style s1 = styleBold + ";cellBackColor:pink";
                    Style s2 = style + ";cellBackColor:pink";

                    string eid = emp.Id.ToString();
                    if (eid.Length < 9) eid = new string('0', 9 - eid.Length) + eid;
                    tb.Append(new object[] { "Name:", s1, emp.FullName, s2, " ", s1, 
                        Table.Column.SizePolicy.Percent, "#" + eid + " Badge: ", s1 + ";align:right", prd.Badge, s2 + ";align:left", " ", s1, Table.Column.SizePolicy.Percent, 
                        "Shift: ", s1 + ";align:right", "1", s2, " ", s1, Table.Column.SizePolicy.Percent, 
                        "Period Ending:", s1 + ";align:right", DTime.ToMMddyyyy(prd.EndDate, "/"), s2, 
                    });

                    tb = tbl.AppendTable();
                    tb.DefaultColumnSizePolicy = Table.Column.SizePolicy.Autosize;
                    s2 = style + ";cellBackColor:aliceblue";

                    tb.Append(new object[] { "Date", s2, " ", s2, Table.Column.SizePolicy.Percent, 
                        "In", s2, " ", s2, Table.Column.SizePolicy.Percent, 
                        "Out", s2, " ", s2, Table.Column.SizePolicy.Percent, 
                        "Hours", s2, " ", s2, Table.Column.SizePolicy.Percent, 
                        "REG", s2, " ", s2, Table.Column.SizePolicy.Percent, 
                        "OT1", s2, " ", s2, Table.Column.SizePolicy.Percent, 
                        "OT2", s2, " ", s2, Table.Column.SizePolicy.Percent, 
                        "Lunch", s2, " ", s2, Table.Column.SizePolicy.Percent, 
                        "Total Hrs", s2 + ";align:right", 
                    });

                    int y = tb.Rows.Count - 1;
                    foreach (TimeSheet.Week dt in pr.Weeks) {
                        foreach (TimeVisit record in dt.Records) {
                            y++;
                            tb.Add(0, y, new object[] { DTime.ToMMddyy(record.Date, "/"), style });
                            if (record.Special == null) {
                                tb.Add(2, y, new object[] { record.In == null ? "Missing" : DTime.ToPM_AM_Time(record.In.Date), style });
                                tb.Add(4, y, new object[] { record.Out == null ? "Missing" : DTime.ToPM_AM_Time(record.Out.Date), style });
                                tb.Add(6, y, new object[] { DTime.ToTime(record.Hours), style });
                            } else {
                                tb.Add(2, y, new object[] { record.Special.TypeName, style });
                                tb.Add(4, y, new object[] { DTime.ToTime(record.SpecialTime), style });
                                tb.Add(6, y, new object[] { DTime.ToTime(record.SpecialTime), style });
                            }
                            tb.Add(8, y, new object[] { DTime.ToTime(record.Reg), style });
                            tb.Add(10, y, new object[] { DTime.ToTime(record.Ot1), style });
                            tb.Add(12, y, new object[] { DTime.ToTime(record.Ot2), style });
                            tb.Add(14, y, new object[] { DTime.ToTime(TimeSpan.FromMinutes(pr.Period.Lunch(record.Date).Time)), style + ";align:right" });
                            tb.Add(16, y, new object[] { DTime.ToTime(record.Total + record.PaidSpecial - TimeSpan.FromMinutes(pr.Period.Lunch(record.Date).Time)), style + ";align:right" });
                        }
                        y++;
                        tb.Add(4, y, new object[] { "Weekly Totals", styleBold + ";align:center", 3 });
                        tb.Add(8, y, new object[] { DTime.ToTime(dt.RegTotal), style });
                        tb.Add(10, y, new object[] { DTime.ToTime(dt.OT1Total), style });
                        tb.Add(12, y, new object[] { DTime.ToTime(dt.OT2Total), style });
                        tb.Add(14, y, new object[] { DTime.ToTime(dt.LunchTotal), style + ";align:right" });
                        tb.Add(16, y, new object[] { DTime.ToTime(dt.HoursTotal - dt.LunchTotal), style + ";align:right" });

                        for (int i = 4; i <= 16; i++) {
                            if (i == 4 || i >= 7) {
                                if (tb.GetItem(i, y) == null) {
                                    tb.Add(i, y, new object[] { " " });
                                }
                                tb.GetItem(i, y).CellStyle.topBorderWidth_ = 0.03f;
                                tb.GetItem(i, y).CellStyle.bottomBorderWidth_ = 0.03f;
                            }
                        }
                    }

                    tb.Append(new object[] { " ", tb.Columns.Count });
                    int trow = tb.Rows.Count;
                    tb.Append(new object[] { 
                        6, "Pay Period Totals", s1, 
                        4, "Hours", s1, 
                        2, "(+/-)Edits", s1, 
                        2, "Lunch", s1, 
                        2, "Total", s1 + ";align:right", 
                        });
                    tb.Append(new object[] { 
                        6, "Regular", style, 
                        4, DTime.ToTime(pr.RegHours), style, 
                        2, DTime.ToTime(pr.FullRegEdit), style, 
                        2, DTime.ToTime(-pr.Period.LunchTime), style, 
                        2, DTime.ToTime(pr.FullRegTotal), style + ";align:right", 
                    });
                    tb.Append(new object[] { 
                        6, "OT1", style, 
                        4, DTime.ToTime(pr.Ot1Hours), style, 
                        2, DTime.ToTime(pr.Ot1Edit), style, 
                        2, " ", 2, 
                        DTime.ToTime(pr.Ot1Total), style + ";align:right", 
                    });
                    tb.Append(new object[] { 
                        6, "OT2", style, 
                        4, DTime.ToTime(pr.Ot2Hours), style, 
                        2, DTime.ToTime(pr.Ot2Edit), style, 
                        2, " ", 2, 
                        DTime.ToTime(pr.Ot2Total), style + ";align:right", 
                    });
                    tb.Append(new object[] { 
                        6, "Sick", style, 
                        4, DTime.ToTime(pr.Sick), style, 
                        2, " ", 2, 
                        " ", 2, 
                        DTime.ToTime(pr.Sick), style + ";align:right" });
                    tb.Append(new object[] { 
                        6, "Vacation", style, 
                        4, DTime.ToTime(pr.Vac), style, 
                        2, " ", 2, 
                        " ", 2, 
                        DTime.ToTime(pr.Vac), style + ";align:right" 
                    });
                    tb.Append(new object[] { 
                        6, "Holiday", style, 
                        4, DTime.ToTime(pr.Holiday), style, 
                        2, " ", 2, 
                        " ", 2, 
                        DTime.ToTime(pr.Holiday), style + ";align:right" 
                    });
                    tb.Append(new object[] { 
                        6, "FMLA", style, 
                        4, DTime.ToTime(pr.Family), style, 
                        2, " ", 2, 
                        " ", 2, 
                        DTime.ToTime(pr.Family), style + ";align:right" 
                    });
                    tb.Append(new object[] { 
                        6, "Other", style, 
                        4, DTime.ToTime(pr.Other), style, 
                        2, " ", 2, 
                        " ", 2, 
                        DTime.ToTime(pr.Other), style + ";align:right" 
                    });

                    tb.Add(0, trow + 3, new object[] { " ", 6 });
                    tb.GetItem(0, trow+3).CellStyle.bottomBorderWidth_ = 0.01f;
                    tb.Add(0, trow + 4, new object[] { "Manager's Signature", style + ";align:center", 6 });
                    tb.Add(0, trow + 7, new object[] { " ", 6 });
                    tb.GetItem(0, trow+7).CellStyle.bottomBorderWidth_ = 0.01f;
                    tb.Add(0, trow + 8, new object[] { "Employee's Signature", style + ";align:center", 6 });
                }
                return report;
            }
        }
    }
}
