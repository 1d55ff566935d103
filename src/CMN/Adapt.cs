using System.Data;

namespace CMN
{
    /// <summary>
    /// The connection of the data layer, by the kind of connector chosen at start
    /// </summary>
    public class Adapt
    {
        public enum Connectors { MySqlConnector };

        public static Connectors Connector = Connectors.MySqlConnector;

        public static IDbConnection Open
        {
            get { return sql.database.General.Open; }
        }
    }
}
