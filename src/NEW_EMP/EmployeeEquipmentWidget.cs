/*
 * Shows and edits one employee's equipment records in a DataGridView, with one row per equipment
 * type holding the issue date, return date and comment. Double-clicking a cell opens a date or
 * text dialog, writes the change to the database, and on success rebuilds the grid through Reset.
 * SetEmployee must be called before edits take effect; until then the rows show only type names.
 * The grid rows and the items_ lookup are always rebuilt together.
 */
using Reports.Design;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CMN;
using Utils.Dialog;

namespace NEW_EMP
{
    public class EmployeeEquipmentWidget
    {
		private DataGridView gv_ = null;
        private Employee emp_ = null;
        /// <summary>
        /// Maps an equipment type id to this employee's record of that type; filled only by Reset.
        /// </summary>
        private Equipment.Dict_t items_ = new Equipment.Dict_t();
        
        public EmployeeEquipmentWidget(DataGridView gv)
        {
            gv_ = gv;
            gv_.AutoGenerateColumns = false;
  

            gv_.CellMouseDoubleClick += gv__CellMouseDoubleClick;

            // Only admin users can edit; for everyone else the whole grid is disabled.
            gv.Enabled = User.Current.HasAdmin;

        }

        private void gv__CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Header cells report index -1 and are ignored.
            if (e.RowIndex < 0 || e.ColumnIndex < 0) return;
            EquipmentType et = gv_.Rows[e.RowIndex].Tag as EquipmentType;
            if (et != null && emp_ != null)
            {
                Equipment curEq = items_.ContainsKey(et.Id) ? items_[et.Id] : null;
                switch (gv_.Columns[e.ColumnIndex].Name)
                {
                    case "eqDate":
                        {
                            // Remembers that the record was created here, so it is added to the
                            // employee's DateItems only after its first successful save.
                            bool new_ = curEq == null;
                            if (curEq == null)
                            {
                                curEq = new Equipment(et.Id, emp_.Id);
                            
                                // A new record starts with today's date, which the dialog then
                                // shows as its default.
                                curEq.set("date", new DTime(DateTime.Now.Date));

                            }
                            Utils.Dialog.AskDate dlg = new AskDate();
                            dlg.Date = new DTime(curEq.Date);
                            dlg.UseEmpty = true;
                            if (dlg.ShowDialog() == DialogResult.OK)
                            {
                                // An empty date (allowed by UseEmpty) means clearing: a saved
                                // record (Id > 0) is deleted, while an unsaved new one is simply
                                // dropped.
                                if (dlg.Date != null)
                                {
                                    curEq.set("date", dlg.Date);
                                    if (curEq.DBSaveMessage(sql.database.General.Open))
                                    {
                                        if(new_) emp_.DateItems.AddItem(curEq);

                                        Reset();
                                    }
                                }
                                else if (curEq.Id > 0 && curEq.DBDeleteMessage(sql.database.General.Open))
                                {
                                    emp_.DateItems.RemoveItem(curEq);

                                    Reset();
                                }
                            }
                        }
                        break;

                    case "eqDateTo":
                        // Return date and comment can be edited only on a record that is already
                        // saved, since Id 0 marks one that has no database row yet.
                        if (curEq != null && curEq.Id != 0)
                        {
                            Utils.Dialog.AskDate dlg = new AskDate();
                            dlg.Date = curEq.DateTo;
                            if (dlg.ShowDialog() == DialogResult.OK)
                            {
                                if (curEq.DBUpdateMessage(sql.database.General.Open, "dateto", dlg.Date))
                                {
                                    Reset();
                                }
                            }
                        }
                        break;
                    case "eqComment":
                        if (curEq != null && curEq.Id != 0)
                        {
                            AskText dlg = new AskText();
                            dlg.Value = curEq.Comment;
                            if (dlg.ShowDialog() == DialogResult.OK)
                            {
                                if (curEq.DBUpdateMessage(sql.database.General.Open, "comment", dlg.Value))
                                {
                                    Reset();
                                }
                            }
                        }
                        break;
                }

            }
        }

        public void SetEmployee(Employee e)
        {
            emp_ = e;
            Reset();
        }

        private void Reset() 
        {
            // Both are cleared first so that rows and records from the previously shown employee
            // do not remain.
            gv_.Rows.Clear();
            items_.Clear();
            if (emp_ != null)
            {
                List<IDateItem> items = emp_.DateItems.GetItems(typeof(Equipment));

                foreach (Equipment item in items)
                {

                    if (item != null)
                    {
                        // If the employee has several records of the same type, the last one in
                        // the list wins.
                        items_[item.Type] = item;
                    }
                }
            }
            // Each row is tagged with its type so that the double-click handler can find the
            // matching record in items_.
            foreach (EquipmentType et in EquipmentType.Types.Values)
			{
                int rowIdx = gv_.Rows.Add();
                gv_.Rows[rowIdx].Tag = et;

                gv_["eqTitle", rowIdx].Value = et.Name;
                

                // With no employee, rows show only the title. With an employee but no record of
                // this type, the date and comment cells stay empty.
                if (emp_ == null) { }
                else if (items_.ContainsKey(et.Id))
                {
                    Equipment eq = items_[et.Id];

                    gv_["eqDate", rowIdx].Value = DTime.ToMMddyyyy(eq.Date);
                    gv_["eqComment", rowIdx].Value = eq.Comment;
                    gv_["eqDateTo", rowIdx].Value = DTime.ToMMddyyyy(eq.DateTo);
                }
            }
        }

	}
}
