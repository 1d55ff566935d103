/*
 * Holds one row as a case-insensitive map from column name to value, plus id_, which set keeps
 * equal to the "id" value as a uint. The typed getters convert on each read and fall back to a
 * default when a field is missing or null. ReadList runs a command and reads every row; once the
 * reader is closed it checks each item with init, and adds to result only when all of that
 * succeeds.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace CMN
{
    public interface IIdItem
    {
        uint Id { get; }
    }

    /// <summary>
    /// The values of all columns of one row
    /// </summary>
    public class DBRecord
    {
        /// <summary>
        /// A plain record of any table
        /// </summary>
        public class Item : DBItem<Item>
        {
        }

        protected uint id_ = 0;
        protected Dictionary<string, object> values_ = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public uint Id { get { return id_; } }

        [System.Runtime.CompilerServices.IndexerName("Field")]
        public object this[string name]
        {
            get { return get(name); }
            set { set(name, value); }
        }

        /// <summary>
        /// This is the live dictionary: writes through it bypass set, so they do not update id_.
        /// </summary>
        public Dictionary<string, object> Values { get { return values_; } }

        public object get(string name)
        {
            object v;
            // A missing field and a stored null both read as null.
            return values_.TryGetValue(name, out v) ? v : null;
        }

        public void set(string name, object value)
        {
            values_[name] = value;
            // Example: set("id", 12L) makes id_ 12, and a null id resets it to 0.
            if (name == "id") id_ = value == null ? 0 : Convert.ToUInt32(value);
        }

        public string getString(string name)
        {
            object v = get(name);
            return v == null ? "" : v.ToString();
        }

        public uint getUInt(string name, uint def)
        {
            object v = get(name);
            // The default applies only to missing or null fields; a negative stored number throws
            // OverflowException.
            return v == null ? def : Convert.ToUInt32(v);
        }

        public uint getUInt(string name)
        {
            return getUInt(name, 0);
        }

        public int getInt(string name, int def)
        {
            object v = get(name);
            return v == null ? def : Convert.ToInt32(v);
        }

        public int getInt(string name)
        {
            return getInt(name, 0);
        }

        public bool getBool(string name)
        {
            object v = get(name);
            return v != null && Convert.ToBoolean(v);
        }

        public float getFloat(string name)
        {
            object v = get(name);
            return v == null ? 0 : Convert.ToSingle(v);
        }

        public DTime getDate(string name)
        {
            object v = get(name);
            // A stored DateTime is wrapped anew on each call, and a stored DTime is returned as
            // is. Any other type gives null.
            return v is DateTime ? new DTime((DateTime)v) : v as DTime;
        }

        public virtual bool ReadFields(IDataReader r)
        {
            for (int i = 0; i < r.FieldCount; i++)
            {
                // DBNull becomes null so the getters fall back, and dates are wrapped once so
                // getDate returns the same DTime each time. Fields absent from this row keep their
                // old values.
                object v = r.IsDBNull(i) ? null : r.GetValue(i);
                if (v is DateTime) v = new DTime((DateTime)v);
                set(r.GetName(i), v);
            }
            return true;
        }

        // reads the rows of the command's query, and the members of each item after the reader is closed
        protected static bool ReadList<T>(IDbCommand cmd, List<T> result, Func<IDataReader, T> read, Func<T, bool> init)
        {
            try
            {
                List<T> items = new List<T>();
                using (IDataReader r = cmd.ExecuteReader())
                {
                    while (r.Read())
                    {
                        T item = read(r);
                        if (item != null) items.Add(item);
                    }
                }
                foreach (T item in items)
                {
                    // init runs only after the reader is disposed; a single false return ends the
                    // call with result untouched.
                    if (!init(item)) return false;
                }
                result.AddRange(items);
                return true;
            }
            catch (Exception x)
            {
                // Exceptions are logged with the query text and reported as false, with result
                // untouched.
                Common.Logger.Trace("Error: " + x.Message + " in " + cmd.CommandText);
            }
            return false;
        }
    }
}
