/*
 * Keeps attached files under the chart files folder. Each file has a database row giving its
 * section, uid, title, stored file name and effective date. NetworkFilePackage loads the rows of
 * one section and uid ordered by effective date, and AddWithDate copies new files into a
 * section/uid subfolder under random names and saves a row for each. NetworkFilePackageForm lists
 * one package and reloads it from the database after every action. ScanFolderBrowser lets the user
 * check files in the scanner folder by name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

using CMN;
using Utils.Dialog;

namespace Utils
{
    public class NetworkFileParams
    {
        public string Section { get; private set; }
        public string UID { get; private set; }

        public NetworkFileParams(string section, string uid)
        {
            Section = section;
            UID = uid;
        }
    }

    /// <summary>
    /// A file kept in the folder that stands in for the file server, with its row in networkfiles
    /// </summary>
    public class NetworkFile : DBItem<NetworkFile>
    {
        public string FileName { get { return getString("filename"); } }
        public string FullTitle { get { return getString("title"); } }
        public DTime EffectiveDate { get { return getDate("effective_date"); } }
        /// <summary>
        /// The stored file name is joined to the chart files folder. Files added by AddWithDate
        /// store the section, the uid and a generated name.
        /// </summary>
        public string FullPath { get { return Path.Combine(TELBELIA.Environment.Current.ChartFilesFolder, FileName); } }

        public void View()
        {
            // Opens the file with the program the system associates with it.
            Process.Start(FullPath);
        }
    }

    /// <summary>
    /// The files of one section and uid
    /// </summary>
    public class NetworkFilePackage
    {
        private NetworkFile.List_t files_ = new NetworkFile.List_t();

        public static NetworkFilePackage Get(string section, string uid)
        {
            NetworkFilePackage p = new NetworkFilePackage();
            // Section and uid go through SqlValue before they are placed in the query text.
            // Ordering by effective date and then id puts the latest date last.
            string query = string.Format("select * from {0} where section = {1} and uid = {2} order by effective_date, id", NetworkFile.DBTable, SqlMacros.SqlValue(section), SqlMacros.SqlValue(uid));
            NetworkFile.LoadList(DB.QueryCommand(query, sql.database.General.Open), p.files_);
            return p;
        }

        /// <summary>
        /// The stored file names of the package, in load order.
        /// </summary>
        public string[] UIDS { get { return files_.ConvertAll(f => f.FileName).ToArray(); } }

        public List<NetworkFile> Files(string filter)
        {
            // A null filter keeps every file. Otherwise the filter text may appear anywhere in the
            // title, in any case.
            return files_.FindAll(f => filter == null || f.FullTitle.IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        public string Info
        {
            get
            {
                if (files_.Count == 0) return "";
                // The last file has the latest effective date. The text is like "3 file(s)"
                // followed by that date as MM/dd/yyyy, or just the count when the date is null.
                DTime last = files_[files_.Count - 1].EffectiveDate;
                return string.Format("{0} file(s)", files_.Count) + (last == null ? "" : ", " + DTime.ToMMddyyyy(last, "/"));
            }
        }

        // stores copies of the files (the user picks them when none are given) with the effective date the user gives
        public static bool AddWithDate(NetworkFileParams prms, string[] files, bool removeSource)
        {
            // With no files given, the user picks several. Cancelling returns false before any
            // date is asked.
            if (files == null)
            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                ofd.Multiselect = true;
                if (ofd.ShowDialog() != DialogResult.OK) return false;
                files = ofd.FileNames;
            }
            DTime date;
            using (AskDate dlg = new AskDate())
            {
                dlg.Text = "Effective Date";
                dlg.UseEmpty = true;
                dlg.Date = DTime.Today;
                // An empty file list returns false without showing the dialog. The date starts at
                // today, and clearing its check box gives a null date.
                if (files.Length == 0 || dlg.ShowDialog() != DialogResult.OK) return false;
                date = dlg.Date;
            }

            string folder = Path.Combine(prms.Section, prms.UID);
            // Creates the section/uid folder if it does not exist yet.
            Directory.CreateDirectory(Path.Combine(TELBELIA.Environment.Current.ChartFilesFolder, folder));
            foreach (string file in files)
            {
                NetworkFile nf = new NetworkFile();
                nf.set("section", prms.Section);
                nf.set("uid", prms.UID);
                nf.set("title", Path.GetFileName(file));
                // A random name with the source's extension keeps stored files apart, while the
                // title keeps the original name.
                nf.set("filename", Path.Combine(folder, Guid.NewGuid().ToString("N") + Path.GetExtension(file)));
                nf.set("effective_date", date);
                File.Copy(file, nf.FullPath);
                // If a row can't be saved, its copied file is removed and the loop stops. Files
                // handled earlier stay stored, and a source is deleted only after its own row is
                // saved.
                if (!nf.DBSaveMessage(sql.database.General.Open))
                {
                    File.Delete(nf.FullPath);
                    return false;
                }
                if (removeSource) File.Delete(file);
            }
            return true;
        }
    }

    /// <summary>
    /// The files of one package: open, delete, change the effective date, add
    /// </summary>
    public class NetworkFilePackageForm : Form
    {
        private NetworkFileParams prms_;
        private ListView list_ = new ListView();

        public NetworkFilePackageForm(string section, string uid, bool canEdit, bool canAdd)
        {
            prms_ = new NetworkFileParams(section, uid);
            Text = "Files " + uid;
            Width = 500;
            Height = 350;
            list_.View = View.Details;
            list_.FullRowSelect = true;
            list_.Dock = DockStyle.Fill;
            list_.Columns.Add("Effective", 100);
            list_.Columns.Add("Title", 350);
            list_.DoubleClick += (s, e) => { if (Selected != null) Selected.View(); };
            Controls.Add(list_);

            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.Dock = DockStyle.Bottom;
            buttons.AutoSize = true;
            Controls.Add(buttons);
            // AddButton runs each action only when a file is selected, then reloads the list.
            AddButton(buttons, "Open", true, () => Selected.View());
            AddButton(buttons, "Delete", canEdit, () =>
            {
                // The file is deleted only after its row has been deleted.
                if (Selected.DBDeleteMessage(sql.database.General.Open)) File.Delete(Selected.FullPath);
            });
            AddButton(buttons, "Effective Date", canEdit, () =>
            {
                using (AskDate dlg = new AskDate())
                {
                    dlg.UseEmpty = true;
                    dlg.Date = Selected.EffectiveDate;
                    // A cleared date stores null. Cancelling the dialog changes nothing.
                    if (dlg.ShowDialog() == DialogResult.OK) Selected.DBUpdateMessage(sql.database.General.Open, "effective_date", dlg.Date);
                }
            });
            Button add = new Button();
            add.Text = "Add";
            add.Enabled = canAdd;
            // Add needs no selection, so it is built without AddButton. The list reloads even if
            // adding was cancelled.
            add.Click += (s, e) => { NetworkFilePackage.AddWithDate(prms_, null, false); Reload(); };
            buttons.Controls.Add(add);
            Reload();
        }

        /// <summary>
        /// The first selected item, or null when nothing is selected.
        /// </summary>
        NetworkFile Selected { get { return list_.SelectedItems.Count == 0 ? null : list_.SelectedItems[0].Tag as NetworkFile; } }

        void AddButton(FlowLayoutPanel buttons, string text, bool enabled, Action action)
        {
            Button b = new Button();
            b.Text = text;
            b.Enabled = enabled;
            b.Click += (s, e) => { if (Selected != null) { action(); Reload(); } };
            buttons.Controls.Add(b);
        }

        void Reload()
        {
            list_.Items.Clear();
            foreach (NetworkFile f in NetworkFilePackage.Get(prms_.Section, prms_.UID).Files(null))
            {
                ListViewItem li = new ListViewItem(new string[] { DTime.ToMMddyyyy(f.EffectiveDate, "/"), f.FullTitle });
                li.Tag = f;
                list_.Items.Add(li);
            }
        }
    }

    /// <summary>
    /// The files the user picks in the folder where the scanner leaves its scans
    /// </summary>
    public class ScanFolderBrowser : AskForm
    {
        private CheckedListBox list_ = new CheckedListBox();

        public ScanFolderBrowser()
        {
            Text = "Scanned Files";
            list_.Width = 400;
            list_.Height = 250;
            list_.CheckOnClick = true;
            // A missing scanner folder leaves the list empty.
            DirectoryInfo di = new DirectoryInfo(TELBELIA.Environment.Current.ScannerFolder);
            if (di.Exists)
            {
                foreach (FileInfo fi in di.GetFiles()) list_.Items.Add(fi.Name);
            }
            Build(list_);
        }

        public string[] Files
        {
            get
            {
                List<string> files = new List<string>();
                // Checked names are joined back to the scanner folder to give full paths.
                foreach (string name in list_.CheckedItems) files.Add(Path.Combine(TELBELIA.Environment.Current.ScannerFolder, name));
                return files.ToArray();
            }
        }
    }
}
