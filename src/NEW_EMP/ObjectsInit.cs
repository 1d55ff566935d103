/*
 * Runs the start-up loads in order on one connection and stops calling them at the first failure,
 * since each is chained with &&. The result is true only if all of them succeeded.
 */
using System.Collections.Generic;
using System.Data;

namespace NEW_EMP
{
    /// <summary>
    /// Loads at start the dictionaries, departments and employees with their dated items
    /// </summary>
    public class ObjectsInit
    {
        public static bool Init()
        {
            IDbConnection conn = sql.database.General.Open;
            bool ret = Global.InitDictionaries(conn, null);
            ret = ret && Department.Load(conn) && Employee.Load(conn) && DepartmentEnroll.Load(conn);

            // Items of all four kinds gather in one list and are attached afterwards, which needs
            // the employees already loaded; the loop also runs after a failed load, attaching
            // whatever was read.
            List<IEmployeeItem> items = new List<IEmployeeItem>();
            ret = ret && ChartItem.Load(conn, items) && Equipment.Load(conn, items) && Training.Load(conn, items) && Exam.Load(conn, items);
            foreach (IEmployeeItem item in items)
            {
                Employee emp = Employee.Get(item.EmployeeId);
                // An item whose employee is not found is dropped.
                if (emp != null) emp.DateItems.AddItem(item as IDateItem);
            }
            return ret && ARX.ImportKey.Load(conn) && PAY.Payroll.Load(conn);
        }
    }
}
