/*
 * Builds an 8.5 x 11 inch white page at 300 DPI holding up to eight badges, two columns by four
 * rows. They come from list entries start through start+7.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using Sql;
using TELBELIA.Report.PrintService.Common;
using NEW_EMP;

namespace Reports
{
	public class EmployeeBadge
	{
		public static Image BadgePage35225(Badge35225 badge, Employee[] list, int start, string title)
		{
			Image img = new Bitmap(2550, 3300, PixelFormat.Format24bppRgb);
			(img as Bitmap).SetResolution(300, 300);
			Graphics g = Graphics.FromImage(img);

			g.Clear(Color.White);

			// The slot comes from row i/2 and column i%2. For i=5 that is row 2, column 1, at
			// (0.75+3.5)*300 = 1275 and (1+4.5)*300 = 1650 pixels. Slots past the list's end stay
			// blank.
			for (int i = 0; i < 8; i++)
			{
				int row = i / 2;
				int col = i % 2;

				Employee ee = start + i < list.Length ? list[start + i] : null;
				if (ee != null)
				{
					int l = (int)((.75 + 3.5 * col) * img.HorizontalResolution);
					int t = (int)((1 + 2.25 * row) * img.VerticalResolution);

					string name = string.Format(badge.NameTemplate, ee.FirstName, ee.LastName);
					Image im = badge.Make(name, title, EmpPicture.Get(ee.Id));
					if (im != null)
					{
						g.DrawImage(im, l, t);
					}
				}
			}
			g.Dispose();

			return img;
		}
	}
}
