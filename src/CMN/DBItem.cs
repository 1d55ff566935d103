/*
 * Gives each row class T static loaders plus per-row save, update and delete against the table
 * named by DBTable. LoadList makes a fresh T for each reader row and fills it with ReadFields, and
 * LoadDict keys those items by Id. Each write comes in three layers: a bool method with a ref
 * error, a WithError form that returns null or the message, and a Message form that runs without a
 * transaction and shows any error in a message box.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace CMN
{
    /// <summary>
    /// A row of the table of T: the lower-case class name plus "s"
    /// </summary>
    public class DBItem<T> : DBRecord, IIdItem where T : DBItem<T>, new()
    {
        public class List_t : List<T> { }
        public class Dict_t : Dictionary<uint, T> { }

        /// <summary>
        /// Example: Department gives "departments" and DepartmentEnroll gives "departmentenrolls".
        /// </summary>
        public static string DBTable { get { return typeof(T).Name.ToLower() + "s"; } }

        public static bool LoadList(IDbCommand cmd, List<T> result)
        {
            return ReadList(cmd, result, r => { T item = new T(); return item.ReadFields(r) ? item : null; }, item => true);
        }

        public static bool LoadDict(IDbCommand cmd, Dictionary<uint, T> result)
        {
            List_t list = new List_t();
            bool ret = LoadList(cmd, list);
            // A later item with the same Id replaces an earlier one, and rows without an id column
            // all land on key 0. On failure the list is empty, so result is left unchanged.
            foreach (T item in list) result[item.Id] = item;
            return ret;
        }

        public T Clone()
        {
            T item = new T();
            item.CloneFrom((T)this);
            return item;
        }

        public void CloneFrom(T item)
        {
            // This makes a new dictionary of the same entries and keeps the case-insensitive
            // comparer. The value objects, such as DTime, are shared with the source.
            values_ = new Dictionary<string, object>(item.values_, StringComparer.OrdinalIgnoreCase);
            id_ = item.id_;
        }

        public bool DBSave(IDbConnection conn, IDbTransaction tran, ref string err)
        {
            // A nonzero id means the row exists, so it is updated by id; otherwise it is inserted,
            // with "id" passed as the column to exclude.
            if (id_ > 0)
            {
                return DB.ExecuteOnRow(DB.QueryCommand(SqlMacros.UpdateQuery(DBTable, values_, id_, "id"), conn, tran), ref err);
            }
            long newId = 0;
            bool ret = DB.InsertRow(DB.QueryCommand(SqlMacros.InsertQuery(DBTable, values_, "id"), conn, tran), ref newId, ref err);
            // Storing the new id through set also updates id_, so a second DBSave updates the row
            // instead of inserting again.
            if (ret) set("id", newId);
            return ret;
        }

        public bool DBUpdate(IDbConnection conn, IDbTransaction tran, Dictionary<string, object> values, ref string err)
        {
            bool ret = DB.ExecuteOnRow(DB.QueryCommand(SqlMacros.UpdateQuery(DBTable, values, id_, "id"), conn, tran), ref err);
            // In-memory values change only after the database update succeeds, so a failed update
            // leaves the record as it was.
            if (ret)
            {
                foreach (KeyValuePair<string, object> v in values) set(v.Key, v.Value);
            }
            return ret;
        }

        public bool DBDelete(IDbConnection conn, IDbTransaction tran, ref string err)
        {
            // The record keeps its id and values after the delete.
            return DB.ExecuteOnRow(conn, tran, "delete from " + DBTable + " where id = " + id_, ref err);
        }

        // the error, or null when done
        public string DBSaveWithError(IDbConnection conn, IDbTransaction tran)
        {
            string err = "";
            return DBSave(conn, tran, ref err) ? null : err;
        }

        public string DBUpdateWithError(IDbConnection conn, IDbTransaction tran, string field, object value)
        {
            string err = "";
            return DBUpdate(conn, tran, new Dictionary<string, object>() { { field, value } }, ref err) ? null : err;
        }

        public string DBDeleteWithError(IDbConnection conn, IDbTransaction tran)
        {
            string err = "";
            return DBDelete(conn, tran, ref err) ? null : err;
        }

        public bool DBSaveMessage(IDbConnection conn)
        {
            return Message(DBSaveWithError(conn, null));
        }

        public bool DBUpdateMessage(IDbConnection conn, string field, object value)
        {
            return Message(DBUpdateWithError(conn, null, field, value));
        }

        public bool DBDeleteMessage(IDbConnection conn)
        {
            return Message(DBDeleteWithError(conn, null));
        }

        static bool Message(string err)
        {
            if (err != null) MessageBox.Show(err, DBTable);
            return err == null;
        }
    }
}
