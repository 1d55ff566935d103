/*
 * A chart item is a database row linking one employee to one chart type, holding a date, a value,
 * a required status and an expiry. Rows are read either for every employee or for one employee
 * keyed by type id. Attached documents live in a network file package under the "empchart"
 * section, keyed by the employee's SSN and the type id. Expiry is worked out from the type's
 * period in months, or read from a stored column when the period is zero.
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
    public class ChartItem : DBItem <ChartItem>, IEmployeeItem, IDateItem
    {
        public const string FileSection = "empchart";

        /// <summary>
        /// The SSN and type id are joined with a hyphen, so SSN "123" with type 4 gives "123-4".
        /// The widget builds the same key, so changing the format would stop existing packages from
        /// being found.
        /// </summary>
        public static string FilesUID(string ssn, uint doctype)
        {
            return string.Format("{0}-{1}", ssn, doctype);
        }

        public static NetworkFilePackage Files (Employee emp, ChartType ct)
        {
            return NetworkFilePackage.Get (FileSection, FilesUID(emp.SSN, ct.Id));
        }

        /// <summary>
        /// Chart items have no period, so both bounds always read as null and assignments are
        /// discarded.
        /// </summary>
        public DTime StartDate { get { return null; } set { } }
        public DTime EndDate { get { return null; } set { } }

        /// <summary>
        /// Reads every row of the table for all employees. The rows are appended to items only when
        /// the whole load succeeds, and items is not cleared first.
        /// </summary>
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

        public enum RequiredStatus { Default, Required, Optional };

        public ChartItem () { }

        /// <summary>
        /// Builds an unsaved record stamped with today's date (time stripped) and the current
        /// user's id. Its Id stays 0, which the widget checks to decide whether to add it to the
        /// employee's date items.
        /// </summary>
        public ChartItem (uint type, uint employee)
        {
            set ("type", type);
            set ("employee", employee);
            set ("date", new DTime(DateTime.Now.Date));
            set ("userrecord", User.Current.Id);
        }

        /// <summary>
        /// Results are keyed by type id, so if one employee has two rows of the same type, the
        /// later row returned overwrites the earlier. The result dictionary is not cleared first.
        /// </summary>
        public static bool LoadForEmployee(uint employee, IDbConnection conn, IDbTransaction tran, Dict_t result )
        {
            List_t tmp = new List_t();
            bool res = LoadList(DB.QueryCommand("select * from " + DBTable +" where employee = " + employee, conn, tran), tmp);
            if (res)
            {
                foreach (ChartItem i in tmp)
                {
                    result[i.TypeId] = i;
                  
                }
            }
            return res;
        }

        /// <summary>
        /// The stored integer 0, 1 or 2 maps to Default, Required or Optional, and a missing value
        /// counts as Default.
        /// </summary>
        public RequiredStatus IsRequired { get { return (RequiredStatus)getInt("required", 0); } }
        /// <summary>
        /// An explicit Required overrides an optional type. Default falls back to the type's own
        /// Optional flag.
        /// </summary>
        public bool IsRealOptional { get { return (IsRequired == RequiredStatus.Default && Type.Optional) || IsRequired == RequiredStatus.Optional; } }

        public uint EmployeeId { get { return getUInt ("employee"); } }

        public uint TypeId { get { return getUInt ("type"); } }
        public string Value{ get { return getString ("value"); } }
        public DTime Date { get { return getDate("date"); } set { set("date", value); } }

        public ChartType Type { get { return ChartType.Types[TypeId]; } }
        /// <summary>
        /// For example, Default on an optional type gives "Optional (default)", and Required gives
        /// "Required".
        /// </summary>
        public string RequiredText { get
        {
            string result = IsRealOptional ? "Optional" : "Required";
            if (IsRequired == RequiredStatus.Default)
            {
                result += " (default)";
            }
            return result;
        } }

        /// <summary>
        /// Returns null when the type does not track expiry, or when a period is set but Date is
        /// null. With a period, the date moves forward by that many months, so Jan 31 plus 1 month
        /// gives the last day of February. With a period of 0, the stored "expired" column is used.
        /// </summary>
        public DTime Expires
        {
            get
            {
                DTime expires = null;
                if (Type.ExpireDate)
                {
                    if (Type.ExpirePeriod != 0)
                    {
                        if (Date != null)
                        {
                            expires = new DTime(Date.Date.AddMonths((int)Type.ExpirePeriod));
                        }
                    }
                    else
                    {
                        expires = getDate("expired");
                    }
                }
                return expires;
            }
            // The value is kept only when the type has no period, because a period-based expiry is
            // always recomputed from Date.
            set
            {
                if (Type.ExpirePeriod == 0)
                {
                    set("expired", value);
                }
            }
        }
    }
}
