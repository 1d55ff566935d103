/*
 * Provides edit actions and loaders for employee time data. EditTimeRecord edits a copy of a time
 * record in a dialog and saves it in one transaction, and EditReg reads a signed hours-and-minutes
 * value from a small dialog and stores it as minutes on a payroll. SignItem keeps in and out
 * signatures as base64 text and decodes them into images on demand. The two LoadTimeRecords
 * methods read punch or sign rows for one employee and date range and append them to a caller's
 * list as TimeRecord entries with generated codes.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using CMN;
using sql;

namespace NEW_EMP.PAY
{
	internal class EditTimeRecord : IActor
	{
		private TimeRecord rec_ = null;

		public EditTimeRecord(TimeRecord rec)
		{
			rec_ = rec;
		}

		public bool Execute()
		{
			// Records flagged IsPSS are not editable, so the method returns false without showing
			// a dialog.
			if (rec_.IsPSS) return false;
			bool result = true;
			// The dialog edits a copy, so rec_ changes only after a successful commit and stays
			// untouched on cancel or failure.
			TimeRecord timeRecord = rec_.Copy(true);
			TimeRecordForm timeRecordForm = new TimeRecordForm(timeRecord);
			if (timeRecordForm.ShowDialog() == DialogResult.OK)
			{
				IDbConnection conn = database.General.Open;
				IDbTransaction trans = DB.BeginTransaction(conn);
				string err = "";
				// Saved records and non-ARX records skip this step; a new ARX record first deletes
				// the rows with its code, so the save replaces them.
				result = rec_.Id != 0u || !rec_.IsARX || TimeRecord.DeleteByCode(rec_.Code, conn, trans, ref err);
				result = result && timeRecord.DBSave(conn, trans, ref err);
				if (result)
				{
					trans.Commit();
					rec_.CopyFrom(timeRecord);
				}
				else
				{
					trans.Rollback();
				}
			}
			return result;
		}
	}
	internal class EditReg : IActor
	{
		private Payroll pr_ = null;

		public EditReg(Payroll pr)
		{
			pr_ = pr;
		}

		public bool Execute()
		{
			bool result = false;
			// Reg holds a signed minute count; it is shown as a sign followed by hours and
			// minutes.
			TimeSpan from = TimeSpan.FromMinutes(pr_.Reg);
			Form form = new Form();
			TableLayoutPanel tableLayoutPanel = new TableLayoutPanel();
			tableLayoutPanel.Dock = DockStyle.Fill;
			form.Controls.Add(tableLayoutPanel);
			MaskedTextBox maskedTextBox = new MaskedTextBox();
			maskedTextBox.Dock = DockStyle.Fill;
			tableLayoutPanel.Controls.Add(maskedTextBox, 0, 0);
			tableLayoutPanel.SetColumnSpan(maskedTextBox, 2);
			maskedTextBox.Mask = "#00:00";
			Button button = new Button();
			button.Text = "Ok";
			button.Dock = DockStyle.Fill;
			tableLayoutPanel.Controls.Add(button, 0, 1);
			button.DialogResult = DialogResult.OK;
			button = new Button();
			button.Text = "Cancel";
			button.Dock = DockStyle.Fill;
			tableLayoutPanel.Controls.Add(button, 1, 1);
			button.DialogResult = DialogResult.Cancel;
			form.AutoSize = true;
			tableLayoutPanel.RowStyles.Clear();
			tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
			tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 30f));
			string text = DTime.ToTime(from);
			// The mask expects six characters with a leading sign, so an unsigned value such as
			// "07:30" becomes "+07:30".
			if (text.Length == 5)
			{
				text = "+" + text;
			}
			maskedTextBox.Text = text;
			form.MaximumSize = new Size(180, 90);
			if (form.ShowDialog() == DialogResult.OK)
			{
				// Unfilled mask positions come back as spaces and are read as zeros; padding to
				// six characters keeps the Substring calls in range.
				string time = maskedTextBox.Text.Replace(" ", "0");
				if (time.Length < 6)
				{
					time += new string('0', 6 - time.Length);
				}
				int sign = (time.Substring(0, 1) == "-") ? -1 : 1;
				int hours = Convert.ToInt32(time.Substring(1, 2));
				int minutes = Convert.ToInt32(time.Substring(4, 2));
				// For "-01:30" the sign is -1, hours 1 and minutes 30, giving -30 - 60 = -90.
				minutes = sign * minutes + sign * 60 * hours;
				// A payroll not yet in the database (Id 0) gets the value and is saved whole; an
				// existing one updates only its reg column.
				if (pr_.Id == 0u)
				{
					pr_.Reg = minutes;
				}
				result = ((pr_.Id == 0u) ? pr_.DBSaveMessage(database.General.Open) : pr_.DBUpdateMessage(database.General.Open, "reg", minutes));
			}
			// ShowDialog does not dispose the form, so it is released here.
			form.Dispose();
			return result;
		}
	}
	public class SignItem
	{
		public string Note = "";

		public Employee Employee = null;

		public DTime In = null;

		public DTime Out = null;

		public string InSignature = "";

		public string OutSignature = "";

		public Image InImage
		{
			get
			{
				if (InSignature == "" || InSignature == null)
				{
					return null;
				}
				byte[] buffer = Convert.FromBase64String(InSignature);
				MemoryStream stream = new MemoryStream(buffer);
				Image result;
				// The decoded image is copied into a new Bitmap because an image from
				// Image.FromStream needs its stream open; the copy outlives the closed stream and
				// belongs to the caller.
				using (Image image = Image.FromStream(stream)) result = new Bitmap(image);
				stream.Close();
				return result;
			}
		}

		public Image OutImage
		{
			get
			{
				if (OutSignature == "" || OutSignature == null)
				{
					return null;
				}
				byte[] buffer = Convert.FromBase64String(OutSignature);
				MemoryStream stream = new MemoryStream(buffer);
				Image result;
				using (Image image = Image.FromStream(stream)) result = new Bitmap(image);
				stream.Close();
				return result;
			}
		}
	}
	public class HandPunchTimeRecord : DBItem<HandPunchTimeRecord>
	{
		public HandPunchLocation Location
		{
			get
			{
				return (HandPunchLocation)getUInt("location");
			}
		}

		public DateTime Time
		{
			get
			{
				return getDate("daterec").Value;
			}
		}

		public static bool LoadTimeRecords(IDbConnection conn, DateTime from, DateTime to, uint employee, DBItem<TimeRecord>.List_t result)
		{
			bool ok = true;
			string text = "select  id,employee,daterec, location from  handpunch_signs where daterec between {0} and {1} and employee = {2}";
			text += " union ";
			// The second query adds rows from another table, matched to the employee by ssn and
			// limited to location 100, which it reports as a fixed location.
			text += " select  s.id, e.id as employee,s.tm as daterec, 100 from  handpunch.signs s inner join personal.employees e on e.ssn=s.ssn where s.tm between {0} and {1} and e.id = {2} and s.location=100";
			DBItem<HandPunchTimeRecord>.List_t list = new DBItem<HandPunchTimeRecord>.List_t();
			// Moves the end to the last millisecond of its day, so 5 March 14:00 becomes 5 March
			// 23:59:59.999 and between covers the whole day.
			to = to.Date.AddDays(1.0).AddMilliseconds(-1.0);
			text = string.Format(text, DB.Format.Value(from), DB.Format.Value(to), employee);
			ok = DBItem<HandPunchTimeRecord>.LoadList(DB.Select(text, conn), list);
			if (ok)
			{
				foreach (HandPunchTimeRecord item in list)
				{
					TimeRecord timeRecord = new TimeRecord(item.Time, employee);
					timeRecord.Type = 1u;
					// The code joins the location and row id, for example "hp_100_42".
					timeRecord.Code = "hp_" + (int)item.Location + "_" + item.Id;
					timeRecord.Location = item.Location;
					// The dst flag follows the local time zone's rules for that timestamp.
					timeRecord.set("dst", (item.Time.IsDaylightSavingTime() ? 1 : 0));
					result.Add(timeRecord);
				}
			}
			return ok;
		}
	}
	public class SignTimeRecord : DBItem<SignTimeRecord>
	{
		public string Note
		{
			get
			{
				return getString("note");
			}
		}

		public DateTime Time
		{
			get
			{
				return getDate("daterec").Value;
			}
		}

		public bool In
		{
			get
			{
				return getBool("type");
			}
		}

		public bool Out
		{
			get
			{
				return !In;
			}
		}

		public string Signature
		{
			get
			{
				return getString("signature");
			}
		}

		public HandPunchLocation Location
		{
			get
			{
				return (HandPunchLocation)getInt("location");
			}
		}

		public static bool LoadTimeRecords(IDbConnection conn, DateTime from, DateTime to, uint employee, DBItem<TimeRecord>.List_t result)
		{
			bool ok = true;
			// A row's time, when set, takes the place of daterec both in the range filter and in
			// the returned value.
			string text = "select  id,employee,type,signature,location, ifnull(time,daterec) as daterec from signs where ifnull(time,daterec) between {0} and {1} and employee = {2}";
			// Wraps the query so the rows come back sorted by that effective time.
			text = "select * from (" + text + ") s order by s.daterec asc ";
			DBItem<SignTimeRecord>.List_t list = new DBItem<SignTimeRecord>.List_t();
			to = to.Date.AddDays(1.0).AddMilliseconds(-1.0);
			text = string.Format(text, DB.Format.Value(from), DB.Format.Value(to), employee);
			ok = DBItem<SignTimeRecord>.LoadList(DB.QueryCommand(text, conn, null), list);
			if (ok)
			{
				foreach (SignTimeRecord item in list)
				{
					TimeRecord timeRecord = new TimeRecord(item.Time, employee, item.Signature, item.Note);
					timeRecord.Type = 1u;
					// The code records the direction, for example "sign_in_7" or "sign_out_7".
					timeRecord.Code = "sign" + ((item.In) ? "_in_" : "_out_") + item.Id;
					timeRecord.Location = item.Location;
					timeRecord.set("dst", (item.Time.IsDaylightSavingTime() ? 1 : 0));
					result.Add(timeRecord);
				}
			}
			return ok;
		}
	}
}
