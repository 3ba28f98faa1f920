/*
 * Queries a remote descriptor service over SOAP and parses its reply into a list of Descriptor
 * objects plus Tequila server settings. RunQuest stores the query values in static fields, starts
 * a one-second timer that raises Progress, and calls ConnectToQuest. ConnectToQuest posts the
 * envelope from GetRequest, saves the reply to a file and hands it to SetDescriptors.
 * SetDescriptors walks the reply by fixed positions, fills the shared list through FillList,
 * retries once with a shortened model value on result code 40, and turns other codes and SOAP
 * faults into the Quest exception types. Logger must be set before RunQuest.
 */
using System;
using System.Collections;
using System.Timers;
using System.Xml.XPath;
using Telrevex.ConnectionSettings;
using Telrevex.Util.Log;

namespace Telrevex.Helpcenter.Quest
{
	using System;
	using System.IO;

	using Telrevex.FileDownloader;
	using Telrevex.FileCacheController;
	using System.Xml;

	public class QuestResponse
	{	 
		/// <summary>
		/// Query values, parsed document, descriptor list, Tequila settings and progress are
		/// static, so all instances share them and each RunQuest overwrites what the last one
		/// stored.
		/// </summary>
		private static string url="";
		private static string mtm;
		private static string os;
		private static string oslanguage;
		private static string clientLevel;
		private static String[] certificates;

		static private SortedList descriptors = new SortedList();
		private int resultcode = 120;
		ConnectionSettingsBean connection;
		private static Tequila tequila; 
		private FileToDownloadBean downloadedFile = new FileToDownloadBean();
		/// <summary>
		/// Set while the shortened-model retry runs, so a second code 40 ends the search instead of
		/// retrying again.
		/// </summary>
		private bool FlagMTM = false;    

		private static string questXmlReturnPath = "QuestResponse.xml";
  
		static System.Timers.Timer aTimer;
		private static XPathDocument doc;
		private static int progress;

		private ILogger logger;

		public QuestResponse(){}

		public ILogger Logger
		{
			get{return logger;}
			set{logger = value;}
		}

		/// <summary>
		/// Returns the shared list itself, keyed 0, 1, 2... in reply order; a later FillList clears
		/// and refills this same object.
		/// </summary>
		public SortedList GetDescriptors()
		{
			return descriptors;
		}

		public void RunQuest(string URL, string Mtm, string Os, string Oslanguage, string ClientLevel, 
			ConnectionSettingsBean connbean, string xmlpath, params string[] Certificates)
		{
			url=URL;
			// The model value is upper-cased with en-US rules before being sent as queryValue.
			mtm=Mtm.ToUpper(new System.Globalization.CultureInfo("en-US",false));
			os = Os;
			oslanguage = Oslanguage;
			clientLevel=ClientLevel;
			certificates=Certificates;
			connection = connbean;
			questXmlReturnPath=xmlpath;
			// A reply left at xmlpath by an earlier run is removed before the new download writes
			// there.
			FileInfo fileInfo = new FileInfo(questXmlReturnPath);
			if(fileInfo.Exists)
				fileInfo.Delete();

			// The timer starts before the blocking ConnectToQuest call, so Progress rises one step
			// per second while the request runs; from 0 it reaches 96 after about 96 seconds.
			aTimer = new System.Timers.Timer();
			aTimer.Elapsed+=new ElapsedEventHandler(OnTimedEvent);
			aTimer.Interval=1000;
			aTimer.Enabled=true;
			ConnectToQuest();
		}

		public int Progress
		{
			get{return progress;}
			set{progress = value;}
		}

		private static void OnTimedEvent(Object source, ElapsedEventArgs e)
		{
			// Progress stops rising at 96, where the timer closes itself; only a parsed reply or a
			// failure sets it to 100.
			// The step is written only if progress has not changed meanwhile, so it cannot
			// overwrite the 100 that the request thread sets.
			int current = progress;
			if (current <=95)
				System.Threading.Interlocked.CompareExchange(ref progress, current + 1, current);
			else
				aTimer.Close();
		}

