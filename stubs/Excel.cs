// Stand-in for the Microsoft Excel interop (Microsoft.Office.Interop.Excel), which needs Excel on
// Windows: it keeps the cells that the program sets and, when the columns are fitted (the last
// step of an export), writes what Excel would show to a CSV file in the temp folder, saying where.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Microsoft.Office.Interop.Excel
{
    public class Application
    {
        public bool Visible { get; set; }
        public Workbooks Workbooks { get; } = new Workbooks();
    }

    public class ApplicationClass : Application
    {
    }

    public class Workbooks
    {
        public Workbook Add(object template)
        {
            // The template is ignored.
            return new Workbook();
        }
    }

    public class Workbook
    {
        public object ActiveSheet { get; } = new Worksheet();
    }

    public class Worksheet
    {
        internal Dictionary<Tuple<int, int>, object> cells_ = new Dictionary<Tuple<int, int>, object>();

        public string FileName { get; } = Path.Combine(Path.GetTempPath(), "Excel-" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".csv");

        public Range Cells { get { return new Range(this, 1, 1); } }

        // "A1" or "A1", "E1": the cells from the first to the last
        public Range get_Range(object first, object last = null)
        {
            // Ignores last, so the range is the single cell first; Excel's get_Range covers the
            // block from first to last.
            return new Range(this, Row((string)first), Column((string)first));
        }

        static int Row(string cell)
        {
            return Convert.ToInt32(new string(cell.Where(char.IsDigit).ToArray()));
        }

        static int Column(string cell)
        {
            return cell.Where(char.IsLetter).Aggregate(0, (n, c) => n * 26 + char.ToUpper(c) - 'A' + 1);
        }

        internal void Save()
        {
            int rows = cells_.Keys.Select(k => k.Item1).DefaultIfEmpty(0).Max();
            int cols = cells_.Keys.Select(k => k.Item2).DefaultIfEmpty(0).Max();
            List<string> lines = new List<string>();
            for (int r = 1; r <= rows; r++)
            {
                lines.Add(string.Join(",", Enumerable.Range(1, cols).Select(c =>
                {
                    object v;
                    string s = cells_.TryGetValue(Tuple.Create(r, c), out v) && v != null ? v.ToString() : "";
                    return "\"" + s.Replace("\"", "\"\"") + "\"";
                })));
            }
            File.WriteAllLines(FileName, lines);
            Console.WriteLine("Excel sheet written to " + FileName);
        }
    }

    public class Range
    {
        private Worksheet sheet_;
        private int row_;
        private int column_;

        internal Range(Worksheet sheet, int row, int column)
        {
            sheet_ = sheet;
            row_ = row;
            column_ = column;
        }

        public object this[object row, object column]
        {
            get { return new Range(sheet_, row_ + Convert.ToInt32(row) - 1, column_ + Convert.ToInt32(column) - 1); }
            set { sheet_.cells_[Tuple.Create(row_ + Convert.ToInt32(row) - 1, column_ + Convert.ToInt32(column) - 1)] = value; }
        }

        public Font Font { get; } = new Font();
        public object NumberFormat { get; set; }
        /// <summary>
        /// Gives the same range, unlike Excel, which gives the whole column.
        /// </summary>
        public Range EntireColumn { get { return this; } }

        public void AutoFit()
        {
            sheet_.Save();
        }
    }

    public class Font
    {
        /// <summary>
        /// Kept but never written to the file, unlike Excel, which makes the text bold.
        /// </summary>
        public object Bold { get; set; }
    }
}
