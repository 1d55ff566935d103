/*
 * Keeps the connection settings and a static default instance, and builds commands. The MySQL
 * subclass hands out one cached connection and replaces it whenever that connection is not open.
 */
using System.Data;

namespace sql
{
    /// <summary>
    /// The database of the program: one shared connection that callers never close
    /// </summary>
    public abstract class database
    {
        public static database General = null;

        public string Server;
        public string User;
        public string Password;
        public string DataBase;
        public uint? Port;

        public abstract IDbConnection Open { get; }

        /// <summary>
        /// names, values and types are read at the same index, so values (and types, when given)
        /// must be at least as long as names. A null names adds no parameters, a null value is sent
        /// as DBNull, and a null types leaves each parameter's type unset.
        /// </summary>
        public static IDbCommand Command(IDbConnection conn, IDbTransaction tran, string query, string[] names, object[] values, DbType[] types)
        {
            IDbCommand cmd = SqlMacros.QueryCommand(query, conn, tran);
            for (int i = 0; names != null && i < names.Length; i++)
            {
                IDbDataParameter p = cmd.CreateParameter();
                p.ParameterName = names[i];
                p.Value = values[i] ?? System.DBNull.Value;
                if (types != null) p.DbType = types[i];
                cmd.Parameters.Add(p);
            }
            return cmd;
        }
    }

    public class MySqlDatabase : database
    {
        private IDbConnection conn_ = null;

        public override IDbConnection Open
        {
            get
            {
                // A closed or broken connection is disposed before a new one is made, so at most
                // one connection stays held.
                if (conn_ == null || conn_.State != ConnectionState.Open)
                {
                    if (conn_ != null) conn_.Dispose();
                    conn_ = MySqlConnector.Connect(Server, Port, DataBase, User, Password);
                }
                return conn_;
            }
        }
    }
}
