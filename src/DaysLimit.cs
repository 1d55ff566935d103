/*
 * Represents one row of the limits table: a client's vacation and sick-day allowances over a date
 * range. Each value lives in the base object's named value store, which Read fills from a data
 * reader and Update or Create write back. Save chooses between insert and update by whether the
 * row id is set, and Create stores the generated id so that later saves update that row.
 */
using System;
using System.Linq;
using System.Data;
using DataModel;
using CMN;
using Common;

public class DaysLimit : Sql.IdObject<DaysLimit>
{
    public DaysLimit()
    {

    }

    public DaysLimit(uint client, uint vacations, uint sick, DateTime date, DTime dateTo)
    {
        this.set("client", client);
        this.set("vac", vacations);
        this.set("sick", sick);
        this.set("date", new DTime(date));
        // Without an end date, the range closes one day before the start's anniversary; a start of
        // March 1 ends on the last day of February the next year.
        this.set("dateTo", dateTo == null ? new DTime(date.AddYears(1).AddDays(-1))  : dateTo);
    }


    public UInt32 Vacations
    {
        get { return this.getUInt("vac"); }
        set { set("vac", value); }
    }
    public UInt32 Sick
    {
        get { return this.getUInt("sick"); }
        set { set("sick", value); }
    }
    public string FullText
    {
        get
        {
            return string.Format("VAC:{0},SICK:{1}", Vacations, Sick);
        }
    }
    
    public DateTime Date
    {
        // Only the calendar day is returned; any time part is dropped.
        get { var d = get("date") as DTime; return d.Date.Date; }
        // Setting Date also resets DateTo to one year minus a day, so a custom end must be set
        // after Date.
        set { this.set("date", new DTime( value)); this.set("dateTo", new DTime(value.AddYears(1).AddDays(-1))); }
    }
    public DateTime DateTo
    {
        get { var d = get("dateTo") as DTime; return d.Date.Date; }
        set
        {
            this.set("dateTo", new DTime( value));
        }
    }

    public UInt32 Client { get { return getUInt("client"); } }
    public override bool Read(IDataReader r)
    {
        return this.ReadAllMembers(r);
    }

    public override bool InitMembers(System.Data.IDbConnection conn, System.Data.IDbTransaction tran)
    {
        bool ret = true;
        return ret;
    }
    public static bool LoadList(UInt32 client, IDbConnection conn, IDbTransaction tran, List_t result)
    {
        // Rows come back ordered by start date, oldest first.
        var st = string.Format("select * from limits where client={0} order by date asc", client);
        return LoadList(SqlMacros.QueryCommand(st, conn, tran), result);
    }

    public bool Remove(IDbConnection conn, IDbTransaction tran, ref string err)
    {
        bool ret = true;
        // An unsaved object with id 0 has no row, so nothing is deleted and the call still reports
        // success.
        if (id_ != 0)
        {
            ret = ret ? Sql.ExecuteOnRow(SqlMacros.QueryCommand("delete from limits where id = " + id_, conn, tran), ref err) : ret;
        }
        return ret;

    }

    public bool Save(IDbConnection conn, IDbTransaction tran, ref string err)
    {
        // An id above zero means the row already exists and is updated; otherwise a new row is
        // inserted.
        return id_ > 0 ? Update(conn, tran, ref err) : Create(conn, tran, ref err);
    }

    public bool Update(IDbConnection conn, IDbTransaction tran, ref string err)
    {
        var query = SqlMacros.UpdateQuery("limits", values_, id_, "id");

        bool ret = Sql.ExecuteOnRow(SqlMacros.QueryCommand(query, conn, tran), ref err);

        return ret;
    }
    public bool Create(IDbConnection conn, IDbTransaction tran, ref string err)
    {
        bool ret = false;
        // With an id already set, nothing is inserted and false is returned.
        if (id_ == 0)
        {
            string query = SqlMacros.InsertQuery("limits", values_, "id");
            long newId = 0;
            ret = Sql.InsertRow(SqlMacros.QueryCommand(query, conn, tran), ref  newId, ref err);
            if (ret)
            {
                // Keeping the generated id sends later Save calls down the update path.
                id_ = (uint)newId;
            }
        }

        return ret;
    }
}
