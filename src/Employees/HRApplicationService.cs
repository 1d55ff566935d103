/*
 * Sets up the HR application's data access at startup. Initialize reads database settings from the
 * environment and builds a MySQL connection description for the "personal" database, then installs
 * it in the global database holder, the adapter and the mapper's current connector.
 */
using sql;
using TELBELIA.Persistence.Facade.Common;

using Personal = NEW_EMP;
namespace Employees {
    public class HRApplicationService : ApplicationService {
        public override int? DepartmentId { get { return 6; } }
        public string Host { get; private set; }
        public string Database { get; private set; }
        public uint Port { get; private set; }
        public HRApplicationService() {

        }
        public override void Initialize() {
            // The environment is initialized first because the host, user, password and port below
            // are read from it.
            TELBELIA.Environment.Initialize();
            Global.Config.Path = "config.cfg";
            Global.Config.Reconfig();

            MySqlDatabase p = new sql.MySqlDatabase();
            p.Server = TELBELIA.Environment.Current.DatabaseHost;
            p.Password = TELBELIA.Environment.Current.DatabasePassword;
            p.User = TELBELIA.Environment.Current.DatabaseUser;
            p.DataBase = "personal";
            p.Port = TELBELIA.Environment.Current.DatabasePort;
            database.General = p;

            CMN.Adapt.Connector = CMN.Adapt.Connectors.MySqlConnector;

            DBMapper.Service.Connector.Current = new MySqlConnector() {
                DataBase = p.DataBase, 
                Server = p.Server,
                User = p.User, 
                Password = p.Password, 
                Port = p.Port
            };
            Host = p.Server;
            Database = p.DataBase;
            // Port is read through Value, so a missing port in the environment makes this line
            // throw.
            Port = p.Port.Value;
            TELBELIA.ConnectConfig.SetCloudConnector(DBMapper.Service.Connector.Current);
            Personal.ObjectsInit.Init();
            // The local and cloud connector fields both refer to the same connector instance.
            localConnector_ = DBMapper.Service.Connector.Current;
            cloudConnector_ = DBMapper.Service.Connector.Current;
        }
        public override string CurrentUserName { get { return CommonUserService.Current.Name; } }
    }
}
