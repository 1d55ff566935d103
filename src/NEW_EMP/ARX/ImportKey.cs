/*
 * Records that link an import-side employee id (arx_id) to a local employee for one pay period,
 * together with the name and hire date stored when the link was made. Load fills two static caches
 * from the table: arxkeys_ is indexed by ARX id and then by period, and empkeys_ by employee id.
 * The period lookups return the newest key whose period is at or below the one asked for,
 * comparing period ids as numbers.
 */
using System;
using System.Collections.Generic;
using CMN;

namespace NEW_EMP.ARX
{
    public class ImportKey : DBItem<ImportKey>
    {
        public string Name { get { return getString("name"); } }
        public uint ARXId { get { return getUInt("arx_id"); } }
        public uint EmployeeId { get { return getUInt("employee"); } }
        public uint Period { get { return getUInt("period"); } }
        public DTime HireDate { get { return getDate("hiredate"); } }
        public ImportKey()
        {
        }

        public ImportKey(uint arx, uint employee, uint period, string name, DTime hire)
        {
            set("arx_id", arx);
            set("employee", employee);
            set("period", period);
            set("name", name);
            set("hiredate", hire);
        }

        /// <summary>
        /// Shows ARX id, name, the hire date in brackets, then the period. For id 12 and period 4
        /// this gives "12 - name[hire] -&gt;4".
        /// </summary>
        public string ByEmployeeInfo
        {
            get
            {
                return string.Format("{0} - {1}[{3}] ->{2}", ARXId, Name, Period, DTime.ToMMddyyyy(HireDate, "/"));
            }
        }

        /// <summary>
        /// Holds one key per (ARX id, period) slot, and add overwrites that slot.
        /// </summary>
        static Dictionary<uint, Dict_t> arxkeys_ = new Dictionary<uint, Dict_t>();
        static Dictionary<uint, List_t> empkeys_ = new Dictionary<uint, List_t>();
        /// <summary>
        /// Scans arxkeys_ rather than empkeys_ and returns every cached key of this employee across
        /// all periods.
        /// </summary>
        public static List_t EmployeeKeys(uint employee)
        {
            List_t l = new List_t();
            foreach (Dict_t d in arxkeys_.Values)
                foreach (ImportKey k in d.Values)
                {
                    if (k.EmployeeId == employee)
                        l.Add(k);
                }
            return l;
        }

        /// <summary>
        /// Keeps, for each ARX id, the key with the highest period not above period. With keys at
        /// periods 3 and 5, asking for 4 gives the period 3 key and asking for 6 gives the period 5
        /// key.
        /// </summary>
        public static List_t EmployeeKeys(uint employee, uint period)
        {
            Dict_t d = new Dict_t();
            foreach (Dict_t dk in arxkeys_.Values)
                foreach (ImportKey k in dk.Values)
                {
                    if (k.Period > period) continue;
                    if (k.EmployeeId != employee) 
                        continue;
                    if (!d.ContainsKey(k.ARXId) || d[k.ARXId].Period < k.Period)
                        d[k.ARXId] = k;
                }
            List_t l = new List_t();
            l.AddRange(d.Values);
            return l;
        }

        public static Dict_t ByARX(uint arx)
        {
            return arxkeys_.ContainsKey(arx) ? arxkeys_[arx] : new Dict_t();
        }

        /// <summary>
        /// Returns null when the id has no key at or before period.
        /// </summary>
        public static ImportKey ByARX(uint arx, uint period)
        {
            ImportKey k = null;
            Dict_t d = ByARX(arx);
            foreach (ImportKey key in d.Values)
            {
                if (key.Period > period) continue;
                if (k == null || k.Period < key.Period)
                {
                    k = key; 
                }

            }
            return k;
        }

        /// <summary>
        /// Clears the (ARX id, period) slot, whatever key is in it, and removes the key from the
        /// employee's list. Emptied dictionaries are left in place.
        /// </summary>
        public static void Remove(ImportKey key)
        {
            if (key != null)
            {
                if (arxkeys_.ContainsKey(key.ARXId)) arxkeys_[key.ARXId].Remove(key.Period);
                if (empkeys_.ContainsKey(key.EmployeeId)) empkeys_[key.EmployeeId].Remove(key);
            }
        }

        /// <summary>
        /// Skips a key whose slot is already taken, so the cached key wins. Load calls add
        /// directly, so a later row with the same slot replaces an earlier one.
        /// </summary>
        public static void Add(ImportKey key)
        {
            if (!arxkeys_.ContainsKey(key.ARXId) || !arxkeys_[key.ARXId].ContainsKey(key.Period))
                add(key);
        }

        static void add(ImportKey key)
        {
            if (!arxkeys_.ContainsKey(key.ARXId)) arxkeys_[key.ARXId] = new Dict_t();
            arxkeys_[key.ARXId][key.Period] = key;
            if (!empkeys_.ContainsKey(key.EmployeeId)) empkeys_[key.EmployeeId] = new List_t();
            if (!empkeys_[key.EmployeeId].Contains(key)) empkeys_[key.EmployeeId].Add(key);

        }

        public static bool Load(System.Data.IDbConnection conn)
        {
            // Both caches are cleared first, so a failed query leaves them empty.
            arxkeys_.Clear();
            empkeys_.Clear();
            List_t l = new List_t();
            bool ok = LoadList(DB.QueryCommand("select * from " + DBItem<ImportKey>.DBTable, conn, null), l);
            if (ok)
            foreach (ImportKey k in l)
            {
                add(k);
            }
            return ok;
        }
    }
}
