/*
 * Copies the tables of external file databases into local arx_ tables, and keeps local hand-punch
 * users in step with their cloud employee records. For file imports, ImportAllHidden first
 * refreshes the files_ registry through Load. It then asks ImportId whether each file is new,
 * changed or unchanged, and hands new or changed files to Import. Import registers the file,
 * deletes the rows of its previous import by dbid and copies four source tables in one
 * transaction. HandPunchHelper writes each user change locally first and then mirrors it to the
 * cloud. Its Load fills the static all_ cache that HasCode, HasUser and GetUser query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.IO;
using CMN;
using TELBELIA.Report;
using System.Diagnostics;
using System.Drawing;
using Common;
using TELBELIA;

/// <summary>
/// One row of arx_files, which records an imported file's name and last-write time; the static
/// registry keys these rows by file name.
/// </summary>
public class arx_file : DBItem<arx_file>
{

    /// <summary>
    /// Load replaces this dictionary rather than clearing it. Keys are FileInfo.Name without a
    /// folder, so two files with the same name in different folders share one entry.
    /// </summary>
    static Dictionary<string, arx_file> files_ = new Dictionary<string, arx_file>();
    public static Dictionary<string, arx_file> All { get { return files_; } }
    public string filename { get { return getString("filename"); } }
    public DateTime modified { get { return getDate("changed").Value; } }
    /// <summary>
    /// A newid of 0 registers the file and receives the generated id through the ref call. Any
    /// other value refreshes that row's changed time. Every step runs inside one transaction on
    /// conn, which commits only if all steps succeed and otherwise rolls back. The source
    /// connection is closed in both cases, and err holds the message from the first failing step.
    /// </summary>
    public static bool Import(long newid, FileInfo fi, IDbConnection conn, ref string err)
    {
        var oconn = Global.OpenAcroprintConnection(fi.FullName);
        var tran = DB.BeginTransaction(conn);
        bool ret = true;
        if (newid == 0)
        {
            var dict = new Dictionary<string, object>();
            dict["filename"] = fi.Name;
            // Stored as the UTC write time because ImportId compares it against LastWriteTimeUtc.
            dict["changed"] = new DTime(fi.LastWriteTimeUtc);
            var cmd = DB.InsertCommand(conn, tran, "arx_files", dict, "id", null, null);
            ret = DB.InsertRow(cmd, ref newid, ref err);

        }
        else
        {
            var dict = new Dictionary<string, object>();
            dict["id"] = newid;
            dict["changed"] = new DTime(fi.LastWriteTimeUtc);
            var cmd = DB.UpdateCommand(conn, tran, "arx_files", dict, "id", null);
            ret = DB.ExecuteOnRow(cmd, ref err);
        }

        // If the insert reports success but yields no id, the delete and copy steps are skipped
        // and only the file row is committed.
        if (ret && newid > 0)
        {
            // Each later delete runs only while ret is still true, so err keeps the message of the
            // first failure.
            ret = DB.ExecuteOnRow(conn, tran, "delete from arx_transactions where dbid=" + newid, ref err);
            ret = ret ? DB.ExecuteOnRow(conn, tran, "delete from arx_timecards where dbid=" + newid, ref err) : ret;
            ret = ret ? DB.ExecuteOnRow(conn, tran, "delete from arx_employees where dbid=" + newid, ref err) : ret;
            ret = ret ? DB.ExecuteOnRow(conn, tran, "delete from arx_payperiods where dbid=" + newid, ref err) : ret;

            string[] tables = new string[] { "payperiods", "timecards", "transactions", "employees" };
            Dictionary<string, string> addfields = new Dictionary<string, string>();
            // For timecards, these names are split on spaces and commas and passed as
            // InsertCommand's last argument; every other table passes null.
            addfields["timecards"] = "Approved,ApprovedSuper,ApprovedDate,CarryOT1,CarryOT2,CarryDays,CarryREG";

            Dictionary<string, DBItem<DBRecord.Item>.List_t> olds = new Dictionary<string, DBItem<DBRecord.Item>.List_t>();
            foreach (var tb in tables)
            {
                olds[tb] = new DBItem<DBRecord.Item>.List_t();
                // Reads the whole source table. A failed load stops the loop with ret false, so
                // the copy step is skipped and the transaction rolls back.
                ret = DBItem<DBRecord.Item>.LoadList(DB.Select("select * from " + tb, oconn), olds[tb]);
                if (!ret)
                {
                    break;
                }
            }

            if (ret)
            {
                foreach (var tb in olds.Keys)
                {
                    var afs = addfields.ContainsKey(tb) ? addfields[tb].Split(new char[] { ' ', ',' }) : null;
                    foreach (var re in olds[tb])
                    {
                        // Tags each copied row with the file's id, which lets the next import of
                        // the same file delete exactly these rows.
                        re["dbid"] = newid;
                        var cmd = DB.InsertCommand(conn, tran, "arx_" + tb, re,null, null, afs);
                        ret = DB.ExecuteOnRow(cmd, ref err);
                        if (!ret) Logger.Trace("Error");
                        // A single failed insert ends both loops, leaving ret false for the
                        // rollback.
                        if (!ret) break;
                    }
                    if (!ret) break;
                }
            }
        }
        if (ret)
        {
            tran.Commit();
        }
        else
        {
            tran.Rollback();
        }
        oconn.Close();
        return ret;
    }


    /// <summary>
    /// Reads all rows of personal.arx_files; a later row with the same filename overwrites an
    /// earlier one. If loading fails, files_ is left empty.
    /// </summary>
    public static bool Load(IDbConnection conn)
    {
        files_ = new Dictionary<string, arx_file>();
        var ls = new List_t();
        var ret = LoadList(DB.Select("select * from personal.arx_files", conn), ls);
        if (ret)
        {
            foreach (var l in ls) files_[l.filename] = l;
        }
        return ret;
    }
    /// <summary>
    /// Returns 0 for an unknown name, the stored id when the stored time and the file's time differ
    /// by one second or more, and -1 otherwise. Example: stored 10:00:00.4 and file 10:00:01.2
    /// differ by 0.8 s, so the result is -1 and the file counts as unchanged; a file at 10:00:02
    /// gives 1.6 s and returns the id.
    /// </summary>
    public static int ImportId(FileInfo fi)
    {
        if (!files_.ContainsKey(fi.Name)) return 0;
        else if (Math.Abs((files_[fi.Name].modified - fi.LastWriteTimeUtc).TotalSeconds) >= 1) return (int)files_[fi.Name].Id;
        return -1;
    }
    /// <summary>
    /// Reloads the registry so that ImportId sees the database's current state. Each file is
    /// imported in its own transaction, in list order. The method returns false at the first failed
    /// import, and files imported before it stay committed. Import does not update files_, so the
    /// registry is not current after this call.
    /// </summary>
    public static bool ImportAllHidden(IDbConnection conn, List<FileInfo> paths)
    {
        var ret = Load(conn);
        var err = "";
        if (!ret)
        {
            Logger.Trace("Error - cann't loadinformation");
        }
        else
        {
            foreach (var p in paths)
            {
                var imid = ImportId(p);
                if (imid < 0)
                {
                    Logger.Trace(p.Name + "...not changed");
                    continue;
                }
                Logger.Trace(p.Name + "...changed... Begin Import");
                ret = Import(imid, p, conn, ref err);
                if (ret) Logger.Trace(p.Name + "... Imported Successfully");
                else
                {
                    Logger.Trace(p.Name + "Failed import...");
                    return false;
                }
            }
        }
        return ret;
    }
}

/// <summary>
/// Static cache and helpers for hand-punch users; every write goes to the local table first and
/// then to the matching cloud employee.
/// </summary>
public static class HandPunchHelper
{
    /// <summary>
    /// Filled only by Load; the add, update and delete methods do not touch it.
    /// </summary>
    static List<HandPunchUser> all_ = new List<HandPunchUser>();

    /// <summary>
    /// Saves the user locally, and any error text from that step returns false before the cloud is
    /// contacted. The cloud employee takes location, SSN and code from us and names from emp. If
    /// the cloud save fails, the local row remains.
    /// </summary>
    public static bool AddUser(HandPunchUser us, NEW_EMP.Employee emp, ref string err)
    {
        DBMapper.Service.TransactorWC.InTranProcessWithResult<string> saveLocal = (conn, tran) =>
        {
            return us.DBSaveWithError(conn, tran);
        }; DBMapper.Service.TransactorWC.Run<string>(CMN.Adapt.Open, saveLocal, out err); if (err != null) return false;

        var cloudEmp = new TELBELIA.DomainModel.Cloud.HandPunch.Employee() { Location = (int)us.Location, SSN = us.SSN, Code = us.Code, Firstname = emp.FirstName, Lastname = emp.LastName };
        var facade = new DBMapper.BaseFacadeWC<TELBELIA.DomainModel.Cloud.HandPunch.Employee>();
        DBMapper.Service.TransactorWC.InTranProcess saveCloud = (conn, tran) =>
        {
            facade.Save(conn, tran, cloudEmp);
        };
        return DBMapper.Service.TransactorWC.Run(TELBELIA.Environment.ConnectToCloud, saveCloud, out err);


    }
    /// <summary>
    /// Updates only the code column locally, then looks up the cloud record by location and SSN.
    /// When no cloud record exists, the method returns true with only the local change made.
    /// </summary>
    public static bool UpdateUserCode(HandPunchUser us, string code, ref string err)
    {
        DBMapper.Service.TransactorWC.InTranProcessWithResult<string> saveLocal = (conn, tran) =>
        {
            return us.DBUpdateWithError(conn, tran, "code", code);
        };
       DBMapper.Service.TransactorWC.Run<string>(CMN.Adapt.Open, saveLocal, out err);
        if (err != null) return false;
        var facade = new DBMapper.BaseFacadeWC<TELBELIA.DomainModel.Cloud.HandPunch.Employee>();
        var cloudEmp = facade.List(TELBELIA.Environment.ConnectToCloud, facade.Query.Where(x => x.Location == (int)us.Location && x.SSN == us.SSN)).FirstOrDefault();
        if (cloudEmp != null)
        {
            DBMapper.Service.TransactorWC.InTranProcess saveCloud = (conn, tran) =>
            {
                cloudEmp.Code = code;
                // Writes only the Code column of the first matching cloud record.
                DBMapper.Service.SaverWC.Update<TELBELIA.DomainModel.Cloud.HandPunch.Employee>(cloudEmp, conn, tran, x => x.Code);
            };
            return DBMapper.Service.TransactorWC.Run(TELBELIA.Environment.ConnectToCloud, saveCloud, out err);
        }
        return true;
    }
    /// <summary>
    /// Deletes locally first; the cloud record found by location and SSN is deleted only if it
    /// exists, and a missing one still yields true.
    /// </summary>
    public static bool DeleteUser(HandPunchUser us, ref string err)
    {

        DBMapper.Service.TransactorWC.InTranProcessWithResult<string> saveLocal = (conn, tran) =>
        {
            return us.DBDeleteWithError(conn, tran);
        };
        DBMapper.Service.TransactorWC.Run<string>(CMN.Adapt.Open, saveLocal, out err);
        if (err != null) return false;
        var facade = new DBMapper.BaseFacadeWC<TELBELIA.DomainModel.Cloud.HandPunch.Employee>();
        var cloudEmp = facade.List(TELBELIA.Environment.ConnectToCloud, facade.Query.Where(x => x.Location == (int)us.Location && x.SSN == us.SSN)).FirstOrDefault();
        if (cloudEmp != null)
        {
            DBMapper.Service.TransactorWC.InTranProcess saveCloud = (conn, tran) =>
            {
                facade.Delete(conn, tran, cloudEmp);
            };
            return DBMapper.Service.TransactorWC.Run(TELBELIA.Environment.ConnectToCloud, saveCloud, out err);
        }
            return true;
        
    }

    /// <summary>
    /// Returns two colors for the location; locations without a case get white and black.
    /// </summary>
    public static System.Drawing.Color[] LocationsColor(HandPunchLocation loc)
    {
        var res = new Color[] { Color.White, Color.Black };
        switch (loc)
        {
            case HandPunchLocation.CHINESE:
                 res = new Color[] { Color.Violet, Color.Black };
                 break;
            case HandPunchLocation.AHOPE:
                res = new Color[] { Color.Pink, Color.Black };
                break;
            case HandPunchLocation.FRONTDESK:
                res = new Color[] { System.Drawing.Color.Orange, System.Drawing.Color.Blue };
                break;
                
        }
        return res;
    }

    /// <summary>
    /// Locations without a case get an empty string.
    /// </summary>
    public static string LocationsName(HandPunchLocation loc){
        var res = "";
        switch (loc)
        {
            case HandPunchLocation.CHINESE: res = "Chinese Center";break;
            case  HandPunchLocation.AHOPE :res =  "Riverside && Annex";break;
            case  HandPunchLocation.FRONTDESK :res =  "FRONTDESK TELBELIA";break;
        }
        return res;
    }

    public static List<TELBELIA.DomainModel.Cloud.HandPunch.Employee> GetFromCloud()
    {
        var facade = new DBMapper.BaseFacadeWC<TELBELIA.DomainModel.Cloud.HandPunch.Employee>();
        var cloudList = facade.List(TELBELIA.Environment.ConnectToCloud);
        return cloudList;
    }
    /// <summary>
    /// Convenience overload that discards the error text.
    /// </summary>
    public static bool Load(IDbConnection conn, bool import = false)
    {
        string err = "";
        return HandPunchHelper.Load(conn, ref err, import);
    }
    /// <summary>
    /// Clears all_ and, on a successful load, replaces it with every row of the user table; a
    /// failed load leaves it empty. With import set, each cloud employee either updates the
    /// template of the cached user with the same location and SSN, or is saved as a new local user.
    /// GetUser looks only at the list loaded before the loop. Local users absent from the cloud are
    /// left as they are.
    /// </summary>
    public static bool Load(IDbConnection conn, ref string error, bool import = false)
    {
        all_.Clear();
        var ls = new DBItem<HandPunchUser>.List_t();
        var comm = "select * from {0}";
        comm = string.Format(comm, DBItem<HandPunchUser>.DBTable);
        var ret = DBItem<HandPunchUser>.LoadList(DB.Select(comm, conn), ls);
        if (ret)
        {
            all_ = ls;
            if (import)
            {
                var cloudList = GetFromCloud();
                var tran = DB.BeginTransaction(conn);
                bool chg = false;
                foreach (var u in cloudList)
                {
                    // Reset for each cloud row, so a row that needs no change counts as success.
                    ret = true;
                    var us = GetUser((HandPunchLocation)u.Location, u.SSN);
                    if (us != null && us.Template != u.Template)
                    {
                        ret = us.DBUpdate(conn, tran, new Dictionary<string, object>() { { "template", u.Template} }, ref error);
                        chg = true;
                    }
                    else if (us == null)
                    {
                        us = new HandPunchUser((HandPunchLocation)u.Location, u.SSN, u.Code);
                        ret = us.DBSave(conn, tran, ref error);
                        chg = true;
                    }
                    if (!ret)
                    {
                        break;
                    }
                }
                if (ret)
                {
                    tran.Commit();
                    // Reloads without import, so the cache picks up the saved rows and the cloud
                    // is not read a second time.
                    if (chg) ret = Load(conn, ref error);
                }
                else
                {
                    tran.Rollback();
                }
            }
        }

        return ret;
    }
    /// <summary>
    /// Answers from the cache, so the result reflects the last Load.
    /// </summary>
    public static bool HasCode(HandPunchLocation location, string code)
    {
        return all_.Any(x=>x.Location == location && x.Code == code);
    }
    
    public static bool HasUser(HandPunchLocation location, string ssn)
    {
        return all_.Any(x=>x.Location == location && x.SSN == ssn);
    }
    public static HandPunchUser GetUser(HandPunchLocation location, string ssn)
    {
        return all_.FirstOrDefault(x => x.Location == location && x.SSN == ssn);
    }
}