		public void ConnectToQuest()
		{
			// The reply body is written to questXmlReturnPath. Redirects are not followed, so a
			// 301 or 307 can be reported with its Location header.
			IFileDownloader fd=FileDownloader.FactoryFileDownloader.GetInstance(connection);
			fd.connectionSettingsBean=connection;
			fd.AddHeader("Content-Type", "text/xml; charset=utf-8");
			fd.AddHeader("Accept", "application/soap+xml,multipart/related,text/*");
			fd.AddHeader("User-Agent","IBM WebServices/1.0");
			fd.Certificates=certificates;
			fd.AddHeader("SOAPAction", "\"\"");
			fd.Request = GetRequest();
			fd.Method="POST";
			fd.AllowRedirect=false;
			fd.Logger=logger;
			downloadedFile.CRC="";
			downloadedFile.LocalPath=questXmlReturnPath;
			logger.Log(Level.Info, "Setting QuestResponse Path to: " + questXmlReturnPath);
			downloadedFile.ServerPath= url;
			fd.fileToDownloadBean=downloadedFile;
			logger.Log(Level.Info, "\nQuest Url: " + url);
			// The listed exception types are logged and rethrown unchanged and leave progress as
			// it is. Anything else reaches the last handler, which sets progress to 100 and wraps
			// it in a new UnknownException. That includes the UnknownException SetDescriptors
			// raises for an unrecognised fault.
			try
			{
				fd.StartDownload();
				logger.Log(Level.Info, "\nStatus Code: " + fd.ResponseStatus);
				// A 503 here leaves Time at 0; only the SOAP ServiceUnavailable fault sets it from
				// the reply.
				if (fd.ResponseStatus==301)
				{
					MovedPermanentlyException e=new MovedPermanentlyException("Https-MovedPermanentlyException: The server has been moved to a new url" + fd.GetHeader("Location"));
					e.Url=fd.GetHeader("Location");
					throw e;
				}
				else if (fd.ResponseStatus==307)
				{
					MovedTemporarilyException e=new MovedTemporarilyException("The server has been moved to a new url" + fd.GetHeader("Location"));
					e.Url=fd.GetHeader("Location");
					throw e;
				}
				else if (fd.ResponseStatus==503)
					throw new ServiceUnavailableException("Https-ServiceUnavailableException: The service of the server is no available");
				SetDescriptors(questXmlReturnPath);
			}
			catch (MovedPermanentlyException e)
			{
				logger.Log(Level.Info, e.Message + "\n\nNew URL: " + e.Url);
				throw;
			}
			catch (MovedTemporarilyException e)
			{
				logger.Log(Level.Info, e.Message + "\n\nTemporary URL: " + e.Url);
				throw;
			}
			catch (ServiceUnavailableException e)
			{
				logger.Log(Level.Fine, e.Message + "\n\nUnavailable Service for " + e.Time + " seconds.");
				throw;
			}
			catch (ReturnCodeException e)
			{
				logger.Log(Level.Info, e.Message);
				throw;
			}
			catch (NoResultsFoundException e)
			{
				logger.Log(Level.Info, e.Message);
				throw;
			}
			catch (DownloadException e)
			{
				logger.Log(Level.Info, e.Message);
				throw;
			}
			catch(System.Net.WebException webE)
			{
				logger.Log(Level.Info, webE.Message);
				throw;
			}
			catch (Exception e)
			{
				logger.Log(Level.Info, "Fail to write the file: \n" + e.Message + "\n" + e.StackTrace);
				progress=100;
				throw new UnknownException("Unknown Exception", e);

			}
			logger.Log(Level.Info, "End.........");
		}

		private string GetRequest()
		{
			// Values are concatenated in the order agent, queryValue, os, osLanguage; queryValue
			// carries mtm, which after a code 40 ends in "%".
			string request="";
			request +="<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:soapenc=\"http://schemas.xmlsoap.org/soap/encoding/\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\">";
			request +="<soapenv:Header/>";
			request +="<soapenv:Body>";
			request +="<p869:getDescriptors xmlns:p869=\"http://www.vendor.example/xmlns/prod/pc/esupportda/binding/20041013\">";
			request +="<agent>";
			request +=clientLevel;
			request +="</agent>"+
				"<queryValue>";
			request +=mtm;
			request +="</queryValue>"+
				"<os>";
			request +=os;
			request +="</os>"+
				"<osLanguage>";
			request +=oslanguage;
			request +="</osLanguage>";
			request +="</p869:getDescriptors>";
			request +="</soapenv:Body>"+
				"</soapenv:Envelope>";
			return request;
		}
		
