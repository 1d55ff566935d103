using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;
using System.Linq;

/// <summary>
/// Base class for printed reports. Subclasses draw by overriding PrintPage(PrintPageEventArgs) in
/// inch units; this class routes each page either straight to the printer or onto a bitmap for PDF,
/// JPEG or 180-degree rotation.
/// </summary>
public class PrintReport
{
    protected const string SHStyle_Title = "fontFamily:Arial;fontSize:18;fontStyle:bold";
    protected const string SHStyle_Address = "fontFamily:Arial;fontSize:14;fontStyle:bold";
    protected const string SHPlain_Title = "fontFamily:Arial;fontSize:14;fontStyle:bold";
    protected const string SHPlain_Address = "fontFamily:Arial;fontSize:11;fontStyle:bold";

    public virtual bool PreloadData(System.Data.IDbConnection conn)
    {
        return true;
    }

    public bool PreloadData()
    {
        return PreloadData(CMN.Adapt.Open);
    }

    public ReportFilter Filter
    {
        get
        {
            return filter_;
        }

        set
        {
            filter_ = value;
        }
    }

    public string Name
    {
        get
        {
            return name_;
        }
    }

    /// <summary>
    /// an property for print page DPI
    /// </summary>
    public int DPI = 72;

    /// <summary>
    /// an property that defines if the printed pages should be saved to PDF file
    /// </summary>
    public bool PrintToPdf = PdfService.SaveReportsToPdf;

    /// <summary>
    /// a collection of Images that used in PDF document, if needed
    /// </summary>
    private List<Image> pageImages_ = new List<Image>();

    /// <summary>
    /// an flags that should printed To Image Files
    /// </summary>
    public bool PrintToImage = false;

    /// <summary>
    /// a string prefixe for files that contain printed pages, if needed
    /// </summary>
    public string ImagePrefixe = null;

    /// <summary>
    /// a string path for pinted images, if needed
    /// </summary>
    public string ImageSavePath = null;
  
    private ReportFilter filter_ = new ReportFilter();
    protected string name_ = "";
    protected int currentPage_ = 0;
    protected float currentY = 0;
    protected float currentX = 0;
    protected PrintDocument doc_ = new PrintDocument();
    protected PrintPreviewDialog preview_ = new PrintPreviewDialog();
    protected PrintDialog dialog_ = new PrintDialog();

    private Sql.BaseObject<PrintRecord>.List_t printRecords_ = new Sql.BaseObject<PrintRecord>.List_t();

    /// <summary>
    /// a Landscape property from Print Document Settings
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

    /// <summary>
    /// an collection of Pinted Page Numbers that rotated 180 degree
    /// </summary>
    public List<int> RotatedPages = new List<int>();

    /// <summary>
    /// a constructor for PrintReport Class
    /// </summary>
    public PrintReport()
        : this("")
    {
    }

    /// <summary>
    /// a properties for Printed Page Images
    /// </summary>
    private List<Bitmap> images_ = new List<Bitmap>();

    /// <summary>
    /// the printable area of the current page in inches
    /// </summary>
    protected RectangleF page = new RectangleF();

    /// <summary>
    /// Vertical gap in inches, because pages are drawn with PageUnit set to Inch.
    /// </summary>
    private float dy = 0.2f;

    public bool ExternalExport = false;

    /// <summary>
    /// a constructor for PrintReport Class
    /// </summary>
    /// <param name="name">a report name that would be printed in page header and in pdf or image file name</param>
    public PrintReport(string name)
    {
        name_ = name;

        // Dialog, preview and printing share one document, so page settings and event handlers
        // apply to all three.
        dialog_.Document = doc_;
        preview_.Document = doc_;
        doc_.PrintPage += new PrintPageEventHandler(doc__PrintPage);
        doc_.BeginPrint += new System.Drawing.Printing.PrintEventHandler(doc__BeginPrint);
        doc_.EndPrint += new PrintEventHandler(doc__EndPrint1);
        dialog_.PrinterSettings.PrintToFile = false;
        // Margins are in hundredths of an inch, so 50 gives half an inch on each side.
        doc_.DefaultPageSettings.Margins.Left = 50;
        doc_.DefaultPageSettings.Margins.Top = 50;
        doc_.DefaultPageSettings.Margins.Right = 50;
        doc_.DefaultPageSettings.Margins.Bottom = 50;
    }

