/*
 * Shows an employee's exams and trainings in two DataGridViews and lets the user edit them by
 * double-clicking cells. SetEmployee stores the employee and rebuilds both grids from its date
 * items, ordered by ascending date. Each row's Tag holds its record so the double-click handlers
 * can find it. Double-clicking the date cell of a row with no record creates a new record: the
 * user picks a type, then a date. Clearing the date of a saved record deletes it, and the other
 * columns each update one database field. After every successful save the matching grid is
 * rebuilt.
 */
using Reports.Design;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CMN;
using Utils.Dialog;

namespace NEW_EMP
{
    public class EmployeeExamsWidget
    {
        private DataGridView gvExams_ = null;
        private DataGridView gvTraining_ = null;
        /// <summary>
        /// Employee whose items are shown; while it is null the reset methods leave both grids
        /// empty.
        /// </summary>
        private Employee emp_ = null;
        private Exam.Dict_t exams_ = new Exam.Dict_t();
        private Training.Dict_t trainings_ = new Training.Dict_t();

        public EmployeeExamsWidget(DataGridView gvExams, DataGridView gvTrainings)
        {
            gvExams_ = gvExams;
            gvTraining_ = gvTrainings;
            // Columns are not generated from data, so the grids must already contain the named
            // columns used below (ceDate, ceTitle, ctHours and so on), which are filled cell by
            // cell.
            gvExams_.AutoGenerateColumns = false;
            gvTraining_.AutoGenerateColumns = false;

            gvExams_.CellMouseDoubleClick += gvExam__CellMouseDoubleClick;
            gvTraining_.CellMouseDoubleClick += gvTraining__CellMouseDoubleClick;

            // The role check runs once, when the widget is built; only admins or users with the
            // "training" role can use either grid.
            gvExams_.Enabled = User.Current.HasAdmin || User.Current.HasRole("training");
            gvTraining_.Enabled = User.Current.HasAdmin || User.Current.HasRole("training");

        }

