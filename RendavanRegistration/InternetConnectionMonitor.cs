using System;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading;
using ApplicationLogger;

namespace RendavanRegistration
{
	/// <summary>
	/// Summary description for InternetConnectionMonitor.
	/// </summary>
	public class InternetConnectionMonitor
	{
		public event InternetConnectionDelegate InternetAvailablityChanged =null;
		private Thread m_inetMonitorThread = null;
		private bool m_monitoring = false;
		private string m_evritraHostName = "http://www.evritra.com";
		private bool m_isInternetAvaliable = false;
		private bool m_isMonitoring = false;

		public InternetConnectionMonitor()
		{
		
	
		}

		/// <summary>
		/// Creates the polling thread only once; while it exists, further calls return false
		/// without restarting. Initial state comes from the DNS check, so the first HTTP poll
		/// raises an event only if it disagrees.
		/// </summary>
		public bool StartMonitoring()
		{
			bool status = false;

			try
			{

				// See if we have already instantiated the thread 
				if(m_inetMonitorThread == null)
				{
					//Schedule the monitoring to start
					m_isInternetAvaliable = NetworkTools.IsInternetAvailable();
					m_inetMonitorThread = new System.Threading.Thread(new ThreadStart(this.monitor));
					m_inetMonitorThread.Priority = ThreadPriority.AboveNormal;
					m_inetMonitorThread.Start();
					status = true;
					m_isMonitoring = true;
				}

			}
			catch(Exception e)
			{
				// Handle connection being reset, etc.
				ApplicationLogger.Logger.LogExceptionBadMsg(
					RegistryValues.LogFilePath,
					"InternetConnectionMonitor.cs",
					"StartMonitoring",
					"Source = " + e.TargetSite + " Message = " + e.Message);
				status = false;
			}
			return status;

		}

		public bool Avaliable
		{
			get
			{
				return m_isInternetAvaliable;
			}

		}

		public bool Monitoring
		{
			get
			{
				return m_isMonitoring;
			}
		}

		/// <summary>
		/// Returns true only when a thread existed. The field is cleared in finally, so
		/// StartMonitoring can create a new thread afterwards.
		/// </summary>
		public bool StopMonitoring()
		{
			bool status = false;

			try
			{
				if(m_inetMonitorThread != null)
				{
					// Kill the thread
					m_inetMonitorThread.Abort();
					status = true;
				}

			}
			catch(Exception e)
			{
				// Handle connection being reset, etc.
				ApplicationLogger.Logger.LogExceptionBadMsg(
					RegistryValues.LogFilePath,
					"InternetConnectionMonitor.cs",
					"StopMonitoring",
					"Source = " + e.TargetSite + " Message = " + e.Message);
				status = false;
			}
			finally
			{
				m_inetMonitorThread = null;
				m_monitoring = false;
				m_isMonitoring = false;
			}
			return status;
		}


		/// <summary>
		/// Only usable while a monitor thread exists; the field is null before StartMonitoring and
		/// after StopMonitoring.
		/// </summary>
		public ThreadPriority Priority
		{
			get
			{
				return m_inetMonitorThread.Priority;  
			}
			set
			{
				m_inetMonitorThread.Priority = value;
			}
		}

		/// <summary>
		/// Polls until aborted. A single args object is reused for every event, so handlers always
		/// receive the same instance.
		/// </summary>
		private void monitor()
		{
			m_monitoring = true;
			InternetAvailableEventArgs args = new InternetAvailableEventArgs();
			args.Available = m_isInternetAvaliable;

			try
			{
				while(m_monitoring == true)
				{
					// The HTTP request blocks, so one cycle can take the request's timeout plus
					// the 500 ms sleep.
					if(IsWebResourceAvailable(m_evritraHostName))
					{
						// See if there was an actual change in the availablilty
						if((m_isInternetAvaliable == false)&&
							(InternetAvailablityChanged != null))
						{
						
							// Events fire only on a transition and only when a handler is
							// attached.
							m_isInternetAvaliable = true;
							args.Available = m_isInternetAvaliable;
							InternetAvailablityChanged(args);

						}
					}
					else
					{
						if((m_isInternetAvaliable == true)&&
							(InternetAvailablityChanged != null))
						{
							m_isInternetAvaliable = false;
							args.Available = m_isInternetAvaliable;
							InternetAvailablityChanged(args);
						}
					}
					
					// Sync the status with feedback from delegates
					m_isInternetAvaliable = args.Available;

					// Check every 500 ms
					Thread.Sleep(500);  
				}

			}
			catch(System.Threading.ThreadAbortException er) 
			{
				// Ignore this.  This occurs when we are firing up the registration and sucessfully connect
			// to the network and download the XML file.
			ApplicationLogger.Logger.LogExceptionOkMsg(
				RegistryValues.LogFilePath,
				"InternetConnectionMonitor.cs",
				"monitor",
				"Source = " + er.TargetSite + " Message = " + er.Message);

			}
			catch(Exception e)
			{
				// Handle network connection exceptions
				ApplicationLogger.Logger.LogExceptionBadMsg(
					RegistryValues.LogFilePath,
					"InternetConnectionMonitor.cs",
					"monitor",
					"Source = " + e.TargetSite + " Message = " + e.Message);
			}
			m_monitoring = false;

		}


		/// <summary>
		/// True only when wininet reports a connection and the GET returns 200. GetResponse throws
		/// for error status codes, and any exception gives false.
		/// </summary>
		public bool IsWebResourceAvailable(string netAddress)
		{	
			// First see if we are connected to network
			bool status = false;
			status = IsNetworkAvailable();

			// Only do this if we are connected to the network
			if(status == true)
			{
				HttpWebRequest webRequest = null;
				HttpWebResponse webResponse = null;

				try 
				{ 
					// Create a new web request
					webRequest = (HttpWebRequest)HttpWebRequest.Create(netAddress);
					webResponse = (HttpWebResponse)webRequest.GetResponse();
					
					// Abort the request, we just want to check for connectivity
					webRequest.Abort();

					// Check the status of the response
					if(webResponse.StatusCode == HttpStatusCode.OK)
					{
						status =  true; 
					}
					webResponse.Close();
				
				} 
				catch 
				{ 
					status = false; 
				} 
			}
			return status;
		}


		#region "Connectivity check"
		[DllImport("wininet.dll")] 
		private extern static bool InternetGetConnectedState(out int desc, int reserved); 

		private bool IsNetworkAvailable() 
		{ 
			bool status = false;

			try
			{ 
				int state= 0; 
				// Any connected result counts; the connection flags returned in state are not
				// examined.
				if(InternetGetConnectedState (out state,0))
				{ 
					status = true;
				}
			}
			catch(Exception e)
			{
				// Handle Any exceptions
				ApplicationLogger.Logger.LogExceptionBadMsg(
					RegistryValues.LogFilePath,
					"InternetConnectionMonitor.cs",
					"IsNetworkAvailable",
					"Source = " + e.TargetSite + " Message = " + e.Message);
			}
			return status;
		} 
		#endregion

	}
}