    /// <summary>
    /// a method to add a new record to the collection of printed records
    /// </summary>
    /// <param name="type">the type of printed record</param>
    /// <param name="printId">a printed ID for record</param>
    /// <param name="printCode">a printed code for record, if needed</param>
    protected void AddPrintRecord(string type, uint printId, string printCode)
    {
        printRecords_.Add(new PrintRecord(type, printId, printCode));
    }

    /// <summary>
    /// a method to add a new record to the collection of printed records
    /// </summary>
    /// <param name="type">the type of printed record</param>
    /// <param name="printId">a printed ID for record</param>
    protected void AddPrintRecord(string type, uint printId)
    {
        AddPrintRecord(type, printId, "");
    }

    /// <summary>
    /// a collection of printed record
    /// </summary>
    public Sql.BaseObject<PrintRecord>.List_t PrintRecords
    {
        get
        {
            return printRecords_;
        }
    }

    /// <summary>
    /// a virtual procedure that called before print end operation
    /// </summary>
    public virtual void BeforeEndPrint()
    {

    }

    private void doc__EndPrint1(object sender, PrintEventArgs e)
    {
        // Preview runs the same events, so nothing is exported while previewing.
        if (!doc_.PrintController.IsPreview)
        {
            BeforeEndPrint();

            if (PrintToPdf && !doc_.PrintController.IsPreview)
            {
                if (pageImages_.Any())
                {
                    PdfService.SaveWithDialog(pageImages_, Name, DPI, true);
                }

                e.Cancel = true; //cancel print and save to pdf file
            }
        }
    }

    /// <summary>
    /// Every job, preview or print, restarts at page 0, which the first-page checks in
    /// doc__PrintPage depend on.
    /// </summary>
    private void doc__BeginPrint(object sender, PrintEventArgs e)
    {
        currentPage_ = 0;
        printRecords_.Clear();
    }

