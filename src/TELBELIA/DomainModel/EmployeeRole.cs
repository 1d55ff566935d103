/*
 * Maps an employee's role flags to a table row. All rows are cached in memory, keyed by employee
 * id, on the first lookup. Reset drops the cache, so the next Get reloads using the connection it
 * is given.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using TELBELIA.DomainModel.Personal;

namespace TELBELIA.DomainModel.Personal
{
    /// <summary>
    /// The visits an employee makes
    /// </summary>
    public class EmployeeRole
    {
        [Key]
        public int EmployeeId { get; set; }
        public bool SFCGAid { get; set; }
        public bool PCSAid { get; set; }
        public bool PCSSV { get; set; }
        public bool PCSAdmin { get; set; }
    }
}

namespace TELBELIA.Persistence.Facade.Personal
{
    public class EmployeeRoleFacade
    {
        /// <summary>
        /// Null means not loaded yet.
        /// </summary>
        private static Dictionary<int, EmployeeRole> roles_ = null;

        // null where the employee has none
        public static EmployeeRole Get(int employeeId, IDbConnection conn)
        {
            if (roles_ == null)
            {
                // The dictionary is built in a local and assigned only when complete. A duplicate
                // employee id keeps the last row listed.
                Dictionary<int, EmployeeRole> roles = new Dictionary<int, EmployeeRole>();
                foreach (EmployeeRole r in DBMapper.BaseFacadeWC<EmployeeRole>.Instance.List(conn)) roles[r.EmployeeId] = r;
                roles_ = roles;
            }
            return roles_.ContainsKey(employeeId) ? roles_[employeeId] : null;
        }

        public static void Reset()
        {
            roles_ = null;
        }
    }
}
