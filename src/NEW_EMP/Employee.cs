/*
 * Caches employees by id, loaded ordered by last and first name, and reads their fields from the
 * record. EnrollOn searches DepartmentEnroll's cache, so it finds nothing until
 * DepartmentEnroll.Load has succeeded. DateItems keeps one employee's dated items in lists keyed
 * by each item's runtime type.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using CMN;

namespace NEW_EMP
{
    public interface IEmployeeItem
    {
        uint EmployeeId { get; }
    }

    public interface IDateItem
    {
        DTime StartDate { get; set; }
        DTime EndDate { get; set; }
    }

    public class Employee : DBItem<Employee>
    {
        private static Dict_t all_ = new Dict_t();

        public string FirstName { get { return getString("firstname"); } }
        public string LastName { get { return getString("lastname"); } }
        /// <summary>
        /// Example: last name A, first name B and middle initial C give "A, B C". An empty middle
        /// initial leaves a trailing space that Trim removes, giving "A, B".
        /// </summary>
        public string FullName { get { return string.Format("{0}, {1} {2}", LastName, FirstName, getString("mi")).Trim(); } }
        public string SSN { get { return getString("ssn"); } }
        public string Phone { get { return getString("phone"); } }
        public DTime Birthday { get { return getDate("birthday"); } }
        public float Rate { get { return getFloat("rate"); } }

        public DateItems DateItems = new DateItems();

        // the enrollment in the department that covers the date
        public DepartmentEnroll EnrollOn(DateTime date, uint department)
        {
            foreach (DepartmentEnroll e in DepartmentEnroll.ForEmployee(Id))
            {
                // Dates compare without their time, and both ends are inclusive. An enrollment
                // without a start date never matches, and one without an end date stays open. The
                // first match in list order wins.
                if (e.DepartmentId == department && e.StartDate != null && e.StartDate.Date <= date.Date && (e.EndDate == null || e.EndDate.Date >= date.Date))
                    return e;
            }
            return null;
        }

        public static Employee Get(uint id)
        {
            return all_.ContainsKey(id) ? all_[id] : null;
        }

        public static List_t AllEmployees()
        {
            List_t list = new List_t();
            // Returns a copy, so callers can sort or change it without touching the cache.
            list.AddRange(all_.Values);
            return list;
        }

        public static bool Load(IDbConnection conn)
        {
            Dict_t all = new Dict_t();
            bool ret = LoadDict(DB.QueryCommand("select * from " + DBTable + " order by lastname, firstname", conn), all);
            if (ret) all_ = all;
            return ret;
        }
    }

    /// <summary>
    /// The dated items of an employee (chart items, equipment, exams, trainings) by their type
    /// </summary>
    public class DateItems
    {
        private Dictionary<Type, List<IDateItem>> items_ = new Dictionary<Type, List<IDateItem>>();

        public List<IDateItem> GetItems(Type type)
        {
            // Returns a copy. Items are keyed by exact runtime type, so a subclass item is not
            // found under its base type.
            return items_.ContainsKey(type) ? new List<IDateItem>(items_[type]) : new List<IDateItem>();
        }

        public void AddItem(IDateItem item)
        {
            if (!items_.ContainsKey(item.GetType())) items_[item.GetType()] = new List<IDateItem>();
            items_[item.GetType()].Add(item);
        }

        public void RemoveItem(IDateItem item)
        {
            // Removal goes by the item's Equals and does nothing when the item is absent.
            if (items_.ContainsKey(item.GetType())) items_[item.GetType()].Remove(item);
        }
    }
}
