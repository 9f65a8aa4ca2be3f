/*
 * Turns Base64 text back into a UTF-8 string with DES, using the first eight characters of the
 * class key and a fixed eight-byte initialization vector. On any failure it reports the exception
 * and returns the exception message in place of the text.
 */
using Backoffice_Mobile.Classes;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Backoffice_Mobile.BLL.Util
{
    static class Encryption
    {
        
        static readonly string key = "ENCRYPTION_KEY_PLACEHOLDER";

        internal static string Decrypt(string strText)
        {
            // Empty input comes back empty without decoding. Null input is not caught here; it
            // reaches Convert.FromBase64String, which throws into the catch below.
            if (strText == "")
            {
                return "";
            }

            byte[] PrivateKey = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

            try
            {
                // The key string must have at least eight characters, and those must encode to
                // exactly eight UTF-8 bytes, or DES rejects the key and the catch runs.
                byte[] bykey = Encoding.UTF8.GetBytes(key.Substring(0, 8));
                DESCryptoServiceProvider des = new DESCryptoServiceProvider();
                byte[] inputByteArray = Convert.FromBase64String(strText);
                MemoryStream ms = new MemoryStream();
                CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(bykey, PrivateKey), CryptoStreamMode.Write);
                cs.Write(inputByteArray, 0, inputByteArray.Length);
                cs.FlushFinalBlock();

                return Encoding.UTF8.GetString(ms.ToArray());

            }
            catch (Exception e)
            {
                ApplicationManager.HandleException(e, "Empty");

                return e.Message;
            }
        }

    }
}
