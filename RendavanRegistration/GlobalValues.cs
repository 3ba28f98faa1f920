using System;
using System.Globalization;
using System.IO;

namespace RendavanRegistration
{
	public class GlobalValues
	{
		/// <summary>
		/// The desktop shortcut that starts the program again later.
		/// </summary>
		public const string ShortcutName = "Evritra Registration.lnk";

		/// <summary>
		/// Where the downloaded eCoupon file is kept.
		/// </summary>
		public static readonly string eCouponFilePath = Path.Combine(Path.GetTempPath(), "eCoupon.txt");
	}

	public class DateEntry
	{
		/// <summary>
		/// Today's date as the registration query sends it, e.g. 20261213.
		/// </summary>
		public static string getDate()
		{
			return DateTime.Now.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
		}
	}
}
