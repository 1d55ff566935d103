/*
 * Opens a MySQL connection from the connector's server, port, database and credentials and returns
 * it already open, leaving its closing to the caller.
 */
extern alias MySqlConnectorLib;
using System.Data;
using MySqlLib = MySqlConnectorLib::MySqlConnector;

namespace sql
{
    /// <summary>
    /// Connects the mapper and the cloud services to a MySQL server
    /// </summary>
    public class MySqlConnector : DBMapper.Service.Connector
    {
        public override IDbConnection Connect()
        {
            return Connect(Server, Port, DataBase, User, Password);
        }

        public static IDbConnection Connect(string server, uint? port, string dataBase, string user, string password)
        {
            MySqlLib.MySqlConnectionStringBuilder csb = new MySqlLib.MySqlConnectionStringBuilder();
            csb.Server = server;
            // No port means MySQL's 3306.
            csb.Port = port ?? 3306;
            csb.Database = dataBase;
            csb.UserID = user;
            csb.Password = password;
            // Zero dates such as 0000-00-00 read as DateTime.MinValue instead of throwing.
            csb.ConvertZeroDateTime = true;
            IDbConnection conn = new MySqlLib.MySqlConnection(csb.ConnectionString);
            conn.Open();
            return conn;
        }
    }
}
