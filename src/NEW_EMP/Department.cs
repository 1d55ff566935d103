/*
 * Caches all departments by id and all enrollment rows grouped by employee id. Each Load builds a
 * new collection and swaps it in only when its query succeeds, so a failed load keeps the previous
 * cache.
 */
using System.Collections.Generic;
using System.Data;

using CMN;

namespace NEW_EMP
{
    public class Department : DBItem<Department>
    {
        public static Dict_t Deps { get; private set; } = new Dict_t();

        public string Name { get { return getString("name"); } }

        public static bool Load(IDbConnection conn)
        {
            Dict_t deps = new Dict_t();
            bool ret = LoadDict(DB.QueryCommand("select * from " + DBTable + " order by id", conn), deps);
            if (ret) Deps = deps;
            return ret;
        }
    }

    /// <summary>
    /// The time an employee is enrolled in a department
    /// </summary>
    public class DepartmentEnroll : DBItem<DepartmentEnroll>
    {
        private static Dictionary<uint, List_t> byEmployee_ = new Dictionary<uint, List_t>();

        public uint EmployeeId { get { return getUInt("employee"); } }
        public uint DepartmentId { get { return getUInt("department"); } }
        public DTime StartDate { get { return getDate("start_date"); } }
        public DTime EndDate { get { return getDate("end_date"); } }

        public static List_t ForEmployee(uint employee)
        {
            // A known employee gets the cached list itself, so changes to it change the cache. An
            // unknown one gets a fresh empty list that is not stored.
            return byEmployee_.ContainsKey(employee) ? byEmployee_[employee] : new List_t();
        }

        public static bool Load(IDbConnection conn)
        {
            List_t list = new List_t();
            bool ret = LoadList(DB.QueryCommand("select * from " + DBTable, conn), list);
            if (ret)
            {
                byEmployee_ = new Dictionary<uint, List_t>();
                foreach (DepartmentEnroll e in list)
                {
                    if (!byEmployee_.ContainsKey(e.EmployeeId)) byEmployee_[e.EmployeeId] = new List_t();
                    // Each employee's list keeps the order in which the rows came back.
                    byEmployee_[e.EmployeeId].Add(e);
                }
            }
            return ret;
        }
    }
}
