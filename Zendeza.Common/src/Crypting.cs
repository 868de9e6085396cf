using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace Zendeza.Common
{
    public static class Crypting
    {
        /// <summary>
        /// Encrypt a data array to a base64 string.
        /// </summary>
        /// <param name="SourceBase64">Data array to encrypt.</param>
        /// <param name="stringKey">A string that contains the symmetric secret key used during the encryption process.</param>
        /// <param name="stringIv">A string that contains the symmetric initialization vector used during the encryption process.</param>
        /// <returns>A base64 string that contains the encrypted data.</returns>
        public static string EncryptToStringBase64(byte[] SourceBase64, string stringKey, string stringIv)
        {
            if (SourceBase64 == null || SourceBase64.Length <= 0)
            {
                throw new System.ArgumentNullException("Source");
            }
            if (stringKey == null || stringKey.Length <= 0)
            {
                throw new System.ArgumentNullException("Key");
            }
            if (stringIv == null || stringIv.Length <= 0)
            {
                throw new System.ArgumentNullException("IV");
            }

            byte[] Key = Encoding.ASCII.GetBytes(stringKey);
            byte[] IV = Encoding.ASCII.GetBytes(stringIv);

            byte[] encrypted = new byte[0];
            MemoryStream memStream = new MemoryStream();
            RijndaelManaged rijndaelCipher = new RijndaelManaged();
            CryptoStream encryptor = new CryptoStream(memStream,
                                        rijndaelCipher.CreateEncryptor(Key, IV),
                                        CryptoStreamMode.Write);
            try
            {
                encryptor.Write(SourceBase64, 0, SourceBase64.Length);
                encryptor.FlushFinalBlock();
                encrypted = memStream.ToArray();
            }
            finally
            {
                memStream.Close();
                encryptor.Close();
                if (rijndaelCipher != null)
                {
                    rijndaelCipher.Clear();
                }
            }
            return System.Convert.ToBase64String(encrypted);
        }

        /// <summary>
        /// Decrypt a base64 string to data array.
        /// </summary>
        /// <param name="SourceBase64">Base64 string to decrypt.</param>
        /// <param name="stringKey">A string that contains the symmetric secret key used during the encryption process.</param>
        /// <param name="stringIv">A string that contains the symmetric initialization vector used during the encryption process.</param>
        /// <returns>An array that contains the decrypted data.</returns>
        public static byte[] DecryptFromStringBase64(string SourceBase64, string stringKey, string stringIv)
        {
            if (SourceBase64 == null || SourceBase64 == string.Empty)
            {
                throw new System.ArgumentNullException("SourceBase64");
            }
            if (stringKey == null || stringKey.Length <= 0)
            {
                throw new System.ArgumentNullException("Key");
            }
            if (stringIv == null || stringIv.Length <= 0)
            {
                throw new System.ArgumentNullException("IV");
            }

            byte[] Key = Encoding.ASCII.GetBytes(stringKey);
            byte[] IV = Encoding.ASCII.GetBytes(stringIv);
            byte[] encrypted = System.Convert.FromBase64String(SourceBase64);
            byte[] decrypted = new byte[encrypted.Length];

            RijndaelManaged rijndaelCipher = new RijndaelManaged();
            MemoryStream memStream = new MemoryStream(encrypted);
            CryptoStream decryptor = new CryptoStream(memStream,
                                        rijndaelCipher.CreateDecryptor(Key, IV),
                                        CryptoStreamMode.Read);
            try
            {
                decryptor.Read(decrypted, 0, decrypted.Length);
            }
            finally
            {
                memStream.Close();
                decryptor.Close();
            }
            return decrypted;
        }
    }
}
