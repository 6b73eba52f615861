#region Using Directives

using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

#endregion

namespace EmailPlugin
{
    /// <summary>
    /// Helper class for password encryption / Decryption.
    /// </summary>
    class SecurePassword
    {
        /// <summary>
        /// This function Encypt String based on Cryptography .
        /// </summary>
        /// <param name="plaintext">string value.</param>
        /// <returns>Return encrupted string.</returns>
        public static string EncryptString(string plaintext)
        {
            try
            {
                // Both methods must use the same key literal, or decryption fails.
                string sKey = "ENCRYPTION_KEY_PLACEHOLDER";
                // Create an instance of this type of symmetric algorithm.
                RijndaelManaged RjCSP = new RijndaelManaged();
                // ISO 10126 fills the padding with random bytes, so the padding mode must match in
                // DecryptString.
                RjCSP.Padding = PaddingMode.ISO10126;
                // encoding function to convert byte array.
                Byte[] byteDataToEncrypt =
                         System.Text.Encoding.Unicode.GetBytes(plaintext);
                // encoding function to convert byte array.
                Byte[] bytesOfSaltValue =
                         System.Text.Encoding.ASCII.GetBytes(sKey.Length.ToString());
                // key stream generator.
                PasswordDeriveBytes passGenerator =
                         new PasswordDeriveBytes(sKey, bytesOfSaltValue);
                // define cryptographic transform interface.
                ICryptoTransform encryptorTransform =
                               RjCSP.CreateEncryptor(passGenerator.GetBytes(32),
                                                        passGenerator.GetBytes(16));
                // define memory stream.
                MemoryStream memoryStream = new MemoryStream();
                // define cryptographic data stream.
                CryptoStream cryptographicStream =
                new CryptoStream(memoryStream, encryptorTransform,
                                                    CryptoStreamMode.Write);
                // write data to cryptographic stream.
                cryptographicStream.Write(byteDataToEncrypt, 0,
                                                       byteDataToEncrypt.Length);
                // Flush the data.
                cryptographicStream.FlushFinalBlock();
                // convert ecnypted stream to bute array.
                Byte[] cipherBytes = memoryStream.ToArray();
                // close.
                memoryStream.Close();
                cryptographicStream.Close();
                encryptorTransform.Dispose();
                // convert the result.
                return Convert.ToBase64String(cipherBytes);
            }
            catch (Exception ex)
            {
                string localAppDataPath = System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                localAppDataPath += @"\EL-USB-RT\Error.log";
                // FileMode.Append creates the log file if it is missing, but its folder must
                // exist; the plugin constructor creates it.
                FileStream fs = System.IO.File.Open(localAppDataPath, FileMode.Append);
                StreamWriter wr = new StreamWriter(fs);
                wr.WriteLine("Error in loading e-mail configuration page: " + ex.Message);
                wr.Close();
                fs.Close();
                // Callers receive null on any failure.
                return null;
            }
        }

        /// <summary>
        /// This function Decrypt String based on Cryptography .
        /// </summary>
        /// <param name="ciphertext">byte array.</param>
        /// <returns>Return decrupt string.</returns>
        public static string DecryptString(string ciphertext)
        {
            try
            {
                string sKey = "ENCRYPTION_KEY_PLACEHOLDER";
                // Create an instance of this type of symmetric algorithm. 
                RijndaelManaged RjCSP = new RijndaelManaged();
                RjCSP.Padding = PaddingMode.ISO10126;
                // Input that is not valid Base64 throws here and ends in the logged null return.
                byte[] cipherBytes = Convert.FromBase64String(ciphertext);

                // encoding function to convert byte array.
                Byte[] bytesOfSaltValue =
                         System.Text.Encoding.ASCII.GetBytes(sKey.Length.ToString());
                // key stream generator.
                PasswordDeriveBytes passGenerator =
                         new PasswordDeriveBytes(sKey, bytesOfSaltValue);
                // define decrypt transform.
                ICryptoTransform decryptorTransform =
                               RjCSP.CreateDecryptor(passGenerator.GetBytes(32),
                                                        passGenerator.GetBytes(16));
                // define memory stream for decryption.
                MemoryStream memoryStream = new MemoryStream(cipherBytes);
                // declare cryptographic stream.
                CryptoStream cryptographicStream =
                new CryptoStream(memoryStream, decryptorTransform,
                                                    CryptoStreamMode.Read);
                // define buffer to hold data.
                byte[] plainBytes = new Byte[cipherBytes.Length];
                // read data from cryptigraphic stream.
                int decryptedCount =
                         cryptographicStream.Read(plainBytes,
                                               0, plainBytes.Length);
                // close.
                memoryStream.Close();
                cryptographicStream.Close();
                // return the value.
                return System.Text.Encoding.Unicode.GetString(plainBytes,
                                                          0, decryptedCount);
            }
            catch (Exception ex)
            {
                string localAppDataPath = System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                localAppDataPath += @"\EL-USB-RT\Error.log";
                FileStream fs = System.IO.File.Open(localAppDataPath, FileMode.Append);
                StreamWriter wr = new StreamWriter(fs);
                wr.WriteLine("Error in loading e-mail configuration page: " + ex.Message);
                wr.Close();
                fs.Close();
                return null;

            }
        }
    }
}
