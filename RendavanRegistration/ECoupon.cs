using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using ApplicationLogger;

namespace RendavanRegistration
{
	/// <summary>
	/// The eCoupon offered after registration. Its file is plain text, one line each:
	/// "Message: ...", "URL: ...", "Code: ...".
	/// </summary>
	public class ECoupon
	{
		public string Message;
		public string URL;
		public string Code;
	}

	public class ECouponTools
	{
		/// <summary>
		/// Whether the eCoupon file can be had from the server.
		/// </summary>
		public static bool IsAvailable(string url)
		{
			return url != null && NetworkTools.IsWebResourceAvailable(url);
		}
	}

	public class ECouponFileReader
	{
		private string m_path;

		public ECouponFileReader(string path)
		{
			m_path = path;
		}

		/// <summary>
		/// Fills the coupon from the file; false when the file can't be read or lacks a field.
		/// </summary>
		public bool LoadECoupon(ECoupon coupon)
		{
			try
			{
				foreach (string line in File.ReadAllLines(m_path))
				{
					int colon = line.IndexOf(':');
					if (colon < 0)
						continue;
					string value = line.Substring(colon + 1).Trim();
					switch (line.Substring(0, colon).Trim())
					{
						case "Message": coupon.Message = value; break;
						case "URL": coupon.URL = value; break;
						case "Code": coupon.Code = value; break;
					}
				}
				return !string.IsNullOrEmpty(coupon.Message) && !string.IsNullOrEmpty(coupon.URL) && !string.IsNullOrEmpty(coupon.Code);
			}
			catch (Exception e)
			{
				Logger.LogExceptionBadMsg(RegistryValues.LogFilePath, "ECoupon.cs", "LoadECoupon",
					"Source = " + e.TargetSite + " Message = " + e.Message);
				return false;
			}
		}
	}

	public class ECouponFileWriter
	{
		/// <summary>
		/// Writes the coupon in the format ECouponFileReader reads; an existing file is replaced
		/// only with overwrite.
		/// </summary>
		public static bool WriteECopuonToFile(ECoupon coupon, string path, bool overwrite)
		{
			try
			{
				if (coupon == null || (!overwrite && File.Exists(path)))
					return false;
				File.WriteAllLines(path, ECouponFilePrinter.Lines(coupon));
				return true;
			}
			catch (Exception e)
			{
				Logger.LogExceptionBadMsg(RegistryValues.LogFilePath, "ECoupon.cs", "WriteECopuonToFile",
					"Source = " + e.TargetSite + " Message = " + e.Message);
				return false;
			}
		}
	}

	public class ECouponFilePrinter
	{
		internal static string[] Lines(ECoupon coupon)
		{
			return new string[] { "Message: " + coupon.Message, "URL: " + coupon.URL, "Code: " + coupon.Code };
		}

		/// <summary>
		/// Prints message, URL and code on the default printer; false when printing fails.
		/// </summary>
		public static bool PrintECoupon(ECoupon coupon)
		{
			try
			{
				using (PrintDocument document = new PrintDocument())
				using (Font font = new Font("Arial", 11))
				{
					document.DocumentName = "eCoupon";
					document.PrintPage += delegate(object sender, PrintPageEventArgs e)
					{
						e.Graphics.DrawString(string.Join(Environment.NewLine + Environment.NewLine, Lines(coupon)), font,
							Brushes.Black, e.MarginBounds);
					};
					document.Print();
				}
				return true;
			}
			catch (Exception e)
			{
				Logger.LogExceptionBadMsg(RegistryValues.LogFilePath, "ECoupon.cs", "PrintECoupon",
					"Source = " + e.TargetSite + " Message = " + e.Message);
				return false;
			}
		}
	}
}
