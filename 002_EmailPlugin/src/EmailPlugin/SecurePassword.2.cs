using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.IO;

namespace EmailPlugin
{
    /// <summary>
    /// Encrypt and decrypt must build the key, IV, padding and text encoding the same way, or
    /// earlier stored strings stop decrypting.
    /// </summary>
    class SecurePassword
    {
        public static string EncryptString(string plaintext)
        {
            
            try
            {
                // Set secret key for the Rijndael algorithm.
                string m_key = "ENCRYPTION_KEY_PLACEHOLDER";

                // Create a new Rijn object.
                RijndaelManaged m_encryptor = new RijndaelManaged();
                // ISO10126 fills the padding with random bytes, so the last block can differ
                // between calls for the same input. DecryptString must use this same padding mode.
                m_encryptor.Padding = PaddingMode.ISO10126;

                // The text is encoded as UTF-16, so three characters become 6 bytes. After padding
                // to one 16-byte block, that gives 24 Base64 characters.
                byte[] bytekey = Encoding.Unicode.GetBytes(plaintext);

                // Derive the 32 byte key and 16 byte Initialization Vector (IV) from the secret key.
                byte[] byteVktor = Encoding.ASCII.GetBytes(m_key.Length.ToString());
                // The salt is the ASCII digits of the key's length, so changing the key's length
                // also changes the salt.
                PasswordDeriveBytes secretKey = new PasswordDeriveBytes(m_key, byteVktor);

                // The key is requested before the IV because each GetBytes call continues the same
                // derived stream. Swapping the two calls changes both values.
                ICryptoTransform m_encryptorTransform = m_encryptor.CreateEncryptor(secretKey.GetBytes(32), secretKey.GetBytes(16));

                // Create a Memory Stream that will hold the encrypted bytes.
                MemoryStream m_memoryStream = new MemoryStream();

                // Create a CryptoStream where the encrypted data will be processed from.	
                CryptoStream m_cryptoStream = new CryptoStream(m_memoryStream, m_encryptorTransform, CryptoStreamMode.Write);

                m_cryptoStream.Write(bytekey, 0, bytekey.Length);

                // Write the data from the CryptoStream to the Memory Stream.
                m_cryptoStream.FlushFinalBlock();

                // Read the buffer only after FlushFinalBlock, otherwise the padded final block is
                // missing.
                byte[] resultbytes = m_memoryStream.ToArray();

                m_memoryStream.Close();
                m_cryptoStream.Close();
                m_encryptorTransform.Dispose();

                return Convert.ToBase64String(resultbytes);
            }
            catch ( Exception ex)
            {
                // On any failure the message is appended to Error.log and null is returned, so
                // callers must handle null.
                String statusLog = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
                statusLog += @"\OM-EL-USB-RT\Error.log";
                FileStream fs = File.Open(statusLog, FileMode.Append);
                StreamWriter sr = (new StreamWriter(fs));
                
                sr.WriteLine("Error in loading e-mail configuration page: " + ex.Message);
                sr.Close();
                fs.Close();
                return null;
            }
        }

        public static string DecryptString(string ciphertext)
        {
            try
            {
                // Set secret key for the Rijndael algorithm.
                string m_key = "ENCRYPTION_KEY_PLACEHOLDER" ;

                // Create a new Rijn object.
                RijndaelManaged m_encryptor = new RijndaelManaged();
                m_encryptor.Padding = PaddingMode.ISO10126;
                
                // Input that is not valid Base64 throws here and ends in the null return.
                byte[] bytekey = Convert.FromBase64String(ciphertext);

                // Derive the 32 byte key and 16 byte Initialization Vector (IV) from the secret key.
                byte[] byteVktor = Encoding.ASCII.GetBytes(m_key.Length.ToString());
                PasswordDeriveBytes secretKey = new PasswordDeriveBytes(m_key, byteVktor);

                ICryptoTransform m_encryptorTransform = m_encryptor.CreateDecryptor(secretKey.GetBytes(32), secretKey.GetBytes(16));

                // Create a Memory Stream that holds the encrypted bytes.
                MemoryStream m_memoryStream = new MemoryStream(bytekey);

                // Create a CryptoStream where the encrypted data will be processed from.
                CryptoStream m_cryptoStream = new CryptoStream(m_memoryStream, m_encryptorTransform, CryptoStreamMode.Read);

                byte[] resultbyte = new byte[bytekey.Length];

                // Since at this point we don't know what the size of the decrypted data
                // will be, allocate the buffer long enough to hold ciphertext;
                // plaintext is never longer than ciphertext.
                int decryptedCount  = m_cryptoStream.Read(resultbyte, 0, resultbyte.Length);

                m_memoryStream.Close();
                m_cryptoStream.Close();

                // Only decryptedCount bytes are decoded, so the unused end of the buffer is
                // ignored.
                return Encoding.Unicode.GetString(resultbyte, 0, decryptedCount);
            }
            catch (Exception ex)
            {
                String statusLog = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
                statusLog += @"\OM-EL-USB-RT\Error.log";
                FileStream fs = File.Open(statusLog, FileMode.Append);
                StreamWriter sr = (new StreamWriter(fs));

                sr.WriteLine("Error in loading e-mail configuration page: " + ex.Message);
                sr.Close();
                fs.Close();
                return null;
            }
        }

        
    }
}
