/*
 * Gathers facts about the local machine for registration: model, BIOS and volume serial numbers,
 * memory and disk size, battery, chassis, OS name and architecture, locale and country. Hardware
 * values come from WMI, and each searcher is disposed after its loop. Brand, locale and country
 * come from the registry through GetStringRegKeyValue, which opens the key via getRegKey and
 * closes it in a finally block. Most methods swallow errors and return null, -1 or a fallback
 * name, so callers must check for those values rather than catch exceptions. Every member is
 * static and no state is kept between calls.
 */
using System;
using Microsoft.Win32;
using System.Management;
using System.Globalization;
using ApplicationLogger;

namespace RendavanRegistration
{
	/// <summary>
	/// Summary description for MachineInfo.
	/// </summary>
	public class MachineInfo
	{
		/// <summary>
		/// Hive labels passed to getRegKey. Only these five strings map to a registry root; any
		/// other string yields no key.
		/// </summary>
		private static string HKLM = "HKLM";
		private static string HKCR = "HKCR";
		private static string HKCU = "HKCU";
		private static string HKCC = "HKCC";
		private static string HKU = "HKU";

		/// <summary>
		/// Brand codes used to determine brand
		/// </summary>
		public enum BrandType 
		{
			Think,
			Evritra
		}


		/// <summary>
		/// Values start at 1 and follow declaration order, so Other=1 and Unknown=2 run through to
		/// SealedCasePC=24. GetChasisType looks a raw number up here by name.
		/// </summary>
		public enum ChasisTypes
		{
			Other =1,
			Unknown,
			Desktop,
			LowProfileDesktop,
			PizzaBox,
			MiniTower,
			Tower,
			Portable,
			Laptop,
			Notebook,
			HandHeld,
			DockingStation,
			AllinOne,
			SubNotebook,
			SpaceSaving,
			LunchBox,
			MainSystemChassis,
			ExpansionChassis,
			SubChassis,
			BusExpansionChassis,
			PeripheralChassis,
			StorageChassis,
			RackMountChassis,
			SealedCasePC		
		}

		/// <summary>
		/// OSArchitecture compares only the name x86 as text. It returns Type32Bit or Type64Bit, or
		/// TypeUnknown when the environment variable is unset or reading it fails.
		/// </summary>
		public enum OSArchitectureTypes
		{
			Type32Bit=32,
			Type64Bit=64,
			x86=86,
			TypeUnknown=-1
		}


		/// <summary>
		/// Operating systems
		/// </summary>
		private enum OperatingSystemSKU
		{
			/// <summary>
			/// Only the name of Undefined is used here, as the fallback result of GetOsVersion.
			/// </summary>
			Undefined= 0,
			Ultimate,
			HomeBasic,
			HomeBasicPremium,
			Enterprise,
			HomeBasicN,
			Business,
			StandardServer,
			DatacenterServer,
			SmallBusinessServer,
			EnterpriseServer,
			Starter,
			DatacenterServerCore,
			StandardServerCore,
			EnterpriseServerCore,
			EnterpriseServerforItaniumBasedSystems,
			BusinessN,
			WebServer,
			ClusterServer,
			HomeServer,
			StorageExpressServer,
			StorageStandardServer,
			StorageWorkgroupServer,
			StorageEnterpriseServer,
			ServerForSmallBusiness,
			SmallBusinessServerPremium
		}

		/// <summary>
		/// Returns the Model of the first Win32_ComputerSystem instance, or null when the query
		/// yields nothing or throws; a missing Model also throws inside the try and gives null.
		/// </summary>
		public static string GetMachineMTM(){

			string mtm = null;
			ManagementObjectSearcher searcher = new ManagementObjectSearcher("root\\CIMV2", "select * from Win32_ComputerSystem");

			try
			{

				foreach (ManagementObject queryObj in searcher.Get()) 
				{
					if(queryObj == null)
						break;

					mtm = queryObj["Model"].ToString();
					break;
				}
			}
			catch
			{
				mtm = null;
			}

			if(searcher != null)
				searcher.Dispose();

			return(mtm);
		}



		/// <summary>
		/// Same pattern as GetMachineMTM, reading SerialNumber from the first Win32_BIOS instance.
		/// </summary>
		public static string GetMachineSerialNumber(){

			string serialNum = null;
			ManagementObjectSearcher searcher = new ManagementObjectSearcher("root\\CIMV2", "select * from Win32_BIOS");

			try
			{

				foreach (ManagementObject queryObj in searcher.Get()) 
				{
					if(queryObj == null)
						break;

					serialNum = queryObj["SerialNumber"].ToString();
					break;
				}
			}
			catch
			{
				serialNum = null;
			}

			if(searcher != null)
				searcher.Dispose();

			return(serialNum);
		}


