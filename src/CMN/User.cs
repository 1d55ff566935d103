/*
 * Caches all users by id and picks the current one by login. LoadUsers swaps in the new cache only
 * when the query succeeds. It then sets Current to the user whose login equals the environment's
 * UserLogin, or to null when none does.
 */
using System.Collections.Generic;
using System.Data;

namespace CMN
{
    /// <summary>
    /// A user of the program; the current one is the login that the settings name
    /// </summary>
    public class User : DBItem<User>
    {
        static Dict_t users_ = new Dict_t();

        public static User Current { get; private set; }

        public string Name { get { return getString("name"); } }
        public string Login { get { return getString("login"); } }

        public bool HasAdmin { get { return HasRole("admin"); } }

        public bool HasRole(string role)
        {
            // Roles are split on commas, semicolons and spaces and compared case-sensitively.
            // "admin, clerk" gives ["admin", "", "clerk"], which is why an empty role is refused
            // first.
            return role != "" && new List<string>(getString("roles").Split(',', ';', ' ')).Contains(role);
        }

        public static User GetUser(uint id)
        {
            return users_.ContainsKey(id) ? users_[id] : null;
        }

        public static bool LoadUsers(string query, IDbConnection conn, IDbTransaction tran)
        {
            Dict_t users = new Dict_t();
            bool ret = LoadDict(DB.QueryCommand(query, conn, tran), users);
            if (ret)
            {
                users_ = users;
                Current = null;
                foreach (User u in users.Values)
                {
                    if (u.Login == TELBELIA.Environment.Current.UserLogin) Current = u;
                }
            }
            return ret;
        }
    }
}
