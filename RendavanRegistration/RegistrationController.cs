/*
 * Drives a registration dialog through two entry points: RunRegistration submits user data to a
 * web registration engine, and RunDeliverCoupon fetches an eCoupon file. Both build a
 * RegistrationForm, wire its events to the private handlers here, and block in ShowDialog while
 * those handlers react. After a successful registration, the flow downloads the eCoupon if one was
 * found available, reads it, and hands it back to the form for saving or printing. Shared state
 * ties the handlers together: the form, the engine, the downloader, the internet monitor, the
 * loaded coupon and the registration-attempted flag. Registration data is saved encrypted under a
 * key the constructor derives from the OS hard drive serial number.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.ComponentModel;
using ApplicationLogger;
using IWshRuntimeLibrary;

namespace RendavanRegistration
{
    public class RegistrationController
    {
        /// <summary>
        /// Builds the encryption key for saved registration data by reading the primary drive
        /// serial, hashing it with StringTools.Md5Hash and keeping the first 24 characters. For
        /// example, a 32-character hash string becomes its first 24 characters. A hash of 23
        /// characters or fewer is kept whole. If the serial is null, the key stays null and is
        /// passed as null to the later encrypt and decrypt calls. Exceptions are logged, not
        /// thrown, so construction always completes.
        /// </summary>
        public RegistrationController()
        {
            try
            {
                Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE, 
                    RC_CONTRUCTOR_METHOD, "Retrieving OS HDD Serial Number");
                m_regDataCryptoKey = MachineInfo.GetPrimaryHardDriveSerialNumber();
                if (m_regDataCryptoKey != null)
                {
                    Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE,
                        RC_CONTRUCTOR_METHOD, "Successfully obtained OS HDD Serial Number");
                    Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE,
                        RC_CONTRUCTOR_METHOD, "Hashing OS HDD Serial Number");
                    m_regDataCryptoKey = StringTools.Md5Hash(m_regDataCryptoKey);
                    // The length check keeps Substring(0, 24) from throwing on a hash shorter than
                    // 24 characters; in that case the unshortened hash remains the key.
                    if (m_regDataCryptoKey != null && m_regDataCryptoKey.Length > 23)
                    {
                        Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE,
                            RC_CONTRUCTOR_METHOD, "HDD Serial Number Successfully Hashed");
                        Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE,
                            RC_CONTRUCTOR_METHOD, "Creating Private Encryption Key from Hashed OS HDD Serial Number");
                        m_regDataCryptoKey = m_regDataCryptoKey.Substring(0, 24);
                    }
                }
                else
                {
                    Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE,
                        RC_CONTRUCTOR_METHOD, "Could not obtain OS HDD Serial Number");
                }
            }
            catch (Exception exp)
            {
                Logger.LogExceptionBadMsg(RegistryValues.LogFilePath, CURRENT_FILE,
                    RC_CONTRUCTOR_METHOD, "Source = " + exp.TargetSite + ". Message = " + exp.Message);
            }
        }

        #region LOG CONSTANTS
        /// <summary>
        /// Labels handed to Logger as the file and method name for each log entry; they only tag
        /// log output and take no part in control flow.
        /// </summary>
        private const string CURRENT_FILE = "RegistrationController.cs";
        private const string RC_CONTRUCTOR_METHOD = "RegistrationController";
        private const string RC_INTERNET_AVAIL_CHANGED = "m_inetConnectionMonitor_InternetAvailiblityChanged";
        private const string RC_RUN_REGISTRATION_METHOD = "RunRegistration";
        private const string RC_RUN_DELIVER_COUPON_METHOD = "RunDeliverCoupon";
        private const string RC_REFORM_CANCEL_METHOD = "m_regForm_CancelRegistration";
        private const string RC_REG_SAVE_COUPON_METHOD = "m_regForm_SaveCouponData";
        private const string RC_REG_FORM_PRINT_COUPON_METHOD = "m_regForm_PrintCouponData";
        private const string RC_REG_FORM_REGISTER_METHOD = "m_regForm_Register";
        private const string RC_ENGIN_REG_COMPLETED_METHOD = "m_regEngine_RegistrationCompleted";
        private const string RC_DOWNLOAD_ECOUPON_METHOD = "downloadECoupon";
        private const string RC_ECOUPON_FILE_DOWLOADER_FILE_DOWNLOADED_METHOD = "m_eCouponFileDownloader_FileDownloaded";
        private const string RC_REG_FORM_SAVE_REG_DATA_METHOD = "m_regForm_SaveRegData";
        private const string RC_CREATE_DESKTOP_SHORTCUT_METHOD = "createDesktopShortcutToRegApp";
        private const string RC_REMOVE_DESKTOP_SHORTCUT_METHOD = "removeDesktopShortcutToRegApp";
        private const string RC_REG_FORM_NEVER_REGISTER_METHOD = "m_regForm_NeverRegister";
        private const string RC_REG_FORM_CLOSING_METHOD = "m_regForm_Closing";
        private const string RC_REG_FORM_LAUNCH_PRIV_STMNT_METHOD = "m_regForm_LaunchPrivacyStatement";
        private const string RC_REG_FORM_DOWNLOAD_ECOUPON_METHOD = "m_regForm_DownloadECoupon";
        private const string RC_LOAD_PREV_REG_DATA_METHOD = "loadPreviousRegData";
        private const string RC_START_INTERNET_CONNECTION_MONITOR_METHOD = "startMonitoringInternetConnection";
        private const string RC_STOP_INTERNET_CONNECTION_MONITOR_METHOD = "stopMonitoringInternetConnection";
        private const string RC_E_COUPON_EXISTS_SET = "ECouponExists:SET";
        #endregion

        #region MEMBERS
        /// <summary>
        /// The form currently on screen. Run methods create it, handlers report outcomes through
        /// it, and ECouponExists changes its email checkbox.
        /// </summary>
        private RegistrationForm m_regForm = null;
        /// <summary>
        /// Non-null only between m_regForm_Register starting a registration and its completion,
        /// cancel or form close; the completion handler clears it.
        /// </summary>
        private WebRegistrationEngine m_regEngine = null;
        /// <summary>
        /// Created by downloadECoupon. The cancel handler checks it to stop an active download, and
        /// it is never cleared afterwards.
        /// </summary>
        private HttpFileDownloader m_eCouponFileDownloader = null;
        /// <summary>
        /// Created lazily by startMonitoringInternetConnection and reset to null by
        /// stopMonitoringInternetConnection, so a later start builds a fresh monitor.
        /// </summary>
        private InternetConnectionMonitor m_inetConnectionMonitor = null;
        /// <summary>
        /// Holds the decrypted data loaded by loadPreviousRegData, which RunRegistration passes to
        /// the form to prefill it.
        /// </summary>
        private RegistrationData m_regData = null;
        /// <summary>
        /// Derived once in the constructor. It both encrypts data on save and decrypts it on load,
        /// so the two only match when the same key is derived.
        /// </summary>
        private string m_regDataCryptoKey = null;
        /// <summary>
        /// The coupon parsed from the downloaded file. The save and print handlers read it, and it
        /// stays null until a download is loaded successfully.
        /// </summary>
        private ECoupon m_eCoupon = null;
        /// <summary>
        /// Backing field for ECouponExists; always assign through the property so the form's
        /// checkbox stays in step.
        /// </summary>
        private Boolean m_eCouponExists = false;
        /// <summary>
        /// Set when the user submits registration data and cleared on cancel. While true,
        /// ECouponExists leaves the checkbox alone and a restored connection is reported to the
        /// form.
        /// </summary>
        private Boolean m_registrationAttempted = false;
        #endregion

        /// <summary>
        /// Reacts to the monitor, which only exists after m_regForm_Register has started it. On
        /// loss it aborts an in-flight registration; on return it rechecks coupon availability.
        /// </summary>
        private void m_inetConnectionMonitor_InternetAvailiblityChanged(InternetAvailableEventArgs args)
        {
            try
            {
                if (args.Available == false)
                {
                    Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE,
                        RC_INTERNET_AVAIL_CHANGED, "Internet connection lost");
                    // The loss only matters while the engine is mid-registration. Outside that
                    // window, registration is either not started or already finished, so nothing
                    // needs aborting.
                    if (m_regEngine != null && m_regEngine.IsRegistering == true)
                    {
                        // Unsubscribing before CancelRegistration keeps a completion raised by the
                        // cancel from reaching m_regEngine_RegistrationCompleted and showing a
                        // failure on top of the lost-connection notice.
                        m_regEngine.RegistrationCompleted -= m_regEngine_RegistrationCompleted;
                        m_regEngine.CancelRegistration();
                        if (m_regForm != null)
                        {
                            m_regForm.NotifyInternetConnectionLost();
                        }
                    }
                }
                else
                {
                    Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE,
                        RC_INTERNET_AVAIL_CHANGED, "Internet connection has become available.");
                    // Availability may have changed while offline, so it is queried again. Because
                    // m_registrationAttempted is true on this path, the setter updates only the
                    // field and not the checkbox.
                    ECouponExists = ECouponTools.IsAvailable(RegistryValues.eCouponFileUrl);
                    if (m_regForm != null && m_registrationAttempted == true)
                    {
                        // We've attempted registration and lost inet connection -> so notify the reg form that we have inet connectivity
                        m_regForm.NotifyNetworkConnectionAvailable();
                    }
                }
            }
            catch (Exception exp)
            {
                Logger.LogExceptionBadMsg(RegistryValues.LogFilePath, CURRENT_FILE,
                    RC_INTERNET_AVAIL_CHANGED, "Source = " + exp.TargetSite + ". Message = " + exp.Message);
            }
        }

        /// <summary>
        /// Main registration entry point, which blocks until the dialog closes. Online, it prefills
        /// the form from saved data when loadPreviousRegData succeeds and wires every interactive
        /// event. Offline, the form only gets Closing and the privacy link, so it can show the
        /// no-network state and be closed.
        /// </summary>
        public Boolean RunRegistration()
        {
            Boolean retVal = false;
            try
            {
                Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_RUN_REGISTRATION_METHOD, "Running Registration");
                Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_RUN_REGISTRATION_METHOD, "Checking for Internet connection");
                if (NetworkTools.IsInternetAvailable() == true)
                {
                    Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_RUN_REGISTRATION_METHOD, "Internet connection available");
                    Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_RUN_REGISTRATION_METHOD, "Checking for previous registration data");
                    // Only a file that exists, deserializes and decrypts counts as previous data.
                    // Any failure falls through to an empty form.
                    if (loadPreviousRegData())
                    {
                        Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_RUN_REGISTRATION_METHOD, "Previous registration data exists");
                        m_regForm = new RegistrationForm(m_regData);
                    }
                    else
                    {
                        Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_RUN_REGISTRATION_METHOD, "Previous registration data does not exist");
                        m_regForm = new RegistrationForm(false);
                    }
                    // All handlers must be attached before ShowDialog, since the dialog's modal
                    // loop is where the events fire.
                    m_regForm.Register += new RegisterDataDelegate(m_regForm_Register);
                    m_regForm.SaveRegData += new SaveRegistrationDataDelegate(m_regForm_SaveRegData);
                    m_regForm.NeverRegister += new NeverRegisterDelegate(m_regForm_NeverRegister);
                    m_regForm.SaveCouponData += new SaveCouponInfoDelegate(m_regForm_SaveCouponData);
                    m_regForm.PrintCouponData += new PrintCouponInfoDelegate(m_regForm_PrintCouponData);
                    m_regForm.Closing += new CancelEventHandler(m_regForm_Closing);
                    m_regForm.CancelRegistration += new CancelRegisteringDeleagate(m_regForm_CancelRegistration);
                    m_regForm.LaunchPrivacyStatement += new LaunchPrivacyStatementDelegate(m_regForm_LaunchPrivacyStatement);
                    m_regForm.DownloadECoupon += new DownloadECouponDelegate(m_regForm_DownloadECoupon);
                    // Runs after m_regForm exists so the setter can adjust its checkbox.
                    // m_registrationAttempted is still false at this point, so the checkbox is
                    // updated.
                    ECouponExists = ECouponTools.IsAvailable(RegistryValues.eCouponFileUrl);
                }
                else
                {
                    Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_RUN_REGISTRATION_METHOD, "Internet connection not available");
                    m_regForm = new RegistrationForm(false);
                    m_regForm.Closing += new CancelEventHandler(m_regForm_Closing);
                    m_regForm.LaunchPrivacyStatement += new LaunchPrivacyStatementDelegate(m_regForm_LaunchPrivacyStatement);
                    m_regForm.NotifyNoNetworkConnection();
                }
                Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_RUN_REGISTRATION_METHOD, "Launching Registration Form");
                // ShowDialog is modal, so the method returns only after the form closes and
                // m_regForm_Closing has run.
                m_regForm.ShowDialog();
            }
            catch (Exception exp)
            {
                Logger.LogExceptionBadMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_RUN_REGISTRATION_METHOD, 
                    "Source = " + exp.TargetSite + " Message = " + exp.Message);
            }
            return retVal;
        }

        /// <summary>
        /// Coupon-only entry point. Online, it checks whether a coupon is available, opens the form
        /// in its coupon mode, and wires the coupon download, save, print, closing and privacy
        /// events. Offline, it shows the same no-network form as RunRegistration.
        /// </summary>
        public Boolean RunDeliverCoupon()
        {
            Boolean retVal = false;
            try
            {
                Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_RUN_DELIVER_COUPON_METHOD, "RunDeliverCoupon starting");
                Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_RUN_DELIVER_COUPON_METHOD, "Checking for Internet connection");
                if (NetworkTools.IsInternetAvailable() == true)
                {
                    Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_RUN_DELIVER_COUPON_METHOD, "Internet connection available");
                    // This is set before the form exists, so the setter only stores the flag and
                    // cannot touch a checkbox yet.
                    ECouponExists = ECouponTools.IsAvailable(RegistryValues.eCouponFileUrl);
                    m_regForm = new RegistrationForm(true);
                    m_regForm.DownloadECoupon += new DownloadECouponDelegate(m_regForm_DownloadECoupon);
                    m_regForm.SaveCouponData += new SaveCouponInfoDelegate(m_regForm_SaveCouponData);
                    m_regForm.PrintCouponData += new PrintCouponInfoDelegate(m_regForm_PrintCouponData);
                    m_regForm.Closing += new CancelEventHandler(m_regForm_Closing);
                    m_regForm.LaunchPrivacyStatement += new LaunchPrivacyStatementDelegate(m_regForm_LaunchPrivacyStatement);
                    // The form is told a download is underway before it is shown; the actual
                    // download starts only when the form raises DownloadECoupon.
                    m_regForm.NotifyDownloadingECoupon();
                }
                else
                {
                    Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_RUN_DELIVER_COUPON_METHOD, 
                        "Internet connection does not exist");
                    m_regForm = new RegistrationForm(false);
                    m_regForm.Closing += new CancelEventHandler(m_regForm_Closing);
                    m_regForm.LaunchPrivacyStatement += new LaunchPrivacyStatementDelegate(m_regForm_LaunchPrivacyStatement);
                    m_regForm.NotifyNoNetworkConnection();
                }
                Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_RUN_DELIVER_COUPON_METHOD, "Launching Download eCoupon Form");
               
                m_regForm.ShowDialog();
            }
            catch (Exception exp)
            {
                Logger.LogExceptionBadMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_RUN_DELIVER_COUPON_METHOD, 
                    "Source = " + exp.TargetSite + " Message = " + exp.Message);
            }
            return retVal;
        }

        /// <summary>
        /// User-requested cancel. It stops a running registration and any coupon download, tears
        /// down the monitor, then tells the form. Clearing m_registrationAttempted lets
        /// ECouponExists drive the checkbox again and stops reconnect notices.
        /// </summary>
        private void m_regForm_CancelRegistration()
        {
            try
            {
                Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_RUN_DELIVER_COUPON_METHOD, "Checking for current registration thread");
                if (m_regEngine != null && m_regEngine.IsRegistering == true)
                {
                    Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_RUN_DELIVER_COUPON_METHOD, "Current registration thread running");
                    m_registrationAttempted = false;
                    Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_RUN_DELIVER_COUPON_METHOD, "Canceling registration thread");
                    // Detach first so the cancelled registration cannot report completion and
                    // overwrite the cancel notice.
                    m_regEngine.RegistrationCompleted -= m_regEngine_RegistrationCompleted;
                    m_regEngine.CancelRegistration();
                }
                else
                {
                    Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_RUN_DELIVER_COUPON_METHOD, "Registration thread not running");
                }
                Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_RUN_DELIVER_COUPON_METHOD, "Checking for current eCoupon downloader thread");
                if (m_eCouponFileDownloader != null)
                {
                    Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_RUN_DELIVER_COUPON_METHOD, "Canceling eCoupon download thread");
                    // Called whenever a downloader has ever been created, not only while one is
                    // active, because the field is never reset after a download finishes.
                    m_eCouponFileDownloader.cancelDownload();
                }
                else
                {
                    Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_RUN_DELIVER_COUPON_METHOD, "eCoupon downloader thread not running");
                }
                // The monitor only serves a registration in progress, so it is released here; a
                // new Register request starts a fresh one.
                stopMonitoringInternetConnection();
                if (m_regForm != null)
                {
                    m_regForm.NotifyRegistrationCanceled();
                }
            }
            catch (Exception exp)
            {
                Logger.LogExceptionBadMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_REFORM_CANCEL_METHOD, 
                    "Source = " + exp.TargetSite + " Message = " + exp.Message);
            }
        }

        /// <summary>
        /// Lets the user pick a .txt path and writes m_eCoupon there through ECouponFileWriter.
        /// Cancelling the dialog only logs.
        /// </summary>
        private void m_regForm_SaveCouponData()
        {
            try
            {
                SaveFileDialog sd = new SaveFileDialog();
                sd.Filter = "txt files (*.txt)|*.txt";
                Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_REG_SAVE_COUPON_METHOD, "Launching Save Coupon File Dialog");
                if (sd.ShowDialog() == DialogResult.OK)
                {
                    // Any existing file at the chosen path is deleted first, so the write starts
                    // from a missing file rather than one with earlier contents.
                    if (File.Exists(sd.FileName) == true)
                    {
                        File.Delete(sd.FileName);
                    }
                    Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_REG_SAVE_COUPON_METHOD, "Saving eCoupon data to " + sd.FileName);
                    if (ECouponFileWriter.WriteECopuonToFile(m_eCoupon, sd.FileName, true) == true)
                    {
                        Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_REG_SAVE_COUPON_METHOD, "eCoupon data sucessfully saved");
                    }
                    else
                    {
                        Logger.LogErrorMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_REG_SAVE_COUPON_METHOD, 
                            "An error occured trying to save eCoupon data to " + sd.FileName);
                    }
                }
                else
                {
                    Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_REG_SAVE_COUPON_METHOD, "Save Coupon File Dialog canceled");
                }
                // The dialog is disposed on both the OK and cancel paths once the write attempt is
                // done.
                sd.Dispose();
            }
            catch (Exception exp)
            {
                Logger.LogExceptionBadMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_REG_SAVE_COUPON_METHOD, 
                    "Source = " + exp.TargetSite + " Message = " + exp.Message);
            }
        }

        /// <summary>
        /// Prints the parsed coupon. It does nothing but log when no coupon has been loaded yet,
        /// for example when print is pressed before a download completes.
        /// </summary>
        private void m_regForm_PrintCouponData()
        {
            try
            {
                Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_REG_FORM_PRINT_COUPON_METHOD, "Printing eCoupon information");
                if (m_eCoupon != null)
                {
                    if (ECouponFilePrinter.PrintECoupon(m_eCoupon) == true)
                    {
                        Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_REG_FORM_PRINT_COUPON_METHOD, "eCoupon sucessfully printed");
                    }
                    else
                    {
                        Logger.LogErrorMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_REG_FORM_PRINT_COUPON_METHOD, 
                            "An error occured trying to print eCoupoon");
                    }
                }
                else
                {
                    Logger.LogErrorMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_REG_FORM_PRINT_COUPON_METHOD, "m_eCoupon object is NULL");
                }
            }
            catch (Exception exp)
            {
                Logger.LogExceptionBadMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_REG_FORM_PRINT_COUPON_METHOD, 
                    "Source = " + exp.TargetSite + " Message = " + exp.Message);
            }
        }

        /// <summary>
        /// Starts a registration for the data the form submitted. It marks the attempt, shows the
        /// busy status, and starts the connection monitor. It creates the engine only if the
        /// monitor reports the connection as available; otherwise it reports the connection as
        /// lost. The result arrives later through m_regEngine_RegistrationCompleted.
        /// </summary>
        private void m_regForm_Register(RegistrationData regData)
        {
            try
            {
                m_registrationAttempted = true;
                Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_REG_FORM_REGISTER_METHOD, "Checking for internet connection");

                m_regForm.startNotifyingActionStatus("Registering");
                // This only creates a monitor when none exists. On a repeat submit, the existing
                // monitor and its current Avaliable value are reused.
                startMonitoringInternetConnection();
                if (m_inetConnectionMonitor != null && m_inetConnectionMonitor.Avaliable == true)
                {
                    Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE, 
                        RC_REG_FORM_REGISTER_METHOD, "Internet Connection Available");
                    m_regEngine = new WebRegistrationEngine(regData);
                    // The completion handler is attached before RegisterUserData so the result
                    // cannot be raised with no listener.
                    m_regEngine.RegistrationCompleted += new RegistrationCompletedDelegate(m_regEngine_RegistrationCompleted);
                    m_regEngine.RegisterUserData();
                }
                else
                {
                    Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_REG_FORM_REGISTER_METHOD, 
                        "Internet connection not available");
                    m_regForm.NotifyInternetConnectionLost();
                }
            }
            catch (Exception exp)
            {
                Logger.LogExceptionBadMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_REG_FORM_REGISTER_METHOD, 
                    "Source = " + exp.TargetSite + " Message = " + exp.Message);
            }
        }

        /// <summary>
        /// Handles the engine's result. It first detaches and drops the engine so a later Register
        /// builds a new one. Success records the Registered status, deletes the saved data file,
        /// and either downloads the coupon or finishes. Failure is split into a lost connection,
        /// judged by the monitor, and any other failure.
        /// </summary>
        private void m_regEngine_RegistrationCompleted(RegistrationEventArgs args)
        {
            try
            {
                Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE, 
                    RC_ENGIN_REG_COMPLETED_METHOD, "Registration Thread Completed.");
                m_regEngine.RegistrationCompleted -= m_regEngine_RegistrationCompleted;
                m_regEngine = null;
                Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE, 
                    RC_ENGIN_REG_COMPLETED_METHOD, "Checking Registration Status");
                if (args.Success == true)
                {
                    Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE, 
                        RC_ENGIN_REG_COMPLETED_METHOD, "Registration successfully completed. Setting RegStatus Registry Value to 1");
                    // Registration is recorded in the registry before anything else runs, so a
                    // later failure to delete the file or fetch the coupon does not undo it.
                    RegistryValues.RegistrationStatus = (int)RegistryValues.RegistrationStatusValues.Registered;
                    Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_ENGIN_REG_COMPLETED_METHOD, 
                        "Checking for save registration data file " + RegistryValues.SavedUserRegistrationDataPath);
                    if (File.Exists(RegistryValues.SavedUserRegistrationDataPath) == true)
                    {
                        Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE, 
                            RC_ENGIN_REG_COMPLETED_METHOD, "Registraion data file exists, Deleting registration data file " + 
                            RegistryValues.SavedUserRegistrationDataPath);
                        // This inner try keeps a failed delete from skipping the coupon and
                        // shortcut steps below; the outer catch would otherwise end the handler.
                        try
                        {
                            File.Delete(RegistryValues.SavedUserRegistrationDataPath);
                            Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE, 
                                RC_ENGIN_REG_COMPLETED_METHOD, "Registraion data file successfully deleted");
                        }
                        catch (Exception exp)
                        {
                            Logger.LogExceptionBadMsg(RegistryValues.LogFilePath, CURRENT_FILE, 
                                RC_ENGIN_REG_COMPLETED_METHOD, "An exception occured trying to delete registration data file " + 
                                RegistryValues.SavedUserRegistrationDataPath + ". Exception = " + exp.Message);
                        }
                    }
                    else
                    {
                        Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_ENGIN_REG_COMPLETED_METHOD,
                            "No registration data file exists.");
                    }
                    // The coupon flag comes from the last availability check. When it is true, the
                    // success notice is left to m_eCouponFileDownloader_FileDownloaded, which
                    // fires once the file arrives.
                    if (m_eCouponExists == true)
                    {
                        downloadECoupon();
                    }
                    else
                    {
                        // With no coupon to fetch, registration is finished, so the desktop
                        // shortcut created by an earlier save is removed.
                        removeDesktopShortcutToRegApp();
                        m_regForm.NotifyRegistrationSuccessful();
                    }
                }
                else if (m_inetConnectionMonitor.Avaliable == false)
                {
                    Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_ENGIN_REG_COMPLETED_METHOD, 
                        "Registration failed due to no internet connection.");
                    m_regForm.NotifyInternetConnectionLost();
                }
                else
                {
                    Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_ENGIN_REG_COMPLETED_METHOD, 
                        "Registration failed due to an internet resource error.");
                    m_regForm.NotifyRegistrationFailed();
                }

            }
            catch (Exception exp)
            {
                Logger.LogExceptionBadMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_ENGIN_REG_COMPLETED_METHOD, 
                    "Source = " + exp.TargetSite + " Message = " + exp.Message);
            }
        }

        /// <summary>
        /// Downloads the coupon from the URL in the registry to GlobalValues.eCouponFilePath. It
        /// attaches the completion handler before DownloadFile so the result is always observed. It
        /// does nothing when no URL is configured.
        /// </summary>
        private void downloadECoupon()
        {
            try
            {
                Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_DOWNLOAD_ECOUPON_METHOD, "Downloading eCoupon.");
                if (RegistryValues.eCouponFileUrl != null)
                {
                    Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_DOWNLOAD_ECOUPON_METHOD, 
                        "eCoupong file url = " + RegistryValues.eCouponFileUrl);
                    m_eCouponFileDownloader = new HttpFileDownloader(RegistryValues.eCouponFileUrl, GlobalValues.eCouponFilePath);
                    m_eCouponFileDownloader.FileDownloaded += new HttpFileDownloadCompltedDelegate(m_eCouponFileDownloader_FileDownloaded);
                    m_eCouponFileDownloader.DownloadFile();
                    RegistryValues.ECouponDownloadStatus = (int)RegistryValues.ECouponFileDownloadStatusValues.Downloaded;
                }
            }
            catch (Exception exp)
            {
                Logger.LogExceptionBadMsg(RegistryValues.LogFilePath, CURRENT_FILE, 
                    RC_DOWNLOAD_ECOUPON_METHOD, "Source = " + exp.TargetSite +
                    " Message = " + exp.Message);
            }
        }

        /// <summary>
        /// Finishes coupon delivery. The success flag only becomes true once the file is
        /// downloaded, parsed into a new ECoupon and shown. Both a failed download and a failed
        /// parse lead to the single error block below, which records NotDelivered and restores the
        /// shortcut.
        /// </summary>
        private void m_eCouponFileDownloader_FileDownloaded(HttpDownloadCompleteEventArgs args)
        {
            Boolean success = false;
            try
            {
                if (args.DownloadSuccessful == true)
                {
                    Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE,
                        RC_ECOUPON_FILE_DOWLOADER_FILE_DOWNLOADED_METHOD, "eCoupon file successfully downloaded");
                    // The monitor is stopped directly here and the field keeps the object, so a
                    // later startMonitoringInternetConnection sees it as non-null and does not
                    // build a new one.
                    if (m_inetConnectionMonitor != null && m_inetConnectionMonitor.Monitoring == true)
                    {
                        m_inetConnectionMonitor.StopMonitoring();
                    }
                    // A fresh coupon replaces any earlier one before loading, so after a failed
                    // parse the save and print handlers see this new object rather than an old
                    // coupon.
                    m_eCoupon = new ECoupon();
                    ECouponFileReader eCouponReader = new ECouponFileReader(args.FileDownloadPath);
                    if (eCouponReader.LoadECoupon(m_eCoupon) == true)
                    {
                        RegistryValues.ECouponDeliveryStatus = (int)RegistryValues.ECouponDeliveredStatus.Delivered;
                        m_regForm.NotifyRegistrationSuccessfull(m_eCoupon);
                        // Delivery is complete, so the shortcut that brings the user back is no
                        // longer needed.
                        removeDesktopShortcutToRegApp();
                        success = true;
                    }
                }
                else
                {
                    Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE,
                        RC_ECOUPON_FILE_DOWLOADER_FILE_DOWNLOADED_METHOD, "An error occured attempting to download eCoupon file");
                }
                if (success == false)
                {
                    Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE,
                    RC_ECOUPON_FILE_DOWLOADER_FILE_DOWNLOADED_METHOD, "an error occured attempting to load eCoupon file");
                    RegistryValues.ECouponDeliveryStatus = (int)RegistryValues.ECouponDeliveredStatus.NotDelivered;
                    m_regForm.NotifyECouponError();
                    // The shortcut targets this executable, so a failed delivery leaves a way to
                    // launch the app again from the desktop.
                    createDesktopShortcutToRegApp();
                }
            }
            catch (Exception exp)
            {
                Logger.LogExceptionBadMsg(RegistryValues.LogFilePath, CURRENT_FILE, 
                    RC_ECOUPON_FILE_DOWLOADER_FILE_DOWNLOADED_METHOD, "Source = " + exp.TargetSite + 
                    " Message = " + exp.Message);
            }
        }

        /// <summary>
        /// Saves the form's data for a later session. The data is encrypted in place with the
        /// drive-derived key, serialized to the saved-data path, a desktop shortcut is created, and
        /// the form is told. Each failure only logs, and the form is not notified.
        /// </summary>
        private void m_regForm_SaveRegData(RegistrationData regData)
        {
            try
            {
                // Saving ends any registration session, so the connection monitor is released
                // first.
                stopMonitoringInternetConnection();
                Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE,
                    RC_REG_FORM_SAVE_REG_DATA_METHOD, "Checking registration data for validity");
                if (regData != null)
                {
                    Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE, 
                        RC_REG_FORM_SAVE_REG_DATA_METHOD, "Encrypting registration data");
                    // The data is encrypted before serialization, so the file on disk only holds
                    // what EncryptUserData produced. loadPreviousRegData reverses this with the
                    // same key.
                    if (regData.EncryptUserData(m_regDataCryptoKey) == true)
                    {
                        Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE, 
                            RC_REG_FORM_SAVE_REG_DATA_METHOD, "Saving Registration data to file " 
                            + RegistryValues.SavedUserRegistrationDataPath);
                        if (RegistrationDataSerializer.Serialize(RegistryValues.SavedUserRegistrationDataPath, regData) == true)
                        {
                            Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE, 
                                RC_REG_FORM_SAVE_REG_DATA_METHOD, "Registration data successfully saved to file "
                                + RegistryValues.SavedUserRegistrationDataPath);
                            // The shortcut lets the user reopen the app from the desktop to finish
                            // registering with the saved data. A successful registration later
                            // removes it again.
                            createDesktopShortcutToRegApp();
                            m_regForm.NotifyRegistrationDataSaved();
                        }
                        else
                        {
                            Logger.LogErrorMsg(RegistryValues.LogFilePath, CURRENT_FILE,
                                RC_REG_FORM_SAVE_REG_DATA_METHOD, "An error occured trying to save registration data to file "
                                + RegistryValues.SavedUserRegistrationDataPath);
                        }
                    }
                    else
                    {
                        Logger.LogErrorMsg(RegistryValues.LogFilePath, CURRENT_FILE,
                            RC_REG_FORM_SAVE_REG_DATA_METHOD, "An error occured trying to encrypt user data");
                    }
                }
                else
                {
                    Logger.LogErrorMsg(RegistryValues.LogFilePath, CURRENT_FILE,
                        RC_REG_FORM_SAVE_REG_DATA_METHOD, "Registration data NULL");
                }
            }
            catch (Exception exp)
            {
                Logger.LogExceptionBadMsg(RegistryValues.LogFilePath, CURRENT_FILE,
                        RC_REG_FORM_SAVE_REG_DATA_METHOD, "Source = " + exp.TargetSite +
                        " Message = " + exp.Message);
            }
        }

        /// <summary>
        /// Writes a .lnk file named GlobalValues.ShortcutName on the current user's desktop,
        /// pointing at this executable and using its icon. Failures are logged, and the returned
        /// flag is not consulted by callers.
        /// </summary>
        private Boolean createDesktopShortcutToRegApp()
        {
            Boolean retVal = false;
            try
            {
                String curDir = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                
                // The Windows Script Host shell object creates and saves shortcut files;
                // CreateShortcut only builds it in memory until Save is called.
                WshShell shell = new WshShellClass();
                IWshShortcut deskTopShortcut = ((IWshShortcut)shell.CreateShortcut(curDir + "\\" + GlobalValues.ShortcutName));
                // 1 is the Windows Script Host window style for opening the target in a normal
                // window.
                deskTopShortcut.WindowStyle = 1;
                deskTopShortcut.TargetPath = Application.ExecutablePath;
                deskTopShortcut.IconLocation = Application.ExecutablePath;
                // Uses the process's current directory at the time of the call as the shortcut's
                // working directory.
                deskTopShortcut.WorkingDirectory = Environment.CurrentDirectory;
                deskTopShortcut.Save();
            }
            catch (Exception exp)
            {
                Logger.LogExceptionBadMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_CREATE_DESKTOP_SHORTCUT_METHOD,
                    "Source = " + exp.TargetSite + " Message = " + exp.Message);
            }
            return retVal;
        }

        /// <summary>
        /// Deletes the desktop shortcut if present. The path is built the same way as in
        /// createDesktopShortcutToRegApp; if the two ever diverge, the delete would miss the file.
        /// </summary>
        private Boolean removeDesktopShortcutToRegApp()
        {
            Boolean retVal = false;
            try
            {
                String targetFile = null;
                targetFile = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                if (targetFile != null)
                {
                    targetFile = targetFile + "\\" + GlobalValues.ShortcutName;
                    if (File.Exists(targetFile) == true)
                    {
                        File.Delete(targetFile);
                    }
                }
            }
            catch (Exception exp)
            {
                Logger.LogExceptionBadMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_REMOVE_DESKTOP_SHORTCUT_METHOD,
                    "Source = " + exp.TargetSite + " Message = " + exp.Message);
            }
            return retVal;
        }

        /// <summary>
        /// Records the user's choice never to register in the registry, then closes the form.
        /// Closing also triggers m_regForm_Closing, which cleans up the monitor and engine.
        /// </summary>
        private void m_regForm_NeverRegister()
        {
            try
            {
                Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_REG_FORM_NEVER_REGISTER_METHOD,
                    "Setting NeverRegister value to 1.");
                RegistryValues.NeverRegisterStatus = (int)RegistryValues.NeverRegisterValues.NeverRegister;
                if (m_regForm != null)
                {
                    m_regForm.Close();
                }
            }
            catch (Exception exp)
            {
                Logger.LogExceptionBadMsg(RegistryValues.LogFilePath, CURRENT_FILE,
                    RC_REG_FORM_NEVER_REGISTER_METHOD, "Source = " + exp.TargetSite +
                    " Message = " + exp.Message);
            }
        }

        /// <summary>
        /// Runs whenever the form closes, whether by user, NeverRegister or any other path. It
        /// stops the monitor and ensures no registration keeps running or reports back to a closed
        /// form.
        /// </summary>
        private void m_regForm_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                stopMonitoringInternetConnection();
                Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_REG_FORM_CLOSING_METHOD,
                    "Registration Form Closed. Cleaing up any registration threads that might be running");
                if (m_regEngine != null)
                {
                    // The handler is detached even when the engine is idle, so no completion
                    // reaches the closed form.
                    m_regEngine.RegistrationCompleted -= m_regEngine_RegistrationCompleted;
                    if (m_regEngine.IsRegistering == true)
                    {
                        Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_REG_FORM_CLOSING_METHOD,
                            "Registration thread is still running, Canceling registration thread.");
                        m_regEngine.CancelRegistration();
                    }
                }
            }
            catch (Exception exp)
            {
                Logger.LogExceptionBadMsg(RegistryValues.LogFilePath, CURRENT_FILE,
                    RC_REG_FORM_CLOSING_METHOD, "Source = " + exp.TargetSite + " Message = " + exp.Message);
            }
        }

        /// <summary>
        /// Opens the privacy statement through PrivacyStatementLauncher. This is wired in every
        /// mode, including offline.
        /// </summary>
        private void m_regForm_LaunchPrivacyStatement()
        {
            try
            {
                PrivacyStatementLauncher.LaunchPrivacyStatement();
            }
            catch (Exception exp)
            {
                Logger.LogExceptionBadMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_REG_FORM_LAUNCH_PRIV_STMNT_METHOD,
                    "Source = " + exp.TargetSite + " Message = " + exp.Message);
            }
        }

        /// <summary>
        /// Form-triggered coupon download, used in coupon mode; completion is handled by
        /// m_eCouponFileDownloader_FileDownloaded as in the registration path.
        /// </summary>
        private void m_regForm_DownloadECoupon()
        {
            try
            {
                downloadECoupon();
            }
            catch (Exception exp)
            {
                Logger.LogExceptionBadMsg(RegistryValues.LogFilePath, CURRENT_FILE, 
                    RC_REG_FORM_DOWNLOAD_ECOUPON_METHOD, "Source = " + exp.TargetSite +
                    " Message = " + exp.Message);
            }
        }

        /// <summary>
        /// Returns true only when the saved file exists, deserializes to a non-null object and
        /// decrypts with m_regDataCryptoKey. m_regData is assigned even when decryption fails, but
        /// RunRegistration then ignores it and builds an empty form. A missing file simply returns
        /// false.
        /// </summary>
        private Boolean loadPreviousRegData()
        {
            Boolean retVal = false;
            try
            {
                Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_LOAD_PREV_REG_DATA_METHOD,
                    "Checking for saved registration data file " + RegistryValues.SavedUserRegistrationDataPath);
                if (File.Exists(RegistryValues.SavedUserRegistrationDataPath) == true)
                {
                    Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_LOAD_PREV_REG_DATA_METHOD,
                        "Loading saved registration data file " + RegistryValues.SavedUserRegistrationDataPath);
                    m_regData = RegistrationDataSerializer.Deserialize(RegistryValues.SavedUserRegistrationDataPath);
                    if (m_regData != null)
                    {
                        Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_LOAD_PREV_REG_DATA_METHOD,
                            "Sucessfully Loaded saved user data from file " + RegistryValues.SavedUserRegistrationDataPath);
                        Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_LOAD_PREV_REG_DATA_METHOD,
                            "Decrypting saved user data");
                        if (m_regData.DecryptUserData(m_regDataCryptoKey) == true)
                        {
                            Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_LOAD_PREV_REG_DATA_METHOD,
                                "Decryption successful");
                            retVal = true;
                        }
                        else
                        {
                            Logger.LogErrorMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_LOAD_PREV_REG_DATA_METHOD,
                                "An error occured trying to decrypt user data");
                            retVal = false;
                        }
                    }
                    else
                    {
                        retVal = false;
                    }
                }
                else
                {
                    Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_LOAD_PREV_REG_DATA_METHOD,
                        "No Previous registration data file found: " + RegistryValues.SavedUserRegistrationDataPath);
                }

            }
            catch (Exception exp)
            {
                Logger.LogExceptionBadMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_LOAD_PREV_REG_DATA_METHOD,
                    "Source = " + exp.TargetSite + " Message = " + exp.Message);
            }
            return retVal;
        }

        /// <summary>
        /// Creates, subscribes and starts a monitor only when none exists. It returns true only
        /// when this call started one; with a monitor already present it returns false and leaves
        /// that monitor running.
        /// </summary>
        private Boolean startMonitoringInternetConnection()
        {
            Boolean retVal = false;
            try
            {
                if (m_inetConnectionMonitor == null)
                {
                    Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_START_INTERNET_CONNECTION_MONITOR_METHOD, "Creating Internet Connection Monitor");
                    m_inetConnectionMonitor = new InternetConnectionMonitor();
                    // The handler is attached before StartMonitoring so any change reported from
                    // the start reaches m_inetConnectionMonitor_InternetAvailiblityChanged.
                    m_inetConnectionMonitor.InternetAvailablityChanged += new InternetConnectionDelegate(m_inetConnectionMonitor_InternetAvailiblityChanged);
                    Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_START_INTERNET_CONNECTION_MONITOR_METHOD, "Starting Internet Connection Monitor");
                    if (m_inetConnectionMonitor.StartMonitoring() == true)
                    {
                        Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_START_INTERNET_CONNECTION_MONITOR_METHOD, "Internet Connection Monitor Started");
                        retVal = true;
                    }
                    else
                    {
                        Logger.LogErrorMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_START_INTERNET_CONNECTION_MONITOR_METHOD, "Internet Connection Monitor Could not be started");
                    }
                }
            }
            catch (Exception exp)
            {
                Logger.LogExceptionBadMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_START_INTERNET_CONNECTION_MONITOR_METHOD, "Source = " + exp.TargetSite + " Message = " + exp.Message);
            }
            return retVal;
        }

        /// <summary>
        /// Stops and detaches the monitor, then nulls the field so the next start creates a new
        /// instance. It returns true only when there was a monitor to stop, and is harmless to call
        /// repeatedly.
        /// </summary>
        private Boolean stopMonitoringInternetConnection()
        {
            Boolean retVal = false;
            try
            {
                Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_STOP_INTERNET_CONNECTION_MONITOR_METHOD, "Checking for instantiated Internet connection monitor object");
                if (m_inetConnectionMonitor != null)
                {
                    Logger.LogInformationMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_STOP_INTERNET_CONNECTION_MONITOR_METHOD, "Stopping Internet Connection Monitor");
                    m_inetConnectionMonitor.StopMonitoring();
                    // A new delegate for the same method and instance compares equal, so this
                    // removes the subscription added at creation.
                    m_inetConnectionMonitor.InternetAvailablityChanged -= new InternetConnectionDelegate(m_inetConnectionMonitor_InternetAvailiblityChanged);
                    m_inetConnectionMonitor = null;
                    retVal = true;
                }
            }
            catch (Exception exp)
            {
                Logger.LogExceptionBadMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_STOP_INTERNET_CONNECTION_MONITOR_METHOD, "Source = " + exp.TargetSite + " Message = " + exp.Message);
            }

            return retVal;
        }

        /// <summary>
        /// Setting the flag also shows or hides the form's email checkbox, but only before any
        /// registration attempt. true hides it. false shows it only while the registry status is
        /// UnRegistered; any other status leaves the checkbox as it was.
        /// </summary>
        private Boolean ECouponExists
        {
            get { return m_eCouponExists; }
            set 
            {
                try
                {
                    m_eCouponExists = value;
                    if (m_regForm != null && m_registrationAttempted == false)
                    {
                        if (value == true)
                        {
                            m_regForm.ShowNotifyByEmailCheckBox = false;
                        }
                        else if (RegistryValues.RegistrationStatus == (int)RegistryValues.RegistrationStatusValues.UnRegistered)
                        {
                            m_regForm.ShowNotifyByEmailCheckBox = true;
                        }
                    }
                }
                catch (Exception exp)
                {
                   Logger.LogExceptionBadMsg(RegistryValues.LogFilePath, CURRENT_FILE, RC_E_COUPON_EXISTS_SET, "Source = " + exp.TargetSite + " Message = " + exp.Message);
                }
            }
        }
    }
}
