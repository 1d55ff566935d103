using Sql;
using System.Data;
using CMN;
using System.Data.SqlClient;

/// <summary>
///DBObject is an automatic generated class representation of database object(s)
/// </summary>
public class DBObject : IdObject<DBObject>
{
  public override bool InitMembers(IDbConnection conn,IDbTransaction tran)
  {
    return true;
  }

  public override bool Read(IDataReader r)
  {
    return ReadAllMembers(r);
  }
}
