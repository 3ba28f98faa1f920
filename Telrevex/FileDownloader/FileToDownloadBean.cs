using System;
using System.IO;
namespace Telrevex.FileDownloader
{
	public class DownloadException : System.Exception {
		/*
		 *	Checked Exception generated in case of failure to the download process.
		 */
		public DownloadException () : base() {
		}
		/*
		 *	@param msg Exception message to say the reason of the error
		 */
		public DownloadException (string msg) : base (msg) {	
		}
		public DownloadException (string msg, Exception inner) : base (msg, inner) {	
		}
	}
	[Serializable]
	public class FileToDownloadBean : System.Object {
		//	var fields
		private string serverPath;
		//	URl of the file on a web server
		private string localPath;
		//	Class to manage the file to download on a FTP server or on a Web server. A file is composed by:
		//	local path (where to download the file), remote path(where to find to punt to download the file)
		//	status of the download (if is in the queue, is downloading, is already downloaded), CRC (in order to
		//	verify the download process) and size
		private DownloadStatus status;
		private string crc;
		private long size;
		/// <summary>
		/// Starts empty rather than null, unlike the other strings, which stay null until set.
		/// </summary>
		private string repositoryLocation = System.String.Empty;
		public FileToDownloadBean () {
		}
		/*========================== Getter and Setter */
		/*
		*	@return URL where the file can be found
		*/
		public string ServerPath {
			get {
				return this.serverPath; 
			}
			set {
				this.serverPath = value; 
			}
		}
		/*
		*	@return URL where to save the downloaded file
		*/
		public string LocalPath {
			get {
				return this.localPath; 
			}
			set {
				this.localPath = value; 
			}
		}
		/*
		*	@return Get the temp path where to save the downloaded file
		*/
		public string TempLocalPath{
			// Every read creates the session folder and a subfolder on disk if they are missing,
			// so even logging or comparing this value touches the file system.
			get{
				string tempDirMame = @"C:\RendavanSession";
				if(!Directory.Exists(tempDirMame))Directory.CreateDirectory(tempDirMame);
				// Only the last folder of LocalPath is kept, so "c:\test\1tre622\1tre622.xml" maps
				// to "C:\RendavanSession\1tre622\1tre622.xml". Two files whose parent folders share a
				// name share one temp folder.
				string currentTempDir = Path.GetFileName(Path.GetDirectoryName(localPath));
				string newResultDir = Path.Combine(tempDirMame,currentTempDir);
				if(!Directory.Exists(newResultDir))Directory.CreateDirectory(newResultDir);
				// LocalPath must be set first, because a null path gives null names here and
				// Path.Combine then throws.
				string resultFileName = Path.GetFileName(localPath);
				string completePath = Path.Combine(newResultDir,resultFileName);
				return completePath;
			}
		}
		/*
		*	@return Status of the downloaded file  {@link Downloadstatus}
		*/
		public DownloadStatus Status {
			get {
				return this.status; 
			}
			set {
				this.status = value; 
			}
		}
		/*
		*	@return CRC of the file downloaded used to validate the download process
		*/
		public string CRC {
			get {
				return this.crc; 
			}
			set {
				this.crc = value; 
			}
		}
		/*
		*	@return Size of the downloaded file
		*/
		public long Size {
			get {
				return this.size; 
			}
			set {
				this.size = value;
			}
		}
		public string RepositoryLocation {
			get {
				return this.repositoryLocation;
			}
			set {
				this.repositoryLocation = value;
			}
		}

		/// <summary>
		/// Fields still unset print as empty text, and Status prints its enum name.
		/// </summary>
		public override string ToString () {
			return "URL: " + ServerPath + " , Local destination: " + LocalPath + " , Size: " + Size + " , CRC: " + CRC + " , Status: " + Status;
		}
		/// <summary>
		/// Console demo showing the text form before any field is set, after the paths are set, and
		/// once the whole entry is filled in.
		/// </summary>
		public static void  Main () {
			FileToDownloadBean currentFile = new FileToDownloadBean();
			System.Console.Out.WriteLine(currentFile);
			currentFile.ServerPath = "https://downloads.example/support/network/1tre622.xml";
			currentFile.LocalPath = "c:\\test\\1tre622\\1tre622.xml";
			System.Console.Out.WriteLine(currentFile);
			currentFile.Size = 12387982L;
			currentFile.CRC = "981728391737683279873981739817";
			currentFile.Status = Telrevex.FileDownloader.DownloadStatus.Downloaded;
			System.Console.Out.WriteLine(currentFile);
		}
	}
}
