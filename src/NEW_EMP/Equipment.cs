/*
 * Holds one equipment record for an employee, with its fields read and written by column name
 * through the inherited DBItem store. The two-argument constructor fills in only the type and
 * employee columns. Load reads every row of the class's table and hands them to the caller as
 * IEmployeeItem values, so the list can hold mixed item kinds. StartDate and EndDate always return
 * null and ignore writes.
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
    public class Equipment : DBItem<Equipment>, IEmployeeItem, IDateItem
    {
        public Equipment ()
        {
        }

        public Equipment (uint type, uint employee)
        {
            set ("type", type);
            set ("employee", employee);
        }

        public DTime StartDate { get { return null; } set { } }
        public DTime EndDate { get { return null; } set { } }

        public uint EmployeeId { get { return getUInt ("employee"); } }
        public string Comment { get { return getString ("comment"); } }

        public DateTime Date { get { return getDate("date").Date; } }

        public DTime DateTo { get { return getDate("dateto"); } }

        public uint Type { get { return getUInt("type"); } }

        public static bool Load (IDbConnection conn, List<IEmployeeItem> items )
        {
            List_t tmp = new List_t ();
            bool res = LoadList (database.Command(conn, null, "select * from " + DBTable, null, null, null), tmp);
            // When LoadList fails, nothing is added, so the caller's list keeps only what it held
            // before.
            if (res)
            {
                foreach (IEmployeeItem i in tmp )
                {
                    items.Add (i);
                }
            }
            return res;
        }
    }
}
