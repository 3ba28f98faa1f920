/*
 * Opens a privacy statement in the user's interface language. It looks for the file
 * privacy\privacy.<language>.htm under the current working directory. For example, a French UI
 * gives privacy\privacy.fr.htm, and if that file is missing it falls back to privacy.en.htm. The
 * file is opened with the shell's default handler. Errors are logged and reported as false, not
 * thrown.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Threading;
using System.Globalization;
using ApplicationLogger;

namespace RendavanRegistration
{
	public class PrivacyStatementLauncher
	{
		private static string	m_privacyFolderPath				= null;
		private static string	m_privacyFolderName				= "privacy";
		private static string	m_privacyFileBaseName			= "privacy";


		public static bool LaunchPrivacyStatement()
		{
			bool privacyStatementLaunched = false;

			try
			{
				// The path is built from Environment.CurrentDirectory, so the result depends on
				// the process working directory, not on where the executable lives.
				m_privacyFolderPath =  Environment.CurrentDirectory + @"\" + m_privacyFolderName;
				CultureInfo currentUICulture  = Thread.CurrentThread.CurrentUICulture;
				string privacyStatementFilePath = null;
				
				if (File.Exists(m_privacyFolderPath + @"\" + m_privacyFileBaseName + "." + currentUICulture.TwoLetterISOLanguageName + ".htm"))
				{
					privacyStatementFilePath = m_privacyFolderPath + @"\" + m_privacyFileBaseName + "." + currentUICulture.TwoLetterISOLanguageName + ".htm";
				}
				else
				{//Default is English
					if (File.Exists(m_privacyFolderPath + @"\" + m_privacyFileBaseName + "." + "en" + ".htm"))
						privacyStatementFilePath = m_privacyFolderPath + @"\" + m_privacyFileBaseName + "." + "en" + ".htm";
				}

				// The path stays null when neither the language file nor the English file exists,
				// and the method then returns false without logging.
				if (privacyStatementFilePath != null)
				{
					Process.Start(privacyStatementFilePath);
					privacyStatementLaunched = true;
				}

			}
			catch (Exception logException)
			{
				Logger.LogExceptionBadMsg(RegistryValues.LogFilePath, "PrivacyStatementLauncher.cs", "LaunchPrivacyStatement", "Source = " + logException.TargetSite + " Message = " + logException.Message);
				privacyStatementLaunched = false;
			}
			
			return privacyStatementLaunched;
		}

		/// <summary>
		/// Only the current UI language's file is checked here, with no English fallback. So this
		/// can return false even when LaunchPrivacyStatement would open privacy.en.htm.
		/// </summary>
		public static bool PrivacyStatementExists()
		{
			bool privacyStatementExists = false;
			CultureInfo currentUICulture  = Thread.CurrentThread.CurrentUICulture;
			try
			{
				if (File.Exists(Environment.CurrentDirectory + @"\" + m_privacyFolderName + @"\" + m_privacyFileBaseName + "." + currentUICulture.TwoLetterISOLanguageName + ".htm"))
				{
					privacyStatementExists  = true;
				}
			}
			catch (Exception logException)
			{
				Logger.LogExceptionBadMsg(RegistryValues.LogFilePath, "PrivacyStatementLauncher.cs", "PrivacyStatementExists", "Source = " + logException.TargetSite + " Message = " + logException.Message);
				privacyStatementExists = false;
			}

			return privacyStatementExists;
		}

	}
}
