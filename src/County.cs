/*
 * Keeps one static list of county dictionary entries read from the county table; Items stays empty
 * until LoadList runs.
 */
using System.Linq;
using DataModel;
using CMN;
using System.Data;

public class County : DataModel.DictItem
{
    static public Sql.BaseObject<DictItem>.List_t Items
    {
        get { return items_; }
    }

    public static bool LoadList(IDbConnection conn, IDbTransaction tran)
    {
        // A new list is assigned before the query runs, so earlier contents are dropped even if
        // loading returns false.
        items_ = new Sql.BaseObject<DictItem>.List_t();
        return global::Sql.BaseObject<DictItem>.LoadList(SqlMacros.QueryCommand("select * from county", conn, tran), items_);
    }
    private static Sql.BaseObject<DictItem>.List_t items_ = new Sql.BaseObject<DictItem>.List_t();

}
