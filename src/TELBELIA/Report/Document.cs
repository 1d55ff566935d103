/*
 * Lays out report pages as tables of text cells and nested tables, then previews and prints them
 * or writes their text to Excel or CSV. A subclass fills the pages in Create by calling AddPage
 * and appending rows to each page's Table. Make clears the pages and calls Create again before
 * every preview or export, so each output reflects the current data. Printing draws one page per
 * PrintPage call, counting with printed_, which OnBeginPrint resets so each print run starts at
 * the first page. Table.Draw measures row heights in a first pass and draws in a second, recursing
 * into nested tables.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using Excel = Microsoft.Office.Interop.Excel;

namespace TELBELIA.Report.PrintService.Common
{
    /// <summary>
    /// A report of pages of tables: previewed and printed, or its table text exported to Excel or a CSV file
    /// </summary>
    public abstract class Document : PrintDocument
    {
        /// <summary>
        /// Filled only through AddPage, which Create calls.
        /// </summary>
        private List<Page> pages_ = new List<Page>();
        /// <summary>
        /// Index of the next page to print.
        /// </summary>
        private int printed_ = 0;

        public abstract string Name { get; }
        public bool Landscape { get; set; }

        public abstract void Create();

        public Page AddPage()
        {
            Page p = new Page();
            pages_.Add(p);
            return p;
        }

        void Make()
        {
            pages_.Clear();
            Create();
            DocumentName = Name;
        }

        public void Preview()
        {
            Make();
            // Set before the dialog opens, so that every page starts with this orientation.
            DefaultPageSettings.Landscape = Landscape;
            CoolPrintPreview.CoolPrintPreviewDialog dlg = new CoolPrintPreview.CoolPrintPreviewDialog();
            dlg.Document = this;
            dlg.WindowState = FormWindowState.Maximized;
            dlg.ShowDialog();
        }

        protected override void OnBeginPrint(PrintEventArgs e)
        {
            printed_ = 0;
            base.OnBeginPrint(e);
        }

        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            // the preview's page may be narrower than the margins say
            RectangleF clip = e.Graphics.VisibleClipBounds;
            // When there is no clip, the whole margin rectangle is used.
            RectangleF area = clip.IsEmpty ? (RectangleF)e.MarginBounds : RectangleF.Intersect(e.MarginBounds, clip);
            if (printed_ < pages_.Count)
            {
                // drawn into an image first: Mono's PostScript printing misplaces text in layout rectangles
                using (Bitmap page = new Bitmap((int)area.Width * 2, (int)area.Height * 2))
                {
                    // The bitmap is twice the area in each direction and the transform scales by
                    // 2. The table is laid out in the area's units but rendered at double detail:
                    // an area 650 wide gives a bitmap 1300 pixels wide.
                    page.SetResolution(100, 100);
                    using (Graphics g = Graphics.FromImage(page))
                    {
                        g.Clear(Color.White);
                        g.ScaleTransform(2, 2);
                        // Only the page's table is drawn, starting from the top of the area.
                        // Anything taller than the area falls outside the bitmap.
                        pages_[printed_].Table.Draw(g, new RectangleF(0, 0, area.Width, area.Height));
                    }
                    e.Graphics.DrawImage(page, area);
                }
            }
            // The counter is incremented on every call, so HasMorePages turns false after the last
            // page.
            printed_++;
            e.HasMorePages = printed_ < pages_.Count;
        }

        // the text of the pages' tables, a line a row
        public List<string[]> Rows()
        {
            // Rows reads the pages as they stand and does not call Make. It is empty until Create
            // has run.
            List<string[]> rows = new List<string[]>();
            // A nested table's rows take the place of the row that holds it.
            foreach (Page p in pages_) p.Table.CollectRows(rows);
            return rows;
        }

        public void ExportExcel()
        {
            Make();
            // Opens a visible Excel instance and fills the active sheet of a new workbook. Excel
            // cells are 1-based, so row i, column j of the text goes to cell (i+1, j+1).
            Excel.Application excel = new Excel.ApplicationClass();
            excel.Visible = true;
            Excel.Worksheet sheet = (Excel.Worksheet)excel.Workbooks.Add(System.Reflection.Missing.Value).ActiveSheet;
            List<string[]> rows = Rows();
            for (int i = 0; i < rows.Count; i++)
                for (int j = 0; j < rows[i].Length; j++)
                    sheet.Cells[i + 1, j + 1] = rows[i][j];
            // Only the first column is auto-fitted.
            sheet.get_Range("A1").EntireColumn.AutoFit();
        }

        // into the file, or one the user names
        public void InCSV(string path = null)
        {
            Make();
            WriteCSV(path, Rows());
        }

        protected void WriteCSV(string path, List<string[]> rows)
        {
            if (path == null)
            {
                SaveFileDialog sfd = new SaveFileDialog();
                sfd.Filter = "CSV files|*.csv";
                sfd.FileName = Name + ".csv";
                // If the dialog is cancelled, nothing is written.
                if (sfd.ShowDialog() != DialogResult.OK) return;
                path = sfd.FileName;
            }
            // Every field is quoted, inner quotes are doubled and null becomes empty, so a"b is
            // written as "a""b".
            File.WriteAllLines(path, rows.Select(r => string.Join(",", r.Select(c => "\"" + (c ?? "").Replace("\"", "\"\"") + "\""))));
        }
    }

    public class Page
    {
        public Table Table { get; private set; } = new Table();
    }

    public class Style
    {
        public float Size = 10;
        public bool IsBold = false;
        public StringAlignment Alignment = StringAlignment.Near;
        /// <summary>
        /// Draw multiplies this by 100 for the pen width. A value of 0 draws no border.
        /// </summary>
        public float outerBorderWidth_ = 0; // inches

        Style Copy(Action<Style> change)
        {
            // MemberwiseClone also copies the cached font reference. Clearing it makes the copy
            // build a font from its changed size and weight.
            Style s = (Style)MemberwiseClone();
            s.font_ = null;
            change(s);
            return s;
        }

        public Style Center { get { return Copy(s => s.Alignment = StringAlignment.Center); } }
        public Style Bold { get { return Copy(s => s.IsBold = true); } }
        /// <summary>
        /// Resize(1.5) on the default size of 10 gives 15.
        /// </summary>
        public Style Resize(float k) { return Copy(s => s.Size *= k); }

        Font font_ = null;
        /// <summary>
        /// The font is built on first use and kept. Later changes to Size or IsBold on the same
        /// Style do not reach it.
        /// </summary>
        public Font Font { get { return font_ ?? (font_ = new Font(FontFamily.GenericSansSerif, Size, IsBold ? FontStyle.Bold : FontStyle.Regular)); } }
    }

    public class Table
    {
        public class Column
        {
            public enum SizePolicy { EqualDivision, Expanding };
        }

        public class Cell
        {
            public string Text = "";
            public Table Table = null;
            public int ColSpan = 1;
            public Style CellStyle = new Style();
        }

        public class Row
        {
            public List<Cell> Cells = new List<Cell>();

            public Cell this[int column]
            {
                get
                {
                    while (Cells.Count <= column) Cells.Add(new Cell());
                    return Cells[column];
                }
            }
        }

        private List<Row> rows_ = new List<Row>();
        private Dictionary<int, Column.SizePolicy> policies_ = new Dictionary<int, Column.SizePolicy>();

        Row NewRow(params Cell[] cells)
        {
            Row r = new Row();
            r.Cells.AddRange(cells);
            rows_.Add(r);
            return r;
        }

        public Row Append(params string[] texts)
        {
            return NewRow(texts.Select(t => new Cell() { Text = t }).ToArray());
        }

        public Row Append(string text, Style style)
        {
            return NewRow(new Cell() { Text = text, CellStyle = style });
        }

        public Row Append(string text, int colspan)
        {
            return NewRow(new Cell() { Text = text, ColSpan = colspan });
        }

        public Table AppendTable()
        {
            Table t = new Table();
            // The nested table sits alone in a single-cell row, which is the shape CollectRows
            // flattens.
            NewRow(new Cell() { Table = t });
            return t;
        }

        public Row Add(int column, int row, string text)
        {
            while (rows_.Count <= row) rows_.Add(new Row());
            rows_[row][column].Text = text;
            return rows_[row];
        }

        public void SetColumnWidth(Column.SizePolicy policy, params int[] columns)
        {
            foreach (int c in columns) policies_[c] = policy;
        }

        /// <summary>
        /// Returns the largest sum of spans across the rows. An empty table counts as one column.
        /// </summary>
        public int ColumnCount { get { return rows_.Select(r => r.Cells.Sum(c => c.ColSpan)).DefaultIfEmpty(1).Max(); } }

        internal void CollectRows(List<string[]> rows)
        {
            foreach (Row r in rows_)
            {
                if (r.Cells.Count == 1 && r.Cells[0].Table != null) r.Cells[0].Table.CollectRows(rows);
                else rows.Add(r.Cells.Select(c => c.Text).ToArray());
            }
        }

        // equal columns; where some columns expand, the others take the width of their text
        float[] Widths(Graphics g, float width)
        {
            int n = ColumnCount;
            // The width is split equally at first: 600 over 3 columns gives 200 each.
            float[] widths = Enumerable.Repeat(width / n, n).ToArray();
            List<int> expanding = policies_.Where(p => p.Value == Column.SizePolicy.Expanding && p.Key < n).Select(p => p.Key).ToList();
            // With no expanding columns, or with every column expanding, the equal split stands.
            if (expanding.Count == 0 || expanding.Count == n) return widths;
            float rest = width;
            for (int c = 0; c < n; c++)
            {
                if (expanding.Contains(c)) continue;
                // A fixed column takes the width of its widest single-span text plus 4. Cells that
                // span several columns are left out of the measure.
                widths[c] = rows_.Where(r => r.Cells.Count > c && r.Cells[c].ColSpan == 1).Select(r => g.MeasureString(r.Cells[c].Text, r.Cells[c].CellStyle.Font).Width + 4).DefaultIfEmpty(0).Max();
                rest -= widths[c];
            }
            // Expanding columns share what is left equally, never below zero. With a width of 600
            // and fixed columns of 120 and 80, two expanding columns get 200 each.
            foreach (int c in expanding) widths[c] = Math.Max(0, rest / expanding.Count);
            return widths;
        }

        // draws the rows from the top of the area; the height used
        public float Draw(Graphics g, RectangleF area)
        {
            float[] widths = Widths(g, area.Width);
            float y = area.Top;
            foreach (Row r in rows_)
            {
                float height = 0;
                // Pass 0 measures each text cell at its width and draws nested tables into the
                // room down to the bottom. Pass 1 draws the text cells at the row's height. A row
                // holding a nested table ends after pass 0.
                for (int pass = 0; pass < 2; pass++)
                {
                    float x = area.Left;
                    int col = 0;
                    foreach (Cell c in r.Cells)
                    {
                        // A cell's width is the sum of the widths of the columns it spans.
                        float w = widths.Skip(col).Take(c.ColSpan).Sum();
                        RectangleF rect = new RectangleF(x, y, w, pass == 0 ? area.Bottom - y : height);
                        if (c.Table != null)
                        {
                            float h = c.Table.Draw(g, rect);
                            height = Math.Max(height, h);
                        }
                        else if (pass == 0)
                        {
                            height = Math.Max(height, g.MeasureString(c.Text, c.CellStyle.Font, (int)w).Height);
                        }
                        else
                        {
                            StringFormat fmt = new StringFormat() { Alignment = c.CellStyle.Alignment };
                            g.DrawString(c.Text, c.CellStyle.Font, Brushes.Black, rect, fmt);
                            if (c.CellStyle.outerBorderWidth_ > 0)
                                g.DrawRectangle(new Pen(Color.Black, c.CellStyle.outerBorderWidth_ * 100), rect.X, rect.Y, rect.Width, rect.Height);
                        }
                        x += w;
                        col += c.ColSpan;
                    }
                    if (r.Cells.Any(c => c.Table != null)) break;
                }
                y += height;
            }
            // Returning the height used lets a parent row grow to fit a nested table.
            return y - area.Top;
        }
    }

    public class AdjustedText
    {
        // the text in the largest size, up to the given one, that fits the rectangle
        public static void Draw(Graphics g, string text, StringFormat fmt, RectangleF rect, Brush brush, FontFamily family, float size)
        {
            Font font = new Font(family, size);
            // The size drops by half a point until the text, measured at the rectangle's width,
            // fits its height, and stops at 1: 12 becomes 11.5, then 11, and so on.
            while (size > 1 && g.MeasureString(text, font, (int)rect.Width, fmt).Height > rect.Height)
            {
                size -= 0.5f;
                // Each discarded font is disposed before the next one is made.
                font.Dispose();
                font = new Font(family, size);
            }
            g.DrawString(text, font, brush, rect, fmt);
            font.Dispose();
        }
    }
}
