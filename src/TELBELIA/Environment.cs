/*
 * Reads key=value settings into a static instance at start and serves them with defaults: a
 * missing key gives the default, and a folder setting is resolved against the program's folder. It
 * also keeps one cloud connection, opened through the connector set in ConnectConfig, and opens a
 * new one whenever the kept one is not open.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;

namespace TELBELIA
{
    /// <summary>
    /// The settings of this workstation, read from the environment.cfg file beside the program
    /// </summary>
    public class Environment
    {
        /// <summary>
        /// Null until Initialize has run.
        /// </summary>
        public static Environment Current { get; private set; }

        public string DatabaseHost { get { return get("database_host", "localhost"); } }
        /// <summary>
        /// Never null despite the type; a value that is not a number throws FormatException.
        /// </summary>
        public uint? DatabasePort { get { return Convert.ToUInt32(get("database_port", "3306")); } }
        public string DatabaseUser { get { return get("database_user", ""); } }
        public string DatabasePassword { get { return get("database_password", ""); } }
        public string UserLogin { get { return get("user_login", ""); } }
        public string ChartFilesFolder { get { return folder("chart_files_folder"); } }
        public string ScannerFolder { get { return folder("scanner_folder"); } }
        public string PhotoFolder { get { return folder("photo_folder"); } }

        private Dictionary<string, string> values_ = new Dictionary<string, string>();

        public static void Initialize()
        {
            Environment env = new Environment();
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "environment.cfg");
            // Throws if the file is missing, and Current then stays unset.
            foreach (string line in File.ReadAllLines(path))
            {
                int pos = line.IndexOf('=');
                // Lines starting with # (after spaces) and lines without = are skipped.
                if (line.TrimStart().StartsWith("#") || pos < 0) continue;
                // Keys are trimmed and lowercased and values split at the first =, so
                // "Database_Host = db1=x" gives database_host as "db1=x"; a repeated key keeps its
                // last value.
                env.values_[line.Substring(0, pos).Trim().ToLower()] = line.Substring(pos + 1).Trim();
            }
            // Set only after every line is read, so a failed read leaves the previous settings.
            Current = env;
        }

        string get(string key, string def)
        {
            return values_.ContainsKey(key) ? values_[key] : def;
        }

        string folder(string key)
        {
            // A missing key gives a folder named after the key, such as photo_folder beside the
            // program; an absolute value replaces the base folder.
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, get(key, key));
        }

        /// <summary>
        /// An open connection to the cloud database through the connector that ConnectConfig sets
        /// </summary>
        public static IDbConnection ConnectToCloud
        {
            get
            {
                if (cloud_ == null || cloud_.State != ConnectionState.Open)
                {
                    // Needs SetCloudConnector first, or CloudConnector is null and this throws.
                    cloud_ = ConnectConfig.CloudConnector.Connect();
                }
                return cloud_;
            }
        }
        private static IDbConnection cloud_ = null;
    }

    public class ConnectConfig
    {
        public static DBMapper.Service.Connector CloudConnector { get; private set; }

        public static void SetCloudConnector(DBMapper.Service.Connector connector)
        {
            CloudConnector = connector;
        }
    }
}
