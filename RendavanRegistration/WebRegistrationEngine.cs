/*
 * Sends the user's registration details to a registration server on a background thread and
 * reports the outcome through the RegistrationCompleted event. RegisterUserData starts a thread
 * running Register, which waits three seconds and builds a request URL through getRegistrationUrl
 * from RegistrationData and machine details. Register then sends up to three requests, stopping at
 * the first 200 OK. CancelRegistration aborts that thread. Register absorbs the abort and still
 * raises the event, with whatever success value it had reached. m_isRegistering is written by both
 * the worker and CancelRegistration and is read through IsRegistering.
 */
using System;
using System.Net;
using System.Windows.Forms;
using System.IO;
using ApplicationLogger;
using Microsoft.Win32;


namespace RendavanRegistration
{   
	public class WebRegistrationEngine
	{		
        /// <summary>
        /// This is sent unchanged as the Source field of every request.
        /// </summary>
        private const string m_regSource = "RENDAVAN";

        private RegistrationCompletedDelegate m_registrationCompleted = null;
        public event RegistrationCompletedDelegate RegistrationCompleted
        {
            // Synchronized locks on the instance, so handlers added or removed from different
            // threads do not overwrite each other's change to the delegate chain.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                m_registrationCompleted += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                m_registrationCompleted -= value;
            }
        }

        /// <summary>
        /// This caps the requests in one Register run. Failed attempts that return a status wait
        /// five seconds before the next, so a run with three such failures lasts about 3 + 5 + 5
        /// seconds plus request time. Attempts that throw go straight to the next one without
        /// waiting.
        /// </summary>
        private const int MAX_REGISTRATION_ATTEMPTS = 3;

        /// <summary>
        /// When this is null, getRegistrationUrl returns null, so no request is sent and the event
        /// reports false.
        /// </summary>
        private RegistrationData m_regData = null;

        /// <summary>
        /// This holds only the most recent worker; a second RegisterUserData call replaces it, so
        /// CancelRegistration can then abort only the newer thread.
        /// </summary>
        private System.Threading.Thread registerThread = null;
        /// <summary>
        /// This becomes true only once the worker starts running, so IsRegistering can still read
        /// false just after RegisterUserData returns.
        /// </summary>
        private bool m_isRegistering = false;

		public WebRegistrationEngine(RegistrationData regData)
		{
            m_regData = regData;
		}

        public bool IsRegistering
        {
            get { return (m_isRegistering); }
        }

       /// <summary>
       /// This returns at once; the result arrives only through RegistrationCompleted. If starting
       /// the thread throws, the exception is logged and no event is raised.
       /// </summary>
       public void RegisterUserData()
        {
            try
            {
                registerThread = new System.Threading.Thread(new System.Threading.ThreadStart(Register));
                registerThread.Priority = System.Threading.ThreadPriority.Normal;
                Logger.LogInformationMsg(RegistryValues.LogFilePath, "WebRegistrationEngine", "RegisterUserData", "Starting Web Registration Thread");
                registerThread.Start();
            }
            catch (Exception e)
            {
                Logger.LogExceptionBadMsg(RegistryValues.LogFilePath, "WebRegistrationEngine", "RegisterUserData", "An excepion has occured. " + e.Message);
            }
        }

        /// <summary>
        /// If RegisterUserData was never called, nothing happens. Abort raises ThreadAbortException
        /// inside Register, which handles it there.
        /// </summary>
        public void CancelRegistration()
        {
            try
            {
                if (registerThread != null)
                {
                    registerThread.Abort();
                    // The flag is cleared at once instead of waiting for the worker, which clears
                    // it again when it finishes.
                    m_isRegistering = false;
                }
            }
            catch (Exception e)
            {
                Logger.LogExceptionBadMsg(RegistryValues.LogFilePath, "WebRegistrationEngine.cs", "CancelRegistration", "Source = " + e.TargetSite + " Message = " + e.Message);
            }
        }

