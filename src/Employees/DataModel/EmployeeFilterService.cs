/*
 * Builds and fills the employee filter rows: GetEmptyFilters makes one row per department and ends
 * with an "All" row for department id 0, and Refresh fills each item's Ids from the statistic
 * returned by CollectStatistic. That statistic is read as department id, then filter type, then a
 * list of employee ids. During Refresh its entry 0 collects the union of every row processed so
 * far, so the department-0 row has to come last, as GetEmptyFilters places it.
 */
using TELBELIA.Persistence.Facade.Personal;
using System.Collections.Generic;
using System.Linq;
using Personal = NEW_EMP;

namespace Employees.DataModel
{
    public class EmployeeFilterService
    {
        public static void Refresh(List<EmployeeFilterRow> filters)
        {
            var stat = CommonEmployeeSearchService.CollectStatistic();
            // Entry 0 is replaced with an empty list for every filter type, so it can gather the
            // department totals type by type; anything CollectStatistic put under key 0 is
            // discarded.
            stat[0] = new Dictionary<EmployeeFilterType, List<int>>();
            foreach (EmployeeFilterType val in System.Enum.GetValues(typeof(EmployeeFilterType))) stat[0][val] = new List<int>();
            foreach (EmployeeFilterRow filter in filters)
            {
                foreach (var item in filter.Items)
                {
                    if (!item.All)
                    {
                        // Copies the department's list for this type; a department or type missing
                        // from the statistic gives an empty list instead of an exception.
                        item.Ids = stat.ContainsKey(filter.DepartmentId) && stat[filter.DepartmentId].ContainsKey(item.Type) ? stat[filter.DepartmentId][item.Type].ToList() : new List<int>();
                        // Union drops duplicates, so an employee listed in two departments counts
                        // once: {1,2} and {2,3} give {1,2,3}. For the department-0 row this unions
                        // the list with itself and leaves it unchanged.
                        stat[0][item.Type] = stat[0][item.Type].Union(item.Ids).ToList();
                    } else
                    {
                        item.Ids = CommonEmployeeSearchService.AllEmployeeIds.Select(x => (int)x).ToList();
                        // The All item is the first item of its row, so the row name is set before
                        // the row's per-type items are filled.
                        filter.Name = string.Format("All ({0})", item.Count);
                    }
                }
            }
        }
        public static List<EmployeeFilterRow> GetEmptyFilters()
        {
            List<EmployeeFilterRow> rows = new List<EmployeeFilterRow>();
            EmployeeFilterRow row;
            foreach (var dep in Personal.Department.Deps.Values)
            {
                row = new EmployeeFilterRow()
                {
                    Name = dep.ShortName,
                    DepartmentId = (int)dep.Id,
                    Items = new List<EmployeeFilterItem>()
                };
                foreach (EmployeeFilterType val in System.Enum.GetValues(typeof(EmployeeFilterType)))
                {
                    row.Items.Add(new EmployeeFilterItem()
                    {
                        Type = val,
                        Ids = new List<int>(),
                    });
                }
                rows.Add(row);
            }
            row = new EmployeeFilterRow()
            {
                Name = "All",
                DepartmentId = 0,
                Items = new List<EmployeeFilterItem>()
            };
            // This item leaves Ids unset; Refresh fills it with every employee id.
            row.Items.Add(new EmployeeFilterItem()
            {
                All = true,
            });
            foreach (EmployeeFilterType val in System.Enum.GetValues(typeof(EmployeeFilterType)))
            {
                row.Items.Add(new EmployeeFilterItem()
                {
                    Type = val,
                    Ids = new List<int>(),
                });
            }
            rows.Add(row);

            return rows;
        }
    }
}
