/*
 * Program entry point that decides from stored registry flags whether to run full registration,
 * deliver a pending eCoupon only, or exit. Nothing runs when AmIAlive.Running reports true.
 * Otherwise NeverRegisterStatus is checked first, then RegistrationStatus, then the two eCoupon
 * flags. Each property read can write a missing default into the registry, and each log call reads
 * LogFilePath again.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Globalization;
using ApplicationLogger;
using System.Management;

namespace RendavanRegistration
{
    public class RendavanRegistration
    {
        #region Main

        /// <summary>
        /// Main Entry Point
        /// </summary>
        /// 
        [STAThread]
        private static void Main(string[] args)
        {
            RegistrationController regController = null;

            Application.EnableVisualStyles();
            Application.DoEvents();

            Thread.CurrentThread.CurrentCulture = CultureInfo.CurrentCulture;

            // Check if the Process is already running before user
            // has had a chance to start registration
            if (!AmIAlive.Running("RendavanRegistration", true))
            {
                // The first property reads on a fresh machine also store the default log path and
                // the other defaults.
                Logger.LogInformationMsg(RegistryValues.LogFilePath,
                 "RendavanRegistration.cs", "Main", "Checking Never Register Status");
                // Only a stored 0 continues. Any other NeverRegister value, not just 1, leads to
                // the exit branch.
                if (RegistryValues.NeverRegisterStatus == (int)RegistryValues.NeverRegisterValues.Register)
                {
                    Logger.LogInformationMsg(RegistryValues.LogFilePath,
                     "RendavanRegistration.cs", "Main", "Never Register Status set to 0, continuing with registration sequence");
                    Logger.LogInformationMsg(RegistryValues.LogFilePath,
                     "RendavanRegistration.cs", "Main", "Checking Registration Status");
                    // RegistrationStatus is read from the registry again in the else-if below
                    // rather than reused.
                    if (RegistryValues.RegistrationStatus == (int)RegistryValues.RegistrationStatusValues.UnRegistered)
                    {
                        Logger.LogInformationMsg(RegistryValues.LogFilePath,
                         "RendavanRegistration.cs", "Main", "Registration has not yet occured. Starting Application");

                        // The UI culture is set only on this path; the eCoupon-only path leaves it
                        // unchanged.
                        Thread.CurrentThread.CurrentUICulture = CultureInfo.CurrentCulture;

                        regController = new RegistrationController();
                        regController.RunRegistration();

                        Logger.LogInformationMsg(RegistryValues.LogFilePath,
                         "RendavanRegistration.cs", "Main", "Rendavan Registration application exiting");
                    }
                    else if (RegistryValues.RegistrationStatus == (int)RegistryValues.RegistrationStatusValues.Registered &&
                             RegistryValues.ECouponDownloadStatus == (int)RegistryValues.ECouponFileDownloadStatusValues.Downloaded &&
                             RegistryValues.ECouponDeliveryStatus == (int)RegistryValues.ECouponDeliveredStatus.NotDelivered)
                    {
                        // All three conditions are needed: Registered, Downloaded and
                        // NotDelivered. Registered with no downloaded coupon, or with the coupon
                        // already delivered, falls to the exit branch below.
                        Logger.LogNotificationMsg(RegistryValues.LogFilePath,
                         "RendavanRegistration.cs", "Main", "Registration has successfully occured. An eCoupon was offered at time" +
                         " of registration but was not successfully delivered. Starting Application in Deliever eCoupon only mode");

                        regController = new RegistrationController();
                        regController.RunDeliverCoupon();
                    }
                    else
                    {
                        // Also reached when RegistrationStatus holds a value other than 0 or 1.
                        Logger.LogInformationMsg(RegistryValues.LogFilePath,
                         "RendavanRegistration.cs", "Main", "This machine has already been registered. Application Exiting");
                    }
                }
                else
                {
                    Logger.LogInformationMsg(RegistryValues.LogFilePath,
                     "RendavanRegistration.cs", "Main", "Never Register Status set to 1. Application Exiting");
                }
            }
        }
        #endregion
    }
}
