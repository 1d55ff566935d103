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
                string s = p.Interval + ", " + p.GetEmployee(EmployeeId).FullName;
                return s;

            }
        }
        public TimeSpan EditReg
        {
            get
            {
                Int32 v = getInt("editreghours");
                TimeSpan t = new TimeSpan(0, v, 0);
                return t;
            }
        }
        public TimeSpan EditOt1
        {
            get
            {
                Int32 v = getInt("editot1hours");
                TimeSpan t = new TimeSpan(0, v, 0);
                return t;
            }
        }
        public TimeSpan EditOt2
        {
            get
            {
                Int32 v = getInt("editot2hours");
                TimeSpan t = new TimeSpan(0, v, 0);
                return t;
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
