/*
 * Saves a RegistrationData to a file with BinaryFormatter and reads it back, replacing any
 * existing file on save. Loading goes through RegistrationDataBinder, so the stream may name only
 * the RegistrationData type. Any failure while loading is logged and turns into a null result.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using ApplicationLogger;

namespace RendavanRegistration
{
	/// <summary>
	/// Summary description for RegistrationDataSerializer.
	/// </summary>
	public class RegistrationDataSerializer
	{
		/// <summary>
		/// Returns false for null regData without touching the file; only IOException is caught, so
		/// other errors reach the caller.
		/// </summary>
		public static bool Serialize(string regDataFilePath, RegistrationData regData)
		{
			bool retVal = false;

			try
			{
				if(regData != null)
				{
					// First delete the current file if it exists
					if(File.Exists(regDataFilePath))
					{
						Logger.LogNotificationMsg(RegistryValues.LogFilePath,
							"RegistrationDataSerializer",
							"Serialize(string regDataFilePath, RegistrationData regData)",
							"File " + regDataFilePath + " exists. Deleting " + regDataFilePath);
						File.Delete(regDataFilePath);
					}

					using (Stream stream = File.Open(regDataFilePath, FileMode.Create))
					{
						BinaryFormatter bformatter = new BinaryFormatter();				
						bformatter.Serialize(stream, regData);
						stream.Close();
					}
					Logger.LogNotificationMsg(RegistryValues.LogFilePath,
						"RegistrationDataSerializer",
						"Serialize(string regDataFilePath, RegistrationData regData)",
						"User Registration data saved to file " + regDataFilePath);
					retVal = true;
				}
			}
			catch (IOException ioe)
			{
				retVal = false;
				Logger.LogExceptionBadMsg(RegistryValues.LogFilePath,
					"RegistrationDataSerializer",
					"Serialize(string regDataFilePath, RegistrationData regData)",
					"An exception occured trying to Serialize Reg Data. " + ioe.Message);
			}

			return retVal;
		}

		/// <summary>
		/// Returns null for a null path, a missing file, or any exception, including a type the
		/// binder rejects; callers cannot tell these cases apart.
		/// </summary>
		public static RegistrationData Deserialize(string regDataFilePath)
		{
			RegistrationData regData = null;

			try
			{
				if(regDataFilePath != null)
				{
					if(File.Exists(regDataFilePath))
					{
						using (Stream stream = File.Open(regDataFilePath, FileMode.Open))
						{
							BinaryFormatter bformatter = new BinaryFormatter();
							// Set before Deserialize so every type named in the stream is checked.
							bformatter.Binder = new RegistrationDataBinder();
							regData	= (RegistrationData)bformatter.Deserialize(stream);
							stream.Close();
						}
					}
				}

			}
			catch (Exception ioe)
			{
				Logger.LogExceptionBadMsg(RegistryValues.LogFilePath,
					"RegistrationDataSerializer",
					"Deserialize(string regDataFilePath)",
					"An exception occured trying to Deserialize Reg Data. " + ioe.Message);
				regData = null;
			}
			return regData;
		}
	}

	/// <summary>
	/// Only allows RegistrationData to be read back from a registration file.
	/// </summary>
	internal sealed class RegistrationDataBinder : SerializationBinder
	{
		/// <summary>
		/// Compares only the full type name and ignores assemblyName; any other type throws
		/// SerializationException, which Deserialize catches and turns into null.
		/// </summary>
		public override Type BindToType(string assemblyName, string typeName)
		{
			if(typeName == typeof(RegistrationData).FullName)
			{
				return typeof(RegistrationData);
			}
			throw new SerializationException("Unexpected type in registration data: " + typeName);
		}
	}
}