		private void SetDescriptors(string file)
		{
			// A fresh Tequila for every parsed reply, so settings from an earlier reply do not
			// carry over.
			tequila= new Tequila();
			XmlReaderSettings settings = new XmlReaderSettings();
			// DTDs in the reply are parsed, and with no resolver nothing outside the file is
			// fetched to do so.
			settings.DtdProcessing = DtdProcessing.Parse;
			settings.XmlResolver = null;
			using (XmlReader reader = XmlReader.Create(file, settings))
				doc = new XPathDocument(reader);
			XPathNavigator nav;
			// Positions are fixed: root, Envelope, its first child (Header), the next sibling
			// (Body), then Body's first child, which is either the response element or
			// soapenv:Fault.
			nav = doc.CreateNavigator();
			nav.MoveToFirstChild();
			nav.MoveToFirstChild();
			nav.MoveToNext();
			nav.MoveToFirstChild();
			if (!nav.Name.Equals("soapenv:Fault"))
			{
				// Two steps down reach the first leaf of the response, read as the result code;
				// non-numeric text makes Convert.ToInt32 throw, which ConnectToQuest wraps as
				// UnknownException.
				nav.MoveToFirstChild();
				nav.MoveToFirstChild();
				resultcode = Convert.ToInt32(nav.Value);
				logger.Log(Level.Info,"ResultCode: " + resultcode);
				switch(resultcode)
				{
					case 0: 
						FillList(nav);
						break;
					default: 
						logger.Log(Level.Info,"ResulCode "+resultcode+".-Unable to process your request, please contact the IBM Help Center");
						progress=100;
						logger.Log(Level.Info,"Finish Processing..."+progress);
						break;
				}
				// Code 40 retries once with the first four model characters plus a wildcard:
				// "ABCD123" becomes "ABCD%". The default branch above has already set progress to
				// 100 before the nested ConnectToQuest downloads and parses again.
				if (resultcode.Equals(40))
					if (FlagMTM==false)
					{
						mtm=mtm.Substring(0, 4).ToUpper(new System.Globalization.CultureInfo("en-US",false))+"%";
						logger.Log(Level.Info,"MTM not found new MT to try is: " + mtm);
						FlagMTM=true;
						// The retry downloads again and parses through a nested call to this
						// method; the flag is cleared however it ends, for the next query.
						try
						{
							ConnectToQuest();
						}
						finally
						{
							FlagMTM=false;
						}
					}
					else
					{
						FlagMTM=false;
						throw new NoResultsFoundException("No results found in the server for the submitted criteria.");
					}
				else if (!resultcode.Equals(0))
				{
					// Any other non-zero code becomes a ReturnCodeException carrying that code.
					ReturnCodeException rce=new ReturnCodeException("ReturnCodeException: Return Code from Quest is not zero, is " + resultcode);
					rce.Code= resultcode;
					throw rce;
				}
			}
			else
			{
				string nodename;
				string faultMessage;
				// The third child of the Fault is read, and the name of its first child picks the
				// exception type. That element's first child gives the message; the first child of
				// its sixth child gives a new URL or a retry time in seconds.
				nav.MoveToFirstChild();
				nav.MoveToNext();
				nav.MoveToNext();
				nav.MoveToFirstChild();
				nodename=nav.Name;
				System.Console.WriteLine("Node Name: " + nodename);
				logger.Log(Level.Info,"Quest Server has produce a " + nodename + " exception.");

				nav.MoveToFirstChild();
				faultMessage=nav.Value;
				nav.MoveToNext();
				nav.MoveToNext();
				nav.MoveToNext();
				nav.MoveToNext();
				nav.MoveToNext();
				nav.MoveToFirstChild();
				if (nodename.Equals("MovedPermanently"))
				{
					string newurl=nav.Value;
					faultMessage += "\nNew Url: " + newurl;
					MovedPermanentlyException e=new MovedPermanentlyException("SOAP-MovedPermanentlyException: " + faultMessage);
					e.Url=newurl;
					throw e;
				}
				else if (nodename.Equals("ServiceUnavailable"))
				{
					string retryAfter=nav.Value;
					faultMessage += "\nNew Retry After: " + retryAfter;
					ServiceUnavailableException e=new ServiceUnavailableException("SOAP-ServiceUnavailableException: " + faultMessage);
					e.Time = Convert.ToInt32(retryAfter);
					throw e;
				}
				else
				{
					throw new UnknownException("SOAP-" + nodename + ": " + faultMessage);
				}
			}
		}

