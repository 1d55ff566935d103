using System.Data;

namespace DBMapper.Service
{
    /// <summary>
    /// Where the mapper connects to: a database server and the login for it
    /// </summary>
    public abstract class Connector
    {
        public static Connector Current = null;

        public string Server { get; set; }
        public string DataBase { get; set; }
        public string User { get; set; }
        public string Password { get; set; }
        public uint? Port { get; set; }

        public abstract IDbConnection Connect();
    }
}
