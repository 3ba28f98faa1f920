/*
 * Exception types for outcomes of a descriptor query, all derived from Exception with the same
 * three constructors. Four of them carry one extra value through a settable property instead of a
 * constructor argument. MovedPermanentlyException and MovedTemporarilyException carry a target
 * URL, ReturnCodeException a result code, and ServiceUnavailableException a wait time in seconds.
 * Callers set these after construction, so they stay null or 0 when not set.
 */
namespace Telrevex.Helpcenter.Quest
{
	using System;

	public class UnknownException:Exception
	{
		public UnknownException():base(){}
		public UnknownException(string message):base(message){}
		public UnknownException(string message,Exception cause):base(message,cause){}

	}

	public class InvalidCertificateException:Exception
	{
		public InvalidCertificateException():base(){}
		public InvalidCertificateException(string message):base(message){}
		public InvalidCertificateException(string message,Exception cause):base(message,cause){}

	}

	public class MovedPermanentlyException:Exception
	{
		private string url;
		public MovedPermanentlyException():base(){}
		public MovedPermanentlyException(string message):base(message){}
		public MovedPermanentlyException(string message,Exception cause):base(message,cause){}

		public string Url
		{
			get{ return url;}
			set{url=value;}
		}
	}
	
	public class MovedTemporarilyException:Exception
	{
		private string url;
		public MovedTemporarilyException():base(){}
		public MovedTemporarilyException(string message):base(message){}
		public MovedTemporarilyException(string message,Exception cause):base(message,cause){}

		public string Url
		{
			get{ return url;}
			set{url=value;}
		}
	}


	public class NoResultsFoundException:Exception
	{
		public NoResultsFoundException():base(){}
		public NoResultsFoundException(string message):base(message){}
		public NoResultsFoundException(string message,Exception cause):base(message,cause){}

	}

	public class ReturnCodeException:Exception
	{
		private int code=0;
		public ReturnCodeException():base(){}
		public ReturnCodeException(string message):base(message){}
		public ReturnCodeException(string message,Exception cause):base(message,cause){}

		public int Code
		{
			get {return code;}
			set {code=value;}
		}

	}

	public class ServiceUnavailableException:Exception
	{
		/// <summary>
		/// Stays 0 unless set, as when an HTTP 503 raises this exception without a retry time.
		/// </summary>
		private int time=0;
		public ServiceUnavailableException():base(){}
		public ServiceUnavailableException(string message):base(message){}
		public ServiceUnavailableException(string message,Exception cause):base(message,cause){}

		public int Time
		{
			get{ return time;}
			set{time=value;}
		}
	}
}
