/*
 * Prints an EmpPrint.Document through a WinForms PrintDocument that is shared by a print dialog
 * and a maximized preview dialog. The constructor wires the BeginPrint, PrintPage and EndPrint
 * handlers. BeginPrint resets the page counter. Each PrintPage converts the margins to inches,
 * lets the source prepare its pages, then draws the current page in one of four ways: directly,
 * into a bitmap kept for PDF, into a bitmap saved as JPEG, or into a bitmap turned 180 degrees.
 * EndPrint passes any captured PDF bitmaps to PdfService.
 */
using System;
using System.Linq;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using Microsoft.Office.Interop.Excel;
using System.Windows.Forms;

namespace EmpPrint
{
    public class PrintEngine
    {
        public int DPI = 72;
        /// <summary>
        /// Defaults to PdfService.SaveReportsToPdf when the engine is created; it only takes effect
        /// on non-preview runs.
        /// </summary>
        public bool PrintToPdf = PdfService.SaveReportsToPdf;
        /// <summary>
        /// PDF page bitmaps stay alive until page 1 of the next PDF run disposes them.
        /// </summary>
        List<Image> pageImages_ = new List<Image>();
        public bool PrintToImage = false;
        /// <summary>
        /// Left null, the first image-mode page asks for a file; the prefix is the chosen name with
        /// ".jpg" removed.
        /// </summary>
        public string ImagePrefixe = null;
        public string ImageSavePath = null;



        /// <summary>
        /// Orientation paysage pour l'ensemble du document
        /// </summary>
        public bool Landscape
        {
            get
            {
                return doc_.DefaultPageSettings.Landscape;
            }
            set
            {
                doc_.DefaultPageSettings.Landscape = value;
            }
        }

        public Duplex Duplex
        {
            get
            {
                return doc_.DefaultPageSettings.PrinterSettings.Duplex;
            }
            set
            {
                doc_.DefaultPageSettings.PrinterSettings.Duplex = value;
            }
        }

        /// <summary>
        /// One-based page numbers, matched against currentPage_ after it is incremented.
        /// </summary>
        public List<int> RotatedPages = new List<int>();

        /// <summary>
        /// Incremented before drawing, so inside PrintPage it is the one-based number of the page
        /// being printed.
        /// </summary>
        protected int currentPage_ = 0;
        protected EmpPrint.Document source_ = null;
        protected System.Drawing.Printing.PrintDocument doc_ = new PrintDocument();
        protected PrintPreviewDialog preview_ = new PrintPreviewDialog();
        protected PrintDialog dialog_ = new PrintDialog();

        /// <summary>
        /// Sets no source and wires no event handlers.
        /// </summary>
        public PrintEngine()
        {

        }


        List<Bitmap> images_ = new List<Bitmap>();

        public PrintEngine(EmpPrint.Document source)
        {
            source_ = source;
            dialog_.Document = doc_;
            preview_.Document = doc_;
            
            doc_.PrintPage += new PrintPageEventHandler(doc__PrintPage);
            doc_.BeginPrint += new PrintEventHandler(doc__BeginPrint);
            doc_.EndPrint += this.doc__EndPrint1;
          
            dialog_.PrinterSettings.PrintToFile = false;
            // Margins are in hundredths of an inch, so 50 is half an inch.
            doc_.DefaultPageSettings.Margins.Left = 50;
            doc_.DefaultPageSettings.Margins.Top = 50;
            doc_.DefaultPageSettings.Margins.Right = 50;
            doc_.DefaultPageSettings.Margins.Bottom = 50;

        }


        /// <summary>
        /// Hook run at EndPrint on real print runs only, before any PDF save.
        /// </summary>
        public virtual void BeforeEndPrint()
        {

        }

        private void doc__EndPrint1(object sender, PrintEventArgs e)
        {

            if (!doc_.PrintController.IsPreview)
            {
                BeforeEndPrint();
            }

            if (PrintToPdf && !doc_.PrintController.IsPreview)
            {
                if (pageImages_.Any())
                {
                    PdfService.SaveWithDialog(pageImages_,doc_.DocumentName, DPI, true);

                }
                // Cancel is set on every non-preview PDF run, even when no page was captured.
                e.Cancel = true;
            }
        }
      
