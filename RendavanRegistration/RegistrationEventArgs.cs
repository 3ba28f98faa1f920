/*
 * Carries one success flag, set at construction and changeable later, reporting whether a
 * registration step succeeded.
 */
namespace RendavanRegistration
{
	/// <summary>
	/// Summary description for RegistrationEventArgs.
	/// </summary>
	public class RegistrationEventArgs
	{
		private bool m_success = false;

		public RegistrationEventArgs(bool success)
		{
			m_success = success;
		}

		public bool Success
		{
			get
			{
				return m_success;
			}
			set
			{
				m_success =  value;
			}
		}		
	}
}
