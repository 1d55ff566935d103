/*
 * Wraps a DateTime as the date-time value the record layer stores. Static helpers cover fixed text
 * formats, signed hour:minute spans and inclusive range tests. The format helpers use the
 * invariant culture and give "" for a null DTime, so missing dates print as blank.
 */
using System;
using System.Globalization;

/// <summary>
/// A date-time value as it is read from and written to the database
/// </summary>
public class DTime
{
    private DateTime value_;

    public DTime(DateTime value)
    {
        value_ = value;
    }

    public DateTime Value { get { return value_; } }
    public DateTime Date { get { return value_.Date; } }

    public static DTime Today { get { return new DTime(DateTime.Today); } }

    public static string[] Months { get { return DataModel.Months.MonthNames; } }

    public static string Toyyyy_MM_ddHHmmSS(DTime d, string sep)
    {
        return d == null ? "" : d.value_.ToString(string.Format("yyyy{0}MM{0}dd HH:mm:ss", sep), CultureInfo.InvariantCulture);
    }

    public static string ToMMddyyyyHHmmSS(DTime d, string sep)
    {
        return d == null ? "" : d.value_.ToString(string.Format("MM{0}dd{0}yyyy HH:mm:ss", sep), CultureInfo.InvariantCulture);
    }

    public static string ToMMddyyyy(DTime d, string sep)
    {
        return d == null ? "" : ToMMddyyyy(d.value_, sep);
    }

    public static string ToMMddyyyy(DTime d)
    {
        return ToMMddyyyy(d, "/");
    }

    public static string ToMMddyyyy(DateTime d, string sep)
    {
        return d.ToString(string.Format("MM{0}dd{0}yyyy", sep), CultureInfo.InvariantCulture);
    }

    public static string ToMMddyyyy(DateTime d)
    {
        return ToMMddyyyy(d, "/");
    }

    public static string ToMMddyy(DTime d, string sep)
    {
        return d == null ? "" : d.value_.ToString(string.Format("MM{0}dd{0}yy", sep), CultureInfo.InvariantCulture);
    }

    // [-]hh:mm
    public static string ToTime(TimeSpan t)
    {
        // Example: -90 minutes has TotalHours -1.5 and Minutes -30, giving "-01:30"; hours above
        // 99 print in full.
        return string.Format("{0}{1:00}:{2:00}", t < TimeSpan.Zero ? "-" : "", (int)Math.Abs(t.TotalHours), Math.Abs(t.Minutes));
    }

    public static TimeSpan FromTime(string s)
    {
        s = s.Trim();
        int sign = s.StartsWith("-") ? -1 : 1;
        string[] parts = s.TrimStart('-', '+').Split(':');
        // Example: "-1:30" gives sign -1 and parts ["1", "30"], so -(60 + 30) = -90 minutes, and
        // "2" gives 120 minutes. Non-numeric parts throw FormatException.
        return TimeSpan.FromMinutes(sign * (Convert.ToInt32(parts[0].Trim()) * 60 + (parts.Length > 1 ? Convert.ToInt32(parts[1].Trim()) : 0)));
    }

    public static bool HasIntersection(DateTime from1, DateTime to1, DateTime from2, DateTime to2)
    {
        // Both ranges are inclusive, so ranges that only touch, with to1 equal to from2, count as
        // intersecting.
        return from1 <= to2 && from2 <= to1;
    }

    public static bool IsBetween(DateTime d, DateTime from, DateTime to)
    {
        return d >= from && d <= to;
    }

    public override string ToString()
    {
        return Toyyyy_MM_ddHHmmSS(this, "-");
    }
}
