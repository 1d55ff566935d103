/*
 * Equipment types hold just a name and are kept in a static dictionary keyed by id. The table is
 * loaded lazily on first access to Types, with no ordering in the query.
 */
using System.Windows.Forms;
using System.Linq;
using System.Data;

using CMN;
using Utils;
using Reports;
using sql;

namespace NEW_EMP
{
    public class EquipmentType : DBItem<EquipmentType>
    {
        public string Name { get { return getString("name"); } }

        /// <summary>
        /// On failure the cache is reset to null so the next Types access retries.
        /// </summary>
        public static bool Load(IDbConnection conn)
        {
            info_ = new Dict_t ();
            List_t tmp = new List_t ();
            bool res = LoadList (database.Command(conn, null, "select * from " + DBTable, null, null, null), tmp);
            if (!res)
            {
                info_ = null;
            }
            else
            {
                foreach (EquipmentType f in tmp )
                    info_.Add(f.Id, f);
            }
            return res;
        }

        public static Dict_t Types 
        { 
            get
            {
                if (info_ == null)
                {
                    Load(database.General.Open);
                }
                // An empty dictionary is returned when loading failed, so callers can still
                // enumerate.
                return info_ ?? new Dict_t();
            }
        }
        
        static Dict_t info_ = null;

        public EquipmentType()
        {
        }
    }
}
