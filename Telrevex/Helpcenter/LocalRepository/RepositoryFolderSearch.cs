/*
 * Collects package descriptors from a repository folder tree. It reads the tree either through
 * UNCAuthenticator.UNCConnector or through System.IO, depending on two UNCAuthenticator flags
 * checked on every call. GetPackagesFromFolder walks each subfolder of the share with FindFile,
 * which adds the xml files named after their folder to the shared static FileList. FindFile goes
 * deeper only where a folder has no such file. GetPackages instead lists every xml file, of the
 * top folder alone or of the whole tree, through System.IO only. Logger must be set before
 * GetPackagesFromFolder runs, since its helpers log without checking it.
 */
using System;
using System.IO;
using System.Collections;
using System.Xml.XPath;
using Telrevex.Helpcenter.Quest;
using System.Globalization;
using Telrevex.Util.Log;
using System.Windows.Forms;
using Telrevex.UNC_Authenticator;
using UNCRemoting;

namespace Telrevex.Helpcenter.LocalRepository
{
	public class RepositoryFolderSearch 
	{
		private static ILogger logger=null; 
		public static ILogger Logger
		{
			get{return logger;}
			set{logger=value;}
		}

		private const string XML_EXTENSION=".xml";
		/// <summary>
		/// Reset at the start of each GetPackagesFromFolder call and appended to by every FindFile
		/// level of that search.
		/// </summary>
		private static ArrayList FileList;
		public static String CurrentSearchingFolder=null;
		/// <summary>
		/// FindFile calls this with each folder path just before listing its files; null means no
		/// notification.
		/// </summary>
		public static searchingFolderDelegate sfolderDelegate=null;

		private static string[] GetDirectoryFromShareFolder(string folderName)
		{
			string[] folders=new string[0];
			// The connector is used only when ConnectFromConnector is true and ConnectFromMapDrv
			// is false; any other combination reads the path through System.IO.
			if (UNCAuthenticator.ConnectFromConnector && !UNCAuthenticator.ConnectFromMapDrv)
			{
				Connector conn=UNCAuthenticator.UNCConnector;
				// The connector answers through Current after DoEvent, so these two calls must
				// stay in this order.
				conn.DoEvent(UNCAction.GetDirectory, folderName);
				FileOrFolderStatus fileOrFolderStatus = conn.Current as FileOrFolderStatus;
				folders=fileOrFolderStatus.Folders;
			}
			else
				folders=System.IO.Directory.GetDirectories(folderName);
			logger.Log(Level.Fine, "get sub folder of share folder: " + folderName + "\n\rconnectFromConnector = " + UNCAuthenticator.ConnectFromConnector.ToString() + "\n\rconnectFromMapDrv = " + UNCAuthenticator.ConnectFromMapDrv.ToString());
			return folders;
		}
		
		public static Descriptor[] GetPackagesFromFolder(string shareName)
		{
			// Only the share's direct subfolders are searched; xml files lying in the share folder
			// itself are not considered.
			string[] dirs = GetDirectoryFromShareFolder(shareName); 
			FileList = new ArrayList();

			// No subfolders gives null rather than an empty array, so callers must handle both.
			if (dirs.Length == 0)
			{
				logger.Log(Level.Severe, "The local repository folder is empty, an exception is going to be thrown");
				return null;
			}
				
			for (int i=0;i<dirs.Length;i++)
			{
				// A failure in one subfolder is logged and skipped so the others are still
				// searched; descriptors that subfolder added before failing stay in the list.
				try
				{
					FindFile(dirs[i],shareName); 					
				}
				catch (Exception e)
				{
					logger.Log(Level.Severe, "An error ocurred while accesing a directory under " + shareName + " for the directory " + dirs[i]);
					Console.WriteLine("An error ocurred while accesing the repository contents. Message->" + e.Message);
				}
			}
			return FileList.ToArray(typeof(Descriptor)) as Descriptor[];
		}


		private static string[] FilesInFolder(string folder)
		{
			string[] files=new string[0];
			if (UNCAuthenticator.ConnectFromConnector && !UNCAuthenticator.ConnectFromMapDrv)
			{
				Connector conn=UNCAuthenticator.UNCConnector;
				conn.DoEvent(UNCAction.GetFile, folder);
				FileOrFolderStatus fileOrFolderStatus = conn.Current as FileOrFolderStatus;
				files=fileOrFolderStatus.Files;
			}
			else
				files=System.IO.Directory.GetFiles(folder);
			logger.Log(Level.Fine, "get files from a folder: " + folder + "\n\rconnectFromConnector = " + UNCAuthenticator.ConnectFromConnector.ToString() + "\n\rconnectFromMapDrv = " + UNCAuthenticator.ConnectFromMapDrv.ToString());
			return files;
		}

		private static string[] ChildFoldersInFolder(string folder)
		{
			string[] foldersInFolder=new string[0];
			if (UNCAuthenticator.ConnectFromConnector && !UNCAuthenticator.ConnectFromMapDrv)
			{
				Connector conn=UNCAuthenticator.UNCConnector;
				conn.DoEvent(UNCAction.GetDirectory, folder);
				FileOrFolderStatus fileOrFolderStatus = conn.Current as FileOrFolderStatus;
				foldersInFolder=fileOrFolderStatus.Folders;
			}
			else
				foldersInFolder=System.IO.Directory.GetDirectories(folder);
			logger.Log(Level.Fine, "get child folders from a folder: " + folder + "\n\rconnectFromConnector = " + UNCAuthenticator.ConnectFromConnector.ToString() + "\n\rconnectFromMapDrv = " + UNCAuthenticator.ConnectFromMapDrv.ToString());
			return foldersInFolder;
		}

