/*
 * Holds a user's registration details (names, email, company, notification choice and product use)
 * and saves them through custom serialization under fixed field names. The serialization
 * constructor and GetObjectData share the same seven names, including the encryption flag, so a
 * saved object reloads in the same plain or encrypted state. EncryptUserData and DecryptUserData
 * turn the four string fields into Base64 Triple DES ciphertext and back through EncryptString and
 * DecryptString. m_isUserDataEncrypted decides which of the two is allowed to run. If any step
 * throws, either method puts back the field values it started with.
 */
using System;
using System.Text;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Runtime.Serialization;
using System.Management;
using ApplicationLogger;

namespace RendavanRegistration
{
	/// <summary>
	/// Summary description for RegistrationData.
	/// </summary>
	[Serializable]
	public class RegistrationData : ISerializable
	{
		/// <summary>
		/// Stays -1 until a constructor or Use sets it; the parameterless constructor leaves it at
		/// -1.
		/// </summary>
		private int m_registrationUse = -1;
		private string m_lastName = null;
		private string m_firstName = null;
		private string m_emailAddress = null;
		private string m_companyName = null;
		/// <summary>
		/// Also -1 until set; NotifyByMail gives the meanings of 0 and 1.
		/// </summary>
		private int m_notifyByEmail = -1;
		/// <summary>
		/// True when the four string fields hold Base64 ciphertext instead of plain text; it is
		/// saved and reloaded with the other fields.
		/// </summary>
		private bool m_isUserDataEncrypted = false;

		public enum NotifyByMail : int
		{
			DoNotNotfiy = 0,
			Notify = 1
		}

		/// <summary>
		/// The values Use holds, as the constructors store them from ProductUseValues.
		/// </summary>
		public class ProductUse
		{
			public const int ProductUsePersonal = (int)ProductUseValues.Personal;
			public const int ProductUseBusiness = (int)ProductUseValues.Business;
		}

		public enum RegistrationType : int 
		{
			Business = 1,
			Personal = 2,
			USGovernment = 3
		}

		/// <summary>
		/// Leaves CompanyName null, so encryption skips that field.
		/// </summary>
		public RegistrationData(string lastName, string firstName, string emailAddy, int notifyByMail, ProductUseValues use)
		{
			m_lastName		= lastName;
			m_firstName		= firstName;
			m_emailAddress	= emailAddy;
			m_notifyByEmail = notifyByMail;
			m_registrationUse = (int)use;
		}

		public RegistrationData(string lastName, string firstName, string emailAddy, string companyName, int notifyByMail, ProductUseValues use)
		{
			m_lastName		= lastName;
			m_firstName		= firstName;
			m_emailAddress	= emailAddy;
			m_companyName	= companyName;
			m_notifyByEmail	= notifyByMail;
			m_registrationUse = (int)use;
		}	

		/// <summary>
		/// Leaves Use and NotifyByEmail at their -1 field defaults.
		/// </summary>
		public RegistrationData()
		{
			m_lastName		= null;
			m_firstName		= null;
			m_emailAddress	= null;
			m_companyName	= null;	
		}

		/// <summary>
		/// Called by the formatter on load; GetValue throws SerializationException if any of the
		/// seven names is absent, so it reads only data written with the names used in
		/// GetObjectData.
		/// </summary>
		public RegistrationData(SerializationInfo info, StreamingContext ctxt)
		{
			m_registrationUse = -1;
			m_lastName		= null;
			m_firstName		= null;
			m_emailAddress	= null;
			m_companyName	= null;
			m_notifyByEmail	= -1;
			m_isUserDataEncrypted = false;
			
			m_registrationUse = (int)info.GetValue("RegistrationUse", typeof(int));			
			m_lastName		= (string)info.GetValue("LastName", typeof(string));
			m_firstName		= (string)info.GetValue("FirstName", typeof(string));
			m_emailAddress	= (string)info.GetValue("EmailAddress", typeof(string));
			m_companyName	= (string)info.GetValue("CompanyName", typeof(string));
			m_notifyByEmail	= (int)info.GetValue("NotifyByEmail", typeof(int));
			m_isUserDataEncrypted = (bool)info.GetValue("IsEncrypted", typeof(bool));
		}

