/*
 * Keeps the language names in a static dictionary; Load reads a fresh one and swaps it in only on
 * success, so a failed read keeps the old set.
 */
using System.Data;

using CMN;

namespace NEW_EMP
{
    public class Language : DBItem<Language>
    {
        public static Dict_t Languages { get; private set; } = new Dict_t();

        public string Name { get { return getString("name"); } }

        public static bool Load(IDbConnection conn)
        {
            Dict_t languages = new Dict_t();
            bool ret = LoadDict(DB.QueryCommand("select * from " + DBTable, conn), languages);
            if (ret) Languages = languages;
            return ret;
        }
    }
}