		public static string GetPrimaryHardDriveSerialNumber()
		{
			string serialNum = null; 

			try
			{

				string winDrive = null;
				// A WINDIR such as C:\WINDOWS gives "C", so the query below targets logical disk
				// "C:". An unset variable falls back to c.
				winDrive = Environment.GetEnvironmentVariable("WINDIR");

				// Just get the drive letter
				if(winDrive != null)
				{
					winDrive = winDrive.Substring(0,1);
				}
				else
				{
					// Default to the C:
					winDrive = "c";
				}
				ManagementObject disk = new ManagementObject("win32_logicaldisk.deviceid=\"" + winDrive + ":\"");
				// Get loads the instance's properties so the indexer below has data. Failures are
				// logged and leave the result null.
				disk.Get();
		
				serialNum = disk["VolumeSerialNumber"].ToString();
			}
			catch(Exception e) 
			{
				// Handle errors
				ApplicationLogger.Logger.LogExceptionBadMsg(
					RegistryValues.LogFilePath,
					"MachineInfo.cs",
					"GetPrimaryHardDriveSerialNumber",
					"Source = " + e.TargetSite + " Message = " + e.Message);
			}

			return(serialNum);

		}

		/// <summary>
		/// Reads the Brand string under HKLM. Convert.ToInt32 turns an absent value (null) into 0,
		/// and non-numeric text throws to the caller because nothing here catches it.
		/// </summary>
		public static int GetMachineBrand(){

			int brand = -1;
			brand = Convert.ToInt32(GetStringRegKeyValue(MachineInfo.HKLM, "Software\\Evritra\\MachineInfo","Brand"));
			return(brand);
		}

		public static string GetChasisType(){

			// Starts as "Unknown", which is returned if no enclosure is found or anything throws.
			string chasis = MachineInfo.ChasisTypes.Unknown.ToString();

			ManagementObjectSearcher searcher =  new ManagementObjectSearcher("select * from Win32_SystemEnclosure ");
			try
			{

				foreach (ManagementObject queryObj in searcher.Get()) 
				{
					// Only the first entry of each enclosure's ChassisTypes array is used. With
					// several enclosures, the last one that has a non-empty array decides the
					// result.
					ushort[] chasisInfo = (ushort [])queryObj["ChassisTypes"];
			
					for(int i = 0; i < chasisInfo.Length;i++)
					{
						// See if the chasis type exist
						uint chasisType;
						chasisType = chasisInfo[i];
						chasis = Enum.GetName(typeof(MachineInfo.ChasisTypes),chasisType);
						break;
					}
	
			
				}

			}
			catch
			{
				chasis = MachineInfo.ChasisTypes.Unknown.ToString();

			}
			if(searcher != null)
				searcher.Dispose();

			return(chasis);
		}

		public static string GetMemorySize(){

			string memSize = null;

			double divider = 1048576; // This is the byte value (2^20)

			double memBytes = 0;

			ManagementObjectSearcher searcher = new ManagementObjectSearcher("root\\CIMV2", "select * from Win32_ComputerSystem");

			try
			{

				// There is no break here, so with several instances the last one with a positive
				// size sets the result.
				foreach (ManagementObject queryObj in searcher.Get()) 
				{
					memBytes = Convert.ToDouble(queryObj["TotalPhysicalMemory"]);
					if(memBytes > 0)
					{
						// Convert bytes to MB
						memBytes = memBytes/divider;
						// Example: 8589934592 bytes / 1048576 = 8192, giving "8192MB".
						// Convert.ToInt32 rounds any fraction to the nearest integer.
						int memMB = Convert.ToInt32(memBytes);
						// Show in MB
						memSize = memMB.ToString() + "MB";
					}
				}
			}
			catch(Exception e)
			{
				// Handle errors
				ApplicationLogger.Logger.LogExceptionBadMsg(
					RegistryValues.LogFilePath,
					"MachineInfo.cs",
					"GetMemorySize",
					"Source = " + e.TargetSite + " Message = " + e.Message);
				
				memSize = null;
			}

			if(searcher != null)
				searcher.Dispose();

			return(memSize);
		}


