/*
 * Each GetEllipses call appends " ." until the maximum is reached, then returns an empty string
 * and restarts. With 3 the calls give " .", " . .", " . . .", "".
 */
namespace RendavanRegistration
{
	/// <summary>
	/// Summary description for LabelEllipser.
	/// </summary>
	public class LabelEllipser
	{
		private int m_maxNumEllipses = 0;
		private int m_ellipseCounter = 0;
		private string m_ellipses = null;
		public LabelEllipser(int numEllipses)
		{
			m_maxNumEllipses = numEllipses;
		}

		public string GetEllipses()
		{
			if(m_ellipseCounter == m_maxNumEllipses)
			{
				m_ellipses = "";
				m_ellipseCounter = 0;
			}
			else
			{
				m_ellipses += " .";
				m_ellipseCounter++;
			}

			return m_ellipses;
		}
	}
}
