/*
 * Read-only time card row. Info resolves the card's period and employee through Period to build a
 * label, and the Edit properties turn stored minute counts into TimeSpans.
 */
using System;
using CMN;

namespace NEW_EMP.ARX
{
    public class TimeCard : DBItem<TimeCard>
    {
        public uint DBID
        {
            get { return getUInt("dbid"); }
        }
        public string Info
        {
            get 
            {
                Period p = Period.Get(PayPeriodId);
                // The label is the period's Interval, a comma, then the employee's FullName taken
                // from that period's data.
                return p.Interval + ", " + p.GetEmployee(EmployeeId).FullName;

            }
        }
        public TimeSpan EditReg
        {
            get
            {
                // The column is read as minutes, so 90 becomes 1 hour 30 minutes.
                return new TimeSpan(0, getInt("editreghours"), 0);
            }
        }
        public TimeSpan EditOt1
        {
            get
            {
                return new TimeSpan(0, getInt("editot1hours"), 0);
            }
        }
        public TimeSpan EditOt2
        {
            get
            {
                return new TimeSpan(0, getInt("editot2hours"), 0);
            }
        }
        public uint EmployeeId { get { return getUInt("employeeid"); } }
        public uint PayPeriodId { get { return getUInt("payperiodid"); } }
        public uint TimeCardId { get { return getUInt("timecardid"); } }

        public TimeCard()
        {
        }
    }
}
