/*
 * Drives a DataGridView that shows one employee's chart: one row per chart type, with the
 * ChartType stored in the row's Tag. Cell values come from the employee's chart items, cached in
 * items_ by type id. Double-clicking edits an item, cycles its required status or opens the file
 * package. Right-clicking the files column offers file actions. After any change, items_ is
 * rebuilt from the employee's date items and only the affected row is refilled. SetEmployee must
 * be called before clicks do anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

using Common;
using Utils;
using CMN;
using sql;

namespace NEW_EMP
{
    public class EmployeeChartWidget
    {
        private DataGridView gv_ = null;
        private Employee emp_ = null;
        /// <summary>
        /// Cache of the current employee's chart items keyed by type id, rebuilt by ResetChart from
        /// the employee's date items rather than from the database.
        /// </summary>
        private ChartItem.Dict_t items_ = new ChartItem.Dict_t ();
        /// <summary>
        /// Holds the last context menu so it can be disposed when the next one is built.
        /// </summary>
        private ContextMenu cm_ = null;

        /// <summary>
        /// The grid must already contain columns named ccTitle, ccDate, ccValue, ccExpired,
        /// cRequired and ccFiles, because the handlers and FillRow look them up by name.
        /// </summary>
        public EmployeeChartWidget(DataGridView gv)
        {
            gv_ = gv;
            gv_.AutoGenerateColumns = false;
            gv_.CellMouseDoubleClick += new DataGridViewCellMouseEventHandler(gv__CellMouseDoubleClick);
            gv.CellMouseClick += new DataGridViewCellMouseEventHandler(gv_CellMouseClick);
            // Disabling the whole grid blocks clicks, so users without admin or the training role
            // cannot reach any handler.
            gv.Enabled = User.Current.HasAdmin || User.Current.HasRole("training"); // enable change only for admin or training user
        }

        void gv_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Header clicks have a row index of -1 and are ignored.
            if (e.RowIndex < 0) return;
            if (e.Button == MouseButtons.Right)
            {
                ChartType type = gv_.Rows[e.RowIndex].Tag as ChartType;
                if (type != null && emp_ != null)
                {
                    if (!type.HasPermission())
                    {
                        MessageBox.Show("You need permissions for work with this chart item");
                        return;
                    }
                    
                    if (e.ColumnIndex == gv_.Columns["ccFiles"].Index)
                    {
                        if (cm_ != null) cm_.Dispose();
                        ContextMenu cm = cm_ = new ContextMenu();

                        MenuItem mi_edit = new MenuItem("Edit");
                        // Each action's Tag carries the chart type and row index. EditFiles,
                        // AddFile and AddFromScanner unpack it and require exactly these two
                        // elements.
                        mi_edit.Tag = new object[] { type, e.RowIndex };
                        cm.MenuItems.Add(mi_edit);
                        mi_edit.Click += new EventHandler(EditFiles);

                        MenuItem mi_add = new MenuItem("Add File");
                        mi_add.Tag = new object[] { type, e.RowIndex };
                        cm.MenuItems.Add(mi_add);
                        mi_add.Click += new EventHandler(AddFile);

                        MenuItem mi_add_scan = new MenuItem("Add File From Scanner");
                        mi_add_scan.Tag = new object[] { type, e.RowIndex };
                        cm.MenuItems.Add(mi_add_scan);
                        mi_add_scan.Click += new EventHandler(AddFromScanner);

                        NetworkFilePackage fp = NetworkFilePackage.Get(ChartItem.FileSection, ChartItem.FilesUID(emp_.SSN, type.Id));

                        // The separator and file entries appear only when the package has files. A
                        // file without an effective date shows eight spaces in place of the
                        // mm/dd/yy date, so the titles line up.
                        if (fp != null && fp.UIDS.Length > 0)
                        {
                            cm.MenuItems.Add("-");
                            foreach (NetworkFile fl in fp.Files(null))
                            {
                                MenuItem mi = new MenuItem(string.Format("[{0}] {1}", fl.EffectiveDate == null ? new string(' ', 8) : DTime.ToMMddyy(fl.EffectiveDate, "/"), fl.FullTitle));
                                mi.Tag = fl;
                                mi.Click += new EventHandler(OpenFile_Click);
                                cm.MenuItems.Add(mi);
                            }
                        }
                        // The menu opens at the top-left corner of the clicked cell.
                        cm.Show(gv_, gv_.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, false).Location);
                    }
                }
            }
        }

        void OpenFile_Click(object sender, EventArgs e)
        {
            NetworkFile nf = (sender as MenuItem).Tag as NetworkFile;
            if (nf != null)
                nf.View();
        }

        /// <summary>
        /// The chart is refreshed after the package dialog closes, whatever the user did in it.
        /// </summary>
        void EditFiles(object sender, EventArgs e)
        {
            object[] prms = (sender as MenuItem).Tag as object[];
            if (prms != null && prms.Length == 2)
            {

                ChartType type = prms[0] as ChartType;
                int row = Convert.ToInt32(prms[1]);
                if (type != null && row >= 0)
                {
                    NetworkFilePackageForm nffp = new NetworkFilePackageForm(ChartItem.FileSection, ChartItem.FilesUID(emp_.SSN, type.Id), true, true);
                    nffp.ShowDialog();

                    ResetChart();
                    FillRow(row);
                }
            }
        }

        /// <summary>
        /// The row is refreshed only when AddWithDate reports success.
        /// </summary>
        void AddFile(object sender, EventArgs e)
        {
            object[] prms = (sender as MenuItem).Tag as object[];
            if (prms != null && prms.Length == 2)
            {

                ChartType type = prms[0] as ChartType;
                int row = Convert.ToInt32(prms[1]);
                if (type != null && row >= 0)
                {
                    NetworkFileParams nfp = new NetworkFileParams(ChartItem.FileSection, ChartItem.FilesUID(emp_.SSN, type.Id));
                    if (NetworkFilePackage.AddWithDate(nfp, null, false))
                    {
                        ResetChart();
                        FillRow(row);
                    }
                }
            }
        }

        /// <summary>
        /// When more than one scanned file is added, the package editor opens so their periods can
        /// be set. After an OK from the scanner browser, the row is refreshed even if adding
        /// failed.
        /// </summary>
        void AddFromScanner(object sender, EventArgs e)
        {
            object[] prms = (sender as MenuItem).Tag as object[];
            if (prms != null && prms.Length == 2)
            {

                ChartType type = prms[0] as ChartType;
                int row = Convert.ToInt32(prms[1]);
                if (type != null && row >= 0)
                {
                    ScanFolderBrowser sfb = new ScanFolderBrowser();
                    if (sfb.ShowDialog() == DialogResult.OK)
                    {
                        NetworkFileParams nfp = new NetworkFileParams(ChartItem.FileSection, ChartItem.FilesUID(emp_.SSN, type.Id));
                        if (NetworkFilePackage.AddWithDate(nfp, sfb.Files, false))
                        {
                            if (sfb.Files.Length > 1)
                            {
                                // if more than 1 item - we need work with periods
                                NetworkFilePackageForm nffp = new NetworkFilePackageForm(ChartItem.FileSection, ChartItem.FilesUID(emp_.SSN, type.Id), true, true);
                                nffp.ShowDialog();
                            }
                        }

                        ResetChart();
                        FillRow(row);
                    }
                }
            }
        }

        void gv__CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.RowIndex < 0) return;
            ChartType type = gv_.Rows[e.RowIndex].Tag as ChartType;
            if (type != null && emp_ != null)
            {
                if (!type.HasPermission())
                {
                    MessageBox.Show("You need permissions for work with this chart item");
                    return;
                }

                if (e.ColumnIndex == gv_.Columns["ccFiles"].Index)
                {
                    NetworkFilePackageForm nffp = new NetworkFilePackageForm(ChartItem.FileSection, ChartItem.FilesUID(emp_.SSN, type.Id), true, true);
                    nffp.ShowDialog();

                    ResetChart();
                    FillRow(e.RowIndex);
                }
                else
                {

                    // A type with no record gets a fresh unsaved item. Edits go to a clone, so
                    // cancelling leaves the cached object unchanged.
                    ChartItem old_item = items_.ContainsKey(type.Id) ? items_[type.Id] : null;
                    if (old_item == null)
                    {
                        old_item = new ChartItem(type.Id, emp_.Id);
                    }

                    ChartItem item = old_item.Clone();

                    DialogResult res = DialogResult.None;

                    if (e.ColumnIndex == gv_.Columns["cRequired"].Index)
                    {
                        // Cycles Default→Required→Optional→Default, e.g. Optional (2) + 1 = 3, and
                        // 3 % 3 = 0. The change is saved at once, without a dialog.
                        item.set("required", ((int)item.IsRequired + 1) % 3);
                        res = DialogResult.OK;
                    }
                    else
                    {
                        ChartItemForm cf = new ChartItemForm(item);
                        res = cf.ShowDialog();
                    }

                    // Abort from the item form means delete. Only records already in the database
                    // (Id > 0) are deleted, and they are also removed from the employee's date
                    // items so ResetChart no longer sees them.
                    if (res == DialogResult.Abort)
                    {
                        if (old_item.Id > 0 && old_item.DBDeleteMessage(database.General.Open))
                        {
                            emp_.DateItems.RemoveItem(old_item);
                            ResetChart();
                            FillRow(e.RowIndex);
                        }
                    }
                    else if (res == DialogResult.OK)
                    {
                        // Whether the record is new is captured before copying and saving, so it
                        // is added to the employee's date items only after its first successful
                        // save.
                        bool need_add = old_item.Id == 0;
                        old_item.CloneFrom(item);
                        if (old_item.DBSaveMessage(database.General.Open))
                        {
                            if (need_add)
                                emp_.DateItems.AddItem(old_item);
                            ResetChart();
                            FillRow(e.RowIndex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Passing null is allowed: ResetChart empties the cache and the rows show only titles.
        /// </summary>
        public void SetEmployee(Employee e)
        {
            emp_ = e;
            Reset();
        }

        /// <summary>
        /// The title is always written. Without an employee, the other cells keep whatever they
        /// held. Grey marks an optional item and light green a required one.
        /// </summary>
        void FillRow(int n)
        {
            ChartType type = gv_.Rows[n].Tag as ChartType;
            if (type != null)
            {
                gv_["ccTitle", n].Value = type.Title;
                if (emp_ == null) return;

                Logger.Trace(type.Title);
                NetworkFilePackage fp = ChartItem.Files (emp_, type);

                if (items_.ContainsKey(type.Id))
                {
                    ChartItem item = items_[type.Id];

                    Logger.Trace(item.Date == null ? "null" : DTime.ToMMddyyyy(item.Date, "/"));
                    gv_["ccDate", n].Value = DTime.ToMMddyyyy(item.Date, "/");
                    gv_["ccValue", n].Value = item.Value;
                    gv_["ccExpired", n].Value = DTime.ToMMddyyyy(item.Expires, "/");
                    gv_["cRequired", n].Value = item.RequiredText;
                    gv_.Rows[n].DefaultCellStyle.BackColor = item.IsRealOptional ? Color.Gray : Color.LightGreen;
                }
                else
                {
                    Logger.Trace("default");
                    // A type with no record shows empty date, value and expiry cells, and the
                    // type's default required status.
                    gv_["ccDate", n].Value = gv_["ccValue", n].Value = gv_["ccExpired", n].Value = null;
                    gv_["cRequired", n].Value = type.Optional ? "Optional( default)" : "Required( default)";
                    gv_.Rows[n].DefaultCellStyle.BackColor = type.Optional ? Color.Gray : Color.LightGreen;
                }

                gv_["ccFiles", n].Value = fp == null ? "" : fp.Info;
            }
        }

        /// <summary>
        /// Chart items of the same type overwrite each other, so the last one listed wins. Changes
        /// only show here after they are applied to the employee's date items, as the handlers do.
        /// </summary>
        void ResetChart ()
        {
            items_.Clear();
            if (emp_ != null)
            {
                List<IDateItem> list = emp_.DateItems.GetItems(typeof(ChartItem));
                foreach (ChartItem item in list)
                {
                    if (item != null)
                    {
                        items_[item.TypeId] = item;
                    }
                }
            }
        }


        /// <summary>
        /// One row is added per type, in the order Types enumerates them. The handlers rely on each
        /// row index still pointing at the type stored in that row's Tag.
        /// </summary>
        void Reset()
        {
            gv_.Rows.Clear();

            ResetChart();

            foreach (ChartType type in ChartType.Types.Values)
            {
                int row = gv_.Rows.Add();
                gv_.Rows[row].Tag = type;
                FillRow(row);
            }
        }
    }
}
