/*
 * Supplies the twelve month names, January first, as one static array shared by every caller.
 */
namespace DataModel
{
	public class Months
	{
		private static string[] monthNames_ = new string[]
		{
			"January", "February", "March", "April", "May", "June",
			"July", "August", "September", "October", "November", "December"
		};

		public static string[] MonthNames { get { return monthNames_; } }
	}
}
