using System;
using System.IO;

namespace ApplicationLogger
{
	/// <summary>
	/// Appends one timestamped line with its level to the log file named by the caller. Called
	/// from catch blocks and worker threads, so it never throws and writes one line at a time.
	/// </summary>
	public class Logger
	{
		private static readonly object m_lock = new object();

		public static void LogInformationMsg(string logFilePath, string sourceFile, string method, string message)
		{
			log(logFilePath, "INFORMATION", sourceFile, method, message);
		}

		public static void LogNotificationMsg(string logFilePath, string sourceFile, string method, string message)
		{
			log(logFilePath, "NOTIFICATION", sourceFile, method, message);
		}

		public static void LogErrorMsg(string logFilePath, string sourceFile, string method, string message)
		{
			log(logFilePath, "ERROR", sourceFile, method, message);
		}

		public static void LogExceptionOkMsg(string logFilePath, string sourceFile, string method, string message)
		{
			log(logFilePath, "EXCEPTION OK", sourceFile, method, message);
		}

		public static void LogExceptionBadMsg(string logFilePath, string sourceFile, string method, string message)
		{
			log(logFilePath, "EXCEPTION BAD", sourceFile, method, message);
		}

		private static void log(string logFilePath, string level, string sourceFile, string method, string message)
		{
			try
			{
				lock (m_lock)
				{
					File.AppendAllText(logFilePath, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " [" + level + "] "
						+ sourceFile + " " + method + ": " + message + Environment.NewLine);
				}
			}
			catch
			{
			}
		}
	}
}
