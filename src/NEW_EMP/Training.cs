/*
 * Holds one training record for an employee, dated today when it is built through the
 * three-argument constructor. Load follows the same read-then-copy pattern as the other employee
 * items, so nothing is appended unless the whole table loads. The "initial" column serves two
 * views: Type reads it as a number and Initial reads it as a flag.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using System.Data;

using CMN;
using Utils;
using Reports;
using sql;

namespace NEW_EMP
{
    public class Training : DBItem<Training>, IEmployeeItem, IDateItem
    {
        public Training ()
        {
        }

        public Training (string title, uint emp, uint type)
        {
            set ("title", title);
            set ("employee", emp);
            set ("date", DTime.Today);
            // A type of 0 is stored as null rather than as 0.
            if (type == 0)
                set("initial", null);
            else set ("initial", type);
        }

        public DTime StartDate { get { return null; } set { } }
        public DTime EndDate { get { return null; } set { } }

        public static bool Load (IDbConnection conn, List<IEmployeeItem> items )
        {
            List_t tmp = new List_t ();
            bool res = LoadList (database.Command(conn, null, "select * from " + DBTable, null, null, null), tmp);
            if (res)
            {
                foreach (IEmployeeItem i in tmp )
                {
                    items.Add (i);
                }
            }
            return res;
        }

        public uint EmployeeId { get { return getUInt ("employee"); } }
        /// <summary>
        /// Minutes is read from the "hours" column.
        /// </summary>
        public uint Minutes { get { return getUInt ("hours");
            } }
        public DateTime Date { get { return getDate("date").Date; } }
        public bool Initial { get { return getBool("initial"); } }
        public string Title { get { return getString ("title"); } }
        /// <summary>
        /// Setting Type writes the same column that Initial reads, so it changes both properties.
        /// </summary>
        public uint Type { get { return getUInt("initial"); } set { set("initial", value); } }
    }
}
