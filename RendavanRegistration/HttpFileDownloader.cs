using System;
using System.Net;
using System.Threading;
using ApplicationLogger;

namespace RendavanRegistration
{
	/// <summary>
	/// Downloads one file over HTTP on a worker thread and raises FileDownloaded when done.
	/// </summary>
	public class HttpFileDownloader
	{
		public event HttpFileDownloadCompltedDelegate FileDownloaded;

		private string m_url;
		private string m_localPath;
		private Thread m_downloadThread = null;

		public HttpFileDownloader(string url, string localPath)
		{
			m_url = url;
			m_localPath = localPath;
		}

		public void DownloadFile()
		{
			m_downloadThread = new Thread(new ThreadStart(download));
			m_downloadThread.IsBackground = true;
			m_downloadThread.Start();
		}

		/// <summary>
		/// A canceled download raises no FileDownloaded.
		/// </summary>
		public void cancelDownload()
		{
			if (m_downloadThread != null)
				m_downloadThread.Abort();
		}

		/// <summary>
		/// Raised on the worker thread; DownloadSuccessful is false on any failure.
		/// </summary>
		private void download()
		{
			bool success = false;
			try
			{
				using (WebClient client = new WebClient())
				{
					client.DownloadFile(m_url, m_localPath);
				}
				success = true;
			}
			catch (ThreadAbortException)
			{
				return;
			}
			catch (Exception e)
			{
				Logger.LogExceptionBadMsg(RegistryValues.LogFilePath, "HttpFileDownloader.cs", "download",
					"Source = " + e.TargetSite + " Message = " + e.Message);
			}
			if (FileDownloaded != null)
				FileDownloaded(new HttpDownloadCompleteEventArgs(success, m_localPath));
		}
	}

	public class HttpDownloadCompleteEventArgs
	{
		private bool m_downloadSuccessful;
		private string m_fileDownloadPath;

		public HttpDownloadCompleteEventArgs(bool downloadSuccessful, string fileDownloadPath)
		{
			m_downloadSuccessful = downloadSuccessful;
			m_fileDownloadPath = fileDownloadPath;
		}

		public bool DownloadSuccessful
		{
			get { return m_downloadSuccessful; }
		}

		public string FileDownloadPath
		{
			get { return m_fileDownloadPath; }
		}
	}
}
