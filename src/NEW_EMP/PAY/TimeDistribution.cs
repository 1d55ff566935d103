/*
 * Builds and draws a printed time distribution form for one timesheet per page: a title, the
 * employee name and pay period, instructions, a two-half grid of daily hours, certification lines
 * and a supervisor section. The printing base calls PrintPage once per page. The currentCard field
 * picks which timesheet in payrolls_ is drawn; it is reset to 0 on page 1 and advanced, with
 * HasMorePages set, until the last timesheet is printed. Daily hours are collected from the
 * timesheet's weekly records into per-date dictionaries, capped at 8 per day, and placed in the
 * grid. They are added to RegEdit to form a total that also fills the hourly salary line.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Data.Common;
using System.Linq;
using RepTable;
using TELBELIA;
using DBMapper;
using DataModel;
using EnumConv = TELBELIA.EnumConverter;

namespace NEW_EMP.PAY
{
  public class TimeDistribution : PrintReport
  {
    /// <summary>
    /// Nothing is fetched here, because the timesheets arrive through the constructors; the method
    /// always reports success.
    /// </summary>
    public override bool PreloadData(IDbConnection conn)
    {
      return true;
    }

    /// <summary>
    /// Timesheets to print, one per page, indexed by currentCard.
    /// </summary>
    private List<TimeSheet> payrolls_ = new List<TimeSheet>();
    string styleRef = "fontFamily:Arial;fontSize:8;fontStyle:bold";
    string style1 = "fontFamily:Arial;fontSize:12;fontStyle:bold";
    string style2 = "fontFamily:Times New Roman;fontSize:12;fontStyle:bold";
    string style3 = "fontFamily:Arial;fontSize:12;fontStyle:italic";
    string style4 = "fontFamily:Arial;fontSize:10;fontStyle:bold";
    string style5 = "fontFamily:Times New Roman;fontSize:8";
    string style6 = "fontFamily:Times New Roman;fontSize:12;fontStyle:italic";
    string style7 = "fontFamily:Times New Roman;fontSize:12";
    string center = ";align:center";
    string styleTitle = "fontFamily:Arial;fontSize:10;fontStyle:bold;align:center";
    string styleRegTitle = "fontFamily:Arial;fontSize:10;align:center";
    string style = "fontFamily:Arial;fontSize:10";
    string styleSmall = "fontFamily:Arial;fontSize:8";
    string styleSmallest = "fontFamily:Arial;fontSize:6";
    string styleBold = "fontFamily:Arial;fontSize:8;fontStyle:bold";
    string styleData = "fontFamily:Arial;fontSize:9;fontStyle:bold";
    string styleCheck = "fontFamily:Arial;fontSize:9;fontStyle:bold;align:right";
    Pen pen = new Pen(Brushes.Black, 0.01f);

    /// <summary>
    /// Index into payrolls_ of the timesheet the next PrintPage call draws; it persists between
    /// page calls so that each page moves on to the next timesheet.
    /// </summary>
    int currentCard = 0;
    float rowHeight = 0.2f;
    float sepWidth = 0.3f;
    Random r = new Random();

    /// <summary>
    /// The form prints in portrait.
    /// </summary>
    public TimeDistribution() : base("Time Distribution") { doc_.DefaultPageSettings.Landscape = false; }
    public TimeDistribution(TimeSheet pr) : this() { payrolls_ = new List<TimeSheet>(); payrolls_.Add(pr); }
    /// <summary>
    /// The caller's list is stored by reference, so changes made to it before printing show up in
    /// the output.
    /// </summary>
    public TimeDistribution(List<TimeSheet> payrolls) : this() { payrolls_ = payrolls; }

    public override void PrintPage(PrintPageEventArgs e)
    {
      float top = page.Top;
      // Page 1 restarts at the first timesheet, so a second print run of the same document does
      // not index past the end of the list.
      if (currentPage_ == 1)
      {
        currentCard = 0;
      }
      Table tab = new Table();
      tab.Location = new PointF(page.Left, top + 0.1f);
      tab.Width = page.Width;
      tab.margin = 0;
      RectangleF rec = new RectangleF();
      float rowHeight = .2f;

      TimeSheet pr = payrolls_[currentCard];
      Payroll payPeriod = pr.Period;
      // The employee supplies the printed name and the Rate used in the hourly salary line.
      var emp = Employee.Get(payPeriod.EmployeeId);

      string title = "TIME DISTRIBUTION REPORT";
      string subtitle = "CHILD & ADULT CARE FOOD PROGRAM";
      string empTitle = "Employee Name:";
      string pdtTitle = "Payroll Period:";
      string instr = "Instructions: The employee must complete this form according to his/her pay schedule whether weekly, bi-weekly, twice a month, or monthly. In column A and F indicate the correct month that corresponds to the date in the pay period being documented. For example, if the pay period is 3/31-4/14, March would be noted in column F beside the 31st date, where April would be noted beside the remaining days. In columns C and/or H, indicate the number of hours per day spent on administrative and operational activities related to the CACFP, and in column D and/or I those hours worked on non-CACFP related activities for each day worked in the pay period. Employees who work for an Administrative and Day Care Home Sponsor would split the number of hours in columns C and/or H between each sponsorship instead of between administrative/operating duties. Proper notation should be made on this form to distinguish the sponsorship type. Columns E and/or I must equal the total number of hours the employee worked for the organization completing both CACFP and Non-CACFP duties for each day. Use the formula at the bottom to prorate the labor cost and charge only the applicable portion to the CACFP. (For Administrative and/or DCH sponsorships, the applicable portion to each sponsorship.)";
      // Each character is one grid column, 12 in all. A space marks the second half of a split
      // column, so C and H each cover an Admin. and an Oper. sub-column.
      string colTitles = "ABC DEFGH IJ";
      // A sub-heading is chosen by column index mod 6, so both halves of the grid repeat the same
      // six; entry 3 falls on the space positions and is never placed.
      string[] subCols = new[] { "Month", "Date of\nMonth", "Hours Worked on\nCACFP", "", "Non-CACFP\nHours Worked", "Total Hours\nWorked for\nOrganization" };


      float width = 2f;
      tab.AddObjectRow(0, tab.Rows.Count, new object[] { title, this.styleTitle }, e.Graphics);
      tab.AddObjectRow(0, tab.Rows.Count, new object[] { subtitle, styleRegTitle }, e.Graphics);
      var t1 = tab.AddObjectRow(0, tab.Rows.Count, new object[] { empTitle, styleBold + ";align:right", emp.FullName, styleData, " ", "-" }, e.Graphics);
      t1.Columns[0].AdjustWidthByCell(0, e.Graphics);
      t1.GetCell(1, 0).bottomBorderWidth = 0.02f;
      var t2 = tab.AddObjectRow(0, tab.Rows.Count, new object[] { pdtTitle, styleBold + ";align:right", payPeriod.Interval , styleData, " ", "-" }, e.Graphics);
      t2.Columns[0].AdjustWidthByCell(0, e.Graphics);
      t2.GetCell(1, 0).bottomBorderWidth = 0.02f;
      // Both label columns take the wider of the two widths, so the name and period values start
      // at the same x.
      width = Math.Max(t1.Columns[0].Width, t2.Columns[0].Width);
      t1.Columns[0].Width = width;
      t2.Columns[0].Width = width;
      var t3 = tab.AddObjectRow(0, tab.Rows.Count, new object[] {instr, styleSmall}, e.Graphics);
      t3.Columns[0].Width = tab.Width;
      t3.Rows[0].AdjustHeightByCell(0, e.Graphics);

      // Twelve columns form two halves of six (month, date, admin, oper, non-CACFP, total). Rows 0
      // to 2 hold headers, and day rows begin at row 3.
      t3 = tab.AddTable(0, 12, 5);
      t3.Width = tab.Width;
      for (int i = 0; i < colTitles.Length; i++)
      {
        string s = colTitles.Substring(i, 1);
        // For a space, the previous letter and its sub-heading widen over this column, and row 2
        // splits them into Admin. and Oper. A letter column instead has its sub-heading span rows
        // 1 and 2.
        if (s == " ")
        {
          t3.GetCell(i-1, 0).ColSpan++;
          t3.GetCell(i - 1, 1).ColSpan++;
          t3.Add(i - 1, 2, "Admin.", style + center);
          t3.Add(i, 2, "Oper.", style + center);
          t3.GetCell(i - 1, 2).outerBorderWidth = 0.01f;
          t3.GetCell(i, 2).outerBorderWidth = 0.01f;
        }
        else
        {
          t3.Add(i, 1, subCols[i % 6], styleSmall + center);
          t3.Add(i, 0, s, styleBold + center);
          t3.Columns[i].AdjustWidthByCell(1, e.Graphics);
          t3.GetCell(i, 1).outerBorderWidth = 0.01f;
          t3.GetCell(i, 0).outerBorderWidth = 0.01f;
          t3.GetCell(i, 1).RowSpan = 2;
        }
      }

      // Slots per half are the period's days plus one Total slot, halved and rounded up. For
      // example, a 14-day period gives 13+2=15, which is odd, so there are 8 slots: days 0-7 fill
      // the left half, days 8-13 fill the right, and Total lands in slot 14.
      int days = (payPeriod.EndDate.Date - payPeriod.StartDate.Date).Days + 2;
      if (days % 2 == 0) days /= 2;
      else days = (days / 2) + 1;
      int curDay = 0;

      Dictionary<DateTime, TimeSpan> hours = new Dictionary<DateTime,TimeSpan>();
      Dictionary<DateTime, string> special = new Dictionary<DateTime, string>();
      // Regular, sick, holiday and vacation time are summed for each date across all records. A
      // record whose Special has another type is skipped entirely, and one with no Special counts
      // without a label.
      foreach (var w in pr.Weeks)
      {
        foreach (var r in w.Records)
        {
          if (r.Special != null)
          {
            if(r.Special.Type == (uint)TimeSheetSpecialType.Holiday)
              special[r.Date.Date] = "Holiday";
            else if(r.Special.Type == (uint)TimeSheetSpecialType.Sick)
              special[r.Date.Date] = "Sick";
            else if(r.Special.Type == (uint)TimeSheetSpecialType.Vacation)
              special[r.Date.Date] = "Vacation";
            else
              continue;
          }
          if (!hours.ContainsKey(r.Date.Date)) hours[r.Date.Date] = TimeSpan.Zero;
          hours[r.Date.Date] += r.Hours + r.Sick + r.Holiday + r.Vacation;
        }
      }

      // The total starts from RegEdit, which is also printed with "(Lunch)" in the Total slot.
      TimeSpan total = pr.RegEdit;
      for (DateTime date = payPeriod.StartDate.Date; date <= payPeriod.EndDate.Date; date = date.AddDays(1))
      {
        // Here row is the half (0 for left, 1 for right), and col below is the table row, offset
        // by 3 past the header rows.
        int row = curDay / days;
        string postfix = "th";
        // Ordinal suffix: 11, 12 and 13 keep "th" although they end in 1, 2 and 3, so 21 gives
        // "21st" but 12 gives "12th".
        if (date.Day % 10 == 1 && date.Day != 11)
        {
          postfix = "st";
        }
        else if (date.Day % 10 == 2 && date.Day != 12)
        {
          postfix = "nd";
        }
        else if (date.Day % 10 == 3 && date.Day != 13)
        {
          postfix = "rd";
        }
        int col = curDay - row * days + 3;
        t3.Add(row * 6+1, col, date.Day.ToString() + postfix, style);
        t3.Add(row * 6, col, Months.MonthNames[date.Month - 1], style);
        t3.Columns[row * 6 + 1].AdjustWidthByCell(col, e.Graphics);
        t3.Columns[row * 6].AdjustWidthByCell(col, e.Graphics);
        if (hours.ContainsKey(date))
        {
          var h = hours[date];
          // A day is capped at 8 hours before it is shown and summed, so a 10-hour day appears and
          // adds as 8:00. The value goes in the Oper. column (half*6+3).
          if (h.TotalHours > 8) h = TimeSpan.FromHours(8);
          t3.Add(row * 6 + 3, col, h.ToTime(), style);
          t3.Columns[row * 6 + 3].AdjustWidthByCell(col, e.Graphics);
          total += h;
        }
        if (special.ContainsKey(date))
        {
          // The Holiday, Sick or Vacation label goes in the Admin. column of the same slot.
          t3.Add(row * 6 + 2, col, special[date], style);
          t3.Columns[row * 6 + 2].AdjustWidthByCell(col, e.Graphics);
        }

        curDay++;
      }
      // curDay now equals the number of days, so the same half-and-row arithmetic puts the Total
      // in the slot right after the last day.
      t3.Add(curDay / days * 6, curDay % days + 3, " ", styleBold + ";cellBackColor:gray");
      t3.Add(curDay / days * 6+1, curDay % days + 3, "Total", styleBold);
      t3.Add(curDay / days * 6+2, curDay % days + 3, total.ToTime(), styleBold);
      if (pr.RegEdit != TimeSpan.Zero)
      {
        t3.Add(curDay / days * 6+3, curDay % days + 3, pr.RegEdit.ToTime() + "(Lunch)", styleSmallest);
      }
      // Every empty cell from row 3 down gets a blank so that it draws a border, including the
      // unused slots at the end of the right half.
      for (int i = 0; i < t3.Columns.Count; i++)
      {
        for (int j = 3; j < t3.Rows.Count; j++)
        {
          if (t3.GetCell(i, j) == null) t3.Add(i, j, " ", "");
          t3.GetCell(i, j).outerBorderWidth = 0.01f;
        }
      }

      t3 = tab.AddObjectRow(0, tab.Rows.Count, new object[] { "I certify that this is an accurate record of the number of hours worked on the Child and Adult Care Food Program.", style4 }, e.Graphics);
      t3.Columns[0].Width = tab.Width;
      t3.Rows[0].AdjustHeightByCell(0, e.Graphics);
      t3 = tab.AddTable(0, 4, 2);
      t3.Width = tab.Width;
      t3.Add(0, 0, " ", "-");
      t3.Add(2, 0, " ", "-");
      t3.Add(0, 1, "Employee's Signature", style + center);
      t3.Add(2, 1, "Date", style + center);
      t3.Columns[0].Width = tab.Width/2;
      t3.Columns[1].Width = tab.Width/4;
      t3.GetCell(0, 0).bottomBorderWidth = 0.01f;
      t3.GetCell(2, 0).bottomBorderWidth = 0.01f;
      
      tab.Add(0, " ", "");

      t3 = tab.AddTable(0, 1, 1);
      t3.Width = tab.Width;

      t3.outerBorderWidth = 0.02f;
      t3.AddObjectRow(0, t3.Rows.Count, new object[] { "TO BE COMPLETED BY SUPERVISOR/AUTHORIZED REPRESENTATIVE", styleBold + ";align:center" }, e.Graphics);
      t3.AddObjectRow(0, t3.Rows.Count, new object[] { "A. (HOURLY PAID STAFF) Complete only for staff paid on an hourly basis.", styleBold }, e.Graphics);
      string textA1 = "Total administrative hours worked on CACFP ________ x $________(hourly wage) = $_________(Total admin. CACFP salary)";
      string textA2 = "Total operational hours worked on CACFP {0} x $ {1}(hourly wage) = $ {2}(Total oper. CACFP salary)";
      // With a positive rate, the operational line is filled in. For example, a 40-hour total at
      // rate 12 gives 480. The total already includes RegEdit and the 8-hour caps. Otherwise the
      // blanks are left for hand entry.
      if (emp.Rate > 0)
      {
        textA2 = string.Format(textA2, total.ToTime(), emp.Rate, emp.Rate * total.TotalHours);
      }
      else
      {
        textA2 = string.Format(textA2, "____", "____", "____");
      }
      t3.AddObjectRow(0, t3.Rows.Count, new object[] { textA1, styleSmall }, e.Graphics);
      t3.Add(0, " ", "");
      t3.AddObjectRow(0, t3.Rows.Count, new object[] { textA2, styleSmall }, e.Graphics);
      t3.Add(0, " ", "");
      t3.Add(0, " ", "");
      string textB1 = "Total administrative hours worked on CACFP ________ ÷ Total hours worked ________ = _________%";
      string textB2 = "Total Salary for pay period $ ________ x ________% = $ _________(Total admin. CACFP salary)";
      string textB3 = "Total operational hours worked on CACFP ______ ÷ Total hours worked ______ = _________%";
      string textB4 = "Total Salary for pay period $ ________ x ________% = $ _________(Total oper. CACFP salary)";
      string textB5 = "I certify that payroll records are on file that verify the total wages as listed above.";
      t3.AddObjectRow(0, t3.Rows.Count, new object[] { "B. (SALARIED STAFF) Complete only for staff not paid on an hourly basis.", styleBold + center }, e.Graphics);
      t3.AddObjectRow(0, t3.Rows.Count, new object[] { textB1, styleSmall }, e.Graphics);
      t3.AddObjectRow(0, t3.Rows.Count, new object[] { " ", "-", textB2, styleSmall, " ", "-", " ", "-" }, e.Graphics);
      t3.AddObjectRow(0, t3.Rows.Count, new object[] { textB3, styleSmall }, e.Graphics);
      t3.AddObjectRow(0, t3.Rows.Count, new object[] { " ", "-", textB4, styleSmall, " ", "-", " ", "-" }, e.Graphics);
      t3.AddObjectRow(0, t3.Rows.Count, new object[] { textB5, styleSmall }, e.Graphics);
      // The last row becomes t3, so the width and underline settings below apply to the signature
      // row only: cell 1 is the signature line and cell 3 the date line.
      t3 = t3.AddObjectRow(0, t3.Rows.Count, new object[] { "Signature of Supervisor/Authorized Representative", styleSmall,
      " ", "-", "Date", styleSmall, " ", "-", " ", "-" }, e.Graphics);
      t3.AdjustAllColumns(0, e.Graphics);
      t3.GetCell(1, 0).bottomBorderWidth = 0.01f;
      t3.GetCell(3, 0).bottomBorderWidth = 0.01f;

      t3.Add(0, " ", "");
      // Everything added to tab is drawn in this single call.
      tab.Print(e.Graphics, ref rec);

      // While timesheets remain, move to the next one and request another page. After the last,
      // HasMorePages is left unset, which ends the print run.
      if (currentCard < payrolls_.Count - 1)
      {
        currentCard++; e.HasMorePages = true;
      }

      }
  }
}