		private void FillList(XPathNavigator nav)
		{
			// Continues from the result code node: the next siblings give the description, Tequila
			// port, family and server, and the one after those holds the descriptor entries.
			nav.MoveToNext();
			string resultDescription = nav.Value;
			nav.MoveToNext();
			logger.Log(Level.Info,"ResultDescription: "+resultDescription);
			tequila.TequilaPort = Convert.ToInt32(nav.Value);
			logger.Log(Level.Info,"TequilaPort : " + tequila.TequilaPort);
			nav.MoveToNext();
			tequila.TequilaFamily = nav.Value;
			nav.MoveToNext();
			logger.Log(Level.Info,"TequilaFamily: " + tequila.TequilaFamily);
			tequila.TequilaServer = nav.Value;
			logger.Log(Level.Info,"TequilaServer : " + tequila.TequilaServer);
			nav.MoveToNext();
			nav.MoveToFirstChild();
			int index = -1;
			descriptors.Clear();
					
			// Each entry is read on a clone so nav stays put and can step to the next entry.
			// Children are taken as FileName, FileDescription, Version, ReleaseDate, Size, Url,
			// Mode, and the body runs at least once.
			do{
				index++;
				XPathNavigator nav2 = nav.Clone();
				Descriptor descriptor = new Descriptor();
				nav2.MoveToFirstChild();
				descriptor.FileName = nav2.Value;
				nav2.MoveToNext();
				descriptor.FileDescription = nav2.Value;
				nav2.MoveToNext();
				descriptor.Version = nav2.Value;
				nav2.MoveToNext();
				descriptor.ReleaseDate = nav2.Value;
				nav2.MoveToNext();
				descriptor.Size = Convert.ToInt32(nav2.Value);
				nav2.MoveToNext();
				descriptor.Url = nav2.Value;
				nav2.MoveToNext();
				descriptor.Mode = nav2.Value;
				descriptors.Add(index,descriptor);
				
			}while(nav.MoveToNext());
			// At 100 the timer closes on its next tick.
			progress=100;
			logger.Log(Level.Info, "Finish Processing..." + progress + " %");
		}

		public void ShowDescriptors()
		{					
			// The numbered list is built only when Info is loggable, numbering entries from 1 in
			// key order.
			if (logger.IsLoggeable(Level.Info))
			{
				logger.Log(Level.Info, "\r\n                           +--------------------+\r\n                           ? Descriptors List  ? \r\n                           +--------------------+\r\n");
				string descriptorsText="";
				for (int count = 0; count < descriptors.Count; count++)
				{
					Descriptor descriptor = (Descriptor) descriptors.GetByIndex(count);
					descriptorsText+="\n-o-o-o-o-o-o-o-o-o-o-o-o-o-o-o-o-o-> " + (count + 1) + " <-o-o-o-o-o-o-o-o-o-o-o-o-o-o-o-o-o-\r\nFileName: " + descriptor.FileName + "\r\nFileDescription: " + descriptor.FileDescription + "\r\nVersion: " + descriptor.Version + ", ReleaseDate: " + descriptor.ReleaseDate + ", Size: " + descriptor.Size + "\r\nUrl: " + descriptor.Url + ", Mode: " + descriptor.Mode + "\r\n";
				}
				logger.Log(Level.Info,descriptorsText);	
			}
		}
	}
}
