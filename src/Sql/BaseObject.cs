/*
 * Gives row-mapped objects a typed list and a loader. LoadList creates a T for each row, hands
 * ReadList null for a row its Read rejects, and lets each loaded item finish itself through
 * InitMembers on the command's connection and transaction. IdObject adds readers that turn NULL
 * columns into 0 or an empty string, and Executor routes the inserts, updates and single loads of
 * subclasses through DB.
 */
using System;
using System.Collections.Generic;
using System.Data;
using CMN;

namespace Sql
{
    /// <summary>
    /// An object read from a row by its own Read
    /// </summary>
    public abstract class BaseObject<T> : DBRecord where T : BaseObject<T>, new()
    {
        public class List_t : List<T> { }

        // the calls Sql.InsertRow, Sql.ExecuteOnRow and Sql.LoadOne of the subclasses
        protected static readonly Executor Sql = new Executor();

        public abstract bool InitMembers(IDbConnection conn, IDbTransaction tran);
        public abstract bool Read(IDataReader r);

        public static bool LoadList(IDbCommand cmd, List_t result)
        {
            return ReadList(cmd, result, r => { T item = new T(); return item.Read(r) ? item : null; }, item => item.InitMembers(cmd.Connection, cmd.Transaction));
        }
    }

    public abstract class IdObject<T> : BaseObject<T> where T : IdObject<T>, new()
    {
        public bool ReadAllMembers(IDataReader r)
        {
            return ReadFields(r);
        }

        public static void ReadUInt(IDataReader r, string name, ref uint value)
        {
            object v = r[name];
            // Convert.ToUInt32 throws OverflowException for a negative or too large value.
            value = v is DBNull ? 0 : Convert.ToUInt32(v);
        }

        public static void ReadString(IDataReader r, string name, ref string value)
        {
            object v = r[name];
            // A NULL column gives "", never null.
            value = v is DBNull ? "" : v.ToString();
        }
    }

    public class Executor
    {
        public bool InsertRow(IDbCommand cmd, ref long newId, ref string err)
        {
            return DB.InsertRow(cmd, ref newId, ref err);
        }

        public bool ExecuteOnRow(IDbCommand cmd, ref string err)
        {
            return DB.ExecuteOnRow(cmd, ref err);
        }

        // true when the query gave a row
        public bool LoadOne<T>(IDbCommand cmd, ref T result) where T : BaseObject<T>, new()
        {
            BaseObject<T>.List_t list = new BaseObject<T>.List_t();
            // On false, result keeps whatever it held before; with several rows, only the first is
            // taken.
            if (!BaseObject<T>.LoadList(cmd, list) || list.Count == 0) return false;
            result = list[0];
            return true;
        }
    }
}
