/*
 * Chart types describe the rows of the employee chart: title, whether a text value and an expiry
 * date are used, the expiry period, optionality, reminder and role permissions. All types are
 * loaded once, ordered by sort then id, into a static dictionary keyed by id, which Types fills
 * lazily on first access.
 */
using System;
using System.Windows.Forms;
using System.Linq;
using System.Data;

using CMN;
using Utils;
using Reports;
using sql;

namespace NEW_EMP
{
    /// <summary>
    /// The chart item types used in the employee chart
    /// </summary>
    public class ChartType : DBItem<ChartType>
    {
        /// <summary>
        /// An empty permissions string lets everyone through. Otherwise it is split on commas,
        /// semicolons and spaces, and holding any one listed role is enough. "a, b" splits into
        /// "a", an empty entry and "b", and each entry is passed to HasRole.
        /// </summary>
        public bool HasPermission()
        {
            string perm = getString("permissions");
            if (perm == "") return true;

            string[] permissions = perm.Split(new Char[] { ',', ';', ' ' });
            foreach (string p in permissions)
            {
                if (User.Current.HasRole(p)) return true;
            }
            return false;
        }

        public string Title { get { return getString("title"); } }
        public bool TextValue { get { return getBool("text_value"); } }
        public bool ExpireDate{ get { return getBool("expire_date"); } }
        /// <summary>
        /// Counted in months, since ChartItem adds it with AddMonths. A value of 0 means the expiry
        /// date is entered by hand.
        /// </summary>
        public uint ExpirePeriod { get { return getUInt("expire_period", 0); } } // default 0
        public bool Optional{ get { return getBool("optional"); } }
        public bool Reminder { get { return getBool("reminder"); } }

        public ChartType ()
        {
        }

        /// <summary>
        /// Load chart type table information
        /// </summary>
        public static bool Load(IDbConnection conn)
        {
            // The cache is replaced before querying. On failure it is reset to null so the next
            // Types access tries again.
            info_ = new Dict_t();
            List_t tmp = new List_t();
            bool res = LoadList (database.Command(conn, null, "select * from " + DBTable + " order by sort,id", null, null, null), tmp);
            if (!res)
            {
                info_ = null;
            }
            else
            {
                foreach (ChartType f in tmp)
                    info_.Add(f.Id, f);
            }
            return res;
        }


        /// <summary>
        /// Returns an empty dictionary when loading fails, so callers can always enumerate. Every
        /// access made while the cache is null retries the database.
        /// </summary>
        public static Dict_t Types 
        { 
            get
            {
                if (info_ == null)
                {
                    Load(database.General.Open);
                }
                return info_ ?? new Dict_t();
            }
        }
        
        static Dict_t info_ = null;
    }
}
