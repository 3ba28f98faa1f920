namespace Telrevex.FileDownloader
{
	/// <summary>
	/// Status of a file to download: in the queue (the default), downloading, already downloaded.
	/// </summary>
	public enum DownloadStatus
	{
		InQueue = 0,
		Downloading = 1,
		Downloaded = 2
	}
}
