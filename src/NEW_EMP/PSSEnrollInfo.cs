/*
 * Shows and edits an employee's visit flags held in a PSS employee record, found by SSN. Text
 * builds a one-line summary of the flags that are set. OpenEditor shows a small modal form with
 * three checkboxes and saves the record only when the Save button closes the form.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using NEW_EMP;
using Utils;
using CMN;
using sql;

namespace NEW_EMP
{
    public class PSSEnrollInfo : EnrollInfo
    {
        public PSSEnrollInfo(Employee emp)
            : base(emp) { }

        /// <summary>
        /// For example, PSS and admin flags set gives "Visits: PSS, Administrative". The
        /// supervisory flag is shown as "RN". With no record, or no flags set, the result is an
        /// empty string.
        /// </summary>
        public override string Text
        {
            get
            {
                PSSEmployeeInfo info = PSSEmployeeInfo.Get (emp_.SSN);
                List<string> visits = new List<string>();
                if (info != null)
                {
                    if (info.PSSVisit)
                        visits.Add("PSS");
                    if (info.SVVisit)
                        visits.Add("RN");
                    if (info.Admin)
                        visits.Add("Administrative");
                }

                string s = "";
                if (visits.Count > 0)
                    s += "Visits: " + string.Join(", ", visits.ToArray());

                return s;
            }
        }

        public override bool OpenEditor()
        {
            PSSEmployeeInfo info = PSSEmployeeInfo.Get(emp_.SSN);
            // With no existing record the editor is not shown and false is returned, so this
            // editor cannot create a record.
            if (info == null) return false;
            Form f = new Form();
            f.AutoSize = true;

            TableLayoutPanel tlp = new TableLayoutPanel();
            f.Controls.Add(tlp);
            tlp.Dock = DockStyle.Fill;

            CheckBox cb1 = new CheckBox();
            cb1.Text = "PSS Visits";
            tlp.Controls.Add(cb1, 0, 0);
            cb1.Checked = info.PSSVisit;
            cb1.Dock = DockStyle.Fill;

            CheckBox cb2 = new CheckBox();
            cb2.Text = "Supervisory Visits";
            tlp.Controls.Add(cb2, 0, 1);
            cb2.Checked = info.SVVisit;
            cb2.Dock = DockStyle.Fill;

            CheckBox cb3 = new CheckBox();
            cb3.Text = "Administrative Visits";
            tlp.Controls.Add(cb3, 0, 2);
            cb3.Checked = info.Admin;
            cb3.Dock = DockStyle.Fill;

            Button b = new Button();
            b.Text = "Save";
            b.Dock = DockStyle.Fill;
            tlp.Controls.Add(b, 0, 3);
            // Clicking Save closes the form with OK. Closing it any other way returns a different
            // result, so nothing is saved and false is returned.
            b.DialogResult = DialogResult.OK;

            if (f.ShowDialog() == b.DialogResult)
            {

                // The checkbox states are copied into the record only after Save. The result of
                // the database save becomes the return value.
                info.set("pss_visit", cb1.Checked);
                info.set("supervisory_visit", cb2.Checked);
                info.set("admin", cb3.Checked);
                f.Dispose();

                return info.DBSaveMessage(database.General.Open);
            }
            f.Dispose();
            return false;
        }
    }
}
