/*
 * Holds process-wide static settings and helpers. These cover server and database names and
 * display colors read from a key=value file, color parsing, and connections to the file databases
 * that arx_file.Import reads. They also include dictionary loading and number conversion through
 * one shared NumberFormatInfo. Because everything is static, the values are shared by the whole
 * process.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Data.Odbc;
using System.Data.OleDb;
using Common;
using System.Globalization;
using System.Data.Sql;
using System.Security.Cryptography;
using System.Text;
using CMN;
using System.Timers;
using System.IO;
using System.Linq;
using DBMapper;

public class Global
{
	/// <summary>
	/// Created once by StartTimer and kept for the life of the process.
	/// </summary>
	static public System.Timers.Timer timer = null;
    public static string DataBase = null;
    public static string Server = null;

	static int ExitCount = 30;
    static public void Log(string t)
    {
    }

    #region  Config
    public class Config
    {
        /// <summary>
        /// An empty or null path is replaced by config.cfg, relative to the current directory, the
        /// first time either method runs.
        /// </summary>
        public static string Path = "";

        public static void SaveCustomSettings()
        {
            if (Path == null || Path.Length == 0)
            {
                Path = "config.cfg";
            }

            if (File.Exists(Path))
            {
                List<string> lines = new List<string>(File.ReadAllLines(Path));

                File.WriteAllLines(Path, lines.ToArray());
                
            }
        }

        /// <summary>
        /// Keys match without regard to case, and lines without '=' or with unknown keys are
        /// ignored. Only the text between the first and second '=' is used, so "server=a=b" yields
        /// "a". Nothing is trimmed, so "server = x" has the key "server " and is ignored. A missing
        /// file leaves all defaults in place.
        /// </summary>
        static public void Reconfig()
        {
            if (Path == null || Path.Length == 0)
            {
                Path = "config.cfg";
            }
            if (File.Exists(Path))
            {
                string[] lines = File.ReadAllLines(Path);
                foreach (var l in lines)
                {
                    var parts = l.Split(new char[] { '=' });
                    if (parts.Length < 2) continue;
                    switch (parts[0].ToLower())
                    {
                        case "visitedbgcolor":
                            VisitedBGColor = ColorFromString(parts[1]);
                            break;
                        case "plannedbgcolor":
                            PlannedBGColor = ColorFromString(parts[1]);
                            break;
                        case "canceledbgcolor":
                            CanceledBGColor = ColorFromString(parts[1]);
                            break;
                        case "visitedfcolor":
                            VisitedFColor = ColorFromString(parts[1]);
                            break;
                        case "plannedfcolor":
                            PlannedFColor = ColorFromString(parts[1]);
                            break;
                        case "canceledfcolor":
                            CanceledFColor = ColorFromString(parts[1]);
                            break;
                        case "server":
                            Server = parts[1];
                            break;
                        case "database":
                            DataBase = parts[1];
                            break;

                    }
                }
            }
        }

        /// <summary>
        /// Defaults used until Reconfig finds a matching key.
        /// </summary>
        public static Color VisitedBGColor = Color.Green;
        public static Color PlannedBGColor = Color.Yellow;
        public static Color CanceledBGColor = Color.LightGray;

        public static Color VisitedFColor = Color.Red;
        public static Color PlannedFColor = Color.Black;
        public static Color CanceledFColor = Color.Black;
    }
    #endregion

    /// <summary>
    /// Values starting with '#' go through ColorTranslator.FromHtml, so "#FF0000" gives red.
    /// Anything else goes to Color.FromName, which returns an unknown color with all components
    /// zero instead of throwing.
    /// </summary>
    public static Color ColorFromString(string color)
    {
        if (color.StartsWith("#"))
        {
            return ColorTranslator.FromHtml(color);
        }
        else
        return Color.FromName(color);
    }
	
	static private void OnExitTimer()
	{
	}

    /// <summary>
    /// Later calls do nothing once the timer exists. The timer fires every 10000 ms on a
    /// thread-pool thread and repeats until stopped.
    /// </summary>
    public static void StartTimer()
    {
        if (timer == null)
        {
            timer = new System.Timers.Timer(10000);
            timer.Elapsed += new ElapsedEventHandler(timer_Elapsed);
            timer.Start();
        }
    }

    static void timer_Elapsed(object sender, ElapsedEventArgs e)
    {
    }

	static public DateTime CurrentDate = DateTime.Now;

    /// <summary>
    /// Hashes the UTF-16 bytes of v and reads the 32 hash bytes back as 16 UTF-16 characters, so
    /// the result is a 16-character string rather than hex.
    /// </summary>
    static public string Sha256Encode(string v)
    {
        SHA256 sha256 = new SHA256Managed();
        byte[] encoding = sha256.ComputeHash(new UnicodeEncoding().GetBytes(v));
        v = new UnicodeEncoding().GetString(encoding);
        return v;
    }
    static public bool UseRealStates = true;
    /// <summary>
    /// The working area of the monitor that contains point (100, 100).
    /// </summary>
    static public Rectangle Screen
    {
        get { return System.Windows.Forms.Screen.GetWorkingArea(new Point(100, 100)); }
    }

    /// <summary>
    /// Builds a Jet OLE DB connection for the file at path without opening it.
    /// </summary>
    public static OleDbConnection MSAccessConnection(string path)
    {
        string conn = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=";
        OleDbConnection connection = new OleDbConnection(conn + path);

        return connection;
    }
    public static OleDbCommand MSAccessCommand(OleDbConnection conn, string query)
    {
        OleDbCommand cmd = new OleDbCommand(query, conn);
        
        return cmd;
        
    }

    static void conn_StateChange(object sender, StateChangeEventArgs e)
    {
    }

    /// <summary>
    /// If opening fails, the message is shown in a message box and the unopened connection is still
    /// returned, so the caller's first command is what fails.
    /// </summary>
    public static IDbConnection OpenAcroprintConnection(string path)
    {
        IDbConnection conn = MSAccessConnection(path);
        try
        {
            conn.Open();
        }
        catch (Exception ex)
        {
            MessageBox.Show(ex.Message);
        }
        return conn;
    }

    public static bool ViewHistory = true;
    /// <summary>
    /// An empty list loads all four dictionaries, and a non-empty list loads only the names it
    /// contains. Each call comes before the &amp;&amp; ret, so every requested load runs even after
    /// an earlier one fails. Only the users load receives tran.
    /// </summary>
    public static bool InitDictionaries(IDbConnection conn, IDbTransaction tran, List<string> ls)
    {
        bool ret = true;
        if (ls.Count == 0 || ls.Contains("users")) ret = CMN.User.LoadUsers("select * from users", conn, tran) && ret;
        if (ls.Count == 0 || ls.Contains("chart_types")) ret = NEW_EMP.ChartType.Load(conn) && ret;
        if (ls.Count == 0 || ls.Contains("equipment_types")) ret = NEW_EMP.EquipmentType.Load(conn) && ret;
        if (ls.Count == 0 || ls.Contains("languages")) ret = NEW_EMP.Language.Load(conn) && ret;
        return ret;
    }
    public static bool InitDictionaries(IDbConnection conn, IDbTransaction tran)
    {
        return InitDictionaries(conn, tran, new List<string>());
    }
    /// <summary>
    /// A fresh NumberFormatInfo whose decimal separator is '.', shared by every conversion below.
    /// </summary>
    public static NumberFormatInfo nfi = new NumberFormatInfo();

    /// <summary>
    /// Null or empty gives 0. Both '.' and ',' become the decimal separator, so "1,5" parses as
    /// 1.5, while "1,234.5" becomes "1.234.5" and throws FormatException.
    /// </summary>
    public static double ToDouble(string s)
    {
        if (s == null || s.Length == 0) return 0;
        s = s.Replace(".", nfi.NumberDecimalSeparator);
        s = s.Replace(",", nfi.NumberDecimalSeparator);
        double ret = Convert.ToDouble(s, nfi);
        return ret;
    }
    public static float ToSingle(string s)
    {
        if (s == null || s.Length == 0) return 0;
        s = s.Replace(".", nfi.NumberDecimalSeparator);
        s = s.Replace(",", nfi.NumberDecimalSeparator);
        float ret = Convert.ToSingle(s, nfi);
        return ret;
    }
    public static string FromDouble(double v)
    {
        var ret = Convert.ToString(v, nfi);
        return ret;
    }


}
