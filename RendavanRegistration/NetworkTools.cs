using System;
using System.Net;
using System.Net.NetworkInformation;
using ApplicationLogger;

namespace RendavanRegistration
{
	/// <summary>
	/// Summary description for NetworkTools.
	/// </summary>
	public class NetworkTools
	{
		private static string ibmHostName = "www.ibm.com";
		private static string evritraHostName="www.evritra.com";
		private static string googleHostName="www.google.com";


		public NetworkTools()
		{

		}

		/// <summary>
		/// Unlike the monitor's version, there is no wininet pre-check, and the response must carry
		/// a Content-Length. ContentLength is -1 without that header, which counts as unavailable.
		/// </summary>
		public static bool IsWebResourceAvailable(string netAddress)
		{	
			bool status = false;	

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
				if((webResponse.StatusCode == HttpStatusCode.OK)&&
					(webResponse.ContentLength > -1 ))
				{
					status =  true; 
				}
				else
				{
					status = false; 
				}
			} 
			catch 
			{ 
				status = false; 
			} 

			return status;
		}

		/// <summary>
		/// Checks DNS resolution only and sends no HTTP request. The result is true as soon as any
		/// host returns at least one address.
		/// </summary>
		public static bool IsInternetAvailable()
		{	
			// Try to get to evritra, ibm and google to see that we can
			// access the internet
			string[] hostArray = {NetworkTools.evritraHostName,
									 NetworkTools.ibmHostName,
									 NetworkTools.googleHostName};
			// Default the status to unavaliable
			bool status = false;

			foreach (string host in hostArray)
			{
				try 
				{ 
					IPHostEntry hostInfo = Dns.GetHostByName(host);
					if(hostInfo.AddressList != null && 
						hostInfo.AddressList.Length > 0)
					{
						status = true;
						break;
					}
				} 
				catch(Exception e) 
				{ 
					ApplicationLogger.Logger.LogExceptionBadMsg(
						RegistryValues.LogFilePath,
						"NetworkTools.cs",
						"IsInternetAvailable",
						"Source = " + e.TargetSite + " Message = " + e.Message);

					status = false; 
				} 
			}

			return status;
		}

	}
}