		/// <summary>
		/// Writes the seven values under the names the serialization constructor reads; renaming
		/// one here without the other breaks loading of saved files.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
		{
			info.AddValue("RegistrationUse", m_registrationUse);
			info.AddValue("LastName", m_lastName);
			info.AddValue("FirstName", m_firstName);
			info.AddValue("EmailAddress", m_emailAddress);
			info.AddValue("CompanyName", m_companyName);
			info.AddValue("NotifyByEmail", m_notifyByEmail);
			info.AddValue("IsEncrypted", m_isUserDataEncrypted);
		}

		public int Use
		{
			set
			{
				m_registrationUse = value;
			}
			get
			{
				return m_registrationUse;
			}
		}
		public string LastName
		{
			set
			{
				m_lastName = value;
			}

			get
			{
				return m_lastName;
			}
		}

		public string FirstName
		{
			set
			{
				m_firstName = value;
			}

			get
			{
				return m_firstName;
			}
		}

		public string EmailAddress
		{
			set
			{
				m_emailAddress = value;
			}
			
			get
			{
				return m_emailAddress;
			}
		}

		public string CompanyName
		{
			set
			{
				m_companyName = value;
			}

			get
			{
				return m_companyName;
			}
		}

		/// <summary>
		/// Plain int rather than NotifyByMail, so any value, including -1, can be stored.
		/// </summary>
		public int NotifyByEmail
		{
			set
			{
				m_notifyByEmail = value;
			}

			get
			{
				return m_notifyByEmail;
			}	
		}

		/// <summary>
		/// Returns true only if at least one non-null field was encrypted; with all four null, or
		/// with data already encrypted, it returns false and leaves the flag unchanged.
		/// </summary>
		public bool EncryptUserData(string key)
		{		
			bool retval = false;
			// Snapshot taken before any field changes, so a failure partway through, such as
			// FirstName throwing after LastName was encrypted, can restore all four.
			string[] origData = {m_lastName, m_firstName, m_emailAddress, m_companyName};

			try
			{			
				if(m_isUserDataEncrypted == false)
				{
					if(m_lastName != null)
					{
						m_lastName = EncryptString(key, m_lastName);
						retval = m_isUserDataEncrypted = true;
					}
					if(m_firstName != null)
					{
						m_firstName = EncryptString(key, m_firstName);
						retval = m_isUserDataEncrypted = true;
					}

					if(m_emailAddress != null)
					{
						m_emailAddress = EncryptString(key, m_emailAddress);
						retval = m_isUserDataEncrypted = true;
					}
					
					if(m_companyName != null)
					{
						m_companyName = EncryptString(key, m_companyName);
						retval = m_isUserDataEncrypted = true;
					}
				}
				else
				{
					Logger.LogExceptionBadMsg(RegistryValues.LogFilePath,
						"RegistrationData",
						"EncryptUserData(string key)",
						"Cannot Encrypt User data. Data is already Encrypted.");
				}				
			}
			catch(Exception e)
			{
				Logger.LogExceptionBadMsg(RegistryValues.LogFilePath, 
					"RegistrationData", 
					"EncryptUserData(string key)", 
					"An exception occured trying to encrypt user data. " + e.Message);
					// back out
					m_lastName = origData[0];
					m_firstName = origData[1];
					m_emailAddress = origData[2];
					m_companyName = origData[3];
					// Clearing the flag matches the restored plain text, so a later call may try
					// again.
					retval = m_isUserDataEncrypted = false;
			}
			return retval;
		}