        private void gvExam__CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Clicks on the column header or the row header give an index of -1 and are ignored.
            if (e.RowIndex < 0 || e.ColumnIndex < 0) return;
            // The Tag is null on a row that holds no record, such as the grid's blank new row; the
            // date column uses this to start a new exam.
            Exam ex = gvExams_.Rows[e.RowIndex].Tag as Exam;
            switch (gvExams_.Columns[e.ColumnIndex].Name)
            {
                case "ceDate":
                    {
                        // Whether the record is new is saved before ex is replaced, so later steps
                        // know to default the date to today and to add the saved record to the
                        // employee.
                        bool new_ = ex == null;
                        if (ex == null)
                        {
                            List<KeyItem> kis = KeyItemLoader.Load("select * from exam_types", sql.database.General.Open, "id", "name");
                            // The type list starts with a blank item whose id is 0.
                            kis.Insert(0, new KeyItem(0, ""));

                            AskItem ask = new AskItem(kis.ToArray());
                            if (ask.ShowDialog() == DialogResult.OK)
                            {
                                ex = new Exam(ask.KeyItemValue.Name, emp_.Id, (uint)ask.KeyItemValue.Id);
                            }
                        }
                        // Reached with null when the user cancels the type choice; nothing is
                        // created.
                        if (ex == null) break;
                        AskDate dlg = new AskDate();
                        dlg.Date = new_ ? DTime.Today : new DTime(ex.Date);
                        // UseEmpty lets the dialog return a null date, and a null date means
                        // delete, handled below.
                        dlg.UseEmpty = true;
                        
                        if (dlg.ShowDialog() == DialogResult.OK)
                        {
                            if (dlg.Date != null)
                            {
                                ex.set("date", dlg.Date);
                                if (ex.DBSaveMessage(sql.database.General.Open))
                                {

                                    // A record is added to the employee's items only after the
                                    // save succeeds, because ResetExams rebuilds the grid from
                                    // those items.
                                    if (new_) emp_.DateItems.AddItem(ex);
                                    
                                    ResetExams();
                                }
                            }
                            else if (ex.Id > 0 && ex.DBDeleteMessage(sql.database.General.Open))
                            {
                                // Reached when the date was cleared on a record that has a
                                // database id. Clearing the date of a new, unsaved record does
                                // nothing.
                                emp_.DateItems.RemoveItem(ex);

                                ResetExams();
                            }
                        }
                    }
                    break;
                case "ceTitle":
                    // Title, result and score can be edited only on records that are already saved
                    // (Id != 0); new records are created only from the date column.
                    if (ex != null && ex.Id != 0)
                    {
                        AskText dlg = new AskText();
                        dlg.Value = ex.Title;
                        if (dlg.ShowDialog() == DialogResult.OK)
                        {
                            if (ex.DBUpdateMessage(sql.database.General.Open, "title", dlg.Value))
                            {
                                ResetExams();
                            }
                        }
                    }
                    break;
                case "cePass":
                    if (ex != null && ex.Id != 0)
                    {
                        List<KeyItem> kis = KeyItem.FromEnum(typeof(Exam.ResultType));
                        AskItem dlg = new AskItem(kis.ToArray(), "Id", "Name");
                        dlg.Value = KeyItem.FindById((int)ex.Result, kis);
                        if (dlg.ShowDialog() == DialogResult.OK)
                        {
                            KeyItem ki = dlg.KeyItemValue;
                            // Choosing the item with Id 0 writes NULL to "pass"; any other choice
                            // writes its numeric id.
                            object v = ki.Id == 0 ? null : (object)ki.Id;
                            if (ex.DBUpdateMessage(sql.database.General.Open, "pass", v))
                            {
                                ResetExams();
                            }
                        }
                    }
                    break;
                case "ceScore":
                    if (ex != null && ex.Id != 0)
                    {
                        AskText dlg = new AskText();
                        // The score is edited as free text and written back unchanged.
                        dlg.Value = ex.Score;
                        if (dlg.ShowDialog() == DialogResult.OK)
                        {
                            if (ex.DBUpdateMessage(sql.database.General.Open, "score", dlg.Value))
                            {
                                ResetExams();
                            }
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// Works like the exam handler, with extra columns for the training type and the hours.
        /// </summary>
        private void gvTraining__CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0) return;
            Training tr = gvTraining_.Rows[e.RowIndex].Tag as Training;
            switch (gvTraining_.Columns[e.ColumnIndex].Name)
            {
                case "ctDate":
                    {
                        bool new_ = tr == null;
                        if (tr == null)
                        {
                            List<KeyItem> kis = KeyItemLoader.Load("select * from training_types", sql.database.General.Open, "id", "name");

                            AskItem ask = new AskItem(kis.ToArray()); 
                            // For an employee with no trainings yet, the type with id 1 is
                            // preselected; this list has no blank entry.
                            if (emp_.DateItems.GetItems(typeof(Training)).Count == 0)
                            {
                                ask.KeyItemValue = KeyItem.FindById(1, kis);
                            }
                            if (ask.ShowDialog() == DialogResult.OK)
                            {
                                tr = new Training(ask.KeyItemValue.Name, emp_.Id, (uint)ask.KeyItemValue.Id);
                            }
                        }
                        if (tr == null) break;
                        AskDate dlg = new AskDate();
                        dlg.Date = new_ ? DTime.Today : new DTime(tr.Date);
                        dlg.UseEmpty = true;

                        if (dlg.ShowDialog() == DialogResult.OK)
                        {
                            if (dlg.Date != null)
                            {
                                tr.set("date", dlg.Date);
                                if (tr.DBSaveMessage(sql.database.General.Open))
                                {
                                    if (new_) emp_.DateItems.AddItem(tr);

                                    ResetTrainings();
                                }
                            }
                            else if (tr.Id > 0 && tr.DBDeleteMessage(sql.database.General.Open))
                            {
                                emp_.DateItems.RemoveItem(tr);

                                ResetTrainings();
                            }
                        }
                    }
                    break;
                case "ctTitle":
                    if (tr != null && tr.Id != 0)
                    {
                        AskText dlg = new AskText();
                        dlg.Value = tr.Title;
                        if (dlg.ShowDialog() == DialogResult.OK)
                        {
                            if (tr.DBUpdateMessage(sql.database.General.Open, "title", dlg.Value))
                            {
                                ResetTrainings();
                            }
                        }
                    }
                    break;
                case "ctType":
                    if (tr != null && tr.Id != 0)
                    {
                        List<KeyItem> kis = KeyItemLoader.Load("select * from training_types", sql.database.General.Open, "id", "name");
                        AskItem dlg = new AskItem(kis.ToArray());
                        // The current type is preselected only if its id is found in the list that
                        // was loaded.
                        KeyItem current = KeyItem.FindById((int)tr.Type, kis);
                        if (current != null)
                        {
                            dlg.KeyItemValue = current;
                        }
                        if (dlg.ShowDialog() == DialogResult.OK)
                        {
                            // The chosen type id goes to the "initial" column, and an id of 0 is
                            // stored as NULL.
                            object v = dlg.KeyItemValue.Id == 0 ? null : (object)dlg.KeyItemValue.Id;
                            if (tr.DBUpdateMessage(sql.database.General.Open, "initial", v))
                            {
                                ResetTrainings();
                            }
                        }
                    }
                    break;
                case "ctHours":
                    if (tr != null && tr.Id != 0)
                    {
                        AskText dlg = new AskText();
                        dlg.Mask = "00:00";
                        // Stored minutes are turned into a TimeSpan for display in the "00:00"
                        // mask.
                        dlg.Value = DTime.ToTime(TimeSpan.FromMinutes(tr.Minutes));
                        if (dlg.ShowDialog() == DialogResult.OK)
                        {
                            try
                            {
                                // Parsed text is stored as whole minutes, so a parsed 1:30 becomes
                                // 90. If parsing fails, the exception is shown in a message box
                                // and the grid is not rebuilt.
                                uint mins = (uint)DTime.FromTime(dlg.Value).TotalMinutes;
                                if (tr.DBUpdateMessage(sql.database.General.Open, "hours", mins))
                                {
                                    ResetTrainings();
                                }
                            }
                            catch (Exception x) { MessageBox.Show(x.Message); }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// The only way to load data into the widget; passing null empties both grids.
        /// </summary>
        public void SetEmployee(Employee e)
        {
            emp_ = e;
            ResetExams();
            ResetTrainings();
        }
        /// <summary>
        /// Groups trainings by date and then joins the groups in ascending date order. Items on the
        /// same date keep their order from DateItems. For example, items dated D2, D1, D2 become
        /// rows D1, D2 (first), D2 (second).
        /// </summary>
        private void ResetTrainings()
        {
            gvTraining_.Rows.Clear();
            trainings_.Clear();
            if (emp_ != null)
            {
                List<IDateItem> items = emp_.DateItems.GetItems(typeof(Training));
                Dictionary<DateTime, Training.List_t> by_date = new Dictionary<DateTime, Training.List_t>();
                foreach (Training t in items)
                {
                    if(!by_date.ContainsKey(t.Date)) by_date[t.Date] = new Training.List_t();
                    by_date[t.Date].Add(t);
                }

                var sorted_items = new Training.List_t();
                var dates = by_date.Keys.ToList();
                dates.Sort();
                foreach(DateTime d in dates) sorted_items.AddRange(by_date[d]);

                foreach (Training t in sorted_items)
                {
                    if (t != null)
                    {
                        int rowIdx = gvTraining_.Rows.Add();
                        // The row keeps its record in the Tag, which the double-click handler
                        // reads back.
                        gvTraining_.Rows[rowIdx].Tag = t;

                        gvTraining_["ctDate", rowIdx].Value = DTime.ToMMddyyyy(t.Date);
                        // The type column shows only two states, based on the Initial flag.
                        gvTraining_["ctType", rowIdx].Value = t.Initial ? "Initial" : "In Service";
                        gvTraining_["ctHours", rowIdx].Value = DTime.ToTime(TimeSpan.FromMinutes(t.Minutes));
                        gvTraining_["ctTitle", rowIdx].Value = t.Title;
                    }
                }
            }
        }

        /// <summary>
        /// Builds rows in the same way as ResetTrainings, grouped by date and sorted, but for
        /// exams.
        /// </summary>
        private void ResetExams()
        {
            gvExams_.Rows.Clear();
            exams_.Clear();
            if (emp_ != null)
            {
                List<IDateItem> items = emp_.DateItems.GetItems(typeof(Exam));
                Dictionary<DateTime, Exam.List_t> by_date = new Dictionary<DateTime, Exam.List_t>();
                foreach (Exam e in items)
                {
                    if(!by_date.ContainsKey(e.Date)) by_date[e.Date] = new Exam.List_t();
                    by_date[e.Date].Add(e);
                }
                var sorted_items = new Exam.List_t();
                var dates = by_date.Keys.ToList();
                dates.Sort();
                foreach(var d in dates) sorted_items.AddRange(by_date[d]);
               
                foreach (Exam e in sorted_items)
                {
                    if (e != null)
                    {
                        int rowIdx = gvExams_.Rows.Add();
                        gvExams_.Rows[rowIdx].Tag = e;

                        gvExams_["ceDate", rowIdx].Value = DTime.ToMMddyyyy(e.Date);
                        gvExams_["ceTitle", rowIdx].Value = e.Title;
                        gvExams_["ceScore", rowIdx].Value = e.Score;
                        // A None result is shown blank; any other result is shown by its enum
                        // member name.
                        gvExams_["cePass", rowIdx].Value = e.Result == Exam.ResultType.None ? "" : Enum.GetName(typeof(Exam.ResultType), e.Result);
                    }
                }
            }
        }
    }
}