		public static string GetPrimaryHardDriveSize(){

			string hdSize = null;

			double divider = 1073741824; // This is the byte value (2^30)

			double hdBytes = 0;

			ManagementObjectSearcher searcher = new ManagementObjectSearcher("root\\CIMV2", "select * from Win32_DiskDrive");

			try
			{

				foreach (ManagementObject queryObj in searcher.Get()) 
				{
					// Stops at the first drive reporting a positive Size, so with several disks
					// the result follows WMI's enumeration order.
					hdBytes = Convert.ToDouble(queryObj["Size"]);
					if(hdBytes > 0)
					{
						// Convert bytes to Gb
						hdBytes = hdBytes/divider;
						// Example: 500107862016 bytes / 1073741824 ≈ 465.76, which rounds to 466
						// and gives "466GB".
						int hdGb = Convert.ToInt32(hdBytes);
						// Show in Gb
						hdSize = hdGb.ToString() + "GB";
						break;
					}
				}
			}
			catch(Exception e)
			{
				// Handle errors
				ApplicationLogger.Logger.LogExceptionBadMsg(
					RegistryValues.LogFilePath,
					"MachineInfo.cs",
					"GetPrimaryHardDriveSize",
					"Source = " + e.TargetSite + " Message = " + e.Message);
				
				hdSize = null;
			}

			if(searcher != null)
				searcher.Dispose();

			return(hdSize);
		}


		public static string GetBatteryFru(){
			string batteryDeviceId = null;
			object deviceId = null;
			ManagementObjectSearcher searcher = null;


			try
			{

				searcher = new ManagementObjectSearcher("root\\CIMV2", "select * from Win32_Battery");

				// Returns the trimmed DeviceID of the first Win32_Battery. The result is null when
				// there is no battery or its DeviceID is null, and "Unknown" only when the query
				// throws.
				foreach (ManagementObject queryObj in searcher.Get()) 
				{
					deviceId = queryObj["DeviceID"];
					if(deviceId == null)
						break;

					batteryDeviceId = deviceId.ToString().Trim();
					break;
				}
			}
			catch
			{
				batteryDeviceId = "Unknown";
			}

			if(searcher != null)
				searcher.Dispose();


			return(batteryDeviceId);

		}

		public static string GetOsVersion()
		{
			string osVersion = null;
			string [] parts = null;
			string vista = "Vista";

			ManagementObjectSearcher searcher = new ManagementObjectSearcher("root\\CIMV2", "select * from Win32_OperatingSystem");

			try
			{

				foreach (ManagementObject queryObj in searcher.Get()) 
				{
					// A Name like "Microsoft Windows XP Professional|C:\WINDOWS|..." keeps the
					// part before the first |, drops the first two words and joins the rest with
					// _, giving "XP_Professional".
					osVersion = queryObj["Name"].ToString();
		
					// Get os version
					parts = osVersion.Split("|".ToCharArray());
					if(parts.Length >0)
					{
						osVersion = parts[0];

						// Further split the OS name into words
						parts = osVersion.Split(" ".ToCharArray());
						// The os sku starts at index 2
						if(parts.Length > 2)
						{
							osVersion = null;
							// A word beginning with vista in any case, such as one followed by a
							// trademark sign, is cut back to plain Vista, so "Microsoft® Windows
							// Vista™ Ultimate" becomes "Vista_Ultimate".
							for(int i = 2; i < parts.Length; i++)
							{
								// Check for long version of vista
								if(parts[i].Length >= vista.Length)
								{
									string str = parts[i].Substring(0,vista.Length);
									if(str.ToLower() == vista.ToLower())
									{
										parts[i] = vista;
									}

								}
								osVersion += parts[i] + "_";
							}

							// Remove the trailing _ character
							osVersion = osVersion.Trim("_".ToCharArray());
							// Trim strips underscores from both ends, removing the one added after
							// the last word.
							break;
						}
						else
						{
							// A name of two words or fewer has no edition part, so the name
							// Undefined is returned.
							osVersion = MachineInfo.OperatingSystemSKU.Undefined.ToString();
							break;
						}

					}
					else
					{
						osVersion = MachineInfo.OperatingSystemSKU.Undefined.ToString();
						break;
					}
				}
			}
			catch(Exception e)
			{
				// Handle errors
				ApplicationLogger.Logger.LogExceptionBadMsg(
					RegistryValues.LogFilePath,
					"MachineInfo.cs",
					"GetOsVersion",
					"Source = " + e.TargetSite + " Message = " + e.Message);
				
				osVersion = null;
			}

			if(searcher != null)
				searcher.Dispose();

			return(osVersion);
		
		}

		public static int GetMachineLocaleId()
		{
			int localeId = -1;

			try
			{
				string value = null;

				value = GetStringRegKeyValue(HKCU, "Control Panel\\International","locale");

				if(value != null)
				{
					// The locale value is hex text, so "00000409" parses to 1033. A missing value
					// or unparsable text leaves -1.
					localeId = Int32.Parse(value,NumberStyles.HexNumber);
				}
			}
			catch
			{
				localeId = -1;

			}

			return(localeId);
		}

