/*
 * String helpers: an MD5 hex digest, a delimiter split that keeps empty fields, and symmetric
 * Triple DES encryption and decryption that exchange Base64 text. Split, Encrypt and Decrypt catch
 * their own exceptions and log them to RegistryValues.LogFilePath. Md5Hash lets exceptions
 * propagate.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using ApplicationLogger;

namespace RendavanRegistration
{
    public class StringTools
    {
        /// <summary>
        /// Returns the MD5 of the UTF-8 bytes as 32 uppercase hex characters (16 bytes, two per
        /// byte). A null input throws from GetBytes.
        /// </summary>
        public static string Md5Hash(string stringToHash)
        {

            // Encode and Hash the stringToHash parameter
            byte[] hashedBytes;
            byte[] encodedBytes = Encoding.UTF8.GetBytes(stringToHash);

            // Create MD5 hash algorithm
            MD5 md5Provider = MD5.Create();

            // Compute hash from the bytes of text using StringToHash as 'source'
            hashedBytes = md5Provider.ComputeHash(encodedBytes);

            // Convert hashedBytes into output string
            StringBuilder hash = new StringBuilder(32);
            for (int i = 0; i < hashedBytes.Length; i++)
            {
                // "X2" gives two uppercase digits with a leading zero, so byte 10 becomes "0A".
                hash.Append(hashedBytes[i].ToString("X2"));
            }

            // Return the output
            return hash.ToString();
        }

        /// <summary>
        /// Splits target on every occurrence of delim and keeps empty fields as null entries, not
        /// "". For example, "a,,b" with "," gives ["a", null, "b"] and "a," gives ["a", null]. A
        /// null target gives an empty array; an empty target gives a one-element array holding
        /// null.
        /// </summary>
        public static string[] Split(string target, string delim)
        {
            System.Collections.ArrayList list = new System.Collections.ArrayList();
            if (target != null)
            {
                string tempLetter = null;
                int index = 0;
                string word = null;
                try
                {
                    for (int ii = 0; ii < target.Length; ii++)
                    {
                        index = ii;
                        if (target.Length <= index)
                        {
                            index = target.Length;
                        }
                        // Takes up to delim.Length characters from the current position. Near the
                        // end the slice is shorter than delim, so it cannot match and the
                        // characters are kept as text.
                        tempLetter = target.Substring(index, Math.Min(delim.Length, target.Length - index));
                        if (!tempLetter.Equals(delim))
                        {
                            // word starts as null, and null + char yields the character as a
                            // string, so the first letter begins a new word.
                            word += target[index];
                        }
                        else
                        {
                            // A null word is added when two delimiters touch or one starts the
                            // string, which is why empty fields come back as null.
                            list.Add(word);
                            word = null;
                            // Skips the rest of a multi-character delimiter; the loop's own
                            // increment adds the last step. With "a::b" and "::", the match at
                            // index 1 moves ii to 2, then the loop moves it to 3, landing on "b".
                            ii += delim.Length - 1;
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    Logger.LogExceptionBadMsg(RegistryValues.LogFilePath,
                     "StringTools.cs", "Split", "Source = " + ex.TargetSite + " Message = " + ex.Message);
                }
                // Adds the text after the last delimiter. This also runs after a logged exception,
                // so a partial word is still returned.
                list.Add(word);
            }
            return convertArrylistToStringArray(list);
        }

        // helper method for 'split
        private static string[] convertArrylistToStringArray(System.Collections.ArrayList list)
        {
            String[] myArray = new String[list.Count];
            for (int ii = 0; ii < myArray.Length; ii++)
            {
                myArray[ii] = (String)list[ii];
            }
            return myArray;
        }

        /// <summary>
        /// Returns Base64 Triple DES ciphertext in ECB mode with PKCS7 padding, or null for null
        /// input or any failure. The key is the UTF-8 bytes of cryptoKey, which must be a length
        /// the provider accepts; otherwise setting Key throws and the method logs it and returns
        /// null.
        /// </summary>
        public static string Encrypt(string stringToEncrypt, string cryptoKey)
        {
            string cipherText = null;
            byte[] keyArray = null;
            byte[] encryptedText = null;
            byte[] toEncryptText = null;

            try
            {
                if (stringToEncrypt != null)
                {
                    keyArray = UTF8Encoding.UTF8.GetBytes(cryptoKey);

                    TripleDESCryptoServiceProvider tripleDes = new TripleDESCryptoServiceProvider();
                    tripleDes.Key = keyArray;
                    tripleDes.Mode = CipherMode.ECB;
                    tripleDes.Padding = PaddingMode.PKCS7;

                    ICryptoTransform cTransform = tripleDes.CreateEncryptor();
                    toEncryptText = UTF8Encoding.UTF8.GetBytes(stringToEncrypt);
                    // PKCS7 always adds padding to a whole 8-byte block. A 5-byte input becomes 8
                    // bytes, or 12 Base64 characters, while an 8-byte input becomes 16 bytes, or
                    // 24 characters.
                    encryptedText = cTransform.TransformFinalBlock(toEncryptText, 0, toEncryptText.Length);
                    tripleDes.Clear();

                    cipherText = Convert.ToBase64String(encryptedText, 0, encryptedText.Length);
                }
            }
            catch (System.Exception ex)
            {
                Logger.LogExceptionBadMsg(RegistryValues.LogFilePath,
                 "StringTools.cs", "Encrypt", "Source = " + ex.TargetSite + " Message = " + ex.Message);
            }            

            return cipherText;
        }

        /// <summary>
        /// Reverses Encrypt with the same key rules. Invalid Base64, a wrong key or bad padding
        /// throws, which is logged, and the method returns null.
        /// </summary>
        public static string Decrypt(string cipherText, string cryptoKey)
        {
            string clearText = null;
            byte[] keyArray = null;
            byte[] encryptedText = null;

            try
            {
                if (cipherText != null)
                {
                    keyArray = UTF8Encoding.UTF8.GetBytes(cryptoKey);

                    TripleDESCryptoServiceProvider tripleDes = new TripleDESCryptoServiceProvider();
                    tripleDes.Key = keyArray;
                    tripleDes.Mode = CipherMode.ECB;
                    tripleDes.Padding = PaddingMode.PKCS7;

                    ICryptoTransform cTransform = tripleDes.CreateDecryptor();
                    encryptedText = Convert.FromBase64String(cipherText);
                    // The decryptor strips the PKCS7 padding, so the output bytes are exactly the
                    // original UTF-8 text.
                    encryptedText = cTransform.TransformFinalBlock(encryptedText, 0, encryptedText.Length);
                    tripleDes.Clear();

                    clearText = UTF8Encoding.UTF8.GetString(encryptedText);
                }
            }
            catch (System.Exception ex)
            {
                Logger.LogExceptionBadMsg(RegistryValues.LogFilePath,
                "StringTools.cs", "Decrypt", "Source = " + ex.TargetSite + " Message = " + ex.Message);
            }

            return clearText;
        }
    }
}
