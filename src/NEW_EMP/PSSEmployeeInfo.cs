/*
 * Reads the visit and admin flags of one employee, found by SSN, from the general database. Get
 * returns the first row the query yields, or null when it yields none, and does not look at
 * whether the load reported failure.
 */
using CMN;

namespace NEW_EMP
{
    /// <summary>
    /// The PSS visits an employee makes, by the employee's SSN
    /// </summary>
    public class PSSEmployeeInfo : DBItem<PSSEmployeeInfo>
    {
        public bool PSSVisit { get { return getBool("pss_visit"); } }
        public bool SVVisit { get { return getBool("supervisory_visit"); } }
        public bool Admin { get { return getBool("admin"); } }

        public static PSSEmployeeInfo Get(string ssn)
        {
            List_t list = new List_t();
            LoadList(DB.QueryCommand("select * from " + DBTable + " where ssn = " + SqlMacros.SqlValue(ssn), sql.database.General.Open), list);
            return list.Count > 0 ? list[0] : null;
        }
    }
}