        private void doc__BeginPrint(object sender, PrintEventArgs e)
        {
            currentPage_ = 0;

        }

      
        protected RectangleF page = new RectangleF();
        private void doc__PrintPage(object sender, PrintPageEventArgs e)
        {
            
            Graphics g = e.Graphics;
            g.PageUnit = GraphicsUnit.Inch;
          
            // MarginBounds is in hundredths of an inch; dividing by 100 matches the Inch unit,
            // e.g. Left 50 becomes 0.5.
            page = new RectangleF(e.MarginBounds.Left / 100f, e.MarginBounds.Top / 100f,             
                e.MarginBounds.Width /100f, e.MarginBounds.Height / 100f
                );
            
            // Called for every page, preview included.
            source_.PreparePrintPages(g, page);

            currentPage_++;

            if (PrintToPdf && !doc_.PrintController.IsPreview)
            {
                if (currentPage_ == 1)
                {
                    foreach (Image old in pageImages_) old.Dispose();
                    pageImages_.Clear();
                }
                // PageBounds is in hundredths of an inch, so at 100 DPI a Letter page becomes
                // 850x1100 pixels, which is 8.5x11 inches.
                Bitmap b = new Bitmap(e.PageBounds.Width, e.PageBounds.Height, e.Graphics);
                b.SetResolution(100, 100);
                Graphics gr = Graphics.FromImage(b);
                gr.PageUnit = GraphicsUnit.Inch;
                gr.Clear(Color.White);
                PrintPage(e, gr);
                gr.Save();
                gr.Dispose();
                pageImages_.Add(b);
           

            }
            else if (PrintToImage && !doc_.PrintController.IsPreview)
            {
                if (currentPage_ == 1)
                {
                    foreach (Image old in images_) old.Dispose();
                    images_.Clear();
                }

                // The prompt appears only on page 1. If it is cancelled, the paths stay null, so
                // no page of this run is captured or saved.
                if (currentPage_ == 1 && (ImageSavePath == null || ImagePrefixe == null))
                {
                    
                    SaveFileDialog ofd = new SaveFileDialog();
                    ofd.Filter = "JPEG Images | *.jpg";
                    if (ofd.ShowDialog() == DialogResult.OK)                    
                    {
                        System.IO.FileInfo fi = new System.IO.FileInfo(ofd.FileName);
                        ImageSavePath = fi.Directory.FullName;
                        ImagePrefixe = fi.Name.Replace(".jpg", "");
                    }
                    ofd.Dispose();
                }
                if (!(ImageSavePath == null || ImagePrefixe == null))
                {    
                    Bitmap b = new Bitmap(e.PageBounds.Width, e.PageBounds.Height, e.Graphics);
                    b.SetResolution(100, 100);
                    Graphics gr = Graphics.FromImage(b);
                    gr.PageUnit = GraphicsUnit.Inch;
                    gr.Clear(Color.White);
                    PrintPage(e, gr);
                    gr.Dispose();
                    images_.Add(b);
                }
            }
            

            else if (RotatedPages.Contains(currentPage_) && !doc_.PrintController.IsPreview)
            {

                Bitmap b = new Bitmap(e.PageBounds.Width, e.PageBounds.Height, e.Graphics);
                b.SetResolution(100, 100);
                Graphics gr = Graphics.FromImage(b);
                gr.PageUnit = GraphicsUnit.Inch;
                gr.Clear(Color.White);
                PrintPage(e,gr);
                b.RotateFlip(RotateFlipType.Rotate180FlipNone);

                // Sizes the target in inches from pixels over resolution, e.g. 850/100 = 8.5, so
                // the rotated page covers the full sheet from its origin.
                RectangleF destrect = new RectangleF(0,0,b.Width/ b.HorizontalResolution, b.Height / b.VerticalResolution);
                RectangleF srcRect = new RectangleF(0, 0, b.Width, b.Height);
                e.Graphics.DrawImage(b, destrect, srcRect, GraphicsUnit.Pixel);
                gr.Dispose();
                b.Dispose();
                e.Graphics.Flush();
            }
            else
            {
                PrintPage(e, e.Graphics);
            }
            // After the last page, writes prefix.jpg for a single image, or prefix_page_1.jpg,
            // prefix_page_2.jpg and so on for more.
            if (!e.HasMorePages && PrintToImage && !doc_.PrintController.IsPreview)
            {
                if (images_.Count>0)
                {
                    for (int i = 0; i < images_.Count; i++)
                    {
                        images_[i].Save(ImageSavePath + "\\" + ImagePrefixe + (images_.Count==1?"": "_page_" + (i + 1)) + ".jpg", System.Drawing.Imaging.ImageFormat.Jpeg);
                    }
                }
            }

        }

        /// <summary>
        /// Override point; the base version draws only the source page for currentPage_.
        /// </summary>
        public virtual void PrintPage(PrintPageEventArgs e, Graphics g)
        {
            PrintCurrentPage(e, g);
            
        }

        /// <summary>
        /// Requests another page only while pages remain, e.g. with 3 pages, page 3 gives 3 &lt;=
        /// 2, which is false, so the job ends.
        /// </summary>
        public void PrintCurrentPage(PrintPageEventArgs e, Graphics g)
        {
            if (PrintCurrentPage(g))
            {
                if (currentPage_ <= source_.PrintPages.Count -1)
                {
                    e.HasMorePages = true;

                }
            }
           
    
        }

        /// <summary>
        /// Expects currentPage_ to be at least 1, as the PrintPage handler sets it. It indexes
        /// zero-based with currentPage_ - 1 and returns false once past the last page.
        /// </summary>
        public bool PrintCurrentPage(Graphics g)
        {
            if (currentPage_ <= source_.PrintPages.Count)
            {

                source_.PrintPages[currentPage_ - 1].Print(g);
                return true;
            }
            else
                return false;
        }
     

        /// <summary>
        /// The preview runs the same handlers with IsPreview true, so no bitmaps, files or PDF are
        /// produced, and BeforeEndPrint is skipped.
        /// </summary>
        public void Preview()
        {
            source_.ClearPrintPages();
            preview_.WindowState = FormWindowState.Maximized;
            preview_.ShowDialog();
        }





    }
}
