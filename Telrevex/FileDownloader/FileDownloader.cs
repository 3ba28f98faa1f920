/*
 * Sends a file download to one of two downloaders, each created on first use, depending on whether
 * the server path uses an HTTPS scheme. It records which downloader is active so that Stop can
 * cancel it. Initialize passes connection settings, parsed numeric limits, a logger and a UNC
 * authenticator to both downloaders. ProgressClass polls an HTTPS downloader and prints its
 * progress to the console, and myReverserClass orders download beans by server path.
 */
using System;
using System.Collections;
using System.Threading;
using Telrevex.ConnectionSettings;
using Telrevex.Util.Log;
using Telrevex.UNC_Authenticator;

namespace Telrevex.FileDownloader
{
	class ProgressClass
	{
		/// <summary>
		/// Blocks the calling thread, polling every 500 ms until Progress reaches 100, then waits
		/// for a line of console input. Byte counts are printed only once TotalBytes is non-zero.
		/// </summary>
		public ProgressClass(HttpsFileDownloader downloader)
		{
			try
			{
				Console.WriteLine("Start: " + downloader.Progress);

				while(downloader.Progress < 100)
				{
					Console.Write("Progress: " + downloader.Progress + "%. ");

					if(downloader.TotalBytes != 0)
						Console.Write(downloader.DownloadedBytes + " / " + downloader.TotalBytes);
				
					Console.WriteLine();
					Thread.Sleep(500);
				}
			}
			catch(Exception ex)
			{
				Console.WriteLine(ex.Message + ", " + ex.StackTrace);
				Console.ReadLine();
			}
			Console.WriteLine("Fuera del while");
			Console.ReadLine();
		}
	}

	public class GenerateDownloader:IGeneralDownloader
	{
		protected HttpsFileDownloader httpsDownloader = null;
		protected IndexRepositoryDownloader localDownloader = null;
		private enum DOWNLOAD_STATES {IDLE, HTTPS_DOWNLOADING, LOCAL_DOWNLOADING};
		private DOWNLOAD_STATES down_state = DOWNLOAD_STATES.IDLE;
		/// <summary>
		/// Passed to the local downloader's constructor, so it only takes effect when set before
		/// LocalDownloader is first read.
		/// </summary>
		private bool needCheckCRC = true;

		public GenerateDownloader(bool checkLocalCRC)
		{
			needCheckCRC = checkLocalCRC;
		}

		protected HttpsFileDownloader HttpsDownloader
		{
			get
			{
				if(httpsDownloader == null)
					httpsDownloader = new HttpsFileDownloader();
				return httpsDownloader;
			}
		}

		protected IndexRepositoryDownloader LocalDownloader
		{
			get
			{
				if(localDownloader == null)
					localDownloader = new IndexRepositoryDownloader(needCheckCRC);
				return localDownloader;
			}
		}

		/// <summary>
		/// A failing int.Parse (null, non-numeric or overflowing text) is logged and returns false,
		/// and any settings assigned before it stay in place. For example, if httpsRetryLimit is
		/// "abc", the settings, certificates and block size are already set, but the wait time,
		/// agent, loggers and authenticator are not. An empty agent or local block size keeps that
		/// downloader's own value.
		/// </summary>
		public bool Initialize(IConnectionSettings isetting, ILogger logger, string[] pkgDomains, 
			string httpsBlockSize, string httpsRetryLimit, string httpsRetryWaitTime, string httpsAgent,
			string localBlockSize, IUncAuthenticator iunc)
		{
			try
			{
				this.HttpsDownloader.ConnectionSettingsHandler = isetting;
				this.HttpsDownloader.Certificates = pkgDomains;
				this.HttpsDownloader.BlockSize = int.Parse(httpsBlockSize);
				this.HttpsDownloader.RetryLimit = int.Parse(httpsRetryLimit);
				this.HttpsDownloader.RetryWaitTime = int.Parse(httpsRetryWaitTime);
				if(httpsAgent != null && httpsAgent.Length > 0)
					this.HttpsDownloader.UserAgent = httpsAgent;

				this.HttpsDownloader.Logger = logger;
				this.LocalDownloader.Logger = logger;
				this.LocalDownloader.Authenticator = iunc;
				if(localBlockSize != null && localBlockSize.Length > 0)
					this.LocalDownloader.BlockSize = int.Parse(localBlockSize);
			}
			catch(Exception ex)
			{
				logger.Log(Level.Severe, "An error ocurred while getting values from the Environment Manager. The default values will be used for the downloads", ex);
				return false;
			}
			return true;
		}

		/// <summary>
		/// The state is written under the same lock that Stop reads it with.
		/// </summary>
		protected void BeginHttpsDownload()
		{
			lock(this)
			{
				down_state = DOWNLOAD_STATES.HTTPS_DOWNLOADING;
			}
		}

		protected void BeginLocalDownload()
		{
			lock(this)
			{
				down_state = DOWNLOAD_STATES.LOCAL_DOWNLOADING;
			}
		}

		protected void LeaveDownload()
		{
			lock(this)
			{
				down_state = DOWNLOAD_STATES.IDLE;
			}
		}

		public bool Download(FileToDownloadBean bean)
		{
			return this.Download(bean, null);
		}

		public bool Download(FileToDownloadBean bean, downloadingDelegate downDelegate)
		{
			if(bean == null)
				return false;

			if(bean.ServerPath.ToUpper().StartsWith("HTTPS://"))
			{
				this.BeginHttpsDownload();
				this.HttpsDownloader.GeneralDownload(bean, downDelegate);
				this.LeaveDownload();
			}
			else
			{
				this.BeginLocalDownload();
				this.LocalDownloader.GeneralDownload(bean, downDelegate);
				this.LeaveDownload();
			}
			// True only means the bean was non-null and dispatched. It does not report the
			// download's outcome.
			return true;
		}

		/// <summary>
		/// Cancels whichever downloader the state marks as active. When the state is idle, nothing
		/// happens.
		/// </summary>
		public void Stop()
		{
			lock(this)
			{
				switch(down_state)
				{
					case DOWNLOAD_STATES.HTTPS_DOWNLOADING:
						HttpsDownloader.Cancel();
						break;

					case DOWNLOAD_STATES.LOCAL_DOWNLOADING:
						LocalDownloader.Cancel();
						break;

					default:
						break;
				}
			}
		}
	}

	public class myReverserClass : IComparer  
	{
		/// <summary>
		/// Compares two beans by ServerPath, ignoring case. Objects that are not FileToDownloadBean
		/// throw InvalidCastException at the casts.
		/// </summary>
		int IComparer.Compare( Object x, Object y )  
		{
			FileToDownloadBean iFileX = (FileToDownloadBean)x ;
			FileToDownloadBean iFileY = (FileToDownloadBean)y ;

			return( (new CaseInsensitiveComparer()).Compare(iFileX.ServerPath, iFileY.ServerPath) );
		}
	}
}
