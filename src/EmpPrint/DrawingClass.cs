/*
 * Builds a printable layout: a Document holds layout pages, and PreparePrintPages converts each
 * one into a PreparedPrint.Page once, keeping the result until ClearPrintPages discards it.
 * Checkbox and Text are cell items that work out their width and height from a size policy and
 * store the first result in W and H. Their PrintItems methods then emit a cell rectangle, a border
 * rectangle and a text element. Every size is measured through the Graphics passed in, so fonts
 * and cells are measured against that context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using DBMapper.Helpers;
using System.Windows.Forms;

namespace EmpPrint
{
    public class Document
    {
        /// <summary>
        /// Holds the prepared print output; null means the pages have not been converted yet.
        /// </summary>
        private List<PreparedPrint.Page> printPages_ = null;
        private List<Page> splitPages_ = null;
        
        private List<Page> pages_ = new List<Page>();

        public List<PreparedPrint.Page> PrintPages
        {
            get
            {
                // Callers never get null here, but the empty list returned before preparation is
                // not stored.
                return printPages_ != null ? printPages_ : new List<PreparedPrint.Page>();
            }
        }

        /// <summary>
        /// Must be called after bounds or page content change, because PreparePrintPages does
        /// nothing while a prepared list exists.
        /// </summary>
        public void ClearPrintPages()
        {
            printPages_ = null;
            splitPages_ = null;
        }

        public void PreparePrintPages(Graphics gr, RectangleF bounds)
        {
            // Only the first call does any work; later calls with a different gr or bounds are
            // ignored until the prepared list is cleared.
            if (printPages_ == null)
            {
                printPages_ = new List<PreparedPrint.Page>();
                foreach (Page pg in pages_)
                {
                    // Every page gets the same bounds before it is converted.
                    pg.Bounds = bounds;
                    PreparedPrint.Page printPage = pg.PrintPage(gr);
                    printPages_.Add(printPage);
                }
            }
        }

        public List<Page> Pages
        {
            get { return pages_; }
        }

        /// <summary>
        /// Pages keep the order in which they were added, and that order is the print order.
        /// </summary>
        public Page AddPage()
        {
            Page p = new Page();
            pages_.Add(p);
            return p;
        }
    }

    /// <summary>
    /// Holds border and fill settings; all widths default to zero, lines to black and the
    /// background to Color.Empty.
    /// </summary>
    public class RectangleStyle
    {
        public bool ellipceBorder = false;
        public float outerBorderWidth_ = 0.0f;
        public float innerBorderWidth_ = 0.0f;
        public float bottomBorderWidth_ = 0.0f;
        public float leftBorderWidth_ = 0.0f;
        public float rightBorderWidth_ = 0.0f;
        public float topBorderWidth_ = 0.0f;
        
        public Color lineColor_ = Color.Black;
        public Color backColor_ = Color.Empty;
    }



    public class Checkbox : Item
    {
        private bool checked_ = false;
        private char symbol_ = 'V';

        public Checkbox(bool check, string style)
        {
            style_ = new Style(style);
            checked_ = check;
        }

        /// <summary>
        /// Measures the symbol within the cell size; the result sets the square trim size and the
        /// horizontal offset in PrintItems.
        /// </summary>
        SizeF Size(Graphics gr)
        {
            return gr.MeasureString(symbol_.ToString(), Style.Font, CellRectangle(gr).Size);
        }

        public override SizeF TrimSize(Graphics gr)
        {
            // The height is used for both sides, so the trimmed box is square.
            float size = Size(gr).Height;
            return new SizeF(size, size);
        }

        public override float DrawedWidth(Graphics gr)
        {
            float w = 0.0f;
            // The first computed width is kept in W and returned from then on, even if the policy
            // or cell later changes.
            if (W != null) return W.Value;

            if (widthPolicy_ == SizePolicy.ExtendByParent)
            {
                w = CellRectangle(gr).Width;
            }
            else
            {
                // Any policy other than ExtendByParent uses the symbol's height as the width,
                // which keeps the box square.
                w = gr.MeasureString(symbol_.ToString(), Style.Font).Height;
            }

            W = new FloatEx(w);
            return w;
        }

        public override float DrawedHeight(Graphics gr)
        {
            float h = 0.0f;
            if (H != null) return H.Value;

            if (heightPolicy_ == SizePolicy.ExtendByParent)
            {
                h = CellRectangle(gr).Height;
            }
            else
            {
                h = gr.MeasureString(symbol_.ToString(), Style.Font).Height;
            }

            H = new FloatEx(h);
            return h;
        }

        public override List<PreparedPrint.Item> PrintItems(Graphics gr)
        {
            List<PreparedPrint.Item> list = new List<PreparedPrint.Item>();
            
            PreparedPrint.Item cellItem = PrintCellRect(gr);
            list.Add(cellItem);

            PreparedPrint.Rect pr = PrintRect(gr);
            // Sets a hairline border of 0.01 whatever the style says, so the box outline is drawn.
            pr.outerBorderWidth_ = 0.01f;
            list.Add(pr);

            // An unchecked box prints a space, so the text element is still added.
            PreparedPrint.Text print_text = new PreparedPrint.Text((checked_ ? symbol_ : ' ').ToString(), Style);
            print_text.Format.Alignment = StringAlignment.Center;
            print_text.ZOrder = ZOrder;
            RectangleF rect = DrawedRectangle(gr);
            SizeF size = Size(gr);
            // Shifts the text right by half of height minus width; for example, height 14 and
            // width 10 move it by 2.
            rect.X += (size.Height - size.Width) / 2;
            print_text.Rectangle = rect;
            list.Add(print_text);

            return list;
        }
    }

    public class Text : Item
    {
        private string text_ = "";

        public Text(string text, string style)
        {
            style_ = new Style(style);
            text_ = text;
        }

        public override SizeF TrimSize(Graphics gr)
        {
            SizeF size = gr.MeasureString(text_, Style.Font, CellRectangle(gr).Size);
            size.Width += WidthPadding * 2;
            return size;
        }

        public override float DrawedWidth(Graphics gr)
        {
            if (W != null) return W.Value;

            // Without a table, or with Fixed, the preset width_ is used as it stands.
            if (table_ == null || widthPolicy_ == SizePolicy.Fixed)
            {
                W = new FloatEx(width_);
                return width_;
            }
            
            if (widthPolicy_ == SizePolicy.ExtendByParent)
            {
                // Spans from the left edge of the first spanned column to the right edge of the
                // last; Col 1 with ColSpan 2 uses columns 1 and 2.
                float left = table_.Columns[Col].DrawedLeft(gr);
                float right = table_.Columns[Col + ColSpan - 1].DrawedLeft(gr) + table_.Columns[Col + ColSpan - 1].DrawedWidth(gr);
                float sz = (right - left);

                W = new FloatEx(sz);
                return sz;
            }

            // Natural single-line width plus padding on both sides.
            float w = WidthPadding * 2 + gr.MeasureString(text_, Style.Font).Width;

            if (widthPolicy_ == SizePolicy.Autosize)
            {
                W = new FloatEx(w);
                return w;
            }

            if (widthPolicy_ == SizePolicy.Grow)
            {
                // Grow keeps the larger value; a natural width of 80 and a width_ of 100 give 100.
                W = new FloatEx(Math.Max(w, width_));
                return W.Value;
            }

            throw new Exception("unknown width policy of text");
        }

        public override float DrawedHeight(Graphics gr)
        {
            if (H != null) return H.Value;

            if (table_ == null || heightPolicy_ == SizePolicy.Fixed)
            {
                H = new FloatEx(height_);
                return height_;
            }
            
            if (heightPolicy_ == SizePolicy.ExtendByParent)
            {
                float h = CellRectangle(gr).Height;
                H = new FloatEx(h);
                return h;
            }

            // Measures the wrapped height at the drawn width, so this calls DrawedWidth and may
            // store W first.
            float sz = gr.MeasureString(text_, Style.Font, new SizeF(DrawedWidth(gr), 100.0f)).Height;
            if (heightPolicy_ == SizePolicy.Autosize)
            {
                H = new FloatEx(sz);
                return sz;
            }

            if (heightPolicy_ == SizePolicy.Grow)
            {
                H = new FloatEx(Math.Max(sz, height_));
                return H.Value;
            }

            throw new Exception("unknown height policy of text");
        }

        public override List<PreparedPrint.Item> PrintItems(Graphics gr)
        {
            List<PreparedPrint.Item> list = new List<PreparedPrint.Item>();
            
            // Items are listed as cell rectangle, then border, then text; the text takes the
            // item's ZOrder.
            PreparedPrint.Item cellItem = PrintCellRect(gr);
            list.Add(cellItem);
            
            PreparedPrint.Rect pr = PrintRect(gr);
            list.Add(pr);

            PreparedPrint.Text print_text = new PreparedPrint.Text(text_, Style);
            print_text.ZOrder = ZOrder;
            print_text.Rectangle = DrawedRectangle(gr) ;
            list.Add(print_text);

            return list;
        }
    }
}
