/*
 * Stores and reads the registration program's settings as values under HKEY_LOCAL_MACHINE. Every
 * static property getter picks a subkey by OS architecture and calls getRegValue. getRegValue
 * opens the key for writing, creating it if needed, so the first read of an absent value also
 * stores its default. Every setter calls setRegValue with the 32-bit path field. Both helpers
 * throw on registry failures, and each property catches and logs them to a log file in the current
 * directory. A failed getter then returns 0 or null instead of a value.
 */
using System;
using Microsoft.Win32;
using ApplicationLogger;

namespace RendavanRegistration
{
    public class RegistryValues
    {
        #region Enums

        /// <summary>
        /// The 0 member of each enum is also the default that the matching getter writes on first
        /// read, so a machine with no stored value behaves as unregistered, allowed to register,
        /// not downloaded and not delivered.
        /// </summary>
        public enum RegistrationStatusValues
        {
            UnRegistered = 0,
            Registered = 1
        }

        public enum NeverRegisterValues
        {
            Register = 0,
            NeverRegister = 1
        }

        public enum ECouponFileDownloadStatusValues
        {
            NotDownloaded = 0,
            Downloaded = 1
        }

        public enum ECouponDeliveredStatus
        {
            NotDelivered = 0,
            Delivered = 1
        }

        #endregion

        #region Member Variables

        // 32-Bit Registry Subkeys are located at HKEY_LOCAL_MACHINE\Software\Evritra\Registration
        private static string m_registrationSubKey32 = @"Software\Evritra\Registration";

        private static string m_registrationSubKey64 = @"Software\Evritra\Registration";

        /// <summary>
        /// This child key holds every value except RegStatus, which lives in its parent key. Both
        /// architecture fields are built from the 32-bit parent string.
        /// </summary>
        private static string m_rendavanRegistrationSubKey32 = m_registrationSubKey32 + @"\RENDAVAN";
        private static string m_rendavanRegistrationSubKey64 = m_registrationSubKey32 + @"\RENDAVAN";

        private static string m_regStatusValueName = "RegStatus";
        private static string m_baseRegUrlValueName = "baseRegUrl";
        private static string m_neverRegValueName = "NeverRegister";
        private static string m_appLogFileValueName = "LogFilePath";
        private static string m_savedUserDataValueName = "SavedUserDataPath";
        private static string m_eCouponDownloadedValueName = "eCouponDownloadStatus";
        private static string m_eCouponDeliveredStatusValueName = "eCouponDeliveredStatus";
        private static string m_eCouponBaseUrlValueName = "eCouponBaseUrl";

        /// <summary>
        /// These defaults are written into the registry by getRegValue the first time a value is
        /// found missing, so they only matter once per machine.
        /// </summary>
        private static int m_defaultRegStatusValue = (int)RegistrationStatusValues.UnRegistered;
        private static string m_defaultBaseUrlValue = "https://registration.example/cgi-bin/OOBEXPv2.cgi?";
        private static int m_defaultNeverRegValue = (int)NeverRegisterValues.Register;
        private static string m_defaultAppLogFileName = "RendavanRegistrationLog.txt";
        private static int m_defaultECouponDownloadStatus = (int)ECouponFileDownloadStatusValues.NotDownloaded;
        private static int m_defaultECouponDeliveredStatus = (int)ECouponDeliveredStatus.NotDelivered;
        private static string m_defaultECouponBaseUrl = "http://shop.example/ISS_Static/merchandising/ecoupon/";

        #endregion

        #region Properties

