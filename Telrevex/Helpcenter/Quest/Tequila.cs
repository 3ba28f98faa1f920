/*
 * Holds the port, family and server name read from a successful query reply; QuestResponse creates
 * a fresh instance for each reply it parses.
 */
namespace Telrevex.Helpcenter.Quest
{
	using System.Runtime.CompilerServices;

	public class Tequila
	{
		private int tequilaPort;
		private string tequilaFamily;
		private string tequilaServer;

		public Tequila()
		{
		}

		public int TequilaPort
		{
			get {return tequilaPort;}
			set {tequilaPort = value;}
		}

		public string TequilaFamily
		{
			get {return tequilaFamily;}
			set {tequilaFamily = value;}
		}

		public string TequilaServer
		{
			get {return tequilaServer;}
			set {tequilaServer = value;}
		}
	}
}