		/// <summary>
		/// Adds the xml files of the current folder whose names start with the folder name;
		/// if none is found, the search continues with the child folders
		/// </summary>
		/// <param name="folder">String with the folder information</param>
		private static void FindFile(string folder, string shareName)
		{
			if(sfolderDelegate !=null)
				sfolderDelegate(folder);
			ArrayList Files = new ArrayList(FilesInFolder(folder));
			Descriptor descriptor = new Descriptor();
			bool fileFound=false; 
			foreach (string file in Files)
			{
				string extension = string.Empty;				
				descriptor = new Descriptor();
				string fullname=string.Empty;
				string fileShortName=string.Empty;
				int filesize = 0;
				if (UNCAuthenticator.ConnectFromConnector && !UNCAuthenticator.ConnectFromMapDrv)
				{
					Connector conn=UNCAuthenticator.UNCConnector;
					conn.DoEvent(UNCAction.GetFileStatus, file);
					FileStatus fileStatus = conn.Current as FileStatus;
					extension = fileStatus.Extension;
					filesize = (int)fileStatus.FileSize;
					fullname = fileStatus.FullName;
					fileShortName = fileStatus.FileShortName;
				}
				else
				{
					FileInfo fi = new FileInfo(file);
					extension = fi.Extension;
					filesize = (int)fi.Length;
					fileShortName = fi.Name;
					fullname = fi.FullName;
				}
				// The extension is compared lower-cased, so "A.XML" qualifies.
				if (extension.ToLower(CultureInfo.InvariantCulture)==XML_EXTENSION)
				{
					// The match key is the folder's last path segment: in folder ...\pkg01,
					// "PKG01_EN.xml" is taken and "readme.xml" is not. With a trailing separator
					// the segment is empty, and every xml file there matches.
					string[] folderNames=folder.Split(Path.DirectorySeparatorChar);
					string folderNameorLastFolder=folderNames[folderNames.Length -1];
					if (fileShortName.ToLower(CultureInfo.InvariantCulture).StartsWith(folderNameorLastFolder.ToLower(CultureInfo.InvariantCulture)))
					{
						if (logger.IsLoggeable(Level.Fine))
							logger.Log(Level.Fine, "Adding to candidate list->" + fullname);
						descriptor = new Descriptor();
						// Url drops as many leading characters as shareName has, without comparing
						// them. Share \\srv\Repo\ (11 characters) and file \\srv\repo\pkg\pkg.xml
						// give pkg\pkg.xml, then \pkg\pkg.xml; FileName keeps its original case.
						fullname = fullname.ToLower(CultureInfo.InvariantCulture);
						string rootLocation=shareName.ToLower(CultureInfo.InvariantCulture);
						descriptor.Size = filesize;
						descriptor.FileName=fileShortName;
						descriptor.Url = fullname.Substring(rootLocation.Length);
						descriptor.Url  = descriptor.Url.StartsWith("\\") ? descriptor.Url : "\\"+ descriptor.Url;
						FileList.Add(descriptor);
						fileFound = true;
					}
				}
			}
			// Descent stops at a folder holding a match, so that folder's subfolders are never
			// searched; folders without a match are searched all the way down.
			if (!fileFound)
			{
				string[] childFolders=ChildFoldersInFolder(folder);
				foreach(string folderSingle in childFolders)
					FindFile(folderSingle,shareName); 
			}
		}

		//Search Files in the Directory.
		private static ArrayList GetFiles(string shareName)
		{
			// Non-recursive, System.IO only; Url is the whole lower-cased path and FileName is
			// lower-cased, unlike the share-relative Url from FindFile.
			ArrayList descriptors=new ArrayList();
			Descriptor descriptor = new Descriptor();
			DirectoryInfo currentDirectory = new DirectoryInfo(shareName);
			ArrayList Files = new ArrayList(currentDirectory.GetFiles());
			foreach (FileInfo file in Files)
				if ( string.Compare(file.Extension,XML_EXTENSION,true,CultureInfo.InvariantCulture)==0)
				{
					descriptor = new Descriptor();
					descriptor.Url = file.FullName.ToLower(); 
					descriptor.Size = (int)file.Length;
					descriptor.FileName=file.Name.ToLower();
					descriptors.Add(descriptor);
				}
			
			return descriptors;
		}
	
		//Search any Files under the shareName in the sub Folders.
		public static ArrayList GetPackagesFromSubfolder(string shareName, ArrayList descriptorList)
		{
			// Pre-order walk: a folder's own xml files are appended before its subfolders are
			// visited, all into the one list passed down and returned.
			string[] subFolders = Directory.GetDirectories(shareName);

			descriptorList.AddRange(GetFiles(shareName));
			foreach(string sharePath in subFolders)
				descriptorList = GetPackagesFromSubfolder(sharePath, descriptorList);
			return descriptorList;
		}
		public static Descriptor[] GetPackages(string shareName,bool searchPackageInSubfolder)
		{
			// False lists only the top folder, true the whole tree; every xml file is taken
			// regardless of name, and an empty result is an empty array, not null.
			ArrayList descriptorList=new ArrayList();
			if (!searchPackageInSubfolder)
				descriptorList = GetFiles(shareName);
			else
				descriptorList = GetPackagesFromSubfolder(shareName, new ArrayList());  // search from the sub folders.
			return descriptorList.ToArray(typeof(Descriptor)) as Descriptor[];
		}	
	}
}
