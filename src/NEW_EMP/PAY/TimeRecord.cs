/*
 * Models a time punch of an employee and gathers an employee's punches for a period. Storage.Load
 * reads the saved rows, appends the records imported from the hand punch, the signatures and the
 * ARX periods, and merges them by code into one list ordered by time. A saved row replaces the
 * imported record that has its code, so edits show in place of what came in, and
 * TimeRecordFilter.Original turns that off. TimeRecordForm lets the user change a record's time
 * and comment, written into the record only when the dialog closes with Ok.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

using CMN;
using NEW_EMP.ARX;

namespace NEW_EMP.PAY
{
    public interface IActor
    {
        bool Execute();
    }

    public class TimeRecordFilter
    {
        // the imported records as they came, not the saved changes of them
        public bool Original = false;
    }

    /// <summary>
    /// A time of an employee: saved, or imported from the hand punch, the signatures or Acroprint (its code tells which)
    /// </summary>
    public class TimeRecord : DBItem<TimeRecord>
    {
        public TimeRecord()
        {
        }

        public TimeRecord(DateTime time, uint employee)
        {
            set("time", new DTime(time));
            set("employee", employee);
        }

        public TimeRecord(DateTime time, uint employee, string signature, string note) : this(time, employee)
        {
            set("signature", signature);
            set("note", note);
        }

        public DateTime Time { get { return getDate("time").Value; } }
        public string Comment { get { return getString("comment"); } }
        public uint Type { get { return getUInt("type"); } set { set("type", value); } }
        public uint Source { get { return getUInt("source"); } set { set("source", value); } }
        public uint State { get { return getUInt("state"); } set { set("state", value); } }
        public uint Hours { get { return getUInt("hours"); } set { set("hours", value); } }
        public string Code { get { return getString("code"); } set { set("code", value); } }
        /// <summary>
        /// Stored as the enum's int value.
        /// </summary>
        public HandPunchLocation Location { get { return (HandPunchLocation)getInt("location"); } set { set("location", (int)value); } }

        /// <summary>
        /// The code's prefix tells the source: "arx" marks an ARX import and "sign" a signature.
        /// </summary>
        public bool IsARX { get { return Code.StartsWith("arx"); } }
        public bool IsPSS { get { return Code.StartsWith("sign"); } }

        /// <summary>
        /// With withId false the id is cleared, so the copy carries no id of the original's row.
        /// </summary>
        public TimeRecord Copy(bool withId)
        {
            TimeRecord rec = Clone();
            if (!withId) rec.set("id", null);
            return rec;
        }

        public void CopyFrom(TimeRecord rec)
        {
            CloneFrom(rec);
        }

        public static bool DeleteByCode(string code, IDbConnection conn, IDbTransaction tran, ref string err)
        {
            // Removes the rows that carry the code; the code goes through SqlValue rather than
            // being joined in raw.
            return DB.ExecuteOnRow(conn, tran, "delete from " + DBTable + " where code = " + SqlMacros.SqlValue(code), ref err);
        }

        /// <summary>
        /// The records of an employee's period
        /// </summary>
        public class Storage : List_t
        {
            // a saved record stands for the imported one with its code, unless the filter asks for the originals
            public bool Load(IDbConnection conn, uint employee, DateTime from, DateTime to, TimeRecordFilter filter)
            {
                // Cleared first, so a reload replaces the contents rather than adding to them.
                Clear();
                List_t saved = new List_t();
                // The range covers whole days: from 3/1 10:00 to 3/7 becomes 3/1 00:00:00 through
                // 3/7 23:59:59.
                string query = string.Format("select * from {0} where employee = {1} and time between {2} and {3}", DBTable, employee, DB.Format.Value(from.Date), DB.Format.Value(to.Date.AddDays(1).AddSeconds(-1)));
                bool ret = LoadList(DB.QueryCommand(query, conn), saved);
                List_t imported = new List_t();
                // The import loaders append to imported and are skipped once a read fails, yet the
                // ARX records are still added and the merge still runs, so the list can be partial
                // when false is returned.
                ret = ret && HandPunchTimeRecord.LoadTimeRecords(conn, from, to, employee, imported) && SignTimeRecord.LoadTimeRecords(conn, from, to, employee, imported);
                imported.AddRange(Period.GetTimeRecords(employee, from, to));

                Dictionary<string, TimeRecord> byCode = new Dictionary<string, TimeRecord>();
                // An import code seen twice keeps the later record.
                foreach (TimeRecord r in imported) byCode[r.Code] = r;
                foreach (TimeRecord r in saved)
                {
                    // A saved row with no code is keyed by its id, so id 42 gives "id42" and such
                    // rows stay in the list as their own entries.
                    string key = r.Code == "" ? "id" + r.Id : r.Code;
                    // With an import "arx7" and a saved row "arx7", the default filter shows the
                    // saved row and Original shows the import; a saved code with no matching
                    // import is added either way.
                    if (!filter.Original || !byCode.ContainsKey(key)) byCode[key] = r;
                }
                AddRange(byCode.Values.OrderBy(r => r.Time));
                return ret;
            }
        }
    }

    /// <summary>
    /// Edits the time and the comment of a record
    /// </summary>
    public class TimeRecordForm : Utils.Dialog.AskForm
    {
        private TimeRecord rec_;
        private DateTimePicker time_ = new DateTimePicker();
        private TextBox comment_ = new TextBox();

        public TimeRecordForm(TimeRecord rec)
        {
            rec_ = rec;
            Text = "Time Record";
            time_.Format = DateTimePickerFormat.Custom;
            time_.CustomFormat = "MM/dd/yyyy HH:mm";
            time_.Value = rec.Time;
            comment_.Text = rec.Comment;
            comment_.Width = 250;
            FlowLayoutPanel panel = new FlowLayoutPanel();
            panel.AutoSize = true;
            panel.FlowDirection = FlowDirection.TopDown;
            panel.Controls.Add(time_);
            panel.Controls.Add(comment_);
            Build(panel);
            // Writes back only on Ok; Cancel or closing the window leaves the record as it was.
            // The record changes in memory only; nothing is saved here.
            FormClosing += (s, e) =>
            {
                if (DialogResult != DialogResult.OK) return;
                rec_.set("time", new DTime(time_.Value));
                rec_.set("comment", comment_.Text);
            };
        }
    }
}
