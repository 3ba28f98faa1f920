using System.IO;
using System.Reflection;

namespace RendavanRegistration
{
	/// <summary>
	/// The form's images and icon, embedded in the program; each read gives a new stream. The art
	/// is missing, so each is a blank placeholder.
	/// </summary>
	public class ImageResources
	{
		public static Stream ThinkAppIcon { get { return load("blank.ico"); } }
		public static Stream WaitImage { get { return load("blank.png"); } }
		public static Stream NoInternetImage { get { return load("blank.png"); } }
		public static Stream eCouponImage { get { return load("blank.png"); } }
		public static Stream CheckImage { get { return load("blank.png"); } }
		public static Stream SaveImage { get { return load("blank.png"); } }
		public static Stream FailedImage { get { return load("blank.png"); } }
		public static Stream InternetImage { get { return load("blank.png"); } }

		private static Stream load(string name)
		{
			return Assembly.GetExecutingAssembly().GetManifestResourceStream("RendavanRegistration.Images." + name);
		}
	}
}
