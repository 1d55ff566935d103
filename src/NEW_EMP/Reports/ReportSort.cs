using System;
using System.Collections.Generic;
using System.Linq;
using Employees.DataModel.Reports;

namespace NEW_EMP.Reports
{
    static class ReportSort
    {
        // by enroll date or by name, as the sort asks; no sort keeps the order
        public static List<Employee> Order(IEnumerable<Employee> emps, Func<Employee, DateTime> date, SortingModel sort)
        {
            List<Employee> list = emps.ToList();
            if (sort == null) return list;
            list = sort.Name == DepartmentReportExporter.ENROLL_DATE ? list.OrderBy(date).ThenBy(e => e.FullName).ToList() : list.OrderBy(e => e.FullName).ToList();
            if (sort.Descending) list.Reverse();
            return list;
        }

        // the employees enrolled on the date in the department (0: in any)
        public static List<Employee> Enrolled(uint department, DateTime date)
        {
            return Employee.AllEmployees().Where(e => Department.Deps.Values.Any(d => (department == 0 || d.Id == department) && e.EnrollOn(date, d.Id) != null)).ToList();
        }
    }
}
