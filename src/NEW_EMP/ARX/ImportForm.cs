/*
 * Links import-side employee rows (ARXEmployee) to one local employee, one pay period at a time.
 * Picking a period or typing in the search box rebuilds the candidate grid through
 * RefreshEmployees. Double-clicking a row saves a new ImportKey, pressing Delete in the key list
 * deletes one, and both actions refresh the grid afterwards. RefreshEmployees reads ImportKey's
 * static caches to decide which candidates to hide and how to order the rest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using sql;
using TELBELIA.DomainModel;

namespace NEW_EMP.ARX
{
    public partial class ImportForm : Form
    {
        /// <summary>
        /// The local employee being linked. Its Id selects its keys, and its FullName and LastName
        /// rank the candidates.
        /// </summary>
        private Employee emp_ = null;
        public ImportForm(Employee emp)
        {
            InitializeComponent();
            this.emp_ = emp;
            Text = emp_.FullName + " - Acroprint Import";
        }

        /// <summary>
        /// Candidates in display order, rebuilt by each refresh. Each grid row's Tag holds the same
        /// object.
        /// </summary>
        private CMN.DBItem<ARXEmployee>.List_t employees_ = new CMN.DBItem<ARXEmployee>.List_t();

        /// <summary>
        /// Rebuilds the key list and the candidate grid. Candidates come from the selected period,
        /// filtered by the search text as a case-insensitive substring. They are appended in four
        /// groups: ids already linked to this employee, exact full-name matches, names containing
        /// the employee's last name, then the rest.
        /// </summary>
        void RefreshEmployees()
        {
            employees_.Clear();
            lstKeys.Items.Clear();
            List<uint> arxs = new List<uint>();
            List<string> fullnames = new List<string>();

            // The key list is filled before the period check, so it refreshes even with no period
            // selected. arxs and fullnames collect this employee's linked ids and names without
            // duplicates.
            foreach(ImportKey key in ImportKey.EmployeeKeys(emp_.Id))
            {
                lstKeys.Items.Add(key);
                if (!arxs.Contains(key.ARXId)) arxs.Add(key.ARXId);
                if (!fullnames.Contains(key.Name)) fullnames.Add(key.Name);
            }
            lstKeys.DisplayMember = "ByEmployeeInfo";
            CMN.DBItem<ARXEmployee>.List_t cexact = new CMN.DBItem<ARXEmployee>.List_t();
            CMN.DBItem<ARXEmployee>.List_t clast = new CMN.DBItem<ARXEmployee>.List_t();
            CMN.DBItem<ARXEmployee>.List_t coth = new CMN.DBItem<ARXEmployee>.List_t();
            CMN.DBItem<ARXEmployee>.List_t mine = new CMN.DBItem<ARXEmployee>.List_t();

            Period p = cobPeriods.SelectedItem as Period;
            if (p == null) return;
            foreach (ARXEmployee arx in p.Employees.Values)
            {
                if (teSearch.Text.Length == 0 || arx.FullName.ToLower().Contains(teSearch.Text.ToLower()))
                {
                    // A candidate is hidden when its newest key at or before this period carries
                    // the same name, or when its name is one this employee has already linked.
                    ImportKey ik = ImportKey.ByARX(arx.Id, p.Id);
                    if (ik != null && ik.Name == arx.FullName) continue;
                    if (ik != null && fullnames.Contains(arx.FullName)) continue;
                    // The order of the checks picks the group: an id already linked to this
                    // employee wins even over an exact name match.
                    if (arxs.Contains(arx.Id))
                    {
                        mine.Add(arx);
                        continue;
                    }
                    if (arx.FullName == emp_.FullName)
                    {
                        cexact.Add(arx);
                        continue;
                    }
                    // This is a case-sensitive substring test, so last name "Li" also matches
                    // "Lim, ...".
                    if (arx.FullName.Contains(emp_.LastName))
                    {
                        clast.Add(arx);
                        continue;
                    }
                    coth.Add(arx);
                }
            }     
            if (mine.Count > 0) employees_.AddRange(mine);
            if (cexact.Count > 0) employees_.AddRange(cexact);
            if (clast.Count > 0) employees_.AddRange(clast);
            if (coth.Count > 0) employees_.AddRange(coth);
            

      
            gvEmployees.AutoGenerateColumns = false;
            gvEmployees.Rows.Clear();
            foreach(ARXEmployee emp in employees_)
            {
                int i = gvEmployees.Rows.Add();
                gvEmployees.Rows[i].Tag = emp;
                // The row text is the name followed by the Id in parentheses. Add gets the
                // candidate back from the Tag.
                gvEmployees.Rows[i].Cells["cName"].Value = emp.FullName + "(" + emp.Id + ")";
            }
        }

        private void ImportForm_Load(object sender, EventArgs e)
        {
            cobPeriods.DisplayMember = "Info";
            // Binding the list selects its first period, which raises SelectedIndexChanged and so
            // runs the first refresh.
            cobPeriods.DataSource = Period.Periods;
        }

        private void teSearch_TextChanged(object sender, EventArgs e)
        {
            RefreshEmployees();
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
          
        }

        /// <summary>
        /// Links the selected candidate to this employee. It stops if the newest key at or before
        /// the candidate's period is for that same period or has the same name. The cache is
        /// updated only after DBSaveMessage succeeds.
        /// </summary>
        void Add()
        {
            DataGridViewRow r = gvEmployees.SelectedRows.Count == 0 ? null : gvEmployees.SelectedRows[0];
            ARXEmployee emp = r == null ? null : r.Tag as ARXEmployee;
            if (emp != null)
            {
                ImportKey key = ImportKey.ByARX(emp.Id, emp.PeriodId);
                if (key != null && key.Period == emp.PeriodId) return;
                if (key != null && key.Name == emp.FullName) return;
                key = new ImportKey(emp.Id, emp_.Id, emp.PeriodId, emp.FullName, emp.HireDate);
                if (key.DBSaveMessage(database.General.Open))
                {
                    ImportKey.Add(key);
                    RefreshEmployees();
                }
            }
        }

        private void gvEmployees_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            Add();
        }

        private void cobPeriods_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshEmployees();
        }

        private void lstKeys_KeyUp(object sender, KeyEventArgs e)
        {
            // The key is deleted in the database first and dropped from the cache only when that
            // succeeds.
            if (e.KeyCode == Keys.Delete)
            {
                ImportKey key = lstKeys.SelectedItem as ImportKey;
                if (key != null)
                {
                    if (key.DBDeleteMessage(database.General.Open))
                    {
                        ImportKey.Remove(key);
                        RefreshEmployees();
                    }
                }
            }
        }

        private void gvEmployees_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {

        }

        private void gvEmployees_Enter(object sender, EventArgs e)
        {
            // Focus moves to the period combo whenever the grid is entered, so the grid does not
            // keep keyboard focus.
            cobPeriods.Focus();
        }
    }
}
