/*
 * Runs caller-supplied work inside one transaction on a given connection, and updates chosen
 * columns of a mapped row. The untyped Run wraps its process as one that returns null, so both
 * overloads share one commit-or-rollback path. SaverWC.Update builds its SET and WHERE clauses
 * through Mapping and runs them on the caller's connection and transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq.Expressions;

namespace DBMapper.Service
{
    /// <summary>
    /// Runs a process in one transaction: committed when it ends, rolled back when it throws
    /// </summary>
    public class TransactorWC
    {
        public delegate void InTranProcess(IDbConnection conn, IDbTransaction tran);
        public delegate T InTranProcessWithResult<T>(IDbConnection conn, IDbTransaction tran);

        public static bool Run(IDbConnection conn, InTranProcess process, out string error)
        {
            return Run<string>(conn, (c, t) => { process(c, t); return null; }, out error);
        }

        // on a throw, a string result is the exception's message
        public static bool Run<T>(IDbConnection conn, InTranProcessWithResult<T> process, out T result)
        {
            // The connection must already be open. The transaction is handed to the process so
            // that its commands join it.
            IDbTransaction tran = conn.BeginTransaction();
            try
            {
                result = process(conn, tran);
                tran.Commit();
                return true;
            }
            catch (Exception x)
            {
                tran.Rollback();
                // The exception's message reaches the caller only when T is string. For any other
                // T the result is its default, such as 0 for int.
                result = typeof(T) == typeof(string) ? (T)(object)x.Message : default(T);
            }
            return false;
        }
    }

    public class SaverWC
    {
        // updates the fields of the item's row
        public static void Update<T>(T item, IDbConnection conn, IDbTransaction tran, params Expression<Func<T, object>>[] fields)
        {
            List<object> values = new List<object>();
            // One values list is shared by the SET and WHERE calls, so the set values are added
            // before the key values.
            string set = Mapping<T>.Assign(item, Array.ConvertAll(fields, f => typeof(T).GetProperty(Mapping<T>.Column(f))), ", ", values);
            string where = Mapping<T>.Assign(item, Mapping<T>.Keys, " AND ", values);
            using (IDbCommand cmd = Mapping<T>.Command(conn, tran, "UPDATE " + Mapping<T>.Table + " SET " + set + " WHERE " + where, values)) cmd.ExecuteNonQuery();
        }
    }
}
