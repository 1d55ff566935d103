/*
 * Loads badge templates, each a PNG card in a badge folder under the photo folder with an optional
 * same-named .txt file of key=value lines. Those lines set the photo, title and name rectangles in
 * inches, plus colours, font and alignment. All builds one template per PNG, and Ask lets the user
 * pick one of them. Init must run on a template before Make, which copies the card, draws the
 * photo or a placeholder, then the title and name, and returns the new image.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Windows.Forms;

using TELBELIA.Report.PrintService.Common;
using Utils.Dialog;

namespace Reports
{
	public class Badge35225
	{
		/// <summary>
		/// Offers every template from All in a choice dialog. Returns the chosen one, or null when
		/// the dialog does not end with OK.
		/// </summary>
		public static Badge35225 Ask
		{
			get 
			{
				List<KeyItem> ki = new List<KeyItem>();
				foreach (Badge35225 b in All)
				{
					ki.Add(new KeyItem(0, b.Name, b));
				}

				AskItem a = new AskItem(ki.ToArray());
				if (a.ShowDialog() == DialogResult.OK)
				{
					return a.KeyItemValue.Value as Badge35225;
				}

				return null;
			}
		}

		/// <summary>
		/// A missing folder gives an empty array. Each template is named and initialised from its
		/// file name without the extension.
		/// </summary>
		public static Badge35225[] All
		{
			get
			{
				List<Badge35225> list = new List<Badge35225>();
				DirectoryInfo di = new DirectoryInfo(Path(""));

				if (di.Exists)
				{
					foreach (FileInfo fi in di.GetFiles("*.png"))
					{
						Badge35225 badge = new Badge35225();
						badge.Init(fi.Name.Replace(".png", ""));
						list.Add(badge);
					}
				}

				return list.ToArray();
			}
		}

		/// <summary>
		/// Scales inches by the image's dots per inch. At 300 DPI the default photo rectangle
		/// (0.125, 0.5, 1.5, 1.5) becomes (37.5, 150, 450, 450) pixels.
		/// </summary>
		public static RectangleF Inch2Pixel(RectangleF rect, Image img)
		{
			return new RectangleF(
				rect.Left * img.HorizontalResolution,
				rect.Y * img.VerticalResolution,
				rect.Width * img.HorizontalResolution,
				rect.Height * img.VerticalResolution);
		}

		/// <summary>
		/// Layout rectangles in inches for the photo, title and name. The picrect, titlerect and
		/// namerect config lines replace them.
		/// </summary>
		private RectangleF prect = new RectangleF(0.125f, 0.5f, 1.5f, 1.5f);
		private RectangleF trect = new RectangleF(1.875f, 1.15f, 1.5f, 0.975f);
		private RectangleF nrect = new RectangleF(0, 0, 3.5f, 0.5f);
		/// <summary>
		/// Background set by Init. Make copies it, so Init must come first.
		/// </summary>
		private Image card = null;

		/// <summary>
		/// {0} receives the first name and {1} the last name when EmployeeBadge formats it.
		/// </summary>
		public string NameTemplate = "{0}, {1}";
		public string Name = "";
		public Color NameColor = Color.Black;
		public Color TitleColor = Color.Black;
		public string FontFamily = "Arial";
		public float NameSize = 20;
		public float TitleSize = 20;
		public string NameAlign = "center";
		public string TitleAlign = "center";

		/// <summary>
		/// Splits on commas and spaces, so "0.125, 0.5, 1.5, 1.5" yields four parts for X, Y, Width
		/// and Height. Any other count returns an empty rectangle. Text that is not a number throws
		/// from Convert.ToSingle.
		/// </summary>
		public static RectangleF ReadFromConfig(string s)
		{
			RectangleF r = new RectangleF();
			string[] list = s.Split(new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (list.Length == 4)
			{
				r.X = Convert.ToSingle(list[0]);
				r.Y = Convert.ToSingle(list[1]);
				r.Width = Convert.ToSingle(list[2]);
				r.Height = Convert.ToSingle(list[3]);
			}

			return r;
		}

		/// <summary>
		/// Path("") gives the badge folder itself.
		/// </summary>
		public static string Path(string filename)
		{
			return System.IO.Path.Combine(TELBELIA.Environment.Current.PhotoFolder, "badges35225", filename);
		}

		public void Init(string filename)
		{
			Name = filename;
			string filename_cfg = Path(filename) + ".txt";
			// Without a config file every setting keeps its default.
			string[] cfg = File.Exists(filename_cfg ) ? File.ReadAllLines(filename_cfg) : new string[0];
			string filename_card = Path(filename) + ".png";
			if (File.Exists(filename_card))
			{
				using (FileStream fs = new FileStream(filename_card, FileMode.Open, FileAccess.Read))
				{
					// The copy into a new Bitmap lets the stream close. An image from
					// Image.FromStream needs its stream kept open.
					using (Image image = Image.FromStream(fs)) card = new Bitmap(image);
				}
			}
			else
			{
				// With no PNG, the card is blank: 1050 x 675 pixels at 300 DPI, which is 3.5 x
				// 2.25 inches.
				card = new Bitmap(1050, 675, PixelFormat.Format16bppRgb555);
				(card as Bitmap).SetResolution(300, 300);
			}

			foreach (string line in cfg)
			{
				if (line.Trim() == "")
					continue;

				// Keys must match exactly, with no spaces around '='. A value that contains
				// another '=' splits into more parts, so the line is skipped.
				string[] ll = line.Trim().Split(new char[] { '=' });
				if (ll.Length != 2)
				{
					continue;
				}

				switch (ll[0])
				{
					case "picrect":
						prect = ReadFromConfig(ll[1]);
						break;
					case "titlerect":
						trect = ReadFromConfig(ll[1]);
						break;
					case "namerect":
						nrect = ReadFromConfig(ll[1]);
						break;
					case "nametemplate":
						// A literal backslash-n in the config becomes a line break.
						NameTemplate = ll[1].Replace("\\n", "\n");
						break;
					case "namecolor":
						NameColor = Color.FromName(ll[1]);
						break;
					case "titlecolor":
						TitleColor = Color.FromName(ll[1]);
						break;
					case "namealign":
						NameAlign = ll[1];
						break;
					case "titlealign":
						TitleAlign = ll[1];
						break;
					case "namesize":
						NameSize = Convert.ToSingle(ll[1]);
						break;
					case "titlesize":
						TitleSize = Convert.ToSingle(ll[1]);
						break;
					case "fontfamily":
						FontFamily = ll[1];
						break;
					default:
						break;
				}
			}
		}

		/// <summary>
		/// Drawing on a copy leaves the card reusable. The 300 DPI setting makes the inch
		/// rectangles map to 300 pixels per inch, whatever DPI the PNG stored.
		/// </summary>
		public Image Make(string name, string title, Image photo)
		{
			Image img = new Bitmap(card);
			(img as Bitmap).SetResolution(300, 300);

			RectangleF prect1 = Inch2Pixel(prect, img);
			RectangleF trect1 = Inch2Pixel(trect, img);
			RectangleF nrect1 = Inch2Pixel(nrect, img);

			Graphics g = Graphics.FromImage(img);

			if (photo != null)
			{
				// The whole photo is stretched into the photo rectangle.
				g.DrawImage(photo, prect1, new RectangleF(0, 0, photo.Width, photo.Height), GraphicsUnit.Pixel);
			}
			else
			{
				// A red frame with both diagonals marks the empty photo slot. The -1 keeps the
				// right and bottom edges inside.
				g.DrawRectangle(Pens.Red, prect1.Left, prect1.Top, prect1.Width - 1, prect1.Height - 1);
				g.DrawLine(Pens.Red, prect1.Left, prect1.Top, prect1.Right, prect1.Bottom);
				g.DrawLine(Pens.Red, prect1.Left, prect1.Bottom, prect1.Right, prect1.Top);
			}

			StringFormat title_fmt = new StringFormat();
			// "left" maps to Near and "right" to Far. Any other value centres the text.
			title_fmt.Alignment = TitleAlign == "left" ? StringAlignment.Near : TitleAlign == "right" ? StringAlignment.Far : StringAlignment.Center;
			using (SolidBrush brush = new SolidBrush(TitleColor)) using (FontFamily family = new FontFamily(FontFamily))
				AdjustedText.Draw(g, title, title_fmt, trect1, brush, family, TitleSize);

			StringFormat name_fmt = new StringFormat();
			name_fmt.Alignment = NameAlign == "left" ? StringAlignment.Near : NameAlign == "right" ? StringAlignment.Far : StringAlignment.Center;
			using (SolidBrush brush = new SolidBrush(NameColor)) using (FontFamily family = new FontFamily(FontFamily))
				AdjustedText.Draw(g, name, name_fmt, nrect1, brush, family, NameSize);
			g.Dispose();
			title_fmt.Dispose();
			name_fmt.Dispose();

			return img;
		}
	}
}
