/*
 * Base of the small ask dialogs: a subclass sets up its editor and calls Build with it, which
 * sizes the form to a two-column table holding the editor across row 0 and Ok and Cancel on row 1.
 */
using System.Windows.Forms;

namespace Utils.Dialog
{
    /// <summary>
    /// A dialog of one editor with Ok and Cancel
    /// </summary>
    public class AskForm : Form
    {
        // the form sized to a table that fills it
        protected TableLayoutPanel TableLayout()
        {
            AutoSize = true;
            // The form grows and shrinks to its content and opens over its parent.
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            StartPosition = FormStartPosition.CenterParent;
            TableLayoutPanel tlp = new TableLayoutPanel();
            tlp.AutoSize = true;
            tlp.Dock = DockStyle.Fill;
            Controls.Add(tlp);
            return tlp;
        }

        protected void Build(Control editor)
        {
            TableLayoutPanel tlp = TableLayout();
            editor.Dock = DockStyle.Fill;
            tlp.Controls.Add(editor, 0, 0);
            // Spans both columns so the editor sits across the Ok and Cancel pair.
            tlp.SetColumnSpan(editor, 2);

            Button ok = new Button();
            ok.Text = "Ok";
            // A button with a DialogResult closes a modal form with that result, which is what
            // subclasses test on closing.
            ok.DialogResult = DialogResult.OK;
            tlp.Controls.Add(ok, 0, 1);
            Button cancel = new Button();
            cancel.Text = "Cancel";
            cancel.DialogResult = DialogResult.Cancel;
            tlp.Controls.Add(cancel, 1, 1);
            // Enter presses Ok and Escape presses Cancel.
            AcceptButton = ok;
            CancelButton = cancel;
        }
    }
}
