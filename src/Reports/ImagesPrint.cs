/*
 * Prints or previews an image array with one image per page, at 300 dpi in monochrome with zero
 * margins.
 */
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

using CoolPrintPreview;

namespace Reports
{
	public class ImagesPrint : System.Drawing.Printing.PrintDocument
	{
		private Image[] list_ = new Image[0];
		private int curpage_ = 0;

		public ImagesPrint(Image[] list)
		{
			DefaultPageSettings.PrinterResolution.X = 300;
			DefaultPageSettings.PrinterResolution.Y = 300;
			DefaultPageSettings.Margins = new Margins(0, 0, 0, 0);
			DefaultPageSettings.Color = false;
			list_ = list;
		}

		public void Preview()
		{
			CoolPrintPreviewDialog dlg = new CoolPrintPreview.CoolPrintPreviewDialog();
			dlg.Document = this;
			dlg.WindowState = FormWindowState.Maximized;
			dlg.ShowDialog();
		}

		protected override void OnBeginPrint(PrintEventArgs e)
		{
			// Resets at each print job, so a preview and a later print both start from the first
			// image.
			curpage_ = 1;
			base.OnBeginPrint(e);
		}

		protected override void OnPrintPage(PrintPageEventArgs e)
		{
			Image img = list_[curpage_ - 1];
			// Converts pixels to hundredths of an inch. A 2550-pixel width at 300 dpi gives 850,
			// which is 8.5 inches.
			e.Graphics.DrawImage(img, 0, 0, img.Width * 100f / img.HorizontalResolution, img.Height * 100f / img.VerticalResolution);

			// Asks for another page only while images remain after this one.
			if (curpage_ < list_.Length)
			{
				e.HasMorePages = true;
			}

			curpage_++;
		}
	}
}
