/*
 * Builds ADO.NET commands and SQL text by string concatenation. The three command factories only
 * create a command on the given connection, set its text or procedure name, and attach the
 * transaction; nothing is executed here. Both SqlValue overloads turn a .NET value into SQL
 * literal text. The update and insert builders filter dictionary keys against a separator list and
 * render each kept value through the one-argument SqlValue.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using DataModel;

public class SqlMacros
{
    /// <summary>
    /// The table name is placed into the text as given, so it may also carry a schema prefix or
    /// alias.
    /// </summary>
    public static IDbCommand LoadListSelect(IDbConnection conn, IDbTransaction tran, string table)
    {
        IDbCommand cmd = conn.CreateCommand();
        cmd.CommandType = CommandType.Text;
        cmd.CommandText = string.Format("SELECT * from {0}", table);
        cmd.Transaction = tran;
        return cmd;
    }

    public static IDbCommand QueryCommand(string query, IDbConnection conn, IDbTransaction tran)
    {
        IDbCommand cmd = conn.CreateCommand();
        cmd.CommandType = CommandType.Text;
        cmd.CommandText = query;
        cmd.Transaction = tran;
        return cmd;
    }

    public static IDbCommand ProcedureCommand(IDbConnection conn, IDbTransaction tran, string procName)
    {
        IDbCommand cmd = conn.CreateCommand();
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.CommandText = procName;
        cmd.Transaction = tran;
        return cmd;
    }

    /// <summary>
    /// Returns "null" for null. Strings are escaped and single-quoted, DTime and DateTime values
    /// are formatted by DTime with a '-' separator and quoted, and anything else is printed with
    /// the invariant culture, so 1.5 becomes 1.5 and never 1,5.
    /// </summary>
    public static string SqlValue(object value)
    {
        string s = "";
        if (value == null)
        {
            s = "null";
        }
        else
        {
            if (value.GetType() == Type.GetType("System.String"))
            {
                // Backslashes are doubled before quotes get a backslash; reversing the order would
                // double the backslash just added for each quote. For example, O'Brien becomes
                // 'O\'Brien'.
                s = "'" + string.Format("{0}", value).Replace("\\", "\\\\").Replace("'", "\\'") + "'";
             }
            else if (value.GetType() == typeof(DTime))
            {
               s = string.Format("'{0}'", DTime.Toyyyy_MM_ddHHmmSS(value as DTime, "-"));
            }
            else if (value.GetType() == typeof(DateTime))
            {
                // A DateTime is wrapped in a DTime so both date types share one format.
                s = string.Format("'{0}'", DTime.Toyyyy_MM_ddHHmmSS(new DTime((DateTime)value), "-"));
            }
            else
            {
                s = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}", value);
            }
        }
        return s;
        
    }

    /// <summary>
    /// The field's declared type in the TableFormat picks the rendering; names missing from
    /// FieldTypes fall back to checking the runtime type.
    /// </summary>
    public static string SqlValue(object value, string name, TableFormat format)
    {
        string s = "";
        if (value == null)
        {
            s = "null";
        }
        else if (format.FieldTypes.ContainsKey(name))
        {
            switch (format.FieldTypes[name])
            {
                case TableFormat.Type.Int:
                case TableFormat.Type.Long:
                    s = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}", value);
                    break;
                case TableFormat.Type.Str:
                case TableFormat.Type.DateTime:
                    // Date values go through the one-argument overload so they get the DTime
                    // format; other values are escaped and quoted like strings.
                    s = value is DateTime || value is DTime ? SqlValue(value) : string.Format("'{0}'", string.Format("{0}", value).Replace("\\", "\\\\").Replace("'", "\\'"));
                    break;
            }
        }
        else 
        {
            if (value.GetType() == Type.GetType("System.String"))
            {
                s = string.Format("'{0}'", string.Format("{0}", value).Replace("\\", "\\\\").Replace("'", "\\'"));
            }
            else 
            {
                s = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}", value);
            }
        }
        return s;

    }

    // Method: required Dict<string,object value), Include separated by ";, "
    // Comment: value has no quote!
    public static string UpdateFieldsQuery(string table, Dictionary<string, object> values, uint id, string include)
    {
        string t = "";
        // The list is split on any of ';', ',' or space, so "a;b", "a,b" and "a b" all name the
        // columns a and b.
        var inclSet = new List<string>(include.Split(";, ".ToCharArray()));

        List<string> fldVals = new List<string>();

        foreach (string k in values.Keys)
        {
            // For example, with include "a;b" and values {a:1, c:2}, only a passes, giving "update
            // t set a=1 where id = 5" for id 5.
            if (inclSet.Contains(k)) // exists in Include, include it
            {
                fldVals.Add(k + "=" + SqlValue(values[k]));
            }
        }

        // When no key is kept, an empty string is returned instead of a statement.
        if (fldVals.Count > 0)
        {
            t += "update " + table + " set ";
            t += string.Join(",", fldVals.ToArray());
            t += " where id = " + id.ToString();
        }
        return t;
    }

    // Method: required Dict<string,object value), Exclude separated by ";, "
    // Comment: value has no quote!
    public static string UpdateQuery(string table, Dictionary<string, object> values, uint id, string exclude)
    {
        string t = "";
        var exclSet = new List<string>(exclude.Split(";, ".ToCharArray()));

        List<string> fldVals = new List<string>();

        foreach (string k in values.Keys)
        {
            // This is the complement of UpdateFieldsQuery: every key is written except the listed
            // ones.
            if (exclSet.Contains(k)) // exists in Exclude, exclude it!!
                continue;
            fldVals.Add(k + "=" + SqlValue(values[k]));
        }

        if (fldVals.Count > 0)
        {
            t += "update " + table + " set ";
            t += string.Join(",", fldVals.ToArray());
            t += " where id = " + id.ToString();
        }
        return t;
    }

    public static string InsertQuery(string table, Dictionary<string, object> vals, string exclude)
    {
        // A second statement is appended so that running the batch also returns the generated key.
        return InsertWithIDQuery(table, vals, exclude) + "; SELECT LAST_INSERT_ID()";
    }

    public static string InsertWithIDQuery(string table, Dictionary<string, object> vals, string exclude)
    {
        List<string> colNames = new List<string>();
        List<string> colVals = new List<string>();
        List<string> exSet = new List<string>(exclude.Split(";, ".ToCharArray()));

        foreach (string colName in vals.Keys)
        {
            if (exSet.Contains(colName))
                continue;
            // The name and its value are added in the same step, so the column list and the VALUES
            // list stay aligned in dictionary order.
            colNames.Add(colName);
            colVals.Add(SqlValue(vals[colName]));
        }
        string sql = string.Format("INSERT INTO {0} ({1}) VALUES({2})",
            table, string.Join(",", colNames.ToArray()), string.Join(",", colVals.ToArray()));

        return sql;
    }
};
