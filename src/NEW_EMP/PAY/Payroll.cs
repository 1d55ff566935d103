/*
 * Employee payroll periods are kept in a static cache keyed by database Id and merged with periods
 * built from ARX time cards. Each payroll also holds the lunch and time records for its own date
 * range, loaded on demand through a caller's connection. PayrollsForEmployee matches ARX and
 * stored payrolls by Key, lets the filter decide which side wins, and returns them newest start
 * date first. Load should run first to fill the cache that PayrollsForEmployee reads. LunchRecord
 * loads one employee's lunches for a date range into a dictionary keyed by day.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;

using CMN;


using NEW_EMP.ARX;

namespace NEW_EMP.PAY
{
    public class Payroll : DBItem<Payroll>
    {
        /* Static */
        private static Dict_t payrolls_ = new Dict_t();
        /// <summary>
        /// Builds a new list on each call, so changing the returned list leaves the cache
        /// untouched.
        /// </summary>
        public static List_t Payrolls
        {
            get
            {
                List_t ret = new List_t();
                ret.AddRange(payrolls_.Values);
                return ret;
            }
        }
        /// <summary>
        /// Payrolls with Id 0 are ignored; an existing entry with the same Id is replaced.
        /// </summary>
        public static void Add(Payroll p)
        {
            if (p.Id > 0) payrolls_[p.Id] = p;
        }
        public static void Delete(Payroll p)
        {
            if (p.Id > 0) payrolls_.Remove(p.Id);
        }

        /* Records and lunch */
        public TimeRecord.Storage Records = new TimeRecord.Storage();

        private Dictionary<DateTime, LunchRecord> lunches_ = new Dictionary<DateTime, LunchRecord>();

        private uint acroprintPeriod_ = 0;
        public bool Overrided = false;

        /// <summary>
        /// Adds up the minutes of every loaded lunch across the whole payroll range, not just one
        /// week.
        /// </summary>
        public TimeSpan LunchTime
        {
            get
            {
                var result = TimeSpan.Zero;
                foreach (var lunch in lunches_.Values)
                {
                    result += TimeSpan.FromMinutes(lunch.Time);
                }
                return result;
            }
        }
        /// <summary>
        /// A missing date yields a new unsaved record that is not stored in the dictionary.
        /// </summary>
        public LunchRecord Lunch(DateTime dt)
        {
            return lunches_.ContainsKey(dt) ? lunches_[dt] : new LunchRecord(EmployeeId, dt);
        }
        public int LunchMinutesPerWeek(DateTime weekStart)
        {
            // Subtracting DayOfWeek moves each date back to its Sunday, so a Wednesday maps back
            // three days; weekStart must be that Sunday at midnight to match. Minutes are summed
            // as long and then cast to int.
            return (int)(lunches_.Where(x => x.Key.AddDays(-(int)x.Key.DayOfWeek) == weekStart).Sum(x => (long)x.Value.Time));
        }

        /// <summary>
        /// Positive minutes save and cache the lunch; zero minutes with an Id delete it; zero
        /// minutes with no Id return false. The dictionary changes only after the database call
        /// succeeds.
        /// </summary>
        public bool SetLunch(LunchRecord l)
        {
            bool ret = true;
            if (l.Time > 0)
            {
                ret = l.DBSaveMessage(sql.database.General.Open);
                if (ret)
                    lunches_[l.Date] = l;
            }
            else if (l.Id > 0)
            {
                ret = l.DBDeleteMessage(sql.database.General.Open);
                if (ret)
                    lunches_.Remove(l.Date);
            }
            else
            {
                ret = false;
            }
            return ret;
        }
        public bool LoadLunches(IDbConnection conn)
        {
            lunches_.Clear();
            // The range is StartDate to EndDate, both inclusive.
            return LunchRecord.Load(conn, StartDate, EndDate, EmployeeId, lunches_);
        }

        /* Records */
        public bool LoadRecords(IDbConnection conn, TimeRecordFilter filter)
        {
            return Records.Load(conn, EmployeeId, StartDate, EndDate, filter);
        }

        public static bool Load(IDbConnection conn)
        {
            payrolls_.Clear();
            // Rows come ordered by employee and then start date.
            return LoadDict(DB.QueryCommand("select * from payrolls order by employee,start_date", conn), payrolls_);
        }

        /// <summary>
        /// Builds an unsaved payroll from an ARX period. Reg keeps whole minutes, truncating any
        /// seconds of EditReg, and the rate comes from the employee record. Only this constructor
        /// sets the period number that Info shows.
        /// </summary>
        public Payroll(ARX.Period period, ARX.TimeCard card, uint employee, ARX.ARXEmployee arxemp)
        {
            set("employee", employee);
            set("start_date", new DTime(period.StartDate));
            set("end_date", new DTime(period.EndDate));
            set("reg", (int)(card.EditReg.TotalMinutes));
            set("badge", arxemp.Badge);
            set("rate", Employee.Get(employee).Rate);

            acroprintPeriod_ = period.Id;
        }

        /// <summary>
        /// Returns start and end dates in pairs, one pair per Sunday-to-Saturday week. For Thursday
        /// to the next Tuesday, the loop adds Thursday (from), Saturday, Sunday and then Tuesday
        /// (to, count 3 is odd), giving the pairs Thursday–Saturday and Sunday–Tuesday.
        /// </summary>
        public static List<DateTime> SplitByWeeks(DateTime from, DateTime to)
        {
            List<DateTime> dts = new List<DateTime>();
            for (DateTime dt = from; dt <= to; dt = dt.AddDays(1))
            {
                if (dt == from)
                {
                    dts.Add(dt.Date);
                    // A range that starts on a Saturday, or is a single day, closes its first week
                    // immediately.
                    if (dt.DayOfWeek == DayOfWeek.Saturday || dt.Date == to)
                        dts.Add(dt.Date);
                    continue;
                }
                if (dt == to)
                {
                    // An odd count means a week is still open, so to closes it. An even count
                    // means to is a Sunday after a closed week, so it opens and closes its own
                    // one-day week.
                    if (dts.Count % 2 != 0)
                    {
                        dts.Add(dt.Date);
                    }
                    else
                    {
                        dts.Add(dt.Date);
                        dts.Add(dt.Date);
                    }
                    continue;
                }
                if (dt.DayOfWeek == DayOfWeek.Sunday || dt.DayOfWeek == DayOfWeek.Saturday)
                {
                    dts.Add(dt.Date);
                    continue;
                }
            }
            return dts;
        }

        public Payroll()
        {
        }

        public Payroll(uint employee, DateTime from, DateTime to)
        {
            set("employee", employee);
            set("start_date", new DTime(from));
            set("end_date", new DTime(to));
        }

        /// <summary>
        /// Identifies a payroll by employee and dates only, ignoring Id, so an ARX payroll and a
        /// stored payroll for the same period get the same key.
        /// </summary>
        public String Key
        {
            get
            {
                return String.Format("{0}_{1}_{2}", EmployeeId, DTime.ToMMddyyyy(StartDate, "/"), DTime.ToMMddyyyy(EndDate, "/"));
            }
        }

        public static List_t ARXPayrolls(uint employee)
        {
            List_t payrolls = new List_t();
            // One payroll per ARX period where the employee has time cards; only the first card is
            // used.
            foreach (ARX.Period p in ARX.Period.Periods)
            {
                var arxcards = ARX.Period.TimeCardsForEmployee(employee, p.Id);
                if (arxcards.Count > 0)
                {
                    var pay = new Payroll(p, arxcards[0], employee, p.GetEmployee(arxcards[0].EmployeeId));
                    payrolls.Add(pay);
                }
            }
            Global.Log("arxpayrolls:" + payrolls.Count);
            return payrolls;
        }

        public static List_t PayrollsForEmployee(uint employee, TimeRecordFilter filter)
        {
            Dictionary<string, Payroll> d = new Dictionary<string, Payroll>();
            foreach (Payroll p in ARXPayrolls(employee))
            {
                d[p.Key] = p;
            }
            foreach (Payroll p in Payroll.payrolls_.Values)
            {
                if (p.EmployeeId == employee)
                {
                    // With Original, the ARX version is kept and stored payrolls only fill gaps.
                    // Otherwise a stored payroll replaces the ARX one and is marked Overrided,
                    // which Info shows as "(MOD)".
                    if (filter.Original)
                    {
                        if (!d.ContainsKey(p.Key))
                        {
                            d[p.Key] = p;
                        }
                    }
                    else
                    {
                        if (d.ContainsKey(p.Key))
                        {
                            p.Overrided = true;
                        }
                        d[p.Key] = p;
                    }
                }
            }
            // Groups by start date so the sort below orders the groups; within a group, the
            // dictionary's enumeration order is kept.
            Dictionary<DateTime, List_t> dtd = new Dictionary<DateTime, List_t>();
            foreach (Payroll p in d.Values)
            {
                if (!dtd.ContainsKey(p.StartDate)) dtd[p.StartDate] = new List_t();
                dtd[p.StartDate].Add(p);
            }

            List<DateTime> dt = dtd.Keys.ToList();
            dt.Sort();
            dt.Reverse();
            List_t result = new List_t();
            foreach (DateTime ddt in dt)
            {
                result.AddRange(dtd[ddt]);
            }
            return result;
        }

        public uint EmployeeId
        {
            get { return getUInt("employee"); }
        }
        public DateTime StartDate
        {
            // Time of day is dropped so dates compare by day.
            get { return getDate("start_date").Date; }
        }
        public DateTime EndDate
        {
            get { return getDate("end_date").Date; }
        }
        public int Reg
        {
            get { return getInt("reg"); }
            set { set("reg", value); }
        }

        public float Rate
        {
            get { return getFloat("rate"); }
            set { set("rate", value); }
        }

        public string Badge
        {
            get { return getString("badge"); }
            set { set("badge", value); }
        }
        public string Info
        {
            get
            {
                // ARX payrolls are prefixed with "№" and their period number, for example "№12 "
                // followed by the interval.
                var ret = acroprintPeriod_ > 0 ?
                         String.Format("№{0} {1}", acroprintPeriod_, Interval) : Interval;
                if (Overrided) ret += " (MOD)";
                return ret;
            }
        }

        public string FullInfo
        {
            get
            {
                return NEW_EMP.Employee.Get(EmployeeId).FullName + ":" + Info;
            }
        }

        public string Interval
        {
            get
            {
                return String.Format("{0} - {1}", DTime.ToMMddyyyy(StartDate, "/"), DTime.ToMMddyyyy(EndDate, "/"));
            }
        }


    }

    /// <summary>
    /// One row of lunch minutes for an employee on one day.
    /// </summary>
    public class LunchRecord : DBItem<LunchRecord>
    {
        public LunchRecord(uint emp, System.DateTime dt)
        {
            set("date", new DTime(dt));
            set("employee", emp);
        }
        public LunchRecord() { }
        /// <summary>
        /// Lunch length in minutes, read from the minutes column.
        /// </summary>
        public uint Time
        {
            get { return getUInt("minutes"); }
        }
        public System.DateTime Date
        {
            get { return getDate("date").Date; }
        }
        public uint EmployeeId
        {
            get { return getUInt("employee"); }
        }
        public static bool Load(IDbConnection conn, System.DateTime from, DateTime to, uint employee, Dictionary<DateTime, LunchRecord> result)
        {
            bool ret = true;
            result.Clear();
            // Both ends of the date range are inclusive.
            String query = "select * from " + DBTable + " where employee={0} and date >= {1} and date <= {2}";
            query = String.Format(query, employee, DB.Format.Value(from), DB.Format.Value(to));
            List_t lrs = new List_t();
            ret = LoadList(DB.QueryCommand(query, conn), lrs);
            if (ret)
            {
                foreach (LunchRecord lr in lrs)
                {
                    // If two rows fall on the same day, the later row overwrites the earlier one.
                    result[lr.Date] = lr;
                }
            }
            return ret;
        }
    }
}
