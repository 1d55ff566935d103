/*
 * Read-only view of one imported employee row. Each property reads a named column through the
 * DBItem getters, and FullName builds the name that ImportForm and ImportKey compare against.
 */
using System;
using CMN;

namespace NEW_EMP.ARX
{
    public class ARXEmployee : DBItem<ARXEmployee>
    {
        public uint DBID {
            get { return getUInt("dbid"); }
        }
        public DTime HireDate { get { return getDate("HireDate"); } }
        public string LastName { get { return getString("Lastname"); } }
        public string FirstName { get { return getString("Firstname"); } }
        public string FullName
        {
            get {
                string mi = getString("MI");
                // Trim drops the trailing space when MI is empty: last "X", first "Y", MI "" gives
                // "X, Y " and then "X, Y".
                return string.Format("{0}, {1} {2}", LastName, FirstName, mi).Trim(); 
            }
        }
        public uint PeriodId { get { return getUInt("PayPeriodId"); } }
        public string Badge { get { return getString("Badge"); } }

        public ARXEmployee()
        {
        }
    }
}
