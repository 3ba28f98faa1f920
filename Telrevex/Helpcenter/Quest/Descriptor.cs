/*
 * Holds one package's metadata as plain settable properties with no checks. It is filled both by
 * repository folder searches and by parsed query replies.
 */
namespace Telrevex.Helpcenter.Quest
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Text;

	public class Descriptor
	{
		#region Fields
		private string fileName;
		private string fileDescription;
		private string version;
		private string releaseDate;
		private int size;
		private string url;
		private string mode;
		/// <summary>
		/// DisplayLicense starts as "Display"; every other string starts null and Size starts at 0.
		/// </summary>
		private string displayLicense="Display";
		#endregion


		public Descriptor(){}

		#region Properties
		public string FileDescription
		{
			get{return fileDescription;}
			set{fileDescription = value;}
		}
	
		public string FileName
		{
			get{return fileName;}
			set{fileName = value;}
		}
	
		public string Mode
		{
			get{return mode;}
			set{mode = value;}
		}
	
		public string ReleaseDate
		{
			get{return releaseDate;}
			set{releaseDate = value;}
		}
	
		public int Size
		{
			get{return size;}
			set{size = value;}
		}
	
		public string Url
		{
			get{return url;}
			set{url = value;}
		}
	
		public string Version
		{
			get{return version;}
			set{version = value;}
		}
		
		public string DisplayLicense
		{
			get{return displayLicense;}
			set{displayLicense=value;}
		}
		#endregion

		/// <summary>
		/// Lists every property except DisplayLicense, each on a line that begins with a newline;
		/// null values print as empty text.
		/// </summary>
		public override string ToString(){
			StringBuilder sb = new StringBuilder();
			sb.Append("\nFileName: " + FileName);
			sb.Append("\nFileDescription: " + FileDescription);
			sb.Append("\nMode: " + Mode);
			sb.Append("\nReleaseDate: " + ReleaseDate);
			sb.Append("\nSize: " + Size);
			sb.Append("\nUrl: " + Url);
			sb.Append("\nVersion: " + Version);
			return sb.ToString();	
		}
		
	}
}
