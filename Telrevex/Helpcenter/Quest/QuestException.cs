/*
 * Two exception types, each adding nothing to Exception beyond constructors that pass an optional
 * message and inner cause straight to the base class.
 */
using System;

namespace Telrevex.Helpcenter.Quest
{
	public class CatalogErrorException : Exception
	{
		public CatalogErrorException()
		{
		}

		public CatalogErrorException(string message) : base(message)
		{
		}
		
		/// <summary>
		/// The cause becomes InnerException, keeping the original failure's stack trace.
		/// </summary>
		public CatalogErrorException(string message, Exception cause) : base(message, cause)
		{
		}
	}
	
	public class CatalogNotFoundException : Exception
	{
		public CatalogNotFoundException()
		{
		}

		public CatalogNotFoundException(string message) : base(message)
		{
		}
		
		public CatalogNotFoundException(string message, Exception cause) : base(message, cause)
		{
		}
	}
}