    /// <summary>
    /// Renders one page. The first matching branch wins: PDF, then JPEG, then a rotated page, then
    /// direct drawing.
    /// </summary>
    private void doc__PrintPage(object sender, PrintPageEventArgs e)
    {
        currentPage_++;
        Graphics g = e.Graphics;
        g.PageUnit = GraphicsUnit.Inch;
        // MarginBounds is in hundredths of an inch, so dividing by 100 gives inches to match
        // PageUnit. A left margin of 50 becomes 0.5.
        page = new RectangleF(
          ((float)e.MarginBounds.Left) / 100,
          ((float)e.MarginBounds.Top) / 100,
          ((float)e.MarginBounds.Width) / 100,
          ((float)e.MarginBounds.Height) / 100
        );

        if (PrintToPdf && !doc_.PrintController.IsPreview)
        {
            if (currentPage_ == 1) //first page of the print job
            {
                // Bitmaps from the previous job are disposed before the list is cleared, so their
                // GDI memory is released.
                foreach (Image old in pageImages_) old.Dispose();
                pageImages_.Clear();
            }

            // The bitmap has one pixel per hundredth of an inch of page. With 100 dpi it maps back
            // to the page size: 850 x 1100 px is 8.5 x 11 in.
            Bitmap bitmapPageImage = new Bitmap(e.PageBounds.Width, e.PageBounds.Height, e.Graphics);
            bitmapPageImage.SetResolution(100, 100);

            Graphics graphicOfPageImage = Graphics.FromImage(bitmapPageImage);
            graphicOfPageImage.PageUnit = GraphicsUnit.Inch;
            graphicOfPageImage.Clear(Color.White);

            PrintPage(e, graphicOfPageImage);
            graphicOfPageImage.Save();
            graphicOfPageImage.Dispose();

            pageImages_.Add(bitmapPageImage);
        }
        else if (PrintToImage && !doc_.PrintController.IsPreview)
        {
            if (currentPage_ == 1)
            {
                images_.Clear();
            }

            // The prompt appears only on the first page, and only when the path or prefix is
            // unset. If it is canceled both stay null, no page is drawn and HasMorePages stays
            // false, so the job stops after this page.
            if ((currentPage_ == 1) && (this.ImageSavePath == null || this.ImagePrefixe == null))
            {
                SaveFileDialog sfd = new SaveFileDialog();
                sfd.Filter = "JPEG Images | *.jpg";

                if (sfd.ShowDialog() == DialogResult.OK)
                {
                    FileInfo fi = new FileInfo(sfd.FileName);

                    ImageSavePath = fi.Directory.FullName;
                    // Only the ".jpg" extension is removed: "report.jpg" becomes the prefix
                    // "report".
                    ImagePrefixe = fi.Name.Replace(".jpg", "");
                }
                sfd.Dispose();
            }

            if (ImageSavePath !=null && ImagePrefixe != null){
                Bitmap bitmapPageImage = new Bitmap(e.PageBounds.Width, e.PageBounds.Height, e.Graphics);
                bitmapPageImage.SetResolution(100, 100); 
                Graphics graphicOfPageImage = Graphics.FromImage(bitmapPageImage);
                graphicOfPageImage.PageUnit = GraphicsUnit.Inch;
                graphicOfPageImage.Clear(Color.White);

                PrintPage(e, graphicOfPageImage);
                graphicOfPageImage.Dispose();
                images_.Add(bitmapPageImage);
            }

        }
        else if (RotatedPages.Contains(currentPage_) && !doc_.PrintController.IsPreview)
        {
            Bitmap bitmapPageImage = new Bitmap(e.PageBounds.Width, e.PageBounds.Height, e.Graphics);
            bitmapPageImage.SetResolution(100, 100); 
            Graphics graphicOfPageImage = Graphics.FromImage(bitmapPageImage);
            graphicOfPageImage.PageUnit = GraphicsUnit.Inch;
            graphicOfPageImage.Clear(Color.White);

            PrintPage(e, graphicOfPageImage);

            bitmapPageImage.RotateFlip(RotateFlipType.Rotate180FlipNone);
            // The target size is pixels divided by dpi, giving inches: 850 px at 100 dpi is 8.5
            // in.
            RectangleF targetRect = new RectangleF(0, 0, bitmapPageImage.Width / bitmapPageImage.HorizontalResolution, bitmapPageImage.Height / bitmapPageImage.VerticalResolution);
            RectangleF sourceRect = new RectangleF(0, 0, bitmapPageImage.Width, bitmapPageImage.Height);
            e.Graphics.DrawImage(bitmapPageImage, targetRect, sourceRect, GraphicsUnit.Pixel);
            graphicOfPageImage.Dispose();
            bitmapPageImage.Dispose();

            e.Graphics.Flush();
        }
        else
            PrintPage(e);

        // Files are written once, after the last page, when PrintPage has left HasMorePages false.
        if (!e.HasMorePages && PrintToImage && !doc_.PrintController.IsPreview)
        {
            if (images_.Count > 0)
            {
                for (int i = 0; i < images_.Count; i++)
                {
                    // A single page is saved as "prefix.jpg". Several pages are saved as
                    // "prefix_page_1.jpg", "prefix_page_2.jpg" and so on. Each bitmap is disposed
                    // right after saving.
                    images_[i].Save(ImageSavePath + @"\" + ImagePrefixe + (images_.Count == 1 ? "" : "_page_" + (i + 1)) + ".jpg", System.Drawing.Imaging.ImageFormat.Jpeg);
                    images_[i].Dispose();
                }
            }
        }
    }

    /// <summary>
    /// a method to get the size for the text with the style (font and color)
    /// </summary>
    /// <param name="e">an argument for the PrintPage Event</param>
    /// <param name="text">a text to calculate size</param>
    /// <param name="style">a style for the text</param>
    /// <returns>a calculated size for the text</returns>
    public SizeF GetSize(PrintPageEventArgs e, string text, string style)
    {
        LineString ls = new LineString(text, style);
        StringFormat format = new StringFormat();
        return e.Graphics.MeasureString(ls.Text, ls.Font, new PointF(), format);
    }

    /// <summary>
    /// a method to print the text string and get the size for it
    /// </summary>
    /// <param name="e">an argument for the PrintPage Event</param>
    /// <param name="text">a text to print</param>
    /// <param name="style">a style for the text</param>
    /// <param name="rect">a Rectangle where to print the text</param>
    /// <param name="size">a size of the printed text</param>
    public virtual void PrintString(PrintPageEventArgs e, string text, string style, RectangleF rect, ref SizeF size)
    {
        PrintString(e, text, style, rect, ref size, false);
    }

    /// <summary>
    /// a method to print the check box string and get the size for it
    /// </summary>
    /// <param name="e">an argument for the PrintPage Event</param>
    /// <param name="check">a check value</param>
    /// <param name="text">a text to print next to the check box</param>
    /// <param name="style">a style for the text</param>
    /// <param name="rect">a Rectangle where to print the text</param>
    /// <param name="realRect">a Rectangle that real printed</param>
    /// <param name="onlySize">a value if ony size is calculated</param>
    /// <param name="pen">a pen for drawing check box</param>
    public void PrintCentralCheckBox(PrintPageEventArgs e, bool check, string text, string style, RectangleF rect, ref RectangleF realRect, bool onlySize, Pen pen)
    {
        string style1 = style + ";fontStyle:bold";
        SizeF xsize = GetSize(e, "X", style1);
        SizeF tsize = GetSize(e, text, style);
        realRect.Size = new SizeF(xsize.Width + tsize.Width, tsize.Height);

        // Centers the box-plus-text block in rect. For a rect from 0 to 4 in and a block 1 in
        // wide, x is 1.5.
        float x = rect.Left + (rect.Width - realRect.Width) / 2;
        PrintCheckBox(e, x, check, text, style, rect, ref realRect, onlySize, pen);
    }

    /// <summary>
    /// a method to print the check box string and get the size for it
    /// </summary>
    /// <param name="e">an argument for the PrintPage Event</param>
    /// <param name="x">a left position of check box</param>
    /// <param name="check">a check value</param>
    /// <param name="text">a text to print next to the check box</param>
    /// <param name="style">a style for the text</param>
    /// <param name="rect">a Rectangle where to print the text</param>
    /// <param name="realRect">a Rectangle that real printed</param>
    /// <param name="onlySize">a value if ony size is calculated</param>
    /// <param name="pen">a pen for drawing check box</param>
    public void PrintCheckBox(PrintPageEventArgs e, float x, bool check, string text, string style, RectangleF rect, ref RectangleF realRect, bool onlySize, Pen pen)
    {
        string style1 = style + ";fontStyle:bold";
        SizeF xsize = GetSize(e, "V", style1);
        SizeF tsize = GetSize(e, text, style);
        // realRect gets the glyph width plus the text width even when onlySize is true, so callers
        // can lay out before drawing.
        realRect.Size = new SizeF(xsize.Width + tsize.Width, tsize.Height);
        if (!onlySize)
        {
            string s = check ? "V" : "_";
            SizeF s1 = new SizeF();
            PrintString(e, s, check ? style1 : style, new RectangleF(x, rect.Y, xsize.Width, xsize.Height), ref s1);
            if (check)
            {
                // The box is drawn only when checked. It is a square whose side is the glyph
                // height.
                e.Graphics.DrawRectangle(pen, x, rect.Y, xsize.Height, xsize.Height);
            }

            // The text starts one glyph height to the right of x, which is the width of the square
            // box.
            PrintString(e, text, style, new RectangleF(x + xsize.Height, rect.Y, rect.Width, rect.Height), ref s1);
        }
    }

    public void PrintNearCheckBox(PrintPageEventArgs e, bool check, string text, string style, RectangleF rect, ref RectangleF realRect, bool onlySize, Pen pen)
    {
        PrintCheckBox(e, rect.Left, check, text, style, rect, ref realRect, onlySize, pen);
    }

    /// <summary>
    /// a method to print the text string and get the size for it
    /// </summary>
    /// <param name="e">an argument for the PrintPage Event</param>
    /// <param name="text">a text to print</param>
    /// <param name="style">a style for the text</param>
    /// <param name="rect">a Rectangle where to print the text</param>
    /// <param name="size">a size of the printed text</param>
    /// <param name="onlysize">a value indicates if only calculate size of the text</param>
    public virtual void PrintString(PrintPageEventArgs e, string text, string style, RectangleF rect, ref SizeF size, bool onlysize)
    {
      LineString ls = new LineString(text, style);
      StringFormat format = new StringFormat();

      // An unknown or missing align value leaves the StringFormat default, near alignment.
      if (ls.Has("align"))
        switch (ls.getString("align"))
        {
          case "far":format.Alignment = StringAlignment.Far; break;
          case "near": format.Alignment = StringAlignment.Near; break;
          case "center": format.Alignment = StringAlignment.Center; break;	
        }
      PointF p = new PointF(rect.X, rect.Y);
      // Measuring against rect.Size makes the returned size include wrapping inside rect.
      size = e.Graphics.MeasureString(ls.Text, ls.Font, rect.Size, format);
      if (!onlysize)
      {
          e.Graphics.DrawString(ls.Text, ls.Font, ls.DrawBrush, rect, format);
      }
      format.Dispose();
    }

    /// <summary>
    /// a method to print the page
    /// </summary>
    /// <param name="e">an argument for the PrintPage Event</param>
    public virtual void PrintPage(PrintPageEventArgs e)
    {
    }

    /// <summary>
    /// a method to print the page
    /// </summary>
    /// <param name="e">an argument for the PrintPage Event</param>
    /// <param name="g">this Grapics element that would be printed at the end of print</param>
    public virtual void PrintPage(PrintPageEventArgs e, Graphics g)
    {
        // Subclass drawing goes to the bitmap's Graphics through a new args object. HasMorePages
        // is copied back because only the original args drive the print job.
        PrintPageEventArgs ge = new PrintPageEventArgs(g, e.MarginBounds, e.PageBounds, e.PageSettings);
        PrintPage(ge);
        e.HasMorePages = ge.HasMorePages;
    }

    public void AddStandartHeader(PrintPageEventArgs e, Company company, BaseElement main)
    {
        RowElement row = new RowElement();
        ColumnElement col = new ColumnElement();

        main.Add(row);
        row.Add(col);
        col.Add(company.Name, SHStyle_Title);
        col.Add(string.Format("{0} {1}, {2} {3}", company.Address, company.City, company.State, company.Zip), SHStyle_Address);
        col.Add(string.Format("Phone: {0}, Fax: {1}", company.Phone, company.Fax), SHStyle_Address);
    }

    public void PrintPlainHeader(PrintPageEventArgs e, ref float y, Company company)
    {
        RepTable.Table t = new RepTable.Table();
        // The table starts 0.1 in below y, and y is moved to the table's bottom.
        t.Location = new PointF(page.Left, y + 0.1f);
        t.Width = page.Width;
        t.margin = 0;
        RectangleF r = new RectangleF();
        PlainHeader(t, company);
        t.Print(e.Graphics, ref r);

        y = r.Bottom;
    }

    public void PlainHeader(RepTable.Table main, Company company)
    {
        PlainHeader(main, "fontName:Arial;fontSize:14;fontStyle:bold,italic", "fontName:Arial;fontSize:12;fontStyle:bold,italic", company);
    }

    public void PlainHeader(RepTable.Table main, string st1, string st2, Company company)
    {
        string sa1 = company.Address;
        string sa3 = String.Format("{0}, {1} {2}", company.City, company.State, company.Zip);
        string sa2 = String.Format("Phone: {0}", company.Phone);
        string sa4 = String.Format("Fax: {0}", company.Fax);
        // The name is upper-cased, and all three lines are centered across the table.
        main.Add(0, company.Name.ToUpper(), st1 + ";align:center");
        main.Add(0, sa1 + " " + sa3, st2 + ";align:center");
        main.Add(0, sa2 + " " + sa4, st2 + ";align:center");
    }

    public void PrintStandartHeader(PrintPageEventArgs e, ref float y, Company company)
    {
        SizeF size = new SizeF();
        string sa1 = company.Address;
        string sa3 = String.Format("{0}, {1} {2}", company.City, company.State, company.Zip);
        string sa2 = String.Format("Phone: {0}", company.Phone);
        string sa4 = String.Format("Fax: {0}", company.Fax);
        string[] a = { sa1, sa3, sa2, sa4 };
        float cw = 0f;
        // cw is the widest of the four address lines, so they line up as one right-edge column.
        for (int i = 0; i < 4; i++)
        {
            SizeF si = GetSize(e, a[i], "fontFamily:Arial;fontSize:14;fontStyle:bold");
            if (si.Width > cw) cw = si.Width;
        }

        float yt = y;
        for (int i = 0; i < 4; i++)
        {
            // Each address line sits in a column cw wide, flush with the right margin.
            PrintString(e, a[i], "fontFamily:Arial;fontSize:14;fontStyle:bold", new RectangleF(page.Width + page.Left - cw, yt, cw, page.Height), ref size);
            // Lines are a quarter of dy apart, which is 0.05 in.
            yt += size.Height + dy / 4;
        }
        // The title gets the page width minus 1.2 times the address column. On a 7.5 in page with
        // cw 3 in, that is 3.9 in.
        PrintString(e, company.Name, PrintReport.SHStyle_Title, new RectangleF(page.Left, y, (float)(page.Width - cw * 1.2), page.Height), ref size);

        // y moves to whichever is lower: the bottom of the address column or the title bottom plus
        // dy.
        y = yt > size.Height + y + dy ? yt : size.Height + y + dy;
    }

    /// <summary>
    /// a method for preview printed page
    /// </summary>
    public void Preview()
    {
        preview_.WindowState = FormWindowState.Maximized;
        preview_.ShowDialog();
    }

    /// <summary>
    /// a method for print report informational review footer 
    /// </summary>
    /// <param name="e">an argument for PrintPage event</param>
    /// <param name="style">a text style for the form footer</param>
    /// <param name="pen">a pen for drawing underline</param>
    public void PrintReviewFooter(PrintPageEventArgs e, string style, Pen pen, ref RectangleF rf)
    {
        ColumnElement ce = new ColumnElement();
        ce.Add("INFORMATION  UPDATES / REVIEWS:", style + ";align:center");
        ce.Add(" ");
        // Four underlines, each a fifth of the page wide and starting every quarter page. On 7.5
        // in that means 1.5 in lines every 1.875 in.
        float underlineWidth = page.Width / 5, underlineDistance = page.Width / 4;
        // The underlines sit 0.1 in above the bottom margin.
        float ybottom = page.Top + page.Height - 0.1f;
        for (int i = 0; i < 4; i++)
        {
            e.Graphics.DrawLine(pen, page.Left + i * underlineDistance, ybottom, page.Left + i * underlineDistance + underlineWidth, ybottom);
        }

        SizeF size = ce.HintSize(e.Graphics, page.Size);
        // The heading block is placed directly above the underlines by subtracting its measured
        // height.
        ybottom = ybottom - size.Height;
        ce.Print(e.Graphics, new RectangleF(page.Left, ybottom, page.Width, page.Bottom - ybottom), ref rf);
    }

    /// <summary>
    /// an Export method (should be overrided)
    /// </summary>
    public virtual void Export()
    {
       
    }
}
