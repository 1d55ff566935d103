/*
 * Builds and runs commands for the record layer. Every builder ends in SqlMacros.QueryCommand,
 * with a null transaction where none is taken. InsertRow and ExecuteOnRow run a built command and
 * turn any exception into a false return, with its message in err. Columns narrows a value
 * dictionary before it reaches an insert or update query.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace CMN
{
    public class DB
    {
        public static IDbCommand QueryCommand(string query, IDbConnection conn, IDbTransaction tran)
        {
            return SqlMacros.QueryCommand(query, conn, tran);
        }

        public static IDbCommand QueryCommand(string query, IDbConnection conn)
        {
            return SqlMacros.QueryCommand(query, conn, null);
        }

        public static IDbCommand Select(string query, IDbConnection conn)
        {
            return SqlMacros.QueryCommand(query, conn, null);
        }

        public static IDbTransaction BeginTransaction(IDbConnection conn)
        {
            return conn.BeginTransaction();
        }

        // columns: the keys of values, less the names in exclude, only those in include (when given), less those in skip
        public static IDbCommand InsertCommand(IDbConnection conn, IDbTransaction tran, string table, Dictionary<string, object> values, string exclude, string[] include, string[] skip)
        {
            // A null exclude is passed on as "".
            return QueryCommand(SqlMacros.InsertQuery(table, Columns(values, include, skip), exclude ?? ""), conn, tran);
        }

        public static IDbCommand InsertCommand(IDbConnection conn, IDbTransaction tran, string table, DBRecord record, string exclude, string[] include, string[] skip)
        {
            return InsertCommand(conn, tran, table, record.Values, exclude, include, skip);
        }

        // updates the row whose id is values[idField]
        public static IDbCommand UpdateCommand(IDbConnection conn, IDbTransaction tran, string table, Dictionary<string, object> values, string idField, string[] include)
        {
            // A missing idField key throws KeyNotFoundException, and a null id converts to 0. Both
            // happen while the command is built, outside any catch. No skip list is used here, so
            // the id column stays among the updated columns unless include leaves it out.
            return QueryCommand(SqlMacros.UpdateQuery(table, Columns(values, include, null), Convert.ToUInt32(values[idField]), idField), conn, tran);
        }

        /// <summary>
        /// Keeps a key when include is null or lists it, and skip is null or does not; both lists
        /// compare names case-sensitively. Example: values {id, name, rate} with skip ["id"] gives
        /// {name, rate}, and adding include ["id", "name"] gives {name}.
        /// </summary>
        static Dictionary<string, object> Columns(Dictionary<string, object> values, string[] include, string[] skip)
        {
            Dictionary<string, object> cols = new Dictionary<string, object>();
            foreach (KeyValuePair<string, object> v in values)
            {
                if ((include == null || Array.IndexOf(include, v.Key) >= 0) && (skip == null || Array.IndexOf(skip, v.Key) < 0))
                    cols[v.Key] = v.Value;
            }
            return cols;
        }

        public static bool InsertRow(IDbCommand cmd, ref long newId, ref string err)
        {
            try
            {
                // The scalar result is taken as the new id. A null scalar converts to 0 and still
                // returns true, while DBNull or a database error returns false and leaves newId as
                // it was.
                newId = Convert.ToInt64(cmd.ExecuteScalar());
                return true;
            }
            catch (Exception x)
            {
                err = x.Message;
            }
            return false;
        }

        public static bool ExecuteOnRow(IDbCommand cmd, ref string err)
        {
            try
            {
                // The affected-row count is discarded, so a statement that matches no row still
                // counts as success.
                cmd.ExecuteNonQuery();
                return true;
            }
            catch (Exception x)
            {
                err = x.Message;
            }
            return false;
        }

        public static bool ExecuteOnRow(IDbConnection conn, IDbTransaction tran, string query, ref string err)
        {
            return ExecuteOnRow(QueryCommand(query, conn, tran), ref err);
        }

        public class Format
        {
            public static string Value(object value)
            {
                return SqlMacros.SqlValue(value);
            }
        }
    }
}
