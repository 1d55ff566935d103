/*
 * Logs print events in the print_records table: each record holds a type, the printed item's id, a
 * code and the current user's id. The constructor fills these, Create inserts the row and keeps
 * the generated id, and two static loaders fetch either the newest record or every record for a
 * type and item. UserName and PrintDate turn the stored user id and timestamp into display text.
 */
using System;
using System.Linq;
using DataModel;
using CMN;
using System.Data;


public class PrintRecord : Sql.IdObject<PrintRecord>
{
    public PrintRecord()
    {

    }
    public string Type { get { return getString("type"); } }
    public string PrintCode { get { return getString("printCode"); } }
    public UInt32 PrintId { get { return getUInt("printId"); } }



    public PrintRecord(string type, uint id, string code)
	{
        this.set("type", type);
        // An id of zero is stored as null rather than 0.
        if(id != 0)
            this.set("printId", id);
        else
            this.set("printId", null);
        if(code.Length>0)
		    this.set("printCode", code);
         else
            this.set("printCode", code);
        // The user is taken from User.Current when the record is built, not when it is saved.
        this.set("userId", User.Current.Id);
	}

    public override bool Read(IDataReader r)
    {
        return this.ReadAllMembers(r);
    }

    public override bool InitMembers(System.Data.IDbConnection conn, System.Data.IDbTransaction tran)
    {
        return true;
    }


    public bool Create(IDbConnection conn, IDbTransaction tran, ref string err)
    {
        bool ret = false;
        if (id_ == 0)
        {
            // The column list passed here names date as well as id; this class never sets date
            // itself and only reads it in PrintDate.
            string query = SqlMacros.InsertQuery("print_records", values_, "id date");
            long newId = 0;
            ret = Sql.InsertRow(SqlMacros.QueryCommand(query, conn, tran), ref  newId, ref err);
            if (ret)
            {
                id_ = (uint)newId;
            }
        }

        return ret;
    }

    public static bool LoadLastRecord(IDbConnection conn, string type, uint printId, ref PrintRecord rec)
    {
        // The subquery selects the highest id for this type and item, so only the most recently
        // inserted record is loaded.
        string query = string.Format("select * from print_records where id in ( select max(pr.id) from print_records pr where type = @type and printId = {0})", printId);
        var cmd = SqlMacros.QueryCommand(query, conn, null);
        var typeParam = cmd.CreateParameter();
        typeParam.ParameterName = "@type";
        // Type goes in as a parameter, and null is sent as an empty string.
        typeParam.Value = type ?? "";
        cmd.Parameters.Add(typeParam);
        return Sql.LoadOne(cmd, ref rec);
    }
    public static bool LoadRecords(IDbConnection conn, string type, uint printId, List_t result)
    {
        // The list is cleared first, so it holds only this query's rows.
        result.Clear();
        string query = string.Format("select * from print_records where type = @type and printId = {0}", printId);
        var cmd = SqlMacros.QueryCommand(query, conn, null);
        var typeParam = cmd.CreateParameter();
        typeParam.ParameterName = "@type";
        typeParam.Value = type ?? "";
        cmd.Parameters.Add(typeParam);
        return LoadList(cmd, result);
    }
    public string UserName
    {
        get
        {
            var u = CMN.User.GetUser(getUInt("userId"));
            // If no user is found for the stored id, an empty name is returned.
            return u == null ? "" : u.Name;
        }
    }
    /// <summary>
    /// The stored timestamp is formatted with slashes between the date parts.
    /// </summary>
    public string PrintDate { get { var d = get("date") as DTime; return DTime.ToMMddyyyyHHmmSS(d, "/"); } }
}
