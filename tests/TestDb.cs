using System;
using System.Data;
using System.IO;
using System.Linq;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Points the program at the tests' own database server and starts it as the program does
/// </summary>
static class TestDb
{
    static bool ready_ = false;

    public static void Init()
    {
        if (ready_) return;
        string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "environment.cfg");
        string port = Environment.GetEnvironmentVariable("ENTERPRISE_TEST_DB_PORT") ?? "3307";
        File.WriteAllLines(path, File.ReadAllLines(path).Select(l => l.StartsWith("database_port=") ? "database_port=" + port : l));
        TELBELIA.Environment.Initialize();
        sql.MySqlDatabase p = new sql.MySqlDatabase();
        p.Server = TELBELIA.Environment.Current.DatabaseHost;
        p.Password = TELBELIA.Environment.Current.DatabasePassword;
        p.User = TELBELIA.Environment.Current.DatabaseUser;
        p.DataBase = "personal";
        p.Port = TELBELIA.Environment.Current.DatabasePort;
        sql.database.General = p;
        CMN.User.LoadUsers("select * from users", Conn, null);
        ready_ = true;
    }

    public static IDbConnection Conn { get { return sql.database.General.Open; } }

    public static long Exec(string query)
    {
        IDbCommand cmd = SqlMacros.QueryCommand(query + "; SELECT LAST_INSERT_ID()", Conn, null);
        return Convert.ToInt64(cmd.ExecuteScalar());
    }
}
