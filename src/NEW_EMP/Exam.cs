/*
 * Holds one exam of an employee as a row of its table, with a title, type, date, score and pass
 * result. Load reads the whole table into the shared list of employee items that start-up later
 * attaches to the employees. StartDate and EndDate give null and drop any value, so only Date
 * carries a date.
 */
using System;
using System.Collections.Generic;
using System.Data;

using CMN;

namespace NEW_EMP
{
    public class Exam : DBItem<Exam>, IEmployeeItem, IDateItem
    {
        public enum ResultType { None = 0, Pass = 1, Fail = 2 };

        public Exam()
        {
        }

        public Exam(string title, uint employee, uint type)
        {
            set("title", title);
            set("employee", employee);
            set("type", type);
        }

        public DTime StartDate { get { return null; } set { } }
        public DTime EndDate { get { return null; } set { } }

        public uint EmployeeId { get { return getUInt("employee"); } }
        public DateTime Date { get { return getDate("date").Date; } }
        public string Title { get { return getString("title"); } }
        public string Score { get { return getString("score"); } }
        /// <summary>
        /// A row without a pass value reads as 0, that is None; 1 is Pass and 2 is Fail.
        /// </summary>
        public ResultType Result { get { return (ResultType)getInt("pass", 0); } }

        public static bool Load(IDbConnection conn, List<IEmployeeItem> items)
        {
            List_t tmp = new List_t();
            // Reads into a list of its own, so the shared list grows only when the whole read
            // succeeded.
            bool res = LoadList(DB.QueryCommand("select * from " + DBTable, conn), tmp);
            if (res) items.AddRange(tmp);
            return res;
        }
    }
}
