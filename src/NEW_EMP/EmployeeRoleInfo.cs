/*
 * Shows and edits one employee's visit roles. Text loads the employee's role record and lists its
 * set flags; OpenEditor loads the same record, or starts a new one for the employee, shows a modal
 * dialog with a single checkbox, and on Save writes the record inside a transaction before calling
 * EmployeeRoleFacade.Reset.
 */
using TELBELIA.DomainModel.Personal;
using TELBELIA.Persistence.Facade.Personal;
using System.Collections.Generic;
using System.Windows.Forms;

namespace NEW_EMP
{
    public class EmployeeRoleInfo : EnrollInfo
    {
        public EmployeeRoleInfo(Employee emp) : base(emp)
        {

        }

        public override string Text
        {
            get
            {
                // The record is fetched again on every read of Text.
                EmployeeRole roles = EmployeeRoleFacade.Get((int)emp_.Id, CMN.Adapt.Open);
                List<string> list = new List<string>();
                if (roles != null)
                {
                    if (roles.SFCGAid) list.Add("SFCG");
                    if (roles.PCSAid) list.Add("PSS");
                    if (roles.PCSSV) list.Add("RN");
                    if (roles.PCSAdmin) list.Add("Administrative");
                }
                string txt = "";
                // With SFCGAid and PCSSV set this gives "Visits: SFCG, RN"; no record or no set
                // flags gives an empty string.
                if (list.Count > 0) txt += "Visits: " + string.Join(", ", list.ToArray());
                return txt;
            }
        }

        public override bool OpenEditor()
        {
            EmployeeRole roles = EmployeeRoleFacade.Get((int)emp_.Id, CMN.Adapt.Open);
            // A new record keyed to this employee lets the save create it.
            if (roles == null)
            {
                roles = new EmployeeRole();
                roles.EmployeeId = (int)emp_.Id;
            }

            Form form = new Form();
            form.AutoSize = true;
            TableLayoutPanel main = new TableLayoutPanel();
            form.Controls.Add(main);
            main.Dock = DockStyle.Fill;

            CheckBox cb = new CheckBox();
            cb.Text = "SFCG";
            // Only SFCGAid is edited; the other flags keep their loaded values.
            main.Controls.Add(cb, 0, 2);
            cb.Checked = roles.SFCGAid;
            cb.Dock = DockStyle.Fill;

            Button button = new Button();
            button.Text = "Save";
            button.Dock = DockStyle.Fill;
            main.Controls.Add(button, 0, 3);
            button.DialogResult = DialogResult.OK;
            // The lambda captures roles, so the checkbox value assigned after the dialog closes is
            // what gets saved.
            DBMapper.Service.TransactorWC.InTranProcess process = (c, t) => {
                DBMapper.BaseFacadeWC<EmployeeRole>.Instance.Save(c, t, roles);
            };
            string error = "";
            bool result = false;
            if (form.ShowDialog() == button.DialogResult)
            {
                roles.SFCGAid = cb.Checked;
                form.Dispose();
                result = DBMapper.Service.TransactorWC.Run(CMN.Adapt.Open, process, out error);
                // Reset runs after each save attempt, whether it succeeded or failed.
                EmployeeRoleFacade.Reset();
                if (!result) MessageBox.Show(error);
                return result;
            }
            // Closing the dialog any other way writes nothing and returns false.
            form.Dispose();
            return false;
        }
    }
}
