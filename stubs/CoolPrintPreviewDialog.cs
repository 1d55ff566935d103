// Stand-in for CoolPrintPreview's print-preview dialog (a free control that no package registry
// serves): the pages of the document in a preview, with a button that prints them.
using System.Drawing.Printing;
using System.Windows.Forms;

namespace CoolPrintPreview
{
    public class CoolPrintPreviewDialog : Form
    {
        private PrintPreviewControl preview_ = new PrintPreviewControl();

        public CoolPrintPreviewDialog()
        {
            Text = "Print Preview";
            Width = 800;
            Height = 600;
            preview_.Dock = DockStyle.Fill;
            preview_.Zoom = 0.5;
            Controls.Add(preview_);

            ToolStrip tools = new ToolStrip();
            tools.Items.Add("Print", null, (s, e) =>
            {
                PrintDialog dlg = new PrintDialog();
                dlg.Document = Document;
                if (dlg.ShowDialog() != DialogResult.OK) return;
                Document.PrintController = new StandardPrintController(); // the preview leaves its own
                Document.Print();
            });
            tools.Items.Add("Previous", null, (s, e) => { if (preview_.StartPage > 0) preview_.StartPage--; });
            tools.Items.Add("Next", null, (s, e) => preview_.StartPage++);
            Controls.Add(tools);
        }

        public PrintDocument Document
        {
            get { return preview_.Document; }
            set { preview_.Document = value; }
        }
    }
}