		private void Register()
		{
            bool registrationSuccess = false;

            try
            {
                m_isRegistering = true;

                // During this delay no request has been sent, so a cancel here still produces a
                // completion event with false.
                System.Threading.Thread.Sleep(3000);

                HttpWebResponse responseOne = null;
                HttpWebRequest requestOne = null;

                // A null URL means there was no registration data or no base URL, or building the
                // field string threw.
                string postDataUrl = getRegistrationUrl();

				if(postDataUrl != null)
                {                    

                    Logger.LogNotificationMsg(RegistryValues.LogFilePath, "WebRegistrationEngine", "RegisterUserData", "RegistrationUrl = " + postDataUrl);

                    Logger.LogNotificationMsg(RegistryValues.LogFilePath, "WebRegistrationEngine", "RegisterUserData", "POSTING Registration Data");
                    // The loop ends at the first OK response; i runs from 0 to 2, and the logs
                    // show it as attempts 1 to 3.
                    for (int i = 0; i < MAX_REGISTRATION_ATTEMPTS && !registrationSuccess; i++)
                    {
                        Logger.LogNotificationMsg(RegistryValues.LogFilePath, "WebRegistrationEngine", "RegisterUserData", "Executing Attempt " + (i + 1) + " of " + MAX_REGISTRATION_ATTEMPTS + " registration attepmts.");
                        try
                        {
                            // Each attempt sends a request object of its own: a request that has
                            // failed gives the same failure again.
                            requestOne = (HttpWebRequest)WebRequest.Create(postDataUrl);

                            requestOne.Headers.Add("Accept-charset","utf-8");

                            // GetResponse sends the request with the default method, so every
                            // field travels in the URL's query string.
                            responseOne = (HttpWebResponse)requestOne.GetResponse();

                            if (responseOne.StatusCode == HttpStatusCode.OK)
                            {
                                Logger.LogNotificationMsg(RegistryValues.LogFilePath, "WebRegistrationEngine", "RegisterUserData", "Registration Successfull. Server Response = " + responseOne.StatusCode);
                                Logger.LogNotificationMsg(RegistryValues.LogFilePath, "WebRegistrationEngine", "RegisterUserData", "Registration Registry Flag = " + 1);
                                registrationSuccess = true;
                            }
                            else
                            {
                                Logger.LogNotificationMsg(RegistryValues.LogFilePath, "WebRegistrationEngine", "RegisterUserData", "Registration Attempt " + (i + 1) + " of " + MAX_REGISTRATION_ATTEMPTS + " Failed.");

                                // If there are more registration attempts to be made, wait five seconds.
                                if (i < MAX_REGISTRATION_ATTEMPTS - 1)
                                {
                                    // With i = 2 the condition above is false, so the last failed
                                    // attempt ends the loop without sleeping.
                                    Logger.LogNotificationMsg(RegistryValues.LogFilePath, "WebRegistrationEngine", "RegisterUserData", "Waiting 5 seconds before next attempt");
                                    System.Threading.Thread.Sleep(5000);
                                }
                            }
                            // The response is closed in both branches so its connection is
                            // released before the next attempt.
                            responseOne.Close();
                        }
                        catch (WebException e)
                        {
                            // A WebException may carry the server's response; it is closed here
                            // for the same reason as in the normal path.
                            if (e.Response != null)
                                e.Response.Close();
                            Logger.LogExceptionBadMsg(RegistryValues.LogFilePath, "WebRegistrationEngine", "RegisterUserData", "An excetion occured tyring to register. Checking for more registration attempts. Exception = " + e.Message);
                        }
                        catch (Exception e)
                        {
                            Logger.LogExceptionBadMsg(RegistryValues.LogFilePath, "WebRegistrationEngine.cs", "RegisterUserData", "Source = " + e.TargetSite + " Message = " + e.Message);
                        }
                    }

				}
				else
				{
					Logger.LogErrorMsg(RegistryValues.LogFilePath, "WebRegistrationEngine", "RegisterUserData", "The POST data url is null. Registration will not occur");
					registrationSuccess = false; 
				}
			}
            catch (System.Threading.ThreadAbortException te)
            {
                Logger.LogExceptionBadMsg(RegistryValues.LogFilePath, "WebRegistrationEngine", "RegisterUserData", "Registration Thread Aborted." + te.Message);
                // ResetAbort stops the abort from being rethrown at the end of this catch, so
                // execution falls through and the completion event is still raised.
                System.Threading.Thread.ResetAbort();
            }
            catch (Exception e)
            {
                Logger.LogExceptionBadMsg(RegistryValues.LogFilePath, "WebRegistrationEngine", "RegisterUserData", "An Exception occured when trying to register user data. " + e.Message);
                registrationSuccess = false; 
            }

            // Handlers run on the worker thread before m_isRegistering is cleared, so
            // IsRegistering still reads true while they run.
            if (m_registrationCompleted != null)
                m_registrationCompleted(new RegistrationEventArgs(registrationSuccess));

            m_isRegistering = false;
		}

        /// <summary>
        /// Used to get the registration url.
        /// </summary>
        private string getRegistrationUrl()
        {
            // The result is the base URL with the field string appended as is. The string begins
            // with "FName=", so any '?' separator must already end the base URL.
            string retUrl = null;
            // This starts as null, and += on a null string yields just the right-hand side, so
            // postData stays null unless the field string is built.
            string postData = null;

            try
            {
                if (m_regData != null)
                {
                    retUrl = RegistryValues.BaseRegistrationUrl;

                    // Only the user-typed fields are escaped; for example, a first name of "Ann
                    // Lee" is sent as FName=Ann+Lee. The machine values and flags are appended as
                    // their plain text.
                    if (retUrl != null)
                    {
                        // The values the user typed are escaped, so characters such as '&' or
                        // spaces in names or the email stay in their own field.
                        postData += "FName=" + WebUtility.UrlEncode(m_regData.FirstName)
                            + "&LName=" + WebUtility.UrlEncode(m_regData.LastName)
                            + "&EmailName=" + WebUtility.UrlEncode(m_regData.EmailAddress)
                            + "&CompanyName=" + WebUtility.UrlEncode(m_regData.CompanyName)
                            + "&Model=" + MachineInfo.GetMachineMTM()
                            + "&Serial=" + MachineInfo.GetMachineSerialNumber()
                            + "&RegisterDate=" + DateEntry.getDate()
                            + "&Edition=" + MachineInfo.GetOsVersion()
                            + "&UseEmail=" + m_regData.NotifyByEmail
                            + "&Q1=" + m_regData.Use
                            + "&Source=" + m_regSource
                            + "&LCIDDec=" + MachineInfo.GetMachineLocaleId()
                            + "&Q4=" + MachineInfo.GetMemorySize()
                            + "&Q5=" + MachineInfo.GetPrimaryHardDriveSize()
                            + "&Q6=" + MachineInfo.GetBatteryFru();
                    }
                }

            }
            catch (Exception e)
            {
                // If any call in the concatenation throws, the assignment never happens, so
                // postData stays null and the method returns null.
                Logger.LogExceptionBadMsg(RegistryValues.LogFilePath, "WebRegistrationEngine.cs", "getRegistrationUrl", "Source = " + e.TargetSite + " " + e.Message);
            }
            // A null here tells Register to log the failure and skip every attempt.
            return postData == null ? null : retUrl + postData;
        }
	}
}
