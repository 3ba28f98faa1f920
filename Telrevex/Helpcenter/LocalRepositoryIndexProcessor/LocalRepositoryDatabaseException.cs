/*
 * Exception derived from ApplicationException that adds nothing beyond three standard constructors
 * passing message and cause to the base.
 */
namespace Telrevex.Helpcenter.LocalRepositoryIndexProcessor
{
	using System;
	
	public class LocalRepositoryDatabaseException:ApplicationException
	{
		public LocalRepositoryDatabaseException():base(){}
		public LocalRepositoryDatabaseException(string message):base(message){}
		public LocalRepositoryDatabaseException(string message,Exception cause):base(message,cause){}
	}
	
}
