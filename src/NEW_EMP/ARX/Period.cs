/*
 * Caches pay periods in a static dictionary keyed by period id, filled once by Load. Load reads
 * period rows for the dbid values held in arx_file, fetches all employees, time cards and
 * transactions in three bulk queries, and hands each period its share. Queries for an internal
 * employee first map that employee to per-period ARX ids through ImportKey.EmployeeKeys, then read
 * the period's transactions or time cards. GetTimeRecords turns those transactions into TimeRecord
 * objects for a date range. Get, Periods and the per-employee lookups return null or empty results
 * until Load has succeeded.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Data.Common;
using System.Windows.Forms;
using Utils.UI;

using CMN;
using NEW_EMP.PAY;

namespace NEW_EMP.ARX
{
  public class Period:DBItem<Period>
    {
    public static Period Get(uint id)
    {
      // Returns null both before loading and for an unknown id.
      return periods_ != null && periods_.ContainsKey(id) ? periods_[id] : null;
    }

         public static void Load(ProgressForm frm)
    {
      // Only the first call loads; later calls do nothing, even with another progress form.
      if (periods_ == null)
      {
        arx_file.Load(Adapt.Open);

        // Must be created before LoadPeriodRoots runs, because that method writes the periods
        // straight into this dictionary.
        periods_ = new Dictionary<uint, Period>();


        frm.SetTitle("Loading Acroprint Periods");
        frm.SetText("Load Acroprint Periods...");
        // The distinct Id values of arx_file entries become the dbid filter for the period query.
        List<Int32> dpdbidList = arx_file.All.Select(x => (int)x.Value.Id).Distinct().ToList();

        List<Period> list = LoadPeriodRoots(Adapt.Open, dpdbidList);
        frm.SetRange(0, list.Count);


        frm.Show();

        // On failure the whole cache is dropped, including periods already inserted, so the next
        // Load call starts over.
        if (!LoadMultipleEntries(Adapt.Open, list, frm)) periods_ = null;

        frm.Stop();

      }

    }

    public static bool LoadMultipleEntries(IDbConnection conn, List<Period> periods, ProgressForm frm)
    {
      DBItem<ARXEmployee>.List_t employees = new DBItem<ARXEmployee>.List_t();
      DBItem<TimeCard>.List_t timeCards = new DBItem<TimeCard>.List_t();
      DBItem<Transaction>.List_t transactions = new DBItem<Transaction>.List_t();


      bool ok = true;
      string sql;
      try
      {

        frm.SetText("Loading ARX employees");
        sql = @"select e.employeeid as id, p.PayPeriodId, e.* from arx_employees e inner join arx_payperiods p on p.dbid = e.dbid";
        // Each later query runs only if all earlier ones succeeded; once one fails, ok stays
        // false.
        ok = DBItem<ARXEmployee>.LoadList(CMN.DB.Select(sql, conn), employees);


        frm.SetText("Loading ARX time cards");
        sql = "select t.timecardid as id,t.* from arx_timecards t";
        ok = ok ? DBItem<TimeCard>.LoadList(CMN.DB.Select(sql, conn), timeCards) : ok;

        frm.SetText("Loading ARX transactions");
        sql = @"select t.transactionid as id,e.employeeid, e.dbid as empdbid, tc.dbid as carddbid, t.* from arx_transactions t inner join arx_timecards tc on tc.timecardid=t.timecardid and t.dbid = tc.dbid inner join arx_employees e on e.employeeid = tc.employeeid and tc.dbid = e.dbid";
        ok = ok ? DBItem<Transaction>.LoadList(CMN.DB.Select(sql, conn), transactions) : ok;


        // Employees are grouped per period and ordered by last name, then first name.
        Dictionary<uint, List<ARXEmployee>> employeesGroups = employees.GroupBy(e => e.PeriodId).ToDictionary(e => e.Key, e => e.OrderBy(x => x.LastName).ThenBy(x => x.FirstName).ToList());
        // Transactions are grouped by dbid here and filtered per period in the loop below.
        Dictionary<uint, List<Transaction>> transGroups = transactions.GroupBy(t => t.DBID).ToDictionary(t => t.Key, t => t.ToList());


        int step = 0;
        foreach (Period p in periods)
        {
          frm.SetProgress(step++);
          p.SetEmployees(employeesGroups.ContainsKey(p.Id) ? employeesGroups[p.Id] : new List<ARXEmployee>());
          // A time card must match both the period id and the period's dbid; the full card list is
          // scanned once per period.
          p.SetTimecards(timeCards.Where(x => x.PayPeriodId == p.Id && x.DBID == p.DBID).ToList());
          // A transaction is kept only if its employee and card share the period's dbid and its
          // date falls before midnight after EndDate, so the last day counts whole. For example, a
          // punch at 23:59 on the end date is kept, because the cutoff is 00:00 of the next day.
          p.SetTransactions(transGroups.ContainsKey(p.DBID) ? transGroups[p.DBID].Where(x => x.EmpDBID == p.DBID && x.CardDBID == p.DBID && x.Date >= p.StartDate && x.Date < p.EndDate.Date.AddDays(1)).OrderBy(x => x.Date).ToList() : new List<Transaction>());
        }

      }
      catch (Exception e)
      {
        ok = false;
        Global.Log("Error:" + e.Message);

      }

      return ok;
    }
    public static List<Period> LoadPeriodRoots(IDbConnection conn, List<Int32> dbidList)
    {
      DBItem<Period>.List_t periods = new DBItem<Period>.List_t();
      // The id column feeds the item key; the dbid list is formatted from integers into the IN
      // clause.
      string sql = @"select p.payperiodid as id, p.dbid as path, p.* from arx_payperiods p where p.dbid in ({0})";
      sql = String.Format(sql, String.Join(",", dbidList.Select(x => x.ToString())));


      bool ok = LoadList(CMN.DB.Select(sql, conn), periods);
      if (ok)
      {
        // Periods with the same id overwrite each other, and the last one read wins.
        foreach (Period p in periods) periods_[p.Id] = p;
      }

      List<Period> result = ok ? periods.ToList() : new List<Period>();
      return result;
    }


    private static Dictionary<uint, Period> periods_ = null;


    private DBItem<ARXEmployee>.Dict_t employees_ = new DBItem<ARXEmployee>.Dict_t();
    private DBItem<TimeCard>.Dict_t timecards_ = new DBItem<TimeCard>.Dict_t();
    /// <summary>
    /// Outer key is the ARX employee id, inner key the transaction id.
    /// </summary>
    private Dictionary<uint, DBItem<Transaction>.Dict_t> transactions_ = new Dictionary<uint, DBItem<Transaction>.Dict_t>();

    public uint DBID { get { return getUInt("dbid"); } }
    public void SetEmployees(List<ARXEmployee> list)
    {
      employees_.Clear();
      foreach (ARXEmployee e in list) employees_[e.Id] = e;
    }
    public void SetTimecards(List<TimeCard> list)
    {
      timecards_.Clear();
      foreach (TimeCard e in list) timecards_[e.Id] = e;
    }
    public void SetTransactions(List<Transaction> list)
    {
      // Clearing first makes each call replace the period's transactions rather than add to them.
      transactions_.Clear();

      foreach (Transaction t in list)
      {
        if (!transactions_.ContainsKey(t.EmployeeId)) transactions_[t.EmployeeId] = new DBItem<Transaction>.Dict_t();
        transactions_[t.EmployeeId].Add(t.Id, t);
      }

    }

    public DBItem<ARXEmployee>.Dict_t Employees { get { return employees_; } }
    public DBItem<TimeCard>.Dict_t TimeCards { get { return timecards_; } }
    /// <summary>
    /// An unknown employee gets a new empty dictionary, so callers can iterate without a null
    /// check.
    /// </summary>
    public DBItem<Transaction>.Dict_t GetTransactions(uint arxemployee) { return transactions_.ContainsKey(arxemployee) ? transactions_[arxemployee] : new DBItem<Transaction>.Dict_t(); }

    /// <summary>
    /// Newest period id first; this is an empty list until loaded.
    /// </summary>
    public static List<Period> Periods { get { return periods_ == null ? new List<Period>() : periods_.OrderByDescending(x => x.Key).Select(x => x.Value).ToList(); } }

     public static DBItem<Transaction>.List_t TransactionsForEmployee(uint employee, uint period)
    {
      DBItem<Transaction>.List_t list = new DBItem<Transaction>.List_t();
      Period p = Get(period);
      if (p != null)
      {
        // One internal employee can map to several ARX ids in a period, and their transactions are
        // concatenated.
        DBItem<ImportKey>.List_t keys = ImportKey.EmployeeKeys(employee, period);
        foreach (ImportKey key in keys)
        {
          list.AddRange(p.GetTransactions(key.ARXId).Values);
        }
      }

      return list;
    }

    public static DBItem<TimeCard>.List_t TimeCardsForEmployee(uint employee, uint period)
    {
      DBItem<TimeCard>.List_t list = new DBItem<TimeCard>.List_t();
      Period p = Get(period);
      if (p != null)
      {
        DBItem<ImportKey>.List_t keys = ImportKey.EmployeeKeys(employee, period);
        foreach (ImportKey key in keys)
        {
          ARXEmployee e = p.GetEmployee(key.ARXId);
          if (e != null)
          {
            // Cards are matched on the ARX employee id; every card of the period is scanned for
            // each key.
            foreach (TimeCard t in p.timecards_.Values) if (t.EmployeeId == e.Id) list.Add(t);
          }
        }
      }
      if (list.Count > 1)
      {

      }
      return list;
    }
    public ARXEmployee GetEmployee(uint id)
    {
      return employees_.ContainsKey(id) ? employees_[id] : null;
    }


    public DateTime StartDate { get { return getDate("PeriodStart").Date; } }
    public DateTime EndDate { get { return getDate("PeriodEnd").Date; } }

    /// <summary>
    /// Gives the period id after a number sign, then the range from Interval.
    /// </summary>
    public string Info { get { return String.Format("№{0} {1}", Id, Interval); } }
    public string Interval
    {
      get { return String.Format("{0} - {1}", DTime.ToMMddyyyy(StartDate, "/"), DTime.ToMMddyyyy(EndDate, "/")); }
    }

    public static DBItem<TimeRecord>.List_t GetTimeRecords(uint employee, DateTime from, DateTime to)
    {
      DBItem<TimeRecord>.List_t list = new DBItem<TimeRecord>.List_t();
      foreach (Period p in Periods)
      {
        // Periods that do not overlap the requested range are skipped before any transaction is
        // read.
        if (!DTime.HasIntersection(p.StartDate, p.EndDate, from, to)) continue;
        foreach (Transaction t in TransactionsForEmployee(employee, p.Id))
        {

          // Only the date part is compared, so the time of day never excludes a punch on a
          // boundary day.
          if (!DTime.IsBetween(t.Date.Date, from, to)) continue;
          TimeRecord rec = new TimeRecord(t.Date, p.Id);
          rec.set("employee", employee);
          rec.set("comment", t.getString("comment"));
          rec.set("dst", t.get("isdst"));
          rec.Type = t.Type;
          rec.Source = t.Source;
          rec.State = t.State;
          rec.Hours = t.Hours;
          // The code joins the punch date in MM-dd-yyyy form with the transaction id, for example
          // "arx" + date + "_57" for transaction 57.
          rec.Code = "arx" + DTime.ToMMddyyyy(t.Date.Date, "-") + "_" + t.Id;
          rec.Location = HandPunchLocation.FRONTDESK;
          list.Add(rec);
        }

      }
      return list;
    }

  }
}
