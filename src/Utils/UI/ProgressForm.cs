/*
 * A fixed window, centered on screen, with a label above a bar that a long load drives: set the
 * title and range, then report text and progress as the work goes, and Stop closes it.
 */
using System.Windows.Forms;

namespace Utils.UI
{
    /// <summary>
    /// Shows the progress of a long load
    /// </summary>
    public class ProgressForm : Form
    {
        private Label text_ = new Label();
        private ProgressBar bar_ = new ProgressBar();

        public ProgressForm()
        {
            Width = 400;
            Height = 110;
            StartPosition = FormStartPosition.CenterScreen;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            text_.Dock = DockStyle.Top;
            bar_.Dock = DockStyle.Bottom;
            Controls.Add(text_);
            Controls.Add(bar_);
        }

        public void SetTitle(string title)
        {
            Text = title;
        }

        public void SetText(string text)
        {
            text_.Text = text;
            // Refresh repaints at once, so the text shows even while the caller keeps the UI
            // thread busy.
            Refresh();
        }

        public void SetRange(int min, int max)
        {
            bar_.Minimum = min;
            bar_.Maximum = max;
        }

        public void SetProgress(int value)
        {
            // Clamped to the range, since ProgressBar throws outside it: with 0 to 100, 150 shows
            // 100 and -5 shows 0.
            bar_.Value = System.Math.Max(bar_.Minimum, System.Math.Min(bar_.Maximum, value));
            Refresh();
        }

        public void Stop()
        {
            Close();
        }
    }
}