		public static int GetMachineCountryCode()
		{
			int countryCode = -1;

			try
			{
				string value = null;

				value = GetStringRegKeyValue(HKCU, "Control Panel\\International\\Geo","Nation");

				if(value != null)
				{
					// Nation is parsed as decimal, unlike the hex locale value; any failure gives
					// -1.
					countryCode = Int32.Parse(value);
				}
			}
			catch
			{
				countryCode = -1;

			}

			return(countryCode);
		}


		public static bool Is64BitOS
		{
			get
			{
				bool status = false;

				// Only Type64Bit counts here. TypeUnknown makes both Is64BitOS and Is32BitOS
				// false.
				OSArchitectureTypes osArchType = OSArchitecture;

				if(osArchType == OSArchitectureTypes.Type64Bit)
					status = true;

				return(status);
			}
		}

		public static bool Is32BitOS
		{
			get
			{
				bool status = false;

				OSArchitectureTypes osArchType = OSArchitecture;
				if((osArchType == OSArchitectureTypes.Type32Bit)||
					(osArchType == OSArchitectureTypes.x86))
					status = true;

				return(status);
			}
		}

		public static OSArchitectureTypes OSArchitecture
		{
			get
			{
				OSArchitectureTypes osArchType = OSArchitectureTypes.TypeUnknown;

            
				string osArchTypeStr = null;
				try
				{
					osArchTypeStr = Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE");

					// The lower-cased PROCESSOR_ARCHITECTURE is compared with the enum name "x86",
					// so "X86" maps to Type32Bit and any other value, such as "AMD64", maps to
					// Type64Bit.
					if(osArchTypeStr != null)
					{
						// Test against x86
						if(osArchTypeStr.ToLower()  == OSArchitectureTypes.x86.ToString())
						{
							osArchType = OSArchitectureTypes.Type32Bit;
						}
						else
						{
							osArchType = OSArchitectureTypes.Type64Bit;
						}
					}
				}
				catch(Exception )
				{
					osArchType = OSArchitectureTypes.TypeUnknown;
				}
				return(osArchType);
			}

		}

		/// <summary>
		/// Returns the named value as a string. It returns null when the hive label is unknown, the
		/// key or value is missing, or the value is not a string (the cast throws and is caught).
		/// The opened key is closed in finally.
		/// </summary>
		private static string GetStringRegKeyValue(string hive, string keyPath, string key)
		{
			string value = null;

			Microsoft.Win32.RegistryKey regKey = null;
			try
			{
				// Get the key
				regKey = getRegKey(hive, keyPath);
				if(regKey != null)
				{
					value = (string)regKey.GetValue(key);
				}
			}
			catch
			{
				value = null;

			}
			finally
			{
				if(regKey != null)
				{
					regKey.Close();
				}
			}

			return(value);
		}

		/// <summary>
		/// Same as GetStringRegKeyValue but for int values, with -1 for any failure, including a
		/// value that is not boxed as an int.
		/// </summary>
		private static int GetIntRegKeyValue(string hive, string keyPath, string key)
		{
			int value = -1;

			Microsoft.Win32.RegistryKey regKey = null;
			try
			{
				// Get the key
				regKey = getRegKey(hive, keyPath);
				if(regKey != null)
				{
					value = (int)regKey.GetValue(key);
				}
			}
			catch
			{
				value = -1;

			}
			finally
			{
				if(regKey != null)
				{
					regKey.Close();
				}
			}

			return(value);
		}


		/// <summary>
		/// Maps a hive label to its root key and opens the subkey read-only. It returns null for an
		/// unknown label, a missing subkey or an exception; the caller owns any key returned and
		/// must close it.
		/// </summary>
		private static Microsoft.Win32.RegistryKey getRegKey(string hive, string keyPath)
		{
			Microsoft.Win32.RegistryKey regKey = null;
			try
			{
				if(hive.Equals(MachineInfo.HKLM))
				{
					regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(keyPath);
				}
				else if(hive.Equals(MachineInfo.HKCR))
				{
					regKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(keyPath);
				}
				else if(hive.Equals(MachineInfo.HKCU))
				{
					regKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(keyPath);
				}
				else if(hive.Equals(MachineInfo.HKCC))
				{
					regKey = Microsoft.Win32.Registry.CurrentConfig.OpenSubKey(keyPath);
				}
				else if(hive.Equals(MachineInfo.HKU))
				{
					regKey = Microsoft.Win32.Registry.Users.OpenSubKey(keyPath);
				}

			}
			catch
			{
				regKey = null;
			}

			return(regKey);
		}


	}
}