		/// <summary>
		/// Mirror of EncryptUserData: returns true only if at least one non-null field was
		/// decrypted, and a failure leaves the ciphertext in place with the flag still set.
		/// </summary>
		public bool DecryptUserData(string key)
		{
			bool retval = false;
			string[] cipherData = {m_lastName, m_firstName, m_emailAddress, m_companyName};

			try 
			{
				if(m_isUserDataEncrypted == true)
				{
					if(m_lastName != null)
					{
						m_lastName = DecryptString(key, m_lastName);
						retval = true;
						m_isUserDataEncrypted = false;
					}
				
					if(m_firstName != null)
					{
						m_firstName = DecryptString(key, m_firstName);
						retval = true;
						m_isUserDataEncrypted = false;
					}

					if(m_emailAddress != null)
					{
						m_emailAddress = DecryptString(key, m_emailAddress);
						retval = true;
						m_isUserDataEncrypted = false;
					}
					
					if(m_companyName != null)
					{
						m_companyName = DecryptString(key, m_companyName);
						retval = true;
						m_isUserDataEncrypted = false;
					}
				}
				else
				{
					Logger.LogExceptionBadMsg(RegistryValues.LogFilePath,
						"RegistrationData",
						"DecryptUserData(string key)",
						"Cannot Decrypt User data. Data is not Encrypted");
				}
			}
			catch(Exception e)
			{
				Logger.LogExceptionBadMsg(RegistryValues.LogFilePath, 
					"RegistrationData", 
					"EncryptUserData(string key)", 
					"An exception occured trying to Decrypt user data. " + e.Message);
                    // back out
					m_lastName = cipherData[0];
					m_firstName = cipherData[1];
					m_emailAddress = cipherData[2];
					m_companyName = cipherData[3];
					retval = false;
					// Stays set because the fields again hold the ciphertext captured in
					// cipherData.
					m_isUserDataEncrypted = true;
			}
			return retval;
		}

		/// <summary>
		/// Null text returns null before the key is used. The key's UTF-8 bytes become the Triple
		/// DES key, so they must have a length the provider accepts (16 or 24 bytes); otherwise
		/// setting Key throws and EncryptUserData backs out.
		/// </summary>
		private string EncryptString(string key, string text)
		{
			string cipher = null;

			byte[] k = null;
			byte[] c = null;
			byte[] t = null;
						
			if (text != null)
			{
				k = Encoding.UTF8.GetBytes(key);

				TripleDESCryptoServiceProvider provider = new TripleDESCryptoServiceProvider();
			
				provider.Key = k;
				provider.Mode = CipherMode.CBC;
				// Same IV as in DecryptString; both must match for decryption to recover the text.
				provider.IV = new byte[8];
				// PKCS7 pads to the 8-byte block: a 5-byte name becomes 8 cipher bytes and 12
				// Base64 characters, while an 8-byte name gains a full padding block, giving 16
				// bytes and 24 characters.
				provider.Padding = PaddingMode.PKCS7;

				ICryptoTransform transform = provider.CreateEncryptor();

				t = Encoding.UTF8.GetBytes(text);
			
				c = transform.TransformFinalBlock(t , 0 , t.Length);
				provider.Clear();
			
				cipher = Convert.ToBase64String(c , 0 , c.Length);

				// Sets the flag as a side effect, so any call that returns ciphertext marks the
				// object encrypted.
				m_isUserDataEncrypted = true;

			}
			return cipher;
		}
		
		/// <summary>
		/// Only the key is checked: a null key returns null, while a null cipher makes
		/// Convert.FromBase64String throw.
		/// </summary>
		private string DecryptString(string key, string cipher)
		{
			string text = null;
			byte[] k = null;
			byte[] c = null;
			byte[] t = null;
						
			if (key != null)
			{
				k = Encoding.UTF8.GetBytes(key);

				TripleDESCryptoServiceProvider provider = new TripleDESCryptoServiceProvider();

				provider.Key = k;
				provider.Mode = CipherMode.CBC;
				provider.IV = new byte[8];
				provider.Padding = PaddingMode.PKCS7;

				ICryptoTransform transform = provider.CreateDecryptor();

				c = Convert.FromBase64String(cipher);
			
				// A wrong key can fail the PKCS7 padding check here and throw, which
				// DecryptUserData catches.
				t = transform.TransformFinalBlock(c , 0 , c.Length);
				provider.Clear();
				text = Encoding.UTF8.GetString(t);
			}			
			return text;
		}		
	}
}
