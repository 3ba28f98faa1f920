/*
 * Carries an availability flag and a status-change flag. Both are settable, so a handler can
 * change Available, and the connection monitor copies that value back after raising its event.
 */
namespace RendavanRegistration
{
	/// <summary>
	/// Summary description for InternetAvailableEventArgs.
	/// </summary>
	public class InternetAvailableEventArgs
	{
		private bool m_isAvailable = false;
		private bool m_changingAvailableStatus = false;

		public InternetAvailableEventArgs(bool isAvailable,bool changingStatus)
		{
			m_isAvailable = isAvailable;
			m_changingAvailableStatus = changingStatus;
		}
		
		public InternetAvailableEventArgs()
		{

		}

		public bool Available 
		{
			get {return m_isAvailable;}
			set {m_isAvailable = value;}

		}

		public bool ChangingStatus
		{
			get {return m_changingAvailableStatus;}
			set {m_changingAvailableStatus = value;}

		}
	}
}
