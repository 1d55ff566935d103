/*
 * Builds a dialog for one ChartItem at run time: label and control rows in a table, then Ok,
 * Delete and Cancel buttons whose DialogResult closes the form. The pickers and text box are
 * filled from the item up front, and only an Ok close copies them back in the FormClosing handler.
 * Which rows show depends on the item's type.
 */
using System;
using System.Windows.Forms;

namespace NEW_EMP
{
    /// <summary>
    /// Edits a chart item: its date, value and expiry as its type has them. Ok saves, Delete answers Abort
    /// </summary>
    public class ChartItemForm : Utils.Dialog.AskForm
    {
        private ChartItem item_;
        private DateTimePicker date_ = new DateTimePicker();
        private TextBox value_ = new TextBox();
        private DateTimePicker expires_ = new DateTimePicker();

        public ChartItemForm(ChartItem item)
        {
            item_ = item;
            Text = item.Type.Title;
            TableLayoutPanel tlp = TableLayout();

            date_.Format = expires_.Format = DateTimePickerFormat.Short;
            date_.ShowCheckBox = expires_.ShowCheckBox = true;
            // The checkbox stands for having a date; with none, the picker keeps its default value
            // and starts unchecked.
            date_.Checked = item.Date != null;
            if (item.Date != null) date_.Value = item.Date.Date;
            Row(tlp, "Date", date_);
            value_.Text = item.Value;
            if (item.Type.TextValue) Row(tlp, "Value", value_);
            expires_.Checked = item.Expires != null;
            if (item.Expires != null) expires_.Value = item.Expires.Date;
            // With a fixed expiry period the row is hidden, but the picker still holds the loaded
            // expiry, so an Ok close writes it back as a date.
            if (item.Type.ExpireDate && item.Type.ExpirePeriod == 0) Row(tlp, "Expires", expires_);

            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.AutoSize = true;
            // RowCount is the next free row, since Row increments it after each add.
            tlp.Controls.Add(buttons, 0, tlp.RowCount);
            tlp.SetColumnSpan(buttons, 2);
            foreach (DialogResult r in new DialogResult[] { DialogResult.OK, DialogResult.Abort, DialogResult.Cancel })
            {
                Button b = new Button();
                b.Text = r == DialogResult.OK ? "Ok" : r == DialogResult.Abort ? "Delete" : "Cancel";
                b.DialogResult = r;
                buttons.Controls.Add(b);
            }
            FormClosing += ChartItemForm_FormClosing;
        }

        void Row(TableLayoutPanel tlp, string title, Control c)
        {
            Label l = new Label();
            l.Text = title;
            l.AutoSize = true;
            tlp.Controls.Add(l, 0, tlp.RowCount);
            tlp.Controls.Add(c, 1, tlp.RowCount);
            tlp.RowCount++;
        }

        void ChartItemForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Delete, Cancel or a title-bar close leave DialogResult other than OK, so the item is
            // not changed.
            if (DialogResult != DialogResult.OK) return;
            // Only the date part is kept.
            item_.Date = date_.Checked ? new DTime(date_.Value.Date) : null;
            if (item_.Type.TextValue) item_.set("value", value_.Text);
            if (item_.Type.ExpireDate) item_.Expires = expires_.Checked ? new DTime(expires_.Value.Date) : null;
        }
    }
}
