/*
 * Maps plain classes to tables by reflection and runs parameterized SQL for them. Mapping<T> gives
 * the table name, the read-write properties as columns and the [Key] subset, and binds a values
 * list to @p0, @p1 and so on by position. Query<T> turns a lambda condition into SQL text plus
 * such a list, and BaseFacadeWC<T> joins the two to upsert, delete and list rows. Each @pN number
 * is values.Count at the moment its text is written, so text and list must grow together.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace DBMapper
{
    /// <summary>
    /// Maps a plain class to a table: [Table] or the lower-case class name plus "s"; the public
    /// properties are its columns and the [Key] ones find its row
    /// </summary>
    public class Mapping<T>
    {
        public static string Table
        {
            get
            {
                TableAttribute ta = typeof(T).GetCustomAttribute<TableAttribute>();
                // Example: the HandPunch Employee class gives "handpunch.employees", while a class
                // named Shift without the attribute gives "shifts".
                return ta != null ? ta.Name : typeof(T).Name.ToLower() + "s";
            }
        }

        /// <summary>
        /// Read-only and write-only properties are left out.
        /// </summary>
        public static PropertyInfo[] Columns { get { return typeof(T).GetProperties().Where(p => p.CanRead && p.CanWrite).ToArray(); } }

        public static PropertyInfo[] Keys { get { return Columns.Where(p => p.GetCustomAttribute<KeyAttribute>() != null).ToArray(); } }

        public static IDbCommand Command(IDbConnection conn, IDbTransaction tran, string query, List<object> values)
        {
            IDbCommand cmd = SqlMacros.QueryCommand(query, conn, tran);
            for (int i = 0; i < values.Count; i++)
            {
                IDbDataParameter p = cmd.CreateParameter();
                p.ParameterName = "@p" + i;
                // A null value is sent as DBNull, that is, SQL NULL.
                p.Value = values[i] ?? DBNull.Value;
                cmd.Parameters.Add(p);
            }
            return cmd;
        }

        // "column = @pN" for each property, its value added to values
        public static string Assign(T item, IEnumerable<PropertyInfo> props, string separator, List<object> values)
        {
            List<string> parts = new List<string>();
            foreach (PropertyInfo p in props)
            {
                // Numbering continues from the list's count, so several calls can share one list.
                // With two values already present, the first part is "Name = @p2".
                parts.Add(p.Name + " = @p" + values.Count);
                values.Add(p.GetValue(item));
            }
            return string.Join(separator, parts);
        }

        public static string Column(LambdaExpression field)
        {
            // Strips a conversion node, such as the boxing in x => x.Location when the lambda
            // returns object, before taking the member name. Any other body shape throws
            // InvalidCastException.
            Expression e = field.Body is UnaryExpression ? ((UnaryExpression)field.Body).Operand : field.Body;
            return ((MemberExpression)e).Member.Name;
        }
    }

    /// <summary>
    /// A condition on the rows of T, from an expression such as x => x.A == value && x.B == value
    /// </summary>
    public class Query<T>
    {
        public string Condition = "";
        public List<object> Values = new List<object>();

        public Query<T> Where(Expression<Func<T, bool>> condition)
        {
            Query<T> q = new Query<T>();
            // The new query copies the condition and values, so this one stays reusable. Example:
            // Where(x => x.Location == 2) then Where(x => x.SSN == s) gives "((Location = @p0))
            // AND (SSN = @p1)" with values [2, s].
            q.Values.AddRange(Values);
            string sql = Sql(condition.Body, q.Values);
            q.Condition = Condition == "" ? sql : "(" + Condition + ") AND " + sql;
            return q;
        }

        static string Sql(Expression e, List<object> values)
        {
            BinaryExpression b = e as BinaryExpression;
            if (b != null)
            {
                string op;
                switch (b.NodeType)
                {
                    case ExpressionType.AndAlso: op = "AND"; break;
                    case ExpressionType.OrElse: op = "OR"; break;
                    case ExpressionType.Equal: op = "="; break;
                    case ExpressionType.NotEqual: op = "<>"; break;
                    case ExpressionType.LessThan: op = "<"; break;
                    case ExpressionType.LessThanOrEqual: op = "<="; break;
                    case ExpressionType.GreaterThan: op = ">"; break;
                    case ExpressionType.GreaterThanOrEqual: op = ">="; break;
                    default: throw new NotSupportedException(b.NodeType.ToString());
                }
                return "(" + Sql(b.Left, values) + " " + op + " " + Sql(b.Right, values) + ")";
            }
            Expression inner = e is UnaryExpression ? ((UnaryExpression)e).Operand : e;
            MemberExpression m = inner as MemberExpression;
            // Only a member read directly from the lambda parameter becomes a column name.
            if (m != null && m.Expression is ParameterExpression) return m.Member.Name;
            // Anything else, such as a constant or a captured variable, is evaluated now. Later
            // changes to a captured variable therefore do not reach the query.
            values.Add(Expression.Lambda(e).Compile().DynamicInvoke());
            return "@p" + (values.Count - 1);
        }
    }

    /// <summary>
    /// Saves, deletes and lists the rows of a plain class in the transaction it is given
    /// </summary>
    public class BaseFacadeWC<T> where T : new()
    {
        public static BaseFacadeWC<T> Instance = new BaseFacadeWC<T>();

        public Query<T> Query { get { return new Query<T>(); } }

        // inserts the item, or updates the row with its keys
        public void Save(IDbConnection conn, IDbTransaction tran, T item)
        {
            List<object> values = new List<object>();
            string set = Mapping<T>.Assign(item, Mapping<T>.Columns, ", ", values);
            // The insert sets every column. On a duplicate of any unique key the table defines,
            // the non-key columns take the new values; with only key columns the clause is
            // dropped. For HandPunch Employee the form is "INSERT INTO handpunch.employees SET
            // Location = @p0, SSN = @p1, ... ON DUPLICATE KEY UPDATE Code = VALUES(Code), ...".
            string update = string.Join(", ", Mapping<T>.Columns.Except(Mapping<T>.Keys).Select(p => p.Name + " = VALUES(" + p.Name + ")"));
            string query = "INSERT INTO " + Mapping<T>.Table + " SET " + set + (update == "" ? "" : " ON DUPLICATE KEY UPDATE " + update);
            Mapping<T>.Command(conn, tran, query, values).ExecuteNonQuery();
        }

        public void Delete(IDbConnection conn, IDbTransaction tran, T item)
        {
            List<object> values = new List<object>();
            // The [Key] properties form the condition, joined by AND.
            string where = Mapping<T>.Assign(item, Mapping<T>.Keys, " AND ", values);
            Mapping<T>.Command(conn, tran, "DELETE FROM " + Mapping<T>.Table + " WHERE " + where, values).ExecuteNonQuery();
        }

        public List<T> List(IDbConnection conn)
        {
            return List(conn, Query);
        }

        public List<T> List(IDbConnection conn, Query<T> query)
        {
            string sql = "SELECT * FROM " + Mapping<T>.Table + (query.Condition == "" ? "" : " WHERE " + query.Condition);
            List<T> list = new List<T>();
            // Runs outside any transaction, and errors are not caught here.
            using (IDataReader r = Mapping<T>.Command(conn, null, sql, query.Values).ExecuteReader())
            {
                while (r.Read())
                {
                    T item = new T();
                    foreach (PropertyInfo p in Mapping<T>.Columns)
                    {
                        int i = r.GetOrdinal(p.Name);
                        // ChangeType cannot target Nullable<T>, so the underlying type is used; a
                        // long column going into an int? property converts to int first.
                        // GetOrdinal throws when the result lacks a column named after a property.
                        Type type = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                        p.SetValue(item, r.IsDBNull(i) ? null : Convert.ChangeType(r.GetValue(i), type));
                    }
                    list.Add(item);
                }
            }
            return list;
        }
    }
}
