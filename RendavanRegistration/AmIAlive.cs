using System.Diagnostics;

namespace RendavanRegistration
{
	/// <summary>
	/// Tells whether a process of the given name is running.
	/// </summary>
	public class AmIAlive
	{
		/// <summary>
		/// With ignoreCurrentProcess the calling process itself does not count.
		/// </summary>
		public static bool Running(string processName, bool ignoreCurrentProcess)
		{
			int currentId = Process.GetCurrentProcess().Id;
			foreach (Process process in Process.GetProcessesByName(processName))
			{
				if (!ignoreCurrentProcess || process.Id != currentId)
					return true;
			}
			return false;
		}
	}
}