        /// <summary>
        /// 0 - RegistrationStatusValues.UnRegistered
        /// 1 - RegistrationStatusValues.Registered
        /// </summary>
        public static int RegistrationStatus
        {
            get
            {
                object regValue = null;
                int regStatusValue = 0;

                try
                {
                    string subKey = null;
                    // If the architecture is neither of the two checked types, subKey stays null,
                    // the registry is never touched and the getter returns 0.
                    if (MachineInfo.OSArchitecture == MachineInfo.OSArchitectureTypes.Type32Bit)
                    {
                        subKey = m_registrationSubKey32;
                    }
                    else if (MachineInfo.OSArchitecture == MachineInfo.OSArchitectureTypes.Type64Bit)
                    {
                        subKey = m_registrationSubKey64;
                    }

                    if (subKey != null)
                    {
                        // Reading also writes: if RegStatus is absent, getRegValue stores 0 here
                        // before returning it.
                        regValue = getRegValue(subKey, m_regStatusValueName, m_defaultRegStatusValue);
                        if (regValue != null)
                        {
                            // The value goes through its string form, so a DWORD 1 becomes "1" and
                            // then 1. A stored string such as "yes" makes ToInt32 throw
                            // FormatException, which is logged below, and the getter returns 0.
                            regStatusValue = Convert.ToInt32(regValue.ToString());
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Logs to the fixed default path under the current directory, not to
                    // LogFilePath, so handling a registry failure does not start another registry
                    // read.
                    Logger.LogExceptionBadMsg(System.Environment.CurrentDirectory + "\\" + m_defaultAppLogFileName, "RegistryValues.cs",
                    "RegistrationStatus:GET", "Source = " + ex.TargetSite + ", Message = " + ex.Message);
                }

                // Because 0 is UnRegistered, any failed read is reported as unregistered.
                return regStatusValue;
            }
            set
            {
                try
                {
                    // The setter uses the 32-bit path field on every architecture. The getter's
                    // 64-bit field holds the same text, so both reach the same key. An int value
                    // is stored as a DWORD.
                    setRegValue(m_registrationSubKey32, m_regStatusValueName, value);
                }
                catch (Exception ex)
                {
                    Logger.LogExceptionBadMsg(System.Environment.CurrentDirectory + "\\" + m_defaultAppLogFileName, "RegistryValues.cs",
                    "RegistrationStatus:SET", "Source = " + ex.TargetSite + ", Message = " + ex.Message);
                }
            }
        }

        /// <summary>
        /// 0 - ECouponFileDownloadStatusValues.NotDownloaded
        /// 1 - ECouponFileDownloadStatusValues.Downloaded
        /// </summary>
        public static int ECouponDownloadStatus
        {
            get
            {
                object regValue = null;
                int regStatusValue = 0;

                try
                {
                    string subKey = null;
                    if (MachineInfo.OSArchitecture == MachineInfo.OSArchitectureTypes.Type32Bit)
                    {
                        subKey = m_rendavanRegistrationSubKey32;
                    }
                    else if (MachineInfo.OSArchitecture == MachineInfo.OSArchitectureTypes.Type64Bit)
                    {
                        subKey = m_rendavanRegistrationSubKey64;
                    }

                    if (subKey != null)
                    {
                        // Missing value is stored as 0 (NotDownloaded) on first read.
                        regValue = getRegValue(subKey, m_eCouponDownloadedValueName, m_defaultECouponDownloadStatus);
                        if (regValue != null)
                        {
                            regStatusValue = Convert.ToInt32(regValue.ToString());
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogExceptionBadMsg(System.Environment.CurrentDirectory + "\\" + m_defaultAppLogFileName, "RegistryValues.cs",
                    "ECouponDownloadStatus:GET", "Source = " + ex.TargetSite + ", Message = " + ex.Message);
                }

                return regStatusValue;
            }
            set
            {
                try
                {
                    setRegValue(m_rendavanRegistrationSubKey32, m_eCouponDownloadedValueName, value);
                }
                catch (Exception ex)
                {
                    Logger.LogExceptionBadMsg(System.Environment.CurrentDirectory + "\\" + m_defaultAppLogFileName, "RegistryValues.cs",
                    "ECouponDownloadStatus:SET", "Source = " + ex.TargetSite + ", Message = " + ex.Message);
                }
            }
        }

        /// <summary>
        /// 0 - NeverRegisterValues.Register
        /// 1 - NeverRegisterValues.NeverRegister
        /// </summary>
        public static int NeverRegisterStatus
        {
            get
            {
                object regValue = null;
                int neverRegValue = 0;

                try
                {
                    string subKey = null;
                    if (MachineInfo.OSArchitecture == MachineInfo.OSArchitectureTypes.Type32Bit)
                    {
                        subKey = m_rendavanRegistrationSubKey32;
                    }
                    else if (MachineInfo.OSArchitecture == MachineInfo.OSArchitectureTypes.Type64Bit)
                    {
                        subKey = m_rendavanRegistrationSubKey64;
                    }

                    if(subKey != null)
                    {
                        // Any stored value is returned as is, so a value such as 2 is neither
                        // Register nor NeverRegister. Main only continues when the value is
                        // exactly 0.
                        regValue = getRegValue(subKey, m_neverRegValueName, m_defaultNeverRegValue);
                        if (regValue != null)
                        {
                            neverRegValue = Convert.ToInt32(regValue.ToString());
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogExceptionBadMsg(System.Environment.CurrentDirectory + "\\" + m_defaultAppLogFileName, "RegistryValues.cs",
                    "NeverRegisterStatus:GET", "Source = " + ex.TargetSite + ", Message = " + ex.Message);
                }

                return neverRegValue;
            }
            set
            {
                try
                {
                    setRegValue(m_rendavanRegistrationSubKey32, m_neverRegValueName, value);
                }
                catch (Exception ex)
                {
                    Logger.LogExceptionBadMsg(System.Environment.CurrentDirectory + "\\" + m_defaultAppLogFileName, "RegistryValues.cs",
                    "NeverRegisterStatus:SET", "Source = " + ex.TargetSite + ", Message = " + ex.Message);
                }
            }
        }

        /// <summary>
        /// 0 - ECouponDeliveredStatus.NotDelivered
        /// 1 - ECouponDeliveredStatus.Delivered
        /// </summary>
        public static int ECouponDeliveryStatus
        {
            get
            {
                object regValue = null;
                int regStatusValue = 0;

                try
                {
                    string subKey = null;
                    if (MachineInfo.OSArchitecture == MachineInfo.OSArchitectureTypes.Type32Bit)
                    {
                        subKey = m_rendavanRegistrationSubKey32;
                    }
                    else if (MachineInfo.OSArchitecture == MachineInfo.OSArchitectureTypes.Type64Bit)
                    {
                        subKey = m_rendavanRegistrationSubKey64;
                    }
                    if (subKey != null)
                    {
                        // Missing value is stored as 0 (NotDelivered) on first read.
                        regValue = getRegValue(subKey, m_eCouponDeliveredStatusValueName, m_defaultECouponDeliveredStatus);
                        if (regValue != null)
                        {
                            regStatusValue = Convert.ToInt32(regValue.ToString());
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogExceptionBadMsg(System.Environment.CurrentDirectory + "\\" + m_defaultAppLogFileName, "RegistryValues.cs",
                    "ECouponDeliveryStatus:GET", "Source = " + ex.TargetSite + ", Message = " + ex.Message);
                }

                return regStatusValue;
            }
            set
            {
                try
                {
                    setRegValue(m_rendavanRegistrationSubKey32, m_eCouponDeliveredStatusValueName, value);
                }
                catch (Exception ex)
                {
                    Logger.LogExceptionBadMsg(System.Environment.CurrentDirectory + "\\" + m_defaultAppLogFileName, "RegistryValues.cs",
                    "ECouponDeliveryStatus:SET", "Source = " + ex.TargetSite + ", Message = " + ex.Message);
                }
            }
        }

        public static string LogFilePath
        {
            get
            {
                object regValue = null;
                string logFileRegValue = null;

                try
                {
                    string subKey = null;
                    if (MachineInfo.OSArchitecture == MachineInfo.OSArchitectureTypes.Type32Bit)
                    {
                        subKey = m_rendavanRegistrationSubKey32;
                    }
                    else if (MachineInfo.OSArchitecture == MachineInfo.OSArchitectureTypes.Type64Bit)
                    {
                        subKey = m_rendavanRegistrationSubKey64;
                    }
                    if (subKey != null)
                    {
                        // The default is resolved from the current directory at the first read and
                        // then persisted. Later reads return that stored path even if the program
                        // starts from another directory.
                        regValue = getRegValue(subKey, m_appLogFileValueName, System.Environment.CurrentDirectory + "\\" + m_defaultAppLogFileName);
                        if (regValue != null)
                        {
                            logFileRegValue = regValue.ToString();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogExceptionBadMsg(System.Environment.CurrentDirectory + "\\" + m_defaultAppLogFileName, "RegistryValues.cs",
                    "LogFilePath:GET", "Source = " + ex.TargetSite + ", Message = " + ex.Message);
                }

                // Returns null when no subkey was chosen or the read failed. Callers pass this
                // straight to the logger.
                return logFileRegValue;
            }
            set
            {
                try
                {
                    setRegValue(m_rendavanRegistrationSubKey32, m_appLogFileValueName, value);
                }
                catch (Exception ex)
                {
                    Logger.LogExceptionBadMsg(System.Environment.CurrentDirectory + "\\" + m_defaultAppLogFileName, "RegistryValues.cs",
                    "LogFilePath:SET", "Source = " + ex.TargetSite + ", Message = " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Getter returns the registration url with correct xml preferences appended
        /// </summary>
        public static string BaseRegistrationUrl
        {
            get
            {
                object regValue = null;
                string regUrlRegValue = null;

                try
                {
                    string subKey = null;
                    if (MachineInfo.OSArchitecture == MachineInfo.OSArchitectureTypes.Type32Bit)
                    {
                        subKey = m_rendavanRegistrationSubKey32;
                    }
                    else if (MachineInfo.OSArchitecture == MachineInfo.OSArchitectureTypes.Type64Bit)
                    {
                        subKey = m_rendavanRegistrationSubKey64;
                    }

                    if (subKey != null)
                    {
                        // Returns the stored text unchanged; nothing is appended here.
                        regValue = getRegValue(subKey, m_baseRegUrlValueName, m_defaultBaseUrlValue);
                        if (regValue != null)
                        {
                            regUrlRegValue = regValue.ToString();
                        }
                    }

                }
                catch (Exception ex)
                {
                    Logger.LogExceptionBadMsg(System.Environment.CurrentDirectory + "\\" + m_defaultAppLogFileName, "RegistryValues.cs",
                    "BaseRegistrationUrl:GET", "Source = " + ex.TargetSite + ", Message = " + ex.Message);
                }

                return regUrlRegValue;
            }
            set
            {
                try
                {
                    setRegValue(m_rendavanRegistrationSubKey32, m_baseRegUrlValueName, value);
                }
                catch (Exception ex)
                {
                    Logger.LogExceptionBadMsg(System.Environment.CurrentDirectory + "\\" + m_defaultAppLogFileName, "RegistryValues.cs",
                    "BaseRegistrationUrl:SET", "Source = " + ex.TargetSite + ", Message = " + ex.Message);
                }
            }
        }

        public static string eCouponFileUrl
        {
            get
            {
                object regValue = null;
                string regUrlRegValue = null;

                try
                {
                    string subKey = null;
                    if (MachineInfo.OSArchitecture == MachineInfo.OSArchitectureTypes.Type32Bit)
                    {
                        subKey = m_rendavanRegistrationSubKey32;
                    }
                    else if (MachineInfo.OSArchitecture == MachineInfo.OSArchitectureTypes.Type64Bit)
                    {
                        subKey = m_rendavanRegistrationSubKey64;
                    }

                    if (subKey != null)
                    {
                        regValue = getRegValue(subKey, m_eCouponBaseUrlValueName, m_defaultECouponBaseUrl);
                        if (regValue != null)
                        {
                            // The culture name is appended to the stored base, so the base must
                            // end with a separator. For example, a base ending in "/ecoupon/"
                            // under culture "en-US" yields ".../ecoupon/eCoupon.en-US.txt". Under
                            // the invariant culture, whose name is empty, the result ends in
                            // "eCoupon..txt".
                            regUrlRegValue = regValue.ToString() + "eCoupon." + System.Globalization.CultureInfo.CurrentCulture.Name + ".txt";
                        }
                        else
                        {
                            // Reached only when getRegValue returns null, that is when the key
                            // could be neither opened nor created. The compiled-in base is used
                            // instead.
                            regUrlRegValue = m_defaultECouponBaseUrl + "eCoupon." + System.Globalization.CultureInfo.CurrentCulture.Name + ".txt";
                        }
                    }

                }
                catch (Exception ex)
                {
                    Logger.LogExceptionBadMsg(System.Environment.CurrentDirectory + "\\" + m_defaultAppLogFileName, "RegistryValues.cs",
                    "eCouponFileUrl:GET", "Source = " + ex.TargetSite + ", Message = " + ex.Message);
                }

                return regUrlRegValue;
            }
            set
            {
                try
                {
                    // Only the base is stored. Reading the property back returns this value with
                    // the culture file name appended, not the value assigned.
                    setRegValue(m_rendavanRegistrationSubKey32, m_eCouponBaseUrlValueName, value);
                }
                catch (Exception ex)
                {
                    Logger.LogExceptionBadMsg(System.Environment.CurrentDirectory + "\\" + m_defaultAppLogFileName, "RegistryValues.cs",
                    "eCouponFileUrl:SET", "Source = " + ex.TargetSite + ", Message = " + ex.Message);
                }
            }
        }

        public static string SavedUserRegistrationDataPath
        {
            get
            {
                object regValue = null;
                string savedUserDataRegValue = null;

                try
                {
                    string subKey = null;
                    if (MachineInfo.OSArchitecture == MachineInfo.OSArchitectureTypes.Type32Bit)
                    {
                        subKey = m_rendavanRegistrationSubKey32;
                    }
                    else if (MachineInfo.OSArchitecture == MachineInfo.OSArchitectureTypes.Type64Bit)
                    {
                        subKey = m_rendavanRegistrationSubKey64;
                    }
                    if (subKey != null)
                    {
                        regValue = getRegValue(subKey, m_savedUserDataValueName, System.Environment.CurrentDirectory + "\\" + System.Environment.UserName + ".db");
                        if (regValue != null)
                        {
                            savedUserDataRegValue = regValue.ToString();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogExceptionBadMsg(System.Environment.CurrentDirectory + "\\" + m_defaultAppLogFileName, "RegistryValues.cs",
                    "SavedUserRegistrationDataPath:GET", "Source = " + ex.TargetSite + ", Message = " + ex.Message);
                }

                return savedUserDataRegValue;
            }
            set
            {
                try
                {
                    setRegValue(m_rendavanRegistrationSubKey32, m_savedUserDataValueName, value);
                }
                catch (Exception ex)
                {
                    Logger.LogExceptionBadMsg(System.Environment.CurrentDirectory + "\\" + m_defaultAppLogFileName, "RegistryValues.cs",
                    "SavedUserRegistrationDataPath:SET", "Source = " + ex.TargetSite + ", Message = " + ex.Message);
                }
            }
        }
 
        #endregion

        #region Methods

        /// <summary>
        /// Returns the value named valueName under HKLM\subKey. If it is missing, defaultValue is
        /// written first and then read back. The result is null only when the key cannot be opened
        /// or created.
        /// </summary>
        private static object getRegValue(string subKey, string valueName, object defaultValue)
        {
            object regValue = null;

            // Open subkey HKEY_LOCAL_MACHINE\Software\Evritra\Registration with Write Persmissions
            RegistryKey localMachineKey = Registry.LocalMachine;           
            // Opening for writing needs write access to HKLM. An access failure here throws to the
            // calling property, which logs it.
            RegistryKey evritraRegistrationKey = localMachineKey.OpenSubKey(subKey, true);

            // If the sub key does not exist then create one.
            if (evritraRegistrationKey == null)
            {
                evritraRegistrationKey = localMachineKey.CreateSubKey(subKey);
            }

            // If the sub key was able to be created, then read its values. 
            if (evritraRegistrationKey != null)
            {
                regValue = evritraRegistrationKey.GetValue(valueName);
                if (regValue == null)
                {
                    // Writes the default and reads it back, so the returned object has the type
                    // the registry stored rather than the caller's object.
                    evritraRegistrationKey.SetValue(valueName, defaultValue);
                    regValue = evritraRegistrationKey.GetValue(valueName);
                }
                // Closing the key releases the handle opened above on every path where a key was
                // obtained.
                evritraRegistrationKey.Close();
            }

            return regValue;
        }

        /// <summary>
        /// Writes value under HKLM\subKey, creating the key when absent. It returns true or throws;
        /// no caller shown uses the result.
        /// </summary>
        private static bool setRegValue(string subKey, string valueName, object value)
        {
            bool setValue = false;

            // HKEY_LOCAL_MACHINE\Software\Evritra\Registration
            RegistryKey localMachineKey = Registry.LocalMachine;
            RegistryKey evritraRegistrationKey = localMachineKey.OpenSubKey(subKey, true);

            // If the sub key does not exist then create one.
            if (evritraRegistrationKey == null)
            {               
                evritraRegistrationKey = localMachineKey.CreateSubKey(subKey);
            }

            // After we have ensured that the subkey exists, we can add value to it.
            evritraRegistrationKey.SetValue(valueName, value);
            // The key is closed after the write. If SetValue throws, control leaves before this
            // line.
            evritraRegistrationKey.Close();
            setValue = true;
            
            return setValue;
        }
        #endregion
    }
}
