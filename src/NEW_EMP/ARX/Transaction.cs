/*
 * Row of one transaction record read by column name. The ids are read-only, while date, type,
 * state, hours and source can be written back through set.
 */
using System;
using CMN;

namespace NEW_EMP.ARX
{
    public class Transaction : DBItem<Transaction>
    {
        public uint DBID
        {
            get { return getUInt("dbid"); }
        }
        public Transaction()
        {
        }

        public uint TransactionID 
        {
            get { return getUInt("transactionid"); }
        }
        public uint EmpDBID { get { return getUInt("empdbid"); } }
        public uint CardDBID { get { return getUInt("carddbid"); } }

        /// <summary>
        /// The getter unwraps the stored DTime through Value. The setter stores a new DTime built
        /// from the given DateTime.
        /// </summary>
        public DateTime Date { get { return getDate("transdatetime").Value; } set { set("transdatetime", new DTime(value)); } }
        public uint TimeCardId { get { return getUInt("timecardid"); } }
        public uint EmployeeId { get { return getUInt("employeeid"); } }
        /// <summary>
        /// Type, state and source are kept as raw uint codes, with no mapping in this class.
        /// </summary>
        public uint Type { get { return getUInt("transtype"); } set { set("transtype", value); } }
        public uint State { get { return getUInt("transstate"); } set { set("transstate", value); } }
        public uint Hours { get { return getUInt("transhours"); } set { set("transhours", value); } }
        public uint Source { get { return getUInt("transsource"); } set { set("transsource", value); } }
    }
}
