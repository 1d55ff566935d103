/*
 * Items of a choice list are built by hand, from an enum or from a query, and shown by their name;
 * FindById looks one up in a list.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Utils.Dialog
{
    /// <summary>
    /// An item of a choice: its id, name and any value
    /// </summary>
    public class KeyItem
    {
        public int Id { get; private set; }
        public string Name { get; private set; }
        public object Value { get; private set; }

        public KeyItem(int id, string name) : this(id, name, null)
        {
        }

        public KeyItem(int id, string name, object value)
        {
            Id = id;
            Name = name;
            Value = value;
        }

        public override string ToString()
        {
            // List boxes without a DisplayMember show the name.
            return Name;
        }

        public static List<KeyItem> FromEnum(Type type)
        {
            List<KeyItem> list = new List<KeyItem>();
            // Exam.ResultType gives (0, "None"), (1, "Pass"), (2, "Fail"), each keeping its enum
            // value as Value; an underlying value beyond int range throws.
            foreach (object v in Enum.GetValues(type)) list.Add(new KeyItem(Convert.ToInt32(v), Enum.GetName(type, v), v));
            return list;
        }

        public static KeyItem FindById(int id, List<KeyItem> list)
        {
            // Null when no item has the id; with duplicates, the first wins.
            return list.Find(x => x.Id == id);
        }
    }

    public class KeyItemLoader
    {
        public static List<KeyItem> Load(string query, IDbConnection conn, string idField, string nameField)
        {
            List<KeyItem> list = new List<KeyItem>();
            // A NULL id throws InvalidCastException, while a NULL name gives "".
            using (IDataReader r = SqlMacros.QueryCommand(query, conn, null).ExecuteReader())
            {
                while (r.Read()) list.Add(new KeyItem(Convert.ToInt32(r[idField]), Convert.ToString(r[nameField])));
            }
            return list;
        }
    }
}
