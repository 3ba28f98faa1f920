// STAND-IN for the Windows shell's COM library (IWshRuntimeLibrary), which has no counterpart
// under Mono. Only the members the registration program calls; a shortcut is saved as a plain
// text file (target, working folder, icon, window style) at the path it was created for.
using System.IO;

namespace IWshRuntimeLibrary
{
	public interface WshShell
	{
		object CreateShortcut(string pathLink);
	}

	public class WshShellClass : WshShell
	{
		public object CreateShortcut(string pathLink)
		{
			return new WshShortcut(pathLink);
		}
	}

	public interface IWshShortcut
	{
		string TargetPath { get; set; }
		string WorkingDirectory { get; set; }
		string IconLocation { get; set; }
		int WindowStyle { get; set; }
		void Save();
	}

	internal class WshShortcut : IWshShortcut
	{
		private string m_path;

		public WshShortcut(string path)
		{
			m_path = path;
		}

		public string TargetPath { get; set; }
		public string WorkingDirectory { get; set; }
		public string IconLocation { get; set; }
		public int WindowStyle { get; set; }

		public void Save()
		{
			File.WriteAllLines(m_path, new string[] { "Target=" + TargetPath, "WorkingDirectory=" + WorkingDirectory,
				"Icon=" + IconLocation, "WindowStyle=" + WindowStyle });
		}
	}
}
