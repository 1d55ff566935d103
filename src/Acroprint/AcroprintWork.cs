/*
 * Splits a date range into weeks that run Monday to Sunday, cut off at the ends of the range.
 */
using System;
using System.Data.SqlClient;
using System.Drawing.Imaging;
using System.Collections.Generic;

using Excel = Microsoft.Office.Interop.Excel;

using Common;
using Staff;
using Sql;
using NEW_EMP;
using Utils.UI;

namespace Acroprint
{
	public class AcroprintWork
	{
		/// <summary>
		/// Returns a flat list where each pair is a week's first and last date. From Wednesday to
		/// the next Tuesday it gives Wed, Sun, Mon, Tue. At the last day, an odd count closes the
		/// open week; an even count adds that day twice as a one-day week.
		/// </summary>
		public static List<DateTime> SplitByWeeks(DateTime from, DateTime to)
		{
			List<DateTime> result = new List<DateTime>();

			for (DateTime dt = from; dt <= to; dt = dt.AddDays(1))
			{
				if (dt == from)
				{
					result.Add(dt.Date);

					if (dt.DayOfWeek == DayOfWeek.Sunday || dt.Date == to)
						result.Add(dt.Date);
				}
				else if (dt == to)
				{
					if (result.Count % 2 != 0)
					{
						result.Add(dt.Date);
					}
					else
					{
						result.Add(dt.Date);
						result.Add(dt.Date);
					}
				}
				else if (dt.DayOfWeek == DayOfWeek.Monday || dt.DayOfWeek == DayOfWeek.Sunday)
				{
					result.Add(dt.Date);
				}
			}

			return result;
		}

		public static void ImportEmployees(ProgressForm frm)
		{
		}
	}
}
